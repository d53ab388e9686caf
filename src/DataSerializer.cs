/*
 * Moves IDataSerializable objects through a pooled DataObject tree in either direction. Static
 * Serialize lets the object call the instance overloads in write mode, which fills a tree that
 * DataObject.ToBytes turns into bytes. Deserialize parses bytes into a tree, and the same calls in
 * read mode copy stored values back or keep the current value when a key is absent. One static
 * DataSerializer and its dataObject field are shared. Members that are themselves
 * IDataSerializable switch dataObject to a child object and restore it afterwards.
 */
using UnityEngine;
using System;

/*
 * 직렬화 구조화를 담당하는 클래스
 */
public class DataSerializer {
	public bool WriteMode { get { return writeMode; } }
	public bool ReadMode { get { return !writeMode; } }
	
	// Public accessors for composition
	public static byte[] Serialize( IDataSerializable data) { 
		return Serialize( data, null);
	}
	
	public static byte[] Serialize( IDataSerializable data, IDataSerializableFactory factory) {
		// Only logs; a nested call still runs and overwrites the shared state.
		if(insideSerialize) Debug.LogError("Nested Serialize() not supported");
		insideSerialize = true;
		
		if(dataSerializer == null) dataSerializer = new DataSerializer();
		dataSerializer.writeMode = true;
		dataSerializer.dataObject = DataSerializerPool.GetDataObject();
		if(factory != null)
		{
			// Without a factory, the root type stays at the pool object's cleared value.
			dataSerializer.dataObject.type = factory.GetSerializableType(data);
		}
		
		data.Serialize( dataSerializer);
		
		byte[] bytes = DataObject.ToBytes(dataSerializer.dataObject);
		// Every pooled object goes back to the pool once the bytes exist, so the tree must not be
		// used after this.
		DataSerializerPool.ReturnAllAllocatedObjects();
		dataSerializer.dataObject = null;
		insideSerialize = false;
		
		return bytes;
	}
	
	public static IDataSerializable Deserialize( byte[] bytes, IDataSerializableFactory factory) {        
		if(insideDeserialize) Debug.LogError("Nested Deserialize() not supported");
		insideDeserialize = true;
		
		if(dataSerializer == null) dataSerializer = new DataSerializer();
		dataSerializer.writeMode = false;
		dataSerializer.dataObject = DataSerializerPool.GetDataObject();
		// Wraps the parsed root under "temp" so that the factory overload can build the root from
		// its stored type code. A stream newer than VERSION parses to null, which leaves data
		// null.
		dataSerializer.dataObject.SetDataObject("temp", DataObject.FromBytes(bytes));
		
		IDataSerializable data = null;
		dataSerializer.Serialize<IDataSerializable>("temp", ref data, factory);
		
		DataSerializerPool.ReturnAllAllocatedObjects();
		
		dataSerializer.dataObject = null;
		insideDeserialize = false;
		
		return data;
	}
	
	/// <summary>
	/// Fills an existing object, so no factory is needed and the root's type code is ignored.
	/// </summary>
	public static void Deserialize( IDataSerializable data, byte[] bytes)
	{
		if(insideDeserialize) Debug.LogError("Nested Deserialize() not supported");
		insideDeserialize = true;
		
		if(dataSerializer == null) dataSerializer = new DataSerializer();
		dataSerializer.writeMode = false;
		dataSerializer.dataObject = DataObject.FromBytes(bytes);
		
		if(dataSerializer.dataObject != null) data.Serialize( dataSerializer);
		
		DataSerializerPool.ReturnAllAllocatedObjects();
		
		dataSerializer.dataObject = null;
		insideDeserialize = false;
	}
	
	// Serialize methods for composition
	public void Serialize( string id, ref int value) {
		if(writeMode) {
			dataObject.SetInt( id, value);
		} else {
			// In read mode the current value is the default, so an absent key leaves the field
			// unchanged.
			value = dataObject.GetInt( id, value);
		}
	}
	
	static DataSerializer dataSerializer;
	static bool insideSerialize = false;
	static bool insideDeserialize = false;
	
	bool writeMode;
	DataObject dataObject;
	
	public void Serialize<T>( string id, ref T value) where T : struct, System.IComparable, System.IFormattable, System.IConvertible 
	{
		if(writeMode) {
			// Enums are stored by name as strings. When reading, a stored name that T lacks makes
			// Enum.Parse throw.
			dataObject.SetString( id,  Enum.GetName(typeof(T), value) );
		} else {
			value = (T)Enum.Parse(typeof(T), dataObject.GetString( id, Enum.GetName(typeof(T), value)));
		}
	}
	
	public void Serialize( string id, ref bool value) {
		if(writeMode) {
			dataObject.SetInt( id, value ? 1 : 0 );
		} else {
			// Stored as 1 or 0, which the writer shrinks to compact tags; any nonzero value reads
			// back as true.
			value = 0 != dataObject.GetInt( id, value == true ? 1 : 0);
		}
	}
	
	public void Serialize( string id, ref float value) {
		if(writeMode) {
			dataObject.SetFloat( id, value);
		} else {
			value = dataObject.GetFloat( id, value);
		}
	}
	
	public void Serialize( string id, ref string value) {
		if(writeMode) {
			dataObject.SetString( id, value);
		} else {
			value = dataObject.GetString( id, value);
		}
	}
	
	public void Serialize( string id, ref Vector2 value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			// An absent key passes null, together with the current value, to the helper.
			value = DataSerializerHelpers.DeserializeVector2( dataObject.GetFloatArray( id, null ), value );
		}
	}
	
	public void Serialize( string id, ref Vector3 value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			value = DataSerializerHelpers.DeserializeVector3( dataObject.GetFloatArray( id, null ), value);
		}
	}
	
	public void Serialize( string id, ref Vector3[] value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value) );
		} else {
			value = DataSerializerHelpers.DeserializeVector3Array( dataObject.GetFloatArray( id, null ), value );
		}
	}
	
	public void Serialize( string id, ref Quaternion value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			value = DataSerializerHelpers.DeserializeQuaternion( dataObject.GetFloatArray( id, null ), value );
		}
	}
	
	public void Serialize( string id, ref Color value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			value = DataSerializerHelpers.DeserializeColor( dataObject.GetFloatArray( id, null ), value );
		}
	}
	
	public void Serialize( string id, ref Color32 value) {
		if(writeMode) {
			dataObject.SetIntArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			value = DataSerializerHelpers.DeserializeColor32( dataObject.GetIntArray( id, null ), value );
		}
	}
	
	public void Serialize( string id, Transform value) {
		if(writeMode) {
			dataObject.SetFloatArray( id, DataSerializerHelpers.Serialize(value));
		} else {
			value = DataSerializerHelpers.DeserializeTransform(dataObject.GetFloatArray( id, null ), value);
		}
	}
	
	public void Serialize<T>( string id, ref T[] data, IDataSerializableFactory factory) where T : IDataSerializable
	{
		// If data is not null, setup for save.
		if(writeMode != false) {
			// A null array writes nothing, so in read mode the caller's array stays as it was.
			if(data != null)
			{
				DataObject prevData = dataObject;
				// Setup temp bytes.
				DataObject[] dataObjectArray = new DataObject[data.Length];
				for(int i = 0; i < data.Length; i++)
				{
					// Each element gets its own pooled object, tagged with its factory type, and
					// becomes the current target while it writes itself.
					dataObjectArray[i] = DataSerializerPool.GetDataObject();
					if(data[i] == null) continue;
					dataObjectArray[i].type = factory.GetSerializableType(data[i]);
					dataObject = dataObjectArray[i];
					data[i].Serialize(this);
				}
				prevData.SetDataObjectArray(id, dataObjectArray);
				dataObject = prevData;
			}
		} else {
			// Rebuilds a new array sized to the stored count; an absent key leaves data untouched.
			DataObject[] dataObjectArray = dataObject.GetDataObjectArray(id, null);
			
			//If binary data is not null, get object from binary data.
			if(dataObjectArray != null)
			{
				DataObject prevData = dataObject;
				data = new T[dataObjectArray.Length];
				for(int i = 0; i < dataObjectArray.Length; i++)
				{
					DataObject newObj = dataObjectArray[i];
					data[i] = (T)factory.GetInstance(newObj.type);
					if(data[i] == null)
					{
						Debug.LogError("Unable to build IDataSerializableObject of type " + newObj.type);
						// Leaves that slot null and moves on to the next element.
						continue;
					}
					dataObject = newObj;
					data[i].Serialize(this);
				}
				dataObject = prevData;
			}
		}
	}
	
	public void Serialize<T>( string id, ref T data, IDataSerializableFactory factory) where T : IDataSerializable
	{
		// If data is not null, setup for save.
		if(writeMode != false) {
			if(data != null)
			{
				DataObject prevData = dataObject;
				
				// Setup temp bytes.
				DataObject newDataObject = DataSerializerPool.GetDataObject();
				// The child's type code lets read mode ask the factory for the right class.
				newDataObject.type = factory.GetSerializableType(data);
				dataObject = newDataObject;
				data.Serialize(this);
				prevData.SetDataObject(id, newDataObject);
				dataObject = prevData;
			}
		} else {
			DataObject newDataObject = dataObject.GetDataObject(id, null);
			
			//If binary data is not null, get object from binary data.
			if(newDataObject != null)
			{
				DataObject prevData = dataObject;
				
				// Builds the instance from the stored type code before it reads its own fields.
				data = (T)factory.GetInstance(newDataObject.type);
				if(data == null)
				{
					Debug.LogError("Unable to build IDataSerializableObject of type " + newDataObject.type);
					// Returns with data null; dataObject was never switched, so nothing needs
					// restoring.
					return;
				}
				dataObject = newDataObject;
				data.Serialize(this);
				dataObject = prevData;
			}
		}
	}
}
