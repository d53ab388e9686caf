/*
 * Reads the little-endian values of a ghost payload and decodes array values as deltas. Each Start
 * call zeroes a running total, and each array read adds the stored value to it, so stored 5, 2, 3
 * yield 5, 7, 10.
 */
using UnityEngine;
using System.IO;
using System;

public class OptimizedBinaryReader
{
	BinaryReader br;
	/// <summary>
	/// Shared by float and half-float columns; each Start call zeroes it.
	/// </summary>
	float lastFloat;
	
	
	public OptimizedBinaryReader ( Stream input ) 
	{
		this.br = new BinaryReader ( input );
	}

	public float ReadFloat ()
	{
		return this.br.ReadSingle ();
	}

	private static Half half;

	public float ReadHalfFloat ()
	{
		half.RawValue = this.br.ReadUInt16();
		return half;
	}

	public int ReadInt32 ()
	{
		return this.br.ReadInt32 ();
	}


	public void StartFloatArray ()
	{
		this.lastFloat = 0;
	}
	
	public float ReadFloatArray ()
	{
		return this.lastFloat = ( this.ReadFloat() + this.lastFloat );
	}

	public void StartHalfFloatArray ()
	{
		this.lastFloat = 0;
	}
	
	public float ReadHalfFloatArray ()
	{
		return this.lastFloat = ( this.ReadHalfFloat() + this.lastFloat );
	}

	int lastInt32;
	public void StartInt32Array ()
	{
		this.lastInt32 = 0;
	}
	
	public int ReadInt32Array ()
	{
		lastInt32 = ( this.ReadInt32() + lastInt32 );
		return lastInt32; 
	}
}
