/*
 * Base for seeded item generators: the public GenerateItems seeds rnd and then calls the protected
 * overload that subclasses override, and the base version of that overload returns null.
 */
using System.Collections.Generic;
public class ItemGenerator : IDataSerializable {
        public ItemGeneratorType type;

        [DataSerializable]
        public float probability = 1f;
        protected RandomGenerator rnd = new RandomGenerator();

        /// <summary>
        /// Shared by every generator instance; each override here clears it first and returns a
        /// ToArray copy, so callers never hold the list itself.
        /// </summary>
        protected static List<ItemReference> items = new List<ItemReference>();

        public ItemGenerator(ItemGeneratorType type) {
                this.type = type;
        }

        public ItemReference[] GenerateItems(TrackChunk trackChunk, int randomSeed) {
                rnd.Init(randomSeed);
                return GenerateItems(trackChunk);
        }

        protected virtual ItemReference[] GenerateItems(TrackChunk trackChunk) {
                return null;
        }

        public virtual void Serialize(DataSerializer dataSerializer) {
                dataSerializer.Serialize("probability", ref probability);
        }
}
