/*
 * Makes a light flicker by swapping the mesh material's emission map at a fixed interval, choosing
 * the off texture at random.
 */
using UnityEngine;
public class BadLight : MonoBehaviour
{
    public Texture emission;
    public Texture emissionOff;
    public float time;
    public int prob;

    void Start()
    {
        // Calls LightsOff first after time seconds and then every time seconds after that.
        InvokeRepeating("LightsOff",time,time);
    }

    void LightsOff()
    {
        // The integer Random.Range leaves out its maximum, so h runs from 1 to prob-1 and only h
        // == 1 turns the light off; for example, prob 5 gives a 1-in-4 chance each tick.
        var h = Random.Range(1, prob);
        if (h >= 2)
        {
            GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", emission);
        }
        else
        {
            GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", emissionOff);
        }
    }

}
