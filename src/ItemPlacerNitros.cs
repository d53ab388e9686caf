/*
 * Decides which chunks get automatically placed nitros and, in versus modes, replaces the
 * inherited random-on-track settings with the nitro settings of the current versus data.
 */
using UnityEngine;

public class ItemPlacerNitros : ItemPlacerRandomOnTrack {

        public override bool ShouldAddItems(TrackChunkBehavior chunkBehavior) {
                if(MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive || MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive()) {
                        return false;
                }

                if(!chunkBehavior.chunk.trackMeshGenerator.hasFloor) {
                        return false;
                }

                if(!GameModeManager.AllowAutomaticNitros()) {
                        return false;
                }

                // In versus, chunks whose absoluteDistance is at or beyond the versus track length
                // get no nitros.
                if(GameModeManager.IsAnyVersusMode() && chunkBehavior.chunk.absoluteDistance >= MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.length) {
                        return false;
                }

                return true;
        }

        public override void Reset() {
                // The base reset runs first so the versus values below overwrite whatever it sets.
                base.Reset();
                if(GameModeManager.IsAnyVersusMode()) {
                        VersusData currentData = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus;

                        this.averageItemSeparationMeters = currentData.nitrosPlacer.averageSeparationMeters;
                        this.startingDistanceWithoutItems = currentData.nitrosPlacer.startingDistanceWithoutItems;
                        this.minDistanceBetweenItemsGroup = currentData.nitrosPlacer.minDistanceBetweenGroups;
                        this.maxDistanceBetweenItemsGroup = currentData.nitrosPlacer.maxDistanceBetweenGroups;
                        this.maxItemsInGroup = currentData.nitrosPlacer.maxItemsInGroup;
                        this.minFloorDistance = currentData.nitrosPlacer.minFloorDistance;
                        this.maxFloorDistance = currentData.nitrosPlacer.maxFloorDistance;
                        // Versus placement fixes scale at 1, rotation at 0 and floor angle
                        // tolerance at 10, while spacing, grouping and floor distance come from
                        // the versus data.
                        this.minScale = this.maxScale = 1f;
                        this.minRotation = this.maxRotation = 0f;
                        this.maxFloorAngleTolerance = 10f;
                }
        }
}
