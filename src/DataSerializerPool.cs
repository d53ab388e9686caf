/*
 * Keeps reusable objects and arrays so serialization can avoid allocating on every call. Each
 * generic pool hands out items in order from a list and grows the list when all of them are in
 * use. ReturnAllAllocatedObjects rewinds the cursor so the same items are given out again.
 * DataSerializerPool wraps static pools for DataObject, for float arrays of length 2, 3 and 4, and
 * for int arrays of length 4; requests of any other size are plain allocations. Anything obtained
 * before a ReturnAllAllocatedObjects call may be handed out again afterward, so callers must not
 * hold on to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericDataSerializerPool<T> where T : new()
{
	List<T> allocated;
	/// <summary>
	/// allocatedCount mirrors allocated.Count, and allocatedIndex is the next item to hand out, so
	/// every item below it is in use.
	/// </summary>
	int allocatedCount;
	int allocatedIndex;
	
	public int AllocatedCount { get { return allocatedCount; } }
	
	public GenericDataSerializerPool(int startingSize = 0)
	{
		allocatedCount = startingSize;
		allocated = new List<T>(startingSize);
		for(int i = 0; i < startingSize; ++i) allocated.Add(new T());
	}
	
	public T GetNew()
	{
		// When every item is in use, one new item is appended; items are removed only by Clear.
		if(allocatedIndex == allocatedCount)
		{
			++allocatedCount;
			allocated.Add(new T());
		}
		
		return allocated[allocatedIndex++];
	}
	
	public void ReturnAllAllocatedObjects()
	{
		// Items are not reset, so reused objects keep their previous contents.
		allocatedIndex = 0;
	}
	
	public void Clear()
	{
		allocatedIndex = 0;
		allocatedCount = 0;
		allocated.Clear();
	}
}

public class GenericDataSerializerArrayPool<T> where T : new()
{
	List<T[]> allocated;
	int allocatedCount;
	int allocatedIndex;
	
	public int AllocatedCount { get { return allocatedCount; } }
	
	public GenericDataSerializerArrayPool()
	{
		allocated = new List<T[]>();
		allocatedCount = 0;
	}
	
	public GenericDataSerializerArrayPool(int startingSize, int arraySize)
	{
		allocated = new List<T[]>(startingSize);
		allocatedCount = startingSize;
		for(int i = 0; i < startingSize; ++i) allocated.Add(new T[arraySize]);
	}
	
	/// <summary>
	/// n sets the size only when a new array is created; a reused array keeps the size it was made
	/// with, so each pool should be asked for one size only.
	/// </summary>
	public T[] GetNew(int n)
	{
		if(allocatedIndex == allocatedCount)
		{
			++allocatedCount;
			allocated.Add(new T[n]);
		}
		
		return allocated[allocatedIndex++];
	}
	
	public void ReturnAllAllocatedObjects()
	{
		allocatedIndex = 0;
	}
	
	public void Clear()
	{
		allocatedIndex = 0;
		allocatedCount = 0;
		allocated.Clear();
	}
}

public class DataSerializerPool
{
	private static DataObjectPool dataObjectPool = new DataObjectPool(1024);
	
	private static GenericDataSerializerArrayPool<float> float2Pool = new GenericDataSerializerArrayPool<float>(256,2);
	private static GenericDataSerializerArrayPool<float> float3Pool = new GenericDataSerializerArrayPool<float>(2048,3);
	private static GenericDataSerializerArrayPool<float> float4Pool = new GenericDataSerializerArrayPool<float>(1024,4);

	private static GenericDataSerializerArrayPool<int> int4Pool = new GenericDataSerializerArrayPool<int>(128,4);

	
	public static DataObject GetDataObject()
	{
		return dataObjectPool.GetNew();
	}
	
	public static float[] GetFloatArray(int size)
	{
		if(size == 2)
		{
			return float2Pool.GetNew(2);
		}
		else if(size == 3)
		{
			return float3Pool.GetNew(3);
		}
		else if(size == 4)
		{
			return float4Pool.GetNew(4);
		}
		
		// Sizes without a pool are allocated fresh and are not affected by
		// ReturnAllAllocatedObjects.
		return new float[size];
	}
	
	public static int[] GetIntArray(int size)
	{
		if(size == 4)
		{
			return int4Pool.GetNew(4);
		}
		
		return new int[size];
	}
	
	public static string[] GetStringArray(int size)
	{
		return new string[size];
	}
	
	public static DataObject[] GetDataObjectArray(int size)
	{
		return new DataObject[size];
	}

	public static void ReturnAllAllocatedObjects()
	{
		dataObjectPool.ReturnAllAllocatedObjects();
		
		float2Pool.ReturnAllAllocatedObjects();
		float3Pool.ReturnAllAllocatedObjects();
		float4Pool.ReturnAllAllocatedObjects();
		int4Pool.ReturnAllAllocatedObjects();
	}
	
	public static void EmptyAllPools()
	{
		dataObjectPool.Clear();
		
		float2Pool.Clear();
		float3Pool.Clear();
		float4Pool.Clear();
		int4Pool.Clear();
	}
	
	public static void LogStats()
	{
		Debug.Log("Allocated DataObject: " + dataObjectPool.AllocatedCount);
		
		Debug.Log("Allocated float[2]: " + float2Pool.AllocatedCount);
		Debug.Log("Allocated float[3]: " + float3Pool.AllocatedCount);
		Debug.Log("Allocated float[4]: " + float4Pool.AllocatedCount);

		Debug.Log("Allocated int[4]: " + int4Pool.AllocatedCount);
	}
}
