using System.Collections.Generic;
using UnityEngine;

public class RandomWeapon : MonoBehaviour
{
    public List<GameObject> weapons = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // Enables exactly one entry. The integer upper bound is exclusive, and an empty list
        // throws.
        weapons[Random.Range(0, weapons.Count)].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
