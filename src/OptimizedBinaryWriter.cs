/*
 * Writes floats, half floats and ints through a BinaryWriter, with array modes that store each
 * value as its difference from the previous one. Call the matching Start method before each array
 * so the running value starts again from zero.
 */
using UnityEngine;
using System.IO;

//A helper to optimize binary data (somewhat).
public class OptimizedBinaryWriter {
	private BinaryWriter bw;
	private float lastFloat;
	private int lastInt32;
	
	public OptimizedBinaryWriter(Stream output) {
		bw = new BinaryWriter(output);
	}
	
	public void WriteFloat(float value) {
		bw.Write(value);
	}
	
	public void WriteHalfFloat(float value) {
		bw.Write(((Half)value).RawValue);
	}
	
	public void WriteInt32(int value) {
		bw.Write(value);
	}
	
	public void StartFloatArray() {
		lastFloat = 0;
	}
	
	public void WriteFloatArray(float value) {
		WriteFloat(value-lastFloat);
		lastFloat = value;
	}
	
	public void StartHalfFloatArray() {
		lastFloat = 0;
	}
	
	public void WriteHalfFloatArray(float value) {
		WriteHalfFloat(value-lastFloat);
		// Adds the rounded delta that was actually written, not the exact value, so rounding
		// errors do not pile up over the array.
		lastFloat += (float)(Half)(value-lastFloat);
	}
	
	
	public void StartInt32Array() {
		lastInt32 = 0;
	}
	
	public void WriteInt32Array(int value) {
		WriteInt32(value-lastInt32);
		lastInt32 = value;
	}
	
	public void Flush() {
		bw.Flush();
	}
}
