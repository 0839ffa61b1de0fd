/*
 * Scrolls the material's main texture vertically at speedV per second, starting again from offset
 * 0 each time it is enabled.
 */
using UnityEngine;

public class RainFx : MonoBehaviour
{
	public Renderer myMat;

	private float currV;
	public float speedV = 10;
	
	void OnEnable () {
		currV = 0;
	}

	void Start () {

	}
	
	void Update () {
		currV += Time.deltaTime * speedV;
		myMat.material.SetTextureOffset ("_MainTex", new Vector2(0f,currV));
	}
}
