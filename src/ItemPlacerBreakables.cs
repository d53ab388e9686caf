/*
 * Lets the inherited random-on-track placer add breakables to a chunk only outside the tutorial
 * and introduction, when the chunk's track mesh has a floor and the game mode allows automatic
 * breakables.
 */
using UnityEngine;

public class ItemPlacerBreakables : ItemPlacerRandomOnTrack {

        public override bool ShouldAddItems(TrackChunkBehavior chunkBehavior) {
                if(MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive || MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive()) {
                        return false;
                }

                if(!chunkBehavior.chunk.trackMeshGenerator.hasFloor) {
                        return false;
                }

                if(!GameModeManager.AllowAutomaticBreakables()) {
                        return false;
                }

                return true;
        }
}
