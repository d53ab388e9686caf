/*
 * Scatters amount copies of one itemId at random waypoints within the middle rangeLength share of
 * a chunk. Each copy gets a random lateral distance on a random side, a random scale between
 * scaleFrom and scaleTo, and a height scaled from the waypoint height. All randomness comes from
 * rnd in a fixed call order, so the same seed and settings give the same layout, and reordering
 * the calls changes it.
 */
using UnityEngine;

public class ItemGeneratorSimple : ItemGenerator {

        [DataSerializable]
        public string itemId;

        [DataSerializable]
        public float minRangeWidth;

        [DataSerializable]
        public float normalizedHeight;

        [DataSerializable]
        public float heightOffset = 0f;

        [DataSerializable]
        public int amount = 1;

        [DataSerializable]
        public float rangeLength = 0.9f;

        [DataSerializable]
        public float rangeWidth = 0.7f;

        [DataSerializable]
        public Vector3 scaleFrom = Vector3.one;

        [DataSerializable]
        public Vector3 scaleTo = Vector3.one;

        public ItemGeneratorSimple() : base(ItemGeneratorType.Simple) { }

        public override void Serialize(DataSerializer dataSerializer) {
                base.Serialize(dataSerializer);

                dataSerializer.Serialize("itemId", ref itemId);
                dataSerializer.Serialize("amount", ref amount);
                dataSerializer.Serialize("rangeLength", ref rangeLength);
                dataSerializer.Serialize("rangeWidth", ref rangeWidth);
                dataSerializer.Serialize("minRangeWidth", ref minRangeWidth);
                dataSerializer.Serialize("normalizedHeight", ref normalizedHeight);
                dataSerializer.Serialize("heightOffset", ref heightOffset);
                dataSerializer.Serialize("scaleFrom", ref scaleFrom);
                dataSerializer.Serialize("scaleTo", ref scaleTo);
        }

        protected override ItemReference[] GenerateItems(TrackChunk trackChunk) {
                items.Clear();

                TrackWaypoint[] waypoints = trackChunk.interpolatedWaypoints;

                // Trims (1 - rangeLength)/2 of the waypoints from each end: 100 waypoints with
                // rangeLength 0.9 give bounds 5 and 95.
                int minWaypointIndex = (int)((1f - rangeLength) * 0.5f * waypoints.Length);
                int maxWaypointIndex = (waypoints.Length - (int)((1f - rangeLength) * 0.5f * waypoints.Length));
                for(int i = 0; i < amount; i++) {

                        // Lateral distance is a fraction of halfWidth between minRangeWidth and
                        // rangeWidth; the coin flip below mirrors it to the other side.
                        float sideFactor = rnd.Range(minRangeWidth, rangeWidth);
                        if(rnd.value > 0.5f) {
                                sideFactor = -sideFactor;
                        }

                        TrackWaypoint waypoint = waypoints[rnd.Range(minWaypointIndex, maxWaypointIndex)];

                        ItemReference item = new ItemReference();
                        // One interpolation factor serves all three axes, so the scale moves along
                        // the straight line between the two vectors.
                        Vector3 selectedScale = Vector3.Lerp(scaleFrom, scaleTo, rnd.value);
                        item.trackDistance = (float)waypoint.trackDistanceNormalized;
                        // Offset from the waypoint position, lifted along GetTrackNormal by
                        // height*normalizedHeight + heightOffset; normalizedHeight 0.5 on a height
                        // of 4 with offset 1 lifts by 3.
                        item.positionOffset = waypoint.GetTrackPosition(sideFactor * waypoint.halfWidth) - waypoint.position + waypoint.GetTrackNormal(sideFactor * waypoint.halfWidth) * (waypoint.height * normalizedHeight + heightOffset);
                        item.trackRotation = Quaternion.identity;
                        item.scale = selectedScale;
                        item.itemId = itemId;

                        items.Add(item);
                }

                return items.ToArray();
        }
}
