/*
 * Keeps one reachable HellgateHud that holds the upgrade HUD panels and the Purchaser on the same
 * object.
 */
using UnityEngine;

public class HellgateHud : MonoBehaviour
{
    public PersonalUpgradeHud personalUpgrades;
    public WeaponUpgradeHud weaponUpgrades;
    public PetUpgradeHud petUpgrades;
    public SkinUpgradeHud skinUpgrades;

    [HideInInspector]
    public Purchaser purchaser;

    private static HellgateHud instance = null;

    public static HellgateHud Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // A later instance destroys its whole GameObject and the first one stays; Instance is null
        // until some Awake has run.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Fetched in Start, so purchaser is still unset while other objects run Awake.
        purchaser = GetComponent<Purchaser>();
    }
}
