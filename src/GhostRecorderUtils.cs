/*
 * Converts floats to and from Half's 16-bit raw value, reusing one static Half.
 */
using System;

public class GhostRecorderUtils
{
	static Half h;

	public static ushort MapFloatToShort( float f ) 
	{
		return ((Half)f).RawValue;
	}

	public static float MapShortToFloat( ushort s ) 
	{
		h.RawValue = s;
		return h;
	}
}
