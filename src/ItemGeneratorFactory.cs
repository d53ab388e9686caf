/*
 * Maps ItemGeneratorType values to generator instances for the data serializer, so a stored
 * integer type can be turned back into the right subclass and an instance back into its integer.
 */
using System.Collections.Generic;
public class ItemGeneratorFactory : IDataSerializableFactory {
        private static ItemGeneratorFactory factory = new ItemGeneratorFactory();
        public static ItemGeneratorFactory Instance {
                get {
                        return factory;
                }
        }

        /// <summary>
        /// Any value without a case, including None, yields a base ItemGenerator whose
        /// GenerateItems returns null.
        /// </summary>
        public static ItemGenerator GetGenerator(ItemGeneratorType type) {
                switch(type) {
                        case ItemGeneratorType.Simple:
                                return new ItemGeneratorSimple();

                        case ItemGeneratorType.Random:
                                return new ItemGeneratorRandom();

                        case ItemGeneratorType.Coins:
                                return new ItemGeneratorCoins();

                        case ItemGeneratorType.CaveDecoration:
                                return new ItemGeneratorCaveDecoration();

                        default:
                                return new ItemGenerator(ItemGeneratorType.None);
                }
        }

        /// <summary>
        /// Reads the type field the constructor set; data must be an ItemGenerator, since the 'as'
        /// cast yields null otherwise and the field access then throws.
        /// </summary>
        public int GetSerializableType(IDataSerializable data) {
                return (int)(data as ItemGenerator).type;
        }

        public IDataSerializable GetInstance(int type) {
                return GetGenerator((ItemGeneratorType)type);
        }

        /// <summary>
        /// None is left out, so only the four concrete generators are offered by name.
        /// </summary>
        public Dictionary<int, string> GetTypes() {
                Dictionary<int, string> types = new Dictionary<int, string>();
                types[(int)ItemGeneratorType.Simple] = "Simple";
                types[(int)ItemGeneratorType.Random] = "Random";
                types[(int)ItemGeneratorType.Coins] = "Coins";
                types[(int)ItemGeneratorType.CaveDecoration] = "CaveDecoration";

                return types;
        }
}
