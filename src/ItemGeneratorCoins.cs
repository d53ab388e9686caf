/*
 * Places a straight run of coinsAmount items, coinsSeparation waypoints apart, at one random
 * lateral position along a chunk; chunks with too few interpolated waypoints get none.
 */
using UnityEngine;

public class ItemGeneratorCoins : ItemGenerator {

        [DataSerializable]
        public int coinsSeparation = 2;

        [DataSerializable]
        public int coinsAmount = 8;

        public ItemGeneratorCoins() : base(ItemGeneratorType.Coins) { }

        public override void Serialize(DataSerializer dataSerializer) {
                base.Serialize(dataSerializer);

                dataSerializer.Serialize("coinsSeparation", ref coinsSeparation);
                dataSerializer.Serialize("coinsAmount", ref coinsAmount);
        }

        protected override ItemReference[] GenerateItems(TrackChunk trackChunk) {
                items.Clear();

                TrackWaypoint[] waypoints = trackChunk.interpolatedWaypoints;

                // Needs more than separation*amount+5 waypoints, which with the defaults 2 and 8
                // means over 21. For 30 waypoints startIndex falls between 2 and 13, so the last
                // coin at startIndex+14 is at most index 27, inside the array.
                if(waypoints.Length > coinsSeparation * coinsAmount + 5) {
                        int startIndex = rnd.Range(2, (waypoints.Length - coinsSeparation * coinsAmount - 1));
                        // One sideFactor for the whole run keeps the coins in a line, at most 70%
                        // of the half width from the centre.
                        float sideFactor = rnd.Range(-0.7f, 0.7f);
                        for(int i = 0; i < coinsAmount; i++) {
                                TrackWaypoint waypoint = waypoints[startIndex];

                                ItemReference item = new ItemReference();
                                item.trackDistance = (float)waypoint.trackDistanceNormalized;
                                // Offset from the waypoint position to the chosen lateral point,
                                // raised one unit along the GetTrackNormal vector.
                                item.positionOffset = waypoint.GetTrackPosition(sideFactor * waypoint.halfWidth) - waypoint.position + waypoint.GetTrackNormal(sideFactor * waypoint.halfWidth) * 1f;
                                item.scale = Vector3.one;
                                item.itemId = "skully";

                                items.Add(item);

                                startIndex += coinsSeparation;
                        }
                }

                return items.ToArray();
        }
}
