/*
 * Picks the nearest enemy within targetDistance to lock onto. It keeps only colliders on layer 10
 * that are tagged Enemy and have a Character component. It drops duplicates and sorts the list
 * from nearest to farthest. If none is found, it clears the lock.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetManager : MonoBehaviour
{
    public bool lockon;
    public Character lockedTarget;
    public IInteractible interactibleTarget;

    public float targetDistance = 10;

    [HideInInspector]
    public List<Character> Enemies = new List<Character>();

    public void LockTarget(bool locked) {
        if (locked) {
            GetNearEnemies();
            // With no enemies found, the lock has already been cleared inside GetNearEnemies.
            if (Enemies.Count > 0) {
                lockedTarget = Enemies[0];
                lockon = true;
            }
        }
        else {
            lockon = false;
            lockedTarget = null;
        }
    }

    private void GetNearEnemies() {
        Enemies.Clear();
        int mask = 1 << 10;

        Collider[] spheres = Physics.OverlapSphere(transform.position, targetDistance, mask);
        foreach (Collider s in spheres) {
            if (s.CompareTag("Enemy")) {
                Character newChracter = s.GetComponent<Character>();
                if (newChracter != null) {
                    // One character can have several colliders, so it is added only once.
                    if (!Enemies.Contains(newChracter)) {
                        Enemies.Add(newChracter);
                    }
                }
            }
        }

        // Sorting nearest first makes Enemies[0] the closest target.
        Enemies.Sort(delegate (Character p2, Character p1) {
            return Vector3.Distance(p2.transform.position, transform.position).CompareTo(Vector3.Distance(p1.transform.position, transform.position));
        });

        if (Enemies.Count <= 0)
            LockTarget(false);
    }

    /// <summary>
    /// Draws the search radius in the editor when the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(transform.position, targetDistance);
    }
}
