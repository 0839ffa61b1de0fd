using UnityEngine;

public class EmissiveController : MonoBehaviour
{
    public Texture emission1;
    public Texture emission2;
    public float time;
    // Start is called before the first frame update
    void Start()
    {
        // Each handler schedules the other, so the map alternates every time seconds, starting
        // with emission2.
        Invoke("ChangeEmission1", time);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void ChangeEmission1()
    {
        GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", emission2);
        Invoke("ChangeEmission2", time);
    }

    void ChangeEmission2()
    {
        GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", emission1);
        Invoke("ChangeEmission1", time);
    }
}
