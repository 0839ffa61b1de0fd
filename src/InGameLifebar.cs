/*
 * Draws a character's floating life bar. Each frame it compares current HP with the last value
 * seen. On a change while HP is above zero, it snaps the front fill, lets a trailing fill catch up
 * after a delay, and briefly shows the bar. While visible, the bar faces the camera's direction.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InGameLifebar : MonoBehaviour
{
	public Image tempFill;
	public Image frontFill;

	Character myChar;

	CanvasGroup canvas;

	float lastHp = 0.0f;

	// Start is called before the first frame update
	void Start()
	{
	    canvas = GetComponent<CanvasGroup>();
	    myChar = GetComponentInParent<Character>();
	    // Seeding from current HP keeps the bar hidden until the first actual change.
	    lastHp = myChar.currentHP;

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

		if(myChar.currentHP > 0 && lastHp != myChar.currentHP)
		{
			lastHp = myChar.currentHP;
			
			frontFill.fillAmount = Mathf.Clamp01(myChar.currentHP/myChar.maxHP);
			tempFill.DOKill();
			tempFill.DOFillAmount(frontFill.fillAmount, 1).
				SetDelay(1).SetEase(Ease.Linear);
			canvas.DOKill();
			canvas.DOFade(1.0f, 0.5f).SetEase(Ease.Linear).
				OnComplete(()=> { canvas.DOFade(0.0f, 0.5f).SetDelay(3.0f).SetEase(Ease.Linear); } );
		}
	}
}
