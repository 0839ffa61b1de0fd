/*
 * An interactible chest that gives one random loot roll when the player uses it. Trigger entry and
 * exit show or hide its info panel and set or clear the player's interactible target. ActiveAction
 * rotates the lid open, spawns loot at the chest's x and z at the player's height, then marks the
 * chest opened, so all three handlers return early from then on.
 */
using UnityEngine;
using DG.Tweening;

public class FreeChestBehaviour : IInteractible
{
    public InGameInfo myInfo;
    public Transform cover;
    public PickupUpgrade pickupUpgrade;

    [Header("Loot values")]
    public int minEyecoins;
    public int maxEyecoins;

    /// <summary>
    /// Set once by ActiveAction and never cleared, so the chest opens only once.
    /// </summary>
    private bool opened;
    private float nextNoKeyError;

    void OnTriggerEnter(Collider other) {
        if (opened) {
           return;
        }
        if (other.gameObject == GameController.Instance.player.gameObject) {
            myInfo.FadeIn();
            GameController.Instance.player.targetManager.interactibleTarget = this;
        }
    }

    void OnTriggerExit(Collider other) {
        if (opened) {
           return;
        }
        if (other.gameObject == GameController.Instance.player.gameObject) {
            myInfo.FadeOut();
            GameController.Instance.player.targetManager.interactibleTarget = null;
        }
    }
    public override void ActiveAction()
    {
        if (opened)
        {
            return;
        }
        cover.DOLocalRotate(new Vector3(-90,0,0), 0.5f);

        // r lies in [0, 100): 30% eyecoins, 5% premium eyecoins, 5% a key, 15% health, 15% energy,
        // 15% a weapon and 15% a power.
        float r = Random.value * 100;
        if (r < 30)
        {
            // Random.Range(1, 5) on ints gives 1 to 4, and integer division floors, e.g. level 3
            // rolling 4 gives 12 / 2 = 6 coins, while level 1 rolling 1 gives 0.
            int coinCount = (GameController.Instance.player.plCharacter.level * Random.Range(1, 5)) / 2;
            for(int i = 0; i < coinCount; i++) {
                PickupEyecoin lt = ObjectPooler.Instance.SpawnFromPool("EyecoinContainer", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), transform.rotation).GetComponent<PickupEyecoin>();
                lt.value = 1;
                lt.OnObjectSpawn();
            }
        }
        else if (r < 35)
        { 
            // Divided by 3 instead, e.g. level 3 rolling 4 gives 4 premium coins.
            int coinCount = (GameController.Instance.player.plCharacter.level * Random.Range(1, 5)) / 3;
            for (int i = 0; i < coinCount; i++)
            {
                PickupEyecoinPremium lt = ObjectPooler.Instance.SpawnFromPool("EyecoinContainerPremium", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), transform.rotation).GetComponent<PickupEyecoinPremium>();
                lt.value = 1;
                lt.OnObjectSpawn();
            }
        }
        else if (r < 40)
        {
            PickupKey key = ObjectPooler.Instance.SpawnFromPool("Key", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), transform.rotation).GetComponent<PickupKey>();
            key.value = 1;
            key.OnObjectSpawn();
        }
        else if (r < 55)
        {
            PickupHealth hpCont = ObjectPooler.Instance.SpawnFromPool("HealthContainer", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), transform.rotation).GetComponent<PickupHealth>();
            hpCont.OnObjectSpawn();
        }
        else if (r < 70)
        {
            PickupEnergy eCont = ObjectPooler.Instance.SpawnFromPool("EnergyContainer", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), transform.rotation).GetComponent<PickupEnergy>();
            eCont.OnObjectSpawn();
        }
        else if (r < 85)
        {
            // Ids run from 1 to 5, since the int upper bound is excluded; the pickup is
            // instantiated, not taken from the pool.
            PickupItem w = PickupDatabaseController.Instance.GetPickupitemFromTypeAndId(ItemType.weapon, Random.Range(1, 6));
            GameObject g = Instantiate(w.gameObject, new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), Quaternion.identity);
        }
        else
        {
            PickupItem w = PickupDatabaseController.Instance.GetPickupitemFromTypeAndId(ItemType.power, Random.Range(1, 6));
            GameObject g = Instantiate(w.gameObject, new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), Quaternion.identity);
        }

        opened = true;

        myInfo.FadeOut();
        GameController.Instance.player.targetManager.interactibleTarget = null;
    }
}
