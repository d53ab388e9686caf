/*
 * Holds an ordered list of keyed, typed values (ints, floats, strings, nested objects and arrays
 * of these) and converts whole trees to and from bytes. ToBytes first walks the tree to collect
 * every key and string value into a table. It then writes the version, the table, and each object
 * as short type codes, short table indices and raw numbers, closing each object with an end
 * marker. FromBytes loads the table into static state and rebuilds objects taken from
 * DataSerializerPool. The tables and currentVersion are static, so only one conversion can run at
 * a time. DataObjectPool recycles objects in bulk.
 */
using System;
using System.IO;
using System.Collections.Generic;

/*
 * Data 구조화를 관리해주는 클래스
 * 	- Int
 * 	- Float
 * 	- String
 * 	- DataObject
 * 	- int[]
 * 	- float[]
 * 	- string[]
 * 	- DataObject[]
 */
public class DataObject
{
	//DataType인 경우 
	private enum DataType : int
	{
		Int = 0,
		Float = 1,
		String = 2,
		Object = 3,
		IntArray = 4,
		FloatArray = 5,
		StringArray = 6,
		ObjectArray = 7,
		
		/// <summary>
		/// Compact tags for the ints 0, 1 and -1: only the key index is written, with no four-byte
		/// value.
		/// </summary>
		Int_Zero = 100,
		Int_One = 101,
		Int_MinusOne = 102,
		
		Null = 998,
		/// <summary>
		/// Closes one object's value list; the read loop stops when it meets this code.
		/// </summary>
		EndOfObject = 999
	};

	//DataValue형태로 정리
	private struct DataValue
	{
		/// <summary>
		/// Only the field that matches type is used: iValue for Int, fValue for Float, and oValue
		/// for strings, objects and arrays.
		/// </summary>
		public string key;
		public DataType type;
		public float fValue;
		public int iValue;
		public object oValue;
		
		public DataValue(string key, float value)
		{
			this.key = key;
			type = DataType.Float;
			iValue = 0;
			fValue = value;
			oValue = null;
		}
		
		public DataValue(string key, int value)
		{
			this.key = key;
			type = DataType.Int;
			iValue = value;
			fValue = 0;
			oValue = null;
		}
		
		public DataValue(string key, DataType type, object value)
		{
			this.key = key;
			this.type = type;
			iValue = 0;
			fValue = 0;
			oValue = value;
		}
	};
	
	//Object Array - DataValue형태.
	private List<DataValue> data = new List<DataValue>(8);
	/// <summary>
	/// Factory type code of the object this data came from; it is written as a 16-bit short, so
	/// codes must fit in a short to round-trip.
	/// </summary>
	public int type;
	
	#region 버전 정리
	/// <summary>
	/// FromBytes rejects any stream stamped above VERSION. Because both thresholds equal it,
	/// streams written here always use short type codes and the string table, while lower-stamped
	/// streams use int codes and inline strings.
	/// </summary>
	private static int VERSION = 4097;
	private static int VERSION_USE_SHORT_DATA_TYPE = 4097;
	private static int VERSION_USE_STRING_TABLE = 4097;
	private static int currentVersion;
	
	/// <summary>
	/// writeStringTrable maps a string to its index and readStringTable maps an index back to its
	/// string. ToBytes fills both, and FromBytes fills only readStringTable.
	/// </summary>
	private static Dictionary<string, int> writeStringTrable = new Dictionary<string, int>(512); // 512 is for react with datas which use many key strings
	private static List<string> readStringTable = new List<string>(512); // 512 is for react with datas which use many key strings
	#endregion
	
	#region 데이터 접근
	/*
	 * 데이터 접근
	 */
	
	private bool FindValue(string key, out DataValue value)
	{
		// Linear scan where the first match wins. Since setters append, SetInt("a", 1) followed by
		// SetInt("a", 2) leaves GetInt("a", 0) returning 1.
		for(int i = 0;i < data.Count;++i)
		{
			if(data[i].key == key)
			{
				value = data[i];
				return true;
			}
		}
		
		value = new DataValue();
		return false;
	}
	
	private void AddValue(DataValue value)
	{
		// Appends without checking for the key, so duplicates are kept, and all of them are
		// written out.
		data.Add (value);
	}
	
	/// <summary>
	/// Blank entry Clear writes over each slot before emptying the list.
	/// </summary>
	private static DataValue emptyDataValue = new DataValue();
	#endregion
	
	//값 Get/Set.
	public int GetInt(string key, int defaultValue)
	{
		DataValue value;
		// A key stored under another type counts as missing: GetInt on a Float entry returns
		// defaultValue. Every getter below follows the same rule.
		if(FindValue(key, out value) && value.type == DataType.Int)
			return value.iValue;
		
		return defaultValue;
	}
	
	public void SetInt(string key, int value)
	{
		AddValue(new DataValue(key, value));
	}
	
	public float GetFloat(string key, float defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.Float)
			return value.fValue;
		
		return defaultValue;
	}
	
	public void SetFloat(string key, float value)
	{
		AddValue(new DataValue(key, value));
	}
	
	public string GetString(string key, string defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.String)
			return (string)value.oValue;
		
		return defaultValue;
	}
	
	public void SetString(string key, string value)
	{
		// A null string is accepted here but is left out when writing, so reading gives back the
		// default.
		AddValue(new DataValue(key, DataType.String, value));
	}
	
	public DataObject GetDataObject(string key, DataObject defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.Object)
			return (DataObject)value.oValue;
		
		return defaultValue;
	}
	
	public void SetDataObject(string key, DataObject value)
	{
		AddValue(new DataValue(key, DataType.Object, value));
	}
	
	public int[] GetIntArray(string key, int[] defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.IntArray)
			return (int[])value.oValue;
		
		return defaultValue;
	}
	
	public void SetIntArray(string key, int[] value)
	{
		AddValue(new DataValue(key, DataType.IntArray, value));
	}
	
	public float[] GetFloatArray(string key, float[] defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.FloatArray)
			return (float[])value.oValue;
		
		return defaultValue;
	}
	
	public void SetFloatArray(string key, float[] value)
	{
		AddValue(new DataValue(key, DataType.FloatArray, value));
	}
	
	public string[] GetStringArray(string key, string[] defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.StringArray)
			return (string[])value.oValue;
		
		return defaultValue;
	}
	
	public void SetStringArray(string key, string[] value)
	{
		AddValue(new DataValue(key, DataType.StringArray, value));
	}
	
	public DataObject[] GetDataObjectArray(string key, DataObject[] defaultValue)
	{
		DataValue value;
		if(FindValue(key, out value) && value.type == DataType.ObjectArray)
			return (DataObject[])value.oValue;
		
		return defaultValue;
	}
	
	public void SetDataObjectArray(string key, DataObject[] value)
	{
		AddValue(new DataValue(key, DataType.ObjectArray, value));
	}
	
	#region to/from byte[]
	public void Clear()
	{
		// Resets type and empties the list, so the pool can hand this object out again.
		type = 0;
		for(int i=data.Count-1; i>=0; i--)
		{
			data[i] = emptyDataValue;
		}
		data.Clear();
	}
	
	/// <summary>
	/// Reads the version, returns null for streams newer than VERSION, and replaces readStringTable
	/// with the stream's table before parsing the root object.
	/// </summary>
	public static DataObject FromBytes(byte[] bytes)
	{
		MemoryStream ms = new MemoryStream(bytes);
		BinaryReader br = new BinaryReader(ms);	
		currentVersion = br.ReadInt32();
		
		if(currentVersion > VERSION) return null;
		
		if(currentVersion >= VERSION_USE_STRING_TABLE)
		{
			readStringTable.Clear();
			int stringCount = br.ReadInt32();
			for(int i = 0; i < stringCount; i++)
			{
				readStringTable.Add(br.ReadString());
			}
		}
		
		return FromBytes(br);
	}
	
	private static string ReadStringFromBR(BinaryReader br)
	{
		if(currentVersion >= VERSION_USE_STRING_TABLE)
		{
			// The index is read as Int16, so only the first 32768 table entries can be referenced;
			// ToBytes caps the table at 10000.
			return readStringTable[(int)br.ReadInt16()];
		}
		else
		{
			return br.ReadString();
		}
	}
	
	/// <summary>
	/// Objects come from DataSerializerPool, so they belong to the pool and are reused once it
	/// returns everything.
	/// </summary>
	private static DataObject FromBytes(BinaryReader br)
	{
		DataObject data = DataSerializerPool.GetDataObject();
		if(currentVersion >= VERSION_USE_SHORT_DATA_TYPE)
		{
			data.type = br.ReadInt16();
		}
		else
		{
			data.type = br.ReadInt32();
		}
		
		DataType valueDataType;
		// Reads value records until EndOfObject; a code the switch does not list reads nothing
		// further.
		do
		{
			if(currentVersion >= VERSION_USE_SHORT_DATA_TYPE)
			{
				valueDataType = (DataType)br.ReadInt16();
			}
			else
			{
				valueDataType = (DataType)br.ReadInt32();
			}
			
			switch(valueDataType)
			{
			case DataType.Int:
			{
				string key = ReadStringFromBR(br);
				data.SetInt(key, br.ReadInt32());
			}
				break;
			case DataType.Float:
			{
				string key = ReadStringFromBR(br);
				data.SetFloat(key, br.ReadSingle());
			}
				break;
			case DataType.String:
			{
				string key = ReadStringFromBR(br);
				// The value is also a table index, because UpdateKeys put string values into the
				// table along with keys.
				string value = ReadStringFromBR(br);
				data.SetString(key,value);
			}
				break;
			case DataType.Object:
			{
				string key = ReadStringFromBR(br);
				// Recurses: the child reads its own type and values up to its own end marker, then
				// this loop continues.
				data.SetDataObject(key, FromBytes(br));
			}
				break;
			case DataType.IntArray:
			{
				string key = ReadStringFromBR(br);
				int count = br.ReadInt32();
				int[] value = DataSerializerPool.GetIntArray(count);
				for(int i = 0; i < count; i++)
				{
					value[i] = br.ReadInt32();
				}
				data.SetIntArray(key, value);
			}
				break;
			case DataType.FloatArray:
			{
				string key = ReadStringFromBR(br);
				int count = br.ReadInt32();
				float[] value = DataSerializerPool.GetFloatArray(count);
				for(int i = 0; i < count; i++)
				{
					value[i] = br.ReadSingle();
				}
				data.SetFloatArray(key, value);
			}
				break;
			case DataType.StringArray:
			{
				string key = ReadStringFromBR(br);
				int count = br.ReadInt32();
				string[] value = DataSerializerPool.GetStringArray(count);
				
				for(int i = 0; i < count; i++)
				{
					value[i] = ReadStringFromBR(br);
				}
				data.SetStringArray(key, value);
			}
				break;
			// Compact records carry only a key, so the int value is implied by the tag.
			case DataType.Int_Zero:
			{
				string key = ReadStringFromBR(br);
				data.SetInt(key, 0);
			}
				break;
			case DataType.Int_One:
			{
				string key = ReadStringFromBR(br);
				data.SetInt(key, 1);
			}
				break;
			case DataType.Int_MinusOne:
			{
				string key = ReadStringFromBR(br);
				data.SetInt(key, -1);
			}
				break;
			case DataType.ObjectArray:
			{
				string key = ReadStringFromBR(br);
				int count = br.ReadInt32();
				
				DataObject[] value = DataSerializerPool.GetDataObjectArray(count);
				for(int i = 0; i < count; i++)
				{
					// Each element is a full object record with its own type and end marker.
					value[i] = FromBytes(br);
				}
				data.SetDataObjectArray(key, value);
			}
				break;
			}
			
		}while(valueDataType != DataType.EndOfObject);
		
		return data;
	}
	
	/// <summary>
	/// Example: a root holding SetInt("hp", 0) and SetString("name", "Bob") gets the table hp=0,
	/// name=1, Bob=2. It is written as int 4097, int 3, the three strings, then shorts type, 100,
	/// 0, 2, 1, 2, 999.
	/// </summary>
	public static byte[] ToBytes(DataObject dataObject)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		
		// Clears both tables so that indices start at 0 for this tree only.
		writeStringTrable.Clear();
		readStringTable.Clear();
		
		DataObject.UpdateKeys(dataObject);
		// Above 10000 strings, logs an error and returns an empty array instead of writing.
		if(readStringTable.Count > 10000)
		{
			UnityEngine.Debug.LogError("TOO MANY KEYS!!!! " + readStringTable.Count);
			return new byte[0];
		}
		
		bw.Write(VERSION);
		bw.Write(readStringTable.Count);
		for(int i = 0; i < readStringTable.Count; i++)
		{
			// BinaryWriter writes each string with a length prefix, which matches
			// BinaryReader.ReadString in FromBytes.
			bw.Write(readStringTable[i]);
		}
		
		dataObject.ToBytes(bw);
		
		// Empties the tables again so they do not hold this tree's strings after the call.
		writeStringTrable.Clear();
		readStringTable.Clear();
		
		bw.Flush();
		ms.Flush();
		return ms.ToArray();
	}
	
	/// <summary>
	/// Walks the tree depth first, adding keys and string values in first-seen order. Every string
	/// that ToBytes later looks up must be added here, or the dictionary indexer throws
	/// KeyNotFoundException.
	/// </summary>
	private static void UpdateKeys(DataObject dataObject)
	{
		if(dataObject == null) return;
		
		for (int i = 0; i < dataObject.data.Count; i++)
		{
			DataObject.AddKey(dataObject.data[i].key);
			if(dataObject.data[i].type == DataType.String)
			{
				DataObject.AddKey((string)dataObject.data[i].oValue);
			}
			else if(dataObject.data[i].type == DataType.StringArray)
			{
				string[] values = (string[])dataObject.data[i].oValue;
				for (int j = 0; values != null && j < values.Length; j++)
				{
					DataObject.AddKey(values[j]);
				}
			}
			else if(dataObject.data[i].type == DataType.Object)
			{
				DataObject.UpdateKeys((DataObject)dataObject.data[i].oValue);
			}
			else if(dataObject.data[i].type == DataType.ObjectArray)
			{
				var values = (DataObject[])dataObject.data[i].oValue;
				for (int j = 0; values != null && j < values.Length; j++)
				{
					DataObject.UpdateKeys(values[j]);
				}
			}
		}
	}
	
	private static void AddKey(string key)
	{
		// Null is skipped, which matches ToBytes leaving out null string values.
		if(null == key) return;
		
		if (writeStringTrable.ContainsKey(key) == false)
		{
			// The new index equals the current count, so indices run 0, 1, 2 in the order strings
			// were added.
			writeStringTrable.Add(key, readStringTable.Count);
			readStringTable.Add(key);
		}
	}
	
	private void ToBytes(BinaryWriter bw)
	{
		// The type code is written before the values, matching the read order in FromBytes.
		bw.Write ((short)type);
		
		for(int i=0;i < data.Count;++i)
		{
			DataValue value = data[i];
			
			switch(value.type)
			{
			case DataType.Int:
				if(value.iValue == -1)
				{
					bw.Write((short)DataType.Int_MinusOne);
					bw.Write((short) writeStringTrable[value.key]);
				}
				else if(value.iValue == 0)
				{
					bw.Write((short)DataType.Int_Zero);
					bw.Write((short) writeStringTrable[value.key]);
				}
				else if(value.iValue == 1)
				{
					bw.Write((short)DataType.Int_One);
					bw.Write((short) writeStringTrable[value.key]);
				}
				else
				{
					// Any other int takes the full record: code, key and a four-byte value. The
					// value 5 costs 8 bytes, while 0 costs 4.
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					bw.Write(value.iValue);
				}
				
				break;
			case DataType.Float:
				bw.Write((short)value.type);
				bw.Write((short)writeStringTrable[value.key]);
				bw.Write(value.fValue);
				break;
			case DataType.String:
				// A null value is left out entirely, and reading it later returns the caller's
				// default.
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					bw.Write((short)writeStringTrable[(string)value.oValue]);
				}
				break;
			case DataType.Object:
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					((DataObject)value.oValue).ToBytes(bw);
				}
				break;
			case DataType.IntArray:
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					int[] ints = (int[])value.oValue;
					bw.Write(ints.Length);
					for(int j = 0; j < ints.Length; j++)
					{
						bw.Write(ints[j]);
					}
				}
				break;
			case DataType.FloatArray:
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					float[] floats = (float[])value.oValue;
					bw.Write(floats.Length);
					for(int j = 0; j < floats.Length; j++)
					{
						bw.Write(floats[j]);
					}
				}
				break;
			case DataType.StringArray:
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					string[] strings = (string[])value.oValue;
					bw.Write(strings.Length);
					for(int j = 0; j < strings.Length; j++)
					{
						bw.Write((short)writeStringTrable[strings[j]]);
					}
				}
				break;
			case DataType.ObjectArray:
				if(value.oValue != null)
				{
					bw.Write((short)value.type);
					bw.Write((short)writeStringTrable[value.key]);
					DataObject[] objs = (DataObject[])value.oValue;
					bw.Write(objs.Length);
					for(int j = 0; j < objs.Length; j++)
					{
						objs[j].ToBytes(bw);
					}
				}
				break;
			}
		}
		
		// Marks the end of this object, so the reader returns to the parent's loop.
		bw.Write((short)DataType.EndOfObject);
	}
	#endregion
}

/// <summary>
/// Hands out DataObjects in order from a growing list; allocatedIndex is the next free slot.
/// ReturnAllAllocatedObjects clears those handed out and rewinds, so later GetNew calls reuse the
/// same objects, and earlier holders must stop using them.
/// </summary>
public class DataObjectPool
{
	private List<DataObject> allocated;
	private int allocatedCount = 0;
	private int allocatedIndex = 0;
	
	public int AllocatedCount
	{
		get {return allocatedCount;}
	}
	
	public DataObjectPool(int startingSize = 0)
	{
		allocatedCount = startingSize;
		allocated = new List<DataObject>(startingSize);
		for (int i = 0; i < startingSize; i++)
		{
			allocated.Add(new DataObject());
		}
	}
	
	public DataObject GetNew()
	{
		// When every object is in use, the list grows by one.
		if(allocatedIndex == allocatedCount) // Allocate new.
		{
			allocatedCount++;
			allocated.Add(new DataObject());
		}
		
		return allocated[allocatedIndex++];
	}
	
	public void ReturnAllAllocatedObjects()
	{
		// Clears only the objects handed out since the last return; the rest are already empty.
		for (int i = allocatedIndex - 1; i >= 0; i--)
			allocated[i].Clear();
		
		allocatedIndex = 0;
	}
	
	//this method is for building utility.
	public void Clear()
	{
		// Unlike ReturnAllAllocatedObjects, drops every object, so the pool starts empty.
		allocatedIndex = 0;
		
		allocatedCount = 0;
		allocated.Clear();
	}
}
