/*
 * Maps SegmentItemReferenceType values to segment item reference instances for the data
 * serializer, choosing the Rail or Selector subclass or the plain base type.
 */
using System.Collections.Generic;
public class SegmentItemReferenceFactory : IDataSerializableFactory {
        private static SegmentItemReferenceFactory factory = new SegmentItemReferenceFactory();
        public static SegmentItemReferenceFactory Instance {
                get {
                        return factory;
                }
        }

        /// <summary>
        /// Any other value, including Default, gives a plain SegmentItemReference.
        /// </summary>
        public SegmentItemReference GetGenerator(SegmentItemReferenceType type) {
                switch(type) {
                        case SegmentItemReferenceType.Rail:
                                return new SegmentItemReferenceRail();

                        case SegmentItemReferenceType.Selector:
                                return new SegmentItemReferenceSelector();

                        default:
                                return new SegmentItemReference();
                }
        }

        /// <summary>
        /// Takes the type from the runtime class instead of a stored field, so anything that is
        /// neither Rail nor Selector, null included, reports Default, and GetInstance on the result
        /// builds the matching class.
        /// </summary>
        public int GetSerializableType(IDataSerializable data) {
                if(data is SegmentItemReferenceRail) {
                        return (int)SegmentItemReferenceType.Rail;
                }
                if(data is SegmentItemReferenceSelector) {
                        return (int)SegmentItemReferenceType.Selector;
                }

                return (int)SegmentItemReferenceType.Default;
        }

        public IDataSerializable GetInstance(int type) {
                return GetGenerator((SegmentItemReferenceType)type);
        }

        /// <summary>
        /// Lists all three types by name, Default included.
        /// </summary>
        public Dictionary<int, string> GetTypes() {
                Dictionary<int, string> types = new Dictionary<int, string>();
                types[(int)SegmentItemReferenceType.Default] = "Default";
                types[(int)SegmentItemReferenceType.Rail] = "Rail";
                types[(int)SegmentItemReferenceType.Selector] = "Selector";

                return types;
        }
}
