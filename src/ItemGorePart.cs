/*
 * Shrinks a gore piece to nothing over FADEOUT_LENGTH seconds and then deactivates it, or
 * deactivates it at once when no camera renders it any more.
 */
using UnityEngine;

public class ItemGorePart : MonoBehaviour {
        public ItemGoreType type;

        private const float FADEOUT_LENGTH = 2f;
        private float timeCounter;
        private Transform trans;
        private Vector3 originalScale;

        /// <summary>
        /// Must run before Update or Reset, which both use trans and originalScale.
        /// </summary>
        public void Initialize() {
                trans = transform;
                originalScale = trans.localScale;
        }

        public void Update() {
                timeCounter += Time.deltaTime;

                float f = timeCounter / FADEOUT_LENGTH;
                // Quadratic shrink: at 1 second f is 0.5 and the scale is 0.75 of the original.
                trans.localScale = originalScale * (1f - f*f);

                if(timeCounter > FADEOUT_LENGTH) {
                        gameObject.SetActive(false);
                }
        }

        /// <summary>
        /// Restores full size and restarts the fade so the piece can be reused.
        /// </summary>
        public void Reset() {
                timeCounter = 0f;
                trans.localScale = originalScale;
        }

        private void OnBecameInvisible() {
                gameObject.SetActive(false);
        }
}
