/*
 * Steers a Rigidbody toward target on each physics step. It turns by a Slerp fraction of
 * Time.fixedDeltaTime * rotateSpeed and sets velocity straight along its new forward at speed.
 * With a 0.02 s step and rotateSpeed 3, it closes 6% of the remaining angle per step. target must
 * be assigned, or FixedUpdate throws.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class MissileTest : MonoBehaviour
{
    public Transform target;

    Rigidbody rb;

    public float speed = 5f;
    public float rotateSpeed = 3f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        var rotation = Quaternion.LookRotation(target.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.fixedDeltaTime * rotateSpeed);
        rb.velocity = transform.forward * speed;
    }
}
