/*
 * Shows a world-space panel whose canvas group starts invisible, fades in or out over half a
 * second on request, and turns to face the camera's direction while it is visible.
 */
using UnityEngine;
using DG.Tweening;

public class InGameInfo : MonoBehaviour
{
	Character myChar;

	CanvasGroup canvas;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GetComponent<CanvasGroup>();
		canvas.alpha = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
    	if(canvas.alpha > 0.0f)
    	{
    		Vector3 targetPostition = transform.position +
	            GameController.Instance.mainCamera.transform.rotation * Vector3.forward;
	        Vector3 targetOrientation = GameController.Instance.mainCamera.transform.rotation * Vector3.up;
	        transform.LookAt(targetPostition, targetOrientation);
    	}
    }

    public void FadeIn()
    {
    	// Killing the running tween lets FadeOut reverse a half-done FadeIn from its current
    	// alpha.
    	canvas.DOKill();
    	canvas.DOFade(1.0f, 0.5f).SetEase(Ease.Linear);
    }

	public void FadeOut()
    {
    	canvas.DOKill();
    	canvas.DOFade(0.0f, 0.5f).SetEase(Ease.Linear);
    }
}
