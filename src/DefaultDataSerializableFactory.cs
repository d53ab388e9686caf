/*
 * Factory that reports a single serializable type, id 0 named "Default", and creates a new T for
 * any requested type id; one shared instance is exposed through Instance.
 */
using System.Collections.Generic;
public class DefaultDataSerializableFactory<T> : IDataSerializableFactory where T : IDataSerializable, new()
{
	private static DefaultDataSerializableFactory<T> factory = new DefaultDataSerializableFactory<T>();
	public static DefaultDataSerializableFactory<T> Instance { get { return factory; } }
	
	public int GetSerializableType(IDataSerializable data)
	{
		return 0;
	}
	
	public IDataSerializable GetInstance(int type)
	{
		T result = new T();
		return result;
	}
	
	public Dictionary<int,string> GetTypes()
	{
		Dictionary<int,string> types = new Dictionary<int, string>();
		types[0] = "Default";
		return types;
	}
}
