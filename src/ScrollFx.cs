/*
 * Scrolls the material's main texture offset each frame, at speedH horizontally and speedV
 * vertically per second, with no wrap or reset.
 */
using UnityEngine;

public class ScrollFx : MonoBehaviour
{
	public Renderer myMat;

	private float currV;
	private float currH;
	public float speedV = 10;
	public float speedH = 10;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		currV += Time.deltaTime * speedV;
		currH += Time.deltaTime * speedH;
		myMat.material.SetTextureOffset ("_MainTex", new Vector2(currH,currV));
	}
}
