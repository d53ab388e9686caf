/*
 * A half-precision float (IEEE 754 binary16) kept as its 16 raw bits, for the compact ghost
 * recordings. Converting from float rounds to nearest, ties to even; too large values become
 * infinity, too small ones zero or subnormal, and NaN stays NaN.
 */
using System;

public struct Half
{
	private const int FLOAT_EXPONENT_BIAS = 127;
	private const int HALF_EXPONENT_BIAS = 15;
	private const uint HALF_SIGN_MASK = 0x8000;
	private const uint HALF_INFINITY = 0x7C00;
	private const uint HALF_QUIET_NAN_BIT = 0x0200;

	private ushort rawValue;

	/// <summary>
	/// The 16 bits as stored: sign, 5 exponent bits, 10 mantissa bits.
	/// </summary>
	public ushort RawValue
	{
		get {
			return this.rawValue;
		}
		set {
			this.rawValue = value;
		}
	}

	public static explicit operator Half ( float value )
	{
		var half = new Half ();
		half.rawValue = FloatToHalfBits ( value );
		return half;
	}

	public static implicit operator float ( Half value )
	{
		return HalfBitsToFloat ( value.rawValue );
	}

	private static ushort FloatToHalfBits ( float value )
	{
		uint bits = BitConverter.SingleToUInt32Bits ( value );
		uint sign = ( bits >> 16 ) & HALF_SIGN_MASK;
		int exponent = (int) ( ( bits >> 23 ) & 0xFF );
		uint mantissa = bits & 0x7FFFFF;

		if ( exponent == 0xFF )
		{
			if ( mantissa != 0 )
			{
				// NaN: keeps the top payload bits and stays a quiet NaN even if they were all low.
				return (ushort) ( sign | HALF_INFINITY | HALF_QUIET_NAN_BIT | ( mantissa >> 13 ) );
			}
			return (ushort) ( sign | HALF_INFINITY );
		}

		int halfExponent = exponent - FLOAT_EXPONENT_BIAS + HALF_EXPONENT_BIAS;

		if ( halfExponent >= 0x1F )
		{
			return (ushort) ( sign | HALF_INFINITY );
		}

		if ( halfExponent <= 0 )
		{
			// Below 2^-25 even rounding cannot reach the smallest subnormal (2^-24).
			if ( halfExponent < -10 )
			{
				return (ushort) sign;
			}

			// Subnormal: the full 24-bit significand counted in units of 2^-24.
			uint significand = mantissa | 0x800000;
			int shift = 14 - halfExponent;
			uint subnormal = significand >> shift;
			uint remainder = significand & ( ( 1u << shift ) - 1 );
			uint halfway = 1u << ( shift - 1 );
			if ( remainder > halfway || ( remainder == halfway && ( subnormal & 1 ) != 0 ) )
			{
				// May carry into the smallest normal, whose bits follow on directly.
				subnormal ++;
			}
			return (ushort) ( sign | subnormal );
		}

		uint halfBits = ( (uint) halfExponent << 10 ) | ( mantissa >> 13 );
		uint rest = mantissa & 0x1FFF;
		if ( rest > 0x1000 || ( rest == 0x1000 && ( halfBits & 1 ) != 0 ) )
		{
			// A carry out of the mantissa raises the exponent, up to infinity past 65504.
			halfBits ++;
		}
		return (ushort) ( sign | halfBits );
	}

	private static float HalfBitsToFloat ( ushort half )
	{
		uint sign = ( (uint) half & HALF_SIGN_MASK ) << 16;
		int exponent = ( half >> 10 ) & 0x1F;
		uint mantissa = (uint) half & 0x3FF;

		if ( exponent == 0 )
		{
			// Zero or subnormal: mantissa * 2^-24, exact in a float.
			float magnitude = mantissa * ( 1.0f / 16777216.0f );
			return sign != 0 ? -magnitude : magnitude;
		}

		uint bits;
		if ( exponent == 0x1F )
		{
			bits = sign | 0x7F800000 | ( mantissa << 13 );
		} else {
			bits = sign | ( (uint) ( exponent - HALF_EXPONENT_BIAS + FLOAT_EXPONENT_BIAS ) << 23 ) | ( mantissa << 13 );
		}
		return BitConverter.UInt32BitsToSingle ( bits );
	}
}
