/*
 * Picks one child generator per call by weighted chance on each child's probability and returns
 * that child's items; an empty generators array yields an empty array.
 */
using UnityEngine;

public class ItemGeneratorRandom : ItemGenerator {

        [DataSerializable(factory = typeof(ItemGeneratorFactory))]
        public ItemGenerator[] generators = new ItemGenerator[0];

        private bool randomGeneratorInitialized = false;
        private float sumProbability = 0f;

        public ItemGeneratorRandom() : base(ItemGeneratorType.Random) { }

        public override void Serialize(DataSerializer dataSerializer) {
                base.Serialize(dataSerializer);
                dataSerializer.Serialize("generators", ref generators, ItemGeneratorFactory.Instance);
        }

        /// <summary>
        /// Sums the weights only on first use, so later edits to generators or their probabilities
        /// are not picked up by this instance.
        /// </summary>
        private void InitRandomGenerators() {
                if(!randomGeneratorInitialized) {
                        randomGeneratorInitialized = true;
                        sumProbability = 0f;
                        foreach(ItemGenerator generator in generators) {
                                sumProbability += generator.probability;
                        }
                }
        }

        protected override ItemReference[] GenerateItems(TrackChunk trackChunk) {
                InitRandomGenerators();

                ItemGenerator selectedGenerator = null;
                // Walks the weights until the remainder drops to zero. With probabilities 1 and 3
                // the sum is 4, and rnd.value 0.5 gives 2; after subtracting 1 the rest is 1,
                // after 3 it is -2, so the second child is picked. The last child is taken
                // regardless, which covers float rounding.
                float rndValue = rnd.value * sumProbability;
                for(int i = 0; i < generators.Length; i++) {
                        rndValue -= generators[i].probability;
                        if(rndValue <= 0f || i == generators.Length - 1) {
                                selectedGenerator = generators[i];
                                break;
                        }
                }

                if(selectedGenerator != null) {
                        // The public overload reseeds the child's own rnd with this generator's
                        // randomSeed, so the child's output repeats for the same seed.
                        return selectedGenerator.GenerateItems(trackChunk, rnd.randomSeed);
                }

                return new ItemReference[0];
        }
}
