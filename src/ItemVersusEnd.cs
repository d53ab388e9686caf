/*
 * Item marking the end of a versus track; touching it only sets a flag on the avatar.
 */
using UnityEngine;

public class ItemVersusEnd : Item {
        public bool hideRenderersWhilePlaying = true;

        public override void Awake() {
                base.Awake();

                if(hideRenderersWhilePlaying) {
                        // Hides all child renderers in builds and in play mode, but leaves them
                        // visible while editing in the editor.
                        if(!Application.isEditor || Application.isPlaying) {
                                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                                foreach(Renderer renderer in renderers) {
                                        renderer.enabled = false;
                                }
                        }
                }
        }

        /// <summary>
        /// Replaces the base hit handling with the flag call alone.
        /// </summary>
        protected override void OnHitByAvatar(Avatar avatar, Collider collider) {
                avatar.flags.VersusEndHit();
        }
}
