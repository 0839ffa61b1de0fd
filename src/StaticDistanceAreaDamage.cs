using UnityEngine;

public class StaticDistanceAreaDamage : MonoBehaviour
{
    public float damage = 6;
    public float impulseForce = 10;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hits only objects tagged Player that have a PlayerCharacter with HP above zero.
    /// StaticDistanceAtkAI sets the damage at start.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            var player = other.GetComponent<PlayerCharacter>();
            if (player != null && player.currentHP > 0)
            {
                player.HitBy(HitType.commonBullet, transform);
                player.DoDamage(damage, false);
            }
        }
    }
}
