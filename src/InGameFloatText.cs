/*
 * Drives a pooled world-space text popup. ShowText fades it in, lifts the text upward and, after
 * the fade-out, returns the object to the "FloatText" pool. While the popup is visible, Update
 * keeps it turned to face the main camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class InGameFloatText : MonoBehaviour, IPooledObject
{
    public Text myText;
    CanvasGroup canvas;

    void Update()
    {
        // Fetched lazily because canvas is otherwise set only in OnObjectSpawn or ShowText.
        if (!canvas) canvas = GetComponent<CanvasGroup>();

        if (canvas.alpha > 0)
        {
            // Looks at a point one unit along the camera's forward axis and uses the camera's up
            // vector, so the text stays parallel to the view plane rather than pointing at the
            // camera position.
            Vector3 forward = transform.position + GameController.Instance.mainCamera.transform.rotation * Vector3.forward;
            Vector3 up = GameController.Instance.mainCamera.transform.rotation * Vector3.up;

            transform.LookAt(forward, up);
        }
    }

    public void ShowText(string text)
    {
        if (!canvas) canvas = GetComponent<CanvasGroup>();

        canvas.alpha = 0;
        myText.text = text;

        // Stops fades left from an earlier ShowText so a reused object is not faded out by old
        // tweens.
        canvas.DOKill();
        // Timing: 0.125 s fade-in, then a 1 s hold and a 0.125 s fade-out, with the pool return at
        // 1.5 s after the fade-in ends (1.625 s after ShowText).
        canvas.DOFade(1, 0.125f).SetEase(Ease.Linear).OnComplete(() =>
        {
            canvas.DOFade(0, 0.125f).SetEase(Ease.Linear).SetDelay(1);
            Invoke("OnObjectDestroy", 1.5f);
        });

        myText.rectTransform.DOKill();
        myText.rectTransform.DOLocalMoveY(myText.rectTransform.localPosition.y + 1f, 1.25f);
    }

    public void OnObjectSpawn()
    {
        canvas = GetComponent<CanvasGroup>();
    }

    public void OnObjectDestroy()
    {
        // The rise is relative to the current local position, so resetting here stops the offset
        // from building up across reuses.
        myText.rectTransform.localPosition = Vector3.zero;
	   ObjectPooler.Instance.EnqueueToPool("FloatText", gameObject);
    }
}
