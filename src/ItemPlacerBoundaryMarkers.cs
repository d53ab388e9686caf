/// <summary>
/// Limits automatic boundary markers to chunks whose sidewall generator is Hill, outside the
/// tutorial and introduction, and only when the game mode allows them. Reset keeps the base reset
/// and then, in any versus mode, takes the item id sequence, separations and sidewall distance from
/// the current versus data and fixes scale at 1 and rotation at 0.
/// </summary>
public class ItemPlacerBoundaryMarkers : ItemPlacerSequenceOnSidewall {

        public override bool ShouldAddItems(TrackChunkBehavior chunkBehavior) {
                if(MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive || MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive()) {
                        return false;
                }

                if(chunkBehavior.chunk.sidewallMeshGenerator.type != SidewallMeshGeneratorType.Hill) {
                        return false;
                }

                if(!GameModeManager.AllowAutomaticBoundaryMarkers()) {
                        return false;
                }

                return true;
        }

        public override void Reset() {
                base.Reset();
                if(GameModeManager.IsAnyVersusMode()) {
                        VersusData currentData = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus;

                        this.itemIdsSequence = currentData.boundaryMarkersPlacer.itemIds;
                        this.separationsBetweenItems = currentData.boundaryMarkersPlacer.separationBetweenItems;
                        this.sidewallDistance = currentData.boundaryMarkersPlacer.sidewallDistance;
                        this.minScale = this.maxScale = 1f;
                        this.minRotation = this.maxRotation = 0f;
                }
        }
}
