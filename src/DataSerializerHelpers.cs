/*
 * Converts Unity value types, and a Transform's local pose, to flat float or int arrays and back.
 * Each Serialize overload writes components in a fixed order, and the matching Deserialize method
 * reads that same order. A Deserialize call falls back to the supplied default when the array is
 * null or has the wrong length, so data of an unexpected shape never throws.
 */
using UnityEngine;

public class DataSerializerHelpers
{
	public static float[] Serialize(Vector2 value)
	{
		return new float[] { value.x, value.y };
	}
	
	/// <summary>
	/// Only an array of exactly two elements is used; for example, a three-element array returns
	/// defaultValue unchanged.
	/// </summary>
	public static Vector2 DeserializeVector2(float[] data, Vector2 defaultValue)
	{
		Vector2 value = defaultValue;
		if(data != null && data.Length == 2)
		{
			value.x = data[0];
			value.y = data[1];
		}
		
		return value;
	}
	
	public static float[] Serialize(Vector3 value)
	{
		return new float[] { value.x, value.y, value.z };
	}
	
	public static Vector3 DeserializeVector3(float[] data, Vector3 defaultValue)
	{
		Vector3 value = defaultValue;
		if(data != null && data.Length == 3)
		{
			value.x = data[0];
			value.y = data[1];
			value.z = data[2];
		}
		
		return value;
	}

	public static float[] Serialize(Vector3[] value)
	{
		// A null input array yields null rather than an empty array.
		if (value != null) {
			// Element i occupies slots i*3 to i*3+2, so two vectors give six floats laid out as
			// x0,y0,z0,x1,y1,z1.
			float[] ret = new float[value.Length * 3];
			for(int i = 0; i < value.Length; ++i)
			{
				ret[i*3  ] = value[i].x;
				ret[i*3+1] = value[i].y;
				ret[i*3+2] = value[i].z;
			}
			return ret;
		}
		return null;
	}

	public static Vector3[] DeserializeVector3Array(float[] data, Vector3[] defaultValue)
	{
		Vector3[] value = defaultValue;
		if(data != null)
		{
			// Integer division drops any trailing floats that do not form a full triple, so seven
			// floats give two vectors and the seventh is ignored. An empty array gives an empty
			// result, not the default.
			value = new Vector3[data.Length/3];
			for(int i = 0; i < data.Length/3; ++i)
			{
				value[i].x = data[i*3];
				value[i].y = data[i*3+1];
				value[i].z = data[i*3+2];
			}
		}
		
		return value;
	}
	
	public static float[] Serialize(Quaternion value)
	{
		return new float[] { value.x, value.y, value.z, value.w };
	}
	
	public static Quaternion DeserializeQuaternion(float[] data, Quaternion defaultValue)
	{
		Quaternion value = defaultValue;
		if(data != null && data.Length == 4)
		{
			value.x = data[0];
			value.y = data[1];
			value.z = data[2];
			value.w = data[3];
		}
		
		return value;
	}
	
	public static float[] Serialize(Color value)
	{
		return new float[] { value.r, value.g, value.b, value.a };
	}
	
	public static Color DeserializeColor(float[] data, Color defaultValue)
	{
		Color value = defaultValue;
		if(data != null && data.Length == 4)
		{
			value.r = data[0];
			value.g = data[1];
			value.b = data[2];
			value.a = data[3];
		}
		
		return value;
	}
	
	public static int[] Serialize(Color32 value)
	{
		// Byte channels widen to int here and are narrowed back with a byte cast on deserialize.
		return new int[] { value.r, value.g, value.b, value.a };
	}
	
	public static Color32 DeserializeColor32(int[] data, Color32 defaultValue)
	{
		Color32 value = defaultValue;
		if(data != null && data.Length == 4)
		{
			value.r = (byte)data[0];
			value.g = (byte)data[1];
			value.b = (byte)data[2];
			value.a = (byte)data[3];
		}
		
		return value;
	}
	
	public static float[] Serialize(Transform value)
	{
		// The layout is position at 0–2, scale at 3–5 and rotation x,y,z,w at 6–9, all in local
		// space.
		float[] valueArray = new float[10];
		Vector3 valuePosition = value.localPosition;
		Vector3 valueScale = value.localScale;
		Quaternion valueRotation = value.localRotation;
		valueArray[0] = valuePosition.x; valueArray[1] = valuePosition.y; valueArray[2] = valuePosition.z;
		valueArray[3] = valueScale.x; valueArray[4] = valueScale.y; valueArray[5] = valueScale.z;
		valueArray[6] = valueRotation.x; valueArray[7] = valueRotation.y; valueArray[8] = valueRotation.z; valueArray[9] = valueRotation.w;
		return valueArray;
	}
	
	/// <summary>
	/// Writes the ten values into the passed Transform itself and returns that same Transform; with
	/// a null or wrongly sized array the Transform is left untouched.
	/// </summary>
	public static Transform DeserializeTransform(float[] data, Transform defaultValue)
	{
		if(data != null && data.Length == 10)
		{
			Vector3 valuePosition = new Vector3(data[0], data[1], data[2]);
			Vector3 valueScale = new Vector3(data[3], data[4], data[5]);
			Quaternion valueRotation = new Quaternion(data[6], data[7], data[8], data[9]);
			defaultValue.localPosition = valuePosition;
			defaultValue.localScale = valueScale;
			defaultValue.localRotation = valueRotation;
		}
		return defaultValue;
	}
}
