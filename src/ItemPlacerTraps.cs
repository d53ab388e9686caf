/*
 * Decides which chunks get automatically placed traps and which trap ids may be used, and in
 * versus modes takes spacing and grouping from the current versus data.
 */
using UnityEngine;

public class ItemPlacerTraps : ItemPlacerRandomOnTrack {
        
        public override bool ShouldAddItems(TrackChunkBehavior chunkBehavior) {
                if(MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive || MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive()) {
                        return false;
                }

                if(!chunkBehavior.chunk.trackMeshGenerator.hasFloor) {
                        return false;
                }

                if(!GameModeManager.AllowAutomaticTraps()) {
                        return false;
                }

                // Chunks whose absoluteDistance reaches the versus track length get no traps.
                if(GameModeManager.IsAnyVersusMode() && chunkBehavior.chunk.absoluteDistance >= MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.length) {
                        return false;
                }

                return true;
        }

        /// <summary>
        /// In versus, the candidate ids go through StringUtil.FilterStringArray against the versus
        /// track's itemsIds; other modes keep the base filtering.
        /// </summary>
        protected override string[] FilterActiveItemIds(string[] itemIds) {
                if(GameModeManager.IsAnyVersusMode()) {
                        return StringUtil.FilterStringArray(itemIds, MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.itemsIds);
                }

                return base.FilterActiveItemIds(itemIds);
        }

        public override void Reset() {
                // Runs first so the versus values below take precedence.
                base.Reset();
                if(GameModeManager.IsAnyVersusMode()) {
                        VersusData currentData = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus;

                        this.averageItemSeparationMeters = currentData.trapsPlacer.averageSeparationMeters;
                        this.startingDistanceWithoutItems = currentData.trapsPlacer.startingDistanceWithoutItems;
                        this.minDistanceBetweenItemsGroup = currentData.trapsPlacer.minDistanceBetweenGroups;
                        this.maxDistanceBetweenItemsGroup = currentData.trapsPlacer.maxDistanceBetweenGroups;
                        this.maxItemsInGroup = currentData.trapsPlacer.maxItemsInGroup;
                        // Unlike nitros, floor distance is pinned to 0 rather than read from
                        // versus data; scale is fixed at 1, rotation at 0 and floor angle
                        // tolerance at 10.
                        this.minFloorDistance = this.maxFloorDistance = 0f;
                        this.minScale = this.maxScale = 1f;
                        this.minRotation = this.maxRotation = 0f;
                        this.maxFloorAngleTolerance = 10f;
                }
        }
}
