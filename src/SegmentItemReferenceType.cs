/*
 * The kinds of item reference a segment item set holds; the value is the serialized type code.
 */
public enum SegmentItemReferenceType
{
	Default,
	Rail,
	Selector
}
