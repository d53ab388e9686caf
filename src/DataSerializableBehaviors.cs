/*
 * Defines a field attribute that carries editing flags, a factory type and default values, and a
 * MonoBehaviour base that rebuilds an object from its encodedData string. On Awake, if the
 * subclass holds no object yet, the string is decoded by StringUtil.DecodeFrom64ToByteArray,
 * deserialized through the subclass's factory and passed to SetDataSerializable. Empty data or a
 * null factory passes null instead.
 */
using UnityEngine;

[System.AttributeUsage( System.AttributeTargets.Field)]
public class DataSerializable : System.Attribute
{
	public bool inlineEditing = true;
	public bool editable = true;
	public System.Type factory;
	
	public int defaultValueInt;
	public float defaultValueFloat;
	public string defaultValueString;
	public float defaultValueV1;
	public float defaultValueV2;
	public float defaultValueV3;
}

//Monobehavior를 처리하는 클래스.
public class DataSerializableBehavior : MonoBehaviour {
	[HideInInspector]
	public string encodedData = string.Empty;
	
	public virtual void Awake()
	{
		Init();
	}
	
	public void UpdateData()
	{
		LoadEncodedData(encodedData);
	}
	
	public virtual IDataSerializableFactory GetFactory()
	{
		return null;
	}
	
	public virtual IDataSerializable GetDataSerializable()
	{
		return null;
	}
	
	public virtual void SetDataSerializable(IDataSerializable dataSerializable)
	{
	}

	public void Init()
	{
		// Skips loading when the subclass already holds an object.
		if(GetDataSerializable() == null)
		{
			LoadEncodedData(encodedData);
		}
	}

	public void LoadEncodedData(string data)
	{
		IDataSerializableFactory factory = GetFactory();
		if(!string.IsNullOrEmpty(data) && factory != null)
		{
			SetDataSerializable(DataSerializer.Deserialize( StringUtil.DecodeFrom64ToByteArray(data), factory));
		}
		else
		{
			SetDataSerializable(null);
		}
	}
}

public class CustomDataSerializableBehavior
{
}
public class CustomDataSerializableBehaviorFactory
{
}
