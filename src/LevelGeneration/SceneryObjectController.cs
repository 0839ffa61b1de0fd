/*
 * Animates one wall or floor piece in and out of view. Start records the resting position and
 * hides the piece. ShowObject waits a delay scaled by distance to the player, then Render enables
 * renderers and slides ground up 3 or walls down 5 units, calling the optional notify when done.
 * Hide disables renderers and moves the piece out of place at once, calling notify synchronously.
 */
using DG.Tweening;
using UnityEngine;

namespace LevelGeneration
{
    public class SceneryObjectController : MonoBehaviour
    {
        public delegate void NotifyDelegate();
        
        public EnvironmentType environmentType;
        public SceneryType sceneryType;
        public int id;
        /// <summary>
        /// When true, ShowObject skips both waits and Render drops a wall into place without
        /// tweening.
        /// </summary>
        public bool instant;

        private LevelGenerator generator;
        private Vector3 initialPos;
        private void Start()
        {
            // Kept so the wall animation can snap back to it after the punch effect.
            this.initialPos = this.transform.position;
            generator = GameController.Instance.levelGenerator;
            Hide();
        }

        public void Hide(NotifyDelegate notify = null)
        {
            UpdateRenderers(false);
            if (sceneryType.Equals(SceneryType.Ground))
            {
                this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - 3, transform.position.z);
            }
            else if (sceneryType.Equals(SceneryType.Wall))
            {
                this.transform.position =  new Vector3(this.transform.position.x, this.transform.position.y + 5, transform.position.z);
            }
            
            if(null != notify) notify();
        }

        /// <summary>
        /// Non-instant example: distance 10, maxPlayerDistance 20 and min_time 0.1 give a second
        /// wait of 10/20 + 0.1 = 0.6 seconds, so nearer pieces appear first.
        /// </summary>
        public void ShowObject(float delay, float min_time, NotifyDelegate notify = null)
        {
            DOTween.Sequence().AppendInterval(instant ? 0 : delay)
                .AppendCallback(() =>
                {                    
                    if(instant)
                    {
                        Render(notify);
                    }
                    else
                    {
                        DOTween.Sequence().AppendInterval(DistanceToPlayer() / generator.maxPlayerDistance + min_time)
                            .AppendCallback(() =>
                            {
                                Render(notify);
                            });
                    }
                });
        }

        /// <summary>
        /// Raises the generator's shared maxPlayerDistance to the largest distance seen, keeping
        /// the ratio in ShowObject at or below one.
        /// </summary>
        private float DistanceToPlayer()
        {
            var distance = Vector3.Distance(transform.position, GameController.Instance.player.transform.position);
            if (generator.maxPlayerDistance < distance) generator.maxPlayerDistance = distance;
            return distance;
        }

        private void Render(NotifyDelegate notify = null)
        {
            UpdateRenderers(true);
            if (this.sceneryType.Equals(SceneryType.Ground))
            {
                this.transform.DOLocalMoveY(this.transform.position.y + 3, 0.5f).OnComplete(() =>
                {
                    if(null != notify) notify();
                });
            }
            else if (this.sceneryType.Equals(SceneryType.Wall))
            {
                if (instant)
                {
                    this.transform.position =  new Vector3(this.transform.position.x, this.transform.position.y - 5, transform.position.z);
                    if(null != notify) notify();
                }
                else
                {
                    float duration = 0.75f;
                    this.transform.DOLocalMoveY(this.transform.position.y - 5, duration).OnComplete(() =>
                    {
                        this.transform.DOPunchPosition(new Vector3(0, 0.1f, 0), 0.2f, 10)
                            .OnComplete(() =>
                            {
                                // Clears any offset left by the punch tween.
                                transform.position = initialPos;
                                if (null != notify) notify();
                            });
                    });
                }
            }
        }

        private void UpdateRenderers(bool isActive)
        {
            var rends = this.GetComponentsInChildren<Renderer>();
            foreach (var rend in rends)
            {
                rend.enabled = isActive;
            }
        }
    }
}
