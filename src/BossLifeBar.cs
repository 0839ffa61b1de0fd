/*
 * Slides a boss health bar in and out with one-second DOTween moves to local y 450 or 650, and
 * tweens its fill toward a fraction clamped to 0–1 over 0.25 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossLifeBar : MonoBehaviour
{

    public Image lifeBar;
    
    private RectTransform barBlock;
    

    void Start () {
        barBlock = GetComponent<RectTransform>();
    }
    
    void Update () {
        
    }

    public void ActiveBar() {
        barBlock.DOLocalMoveY(450, 1);
    }
    public void DeactiveBar() {
        barBlock.DOLocalMoveY(650, 1);
    }

    public void UpdateBar(float perc) {
        perc = Mathf.Clamp01(perc);
        lifeBar.DOFillAmount(perc, 0.25f);
    }
}
