/*
 * Builds pairs of light items along both track edges of a chunk, spaced by lightsDistance, either
 * snapped to interpolated waypoints or sampled at exact distances along the chunk. Nothing is
 * produced unless addLights is on and lightsDistance exceeds 1. Each placement goes through
 * AddLights, which appends two ItemReferences to the shared items list, and that list is copied
 * out at the end.
 */
using UnityEngine;

public class ItemGeneratorCaveDecoration : ItemGenerator {

        [DataSerializable]
        public bool addLights = false;

        [DataSerializable]
        public float lightsDistance = 20f;

        [DataSerializable]
        public bool addLightsAtWaypointsOnly = true;

        public ItemGeneratorCaveDecoration() : base(ItemGeneratorType.CaveDecoration) { }

        public override void Serialize(DataSerializer dataSerializer) {
                base.Serialize(dataSerializer);

                dataSerializer.Serialize("addLights", ref addLights);
                dataSerializer.Serialize("lightsDistance", ref lightsDistance);
                dataSerializer.Serialize("addLightsAtWaypointsOnly", ref addLightsAtWaypointsOnly);
        }

        protected override ItemReference[] GenerateItems(TrackChunk trackChunk) {
                items.Clear();

                // Requiring more than 1 also keeps the distance-stepping loop below from never
                // ending when lightsDistance is zero or negative.
                if(addLights && lightsDistance > 1f) {

                        if(addLightsAtWaypointsOnly) {
                                TrackWaypoint[] waypoints = trackChunk.interpolatedWaypoints;

                                // Holds the track distance walked since the last placement, and a
                                // light pair goes at the first waypoint where it reaches
                                // lightsDistance. With waypoints 6 apart and lightsDistance 20 the
                                // sum runs 6, 12, 18, 24, so the first pair lands at waypoint 4,
                                // and the reset drops the extra 4 instead of carrying it over.
                                float distanceCounter = 0f;
                                for(int i = 0; i < waypoints.Length; i++) {
                                        if(distanceCounter >= lightsDistance) {
                                                AddLights(waypoints[i]);
                                                distanceCounter = 0f;
                                        }

                                        // The last waypoint has no successor, so nothing is added
                                        // after it.
                                        if(i + 1 < waypoints.Length) {
                                                distanceCounter += waypoints[i + 1].trackDistanceAbsolute - waypoints[i].trackDistanceAbsolute;
                                        }
                                }
                        } else {
                                float chunkLength = trackChunk.Length();
                                // Starts one spacing in, so no pair sits at offset zero, and stops
                                // before the chunk end; a 50-long chunk with spacing 20 gets pairs
                                // at 20 and 40.
                                for(float offset = lightsDistance; offset < chunkLength; offset += lightsDistance) {
                                        TrackChunkHitInfo hitInfo = trackChunk.CalculateHitInfo(offset);
                                        AddLights(hitInfo.waypoint);
                                }
                        }
                }

                return items.ToArray();
        }

        /// <summary>
        /// Places two items at +halfWidth and -halfWidth across the waypoint, each stored as an
        /// offset from the waypoint position and lifted along the GetTrackNormal vector by half the
        /// waypoint height; both use the squashed scale (1, 0.5, 1) and the fixed id string shown.
        /// </summary>
        private void AddLights(TrackWaypoint waypoint) {
                ItemReference i;
                i = new ItemReference();
                i.trackDistance = (float)waypoint.trackDistanceNormalized;
                i.trackRotation = Quaternion.identity;
                i.scale = new Vector3(1f, 0.5f, 1f);
                i.itemId = "tree";
                i.positionOffset = waypoint.GetTrackPosition(waypoint.halfWidth) - waypoint.position + waypoint.GetTrackNormal(waypoint.halfWidth) * (waypoint.height * 0.5f);
                items.Add(i);

                i = new ItemReference();
                i.trackDistance = (float)waypoint.trackDistanceNormalized;
                i.trackRotation = Quaternion.identity;
                i.scale = new Vector3(1f, 0.5f, 1f);
                i.itemId = "tree";
                i.positionOffset = waypoint.GetTrackPosition(-waypoint.halfWidth) - waypoint.position + waypoint.GetTrackNormal(-waypoint.halfWidth) * (waypoint.height * 0.5f);
                items.Add(i);
        }
}
