/*
 * Turns recorded ghost samples into a GZip-compressed byte array and back again. The payload holds
 * two Int32 header values, version and count, then one column per field. Each column begins with a
 * Start call, and OptimizedBinaryReader reads it back as a running sum from zero. Deserialize must
 * read the columns in exactly the order Serialize writes them. It returns null instead of throwing
 * on malformed input.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class GhostRecorderSerializer 
{
	private const int VERSION = 1;
	/// <summary>
	/// The header alone: version and count, 4 bytes each.
	/// </summary>
	private const int MIN_UNCOMPRESSED_SIZE = 8;
	// chunk (4) + time (4) + 8 half floats (16) + flags (4) + 2 half floats (4)
	private const int BYTES_PER_POSITION = 32;

	/// <summary>
	/// positions must not be null. An empty array still yields a valid header-only payload with
	/// count 0.
	/// </summary>
	public static byte[] Serialize ( GhostRecordedPosition[] positions ) 
	{
		var memoryStream = new MemoryStream();
		var writer = new OptimizedBinaryWriter( memoryStream );

		writer.WriteInt32 ( VERSION );
		writer.WriteInt32 ( positions.Length );

		// Each Start call opens a new column, matching the point where the reader resets its
		// running total.
		writer.StartInt32Array();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteInt32Array ( positions[i].chunkNumber );
		}

		writer.StartFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteFloatArray ( positions[i].time );
		}


		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].trackDistanceNormalized );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].trackPositionOffset.x );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].trackPositionOffset.y );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].trackPositionOffset.z );
		}


		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].localRotation.x );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].localRotation.y );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].localRotation.z );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].localRotation.w );
		}



		// Flags are stored as their Int32 value and cast back to the enum when read.
		writer.StartInt32Array();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteInt32Array ( (int) positions[i].animationFlags );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray ( positions[i].animationTrackRotation );
		}

		writer.StartHalfFloatArray();
		for ( int i=0; i < positions.Length; i++ ) 
		{
			writer.WriteHalfFloatArray( positions[i].animationBrakingDirection );
		}

		// Flush pushes the writer's output into memoryStream before the stream is copied.
		writer.Flush();
		var uncompressedData = memoryStream.ToArray();
		byte[] compressedData = Compress( uncompressedData );


		if ( positions.Length > 0 )
		{
			LogRecodingStats(uncompressedData.Length, compressedData.Length, positions[positions.Length-1].time);
		}

		return compressedData; 
	}

	public static GhostRecordedPosition[] Deserialize( byte[] compressedBytes ) 
	{
		var bytes = Decompress( compressedBytes );
		// Null means decompression failed, and fewer than 8 bytes cannot hold the header.
		if ( bytes == null ||bytes.Length < MIN_UNCOMPRESSED_SIZE ) 
		{
			return null;
		}

		var reader = new OptimizedBinaryReader(new MemoryStream(bytes));
		var version = reader.ReadInt32();
		// Versions 0 through VERSION are accepted. Negative or newer versions are rejected before
		// any column is read.
		if ( version < 0 || version > VERSION ) 
		{
			return null;
		}

		try 
		{
			int cnt = reader.ReadInt32();
			// Caps the count by what the remaining bytes can hold at 32 bytes per sample, before
			// the array is allocated. For example, a 3208-byte payload allows at most (3208 - 8) /
			// 32 = 100 samples.
			if ( cnt < 0 || cnt > ( bytes.Length - MIN_UNCOMPRESSED_SIZE ) / BYTES_PER_POSITION )
			{
				return null;
			}

			// GhostRecordedPosition is a value type: the array's elements are filled field by
			// field without being constructed.
			var positions = new GhostRecordedPosition[ cnt ];

			reader.StartInt32Array();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].chunkNumber = reader.ReadInt32Array();
			}

			reader.StartFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].time = reader.ReadFloatArray();
			}
			
			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].trackDistanceNormalized = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].trackPositionOffset.x = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].trackPositionOffset.y = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].trackPositionOffset.z = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].localRotation.x = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].localRotation.y = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].localRotation.z = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].localRotation.w = reader.ReadHalfFloatArray();
			}

			reader.StartInt32Array();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].animationFlags = (GhostRecorderAnimationFlags) reader.ReadInt32Array();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].animationTrackRotation = reader.ReadHalfFloatArray();
			}

			reader.StartHalfFloatArray();
			for ( int i=0; i < cnt; i++ ) 
			{
				positions[i].animationBrakingDirection = reader.ReadHalfFloatArray();
			}

			if ( positions.Length > 0 )
			{
				LogRecodingStats(bytes.Length, compressedBytes.Length, positions[positions.Length-1].time);
			}
			return positions;
		} catch ( Exception ex ) {
			Debug.LogError ( ex );
			return null;
		}
	}



	private static byte[] Compress ( byte[] bytes )
	{
		var ms = new MemoryStream();
		var compress = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream( ms );
		compress.Write( bytes, 0, bytes.Length );
		// Close writes the GZip trailer, so it must come before ToArray, which still works on the
		// closed MemoryStream.
		compress.Close();
		
		return ms.ToArray ();
	}

	private static byte[] Decompress ( byte[] bytes )
	{
		const int bufSize = 2048;
		var buffer = new byte[ bufSize ];
		var lst = new List<byte>( bufSize );
		int read = 0;

		var ms = new MemoryStream( bytes );
		

		var decompress = new ICSharpCode.SharpZipLib.GZip.GZipInputStream( ms );
		try 
		{
			// Reads in 2048-byte blocks until Read returns 0, copying each block into the growing
			// list.
			do {
				read = decompress.Read( buffer, 0, bufSize );
				
				for ( int i=0; i < read; i++ ) 
				{
					lst.Add ( buffer[i] );
				}
			} while ( read > 0 );
		} catch ( Exception ex ) {
			// Corrupt or non-GZip input throws here. The error is logged and becomes null, which
			// Deserialize treats as invalid.
			Debug.LogError( ex );
			return null;
		} finally {
			decompress.Close();
		}
		
		return lst.ToArray();
	}

	private static void LogRecodingStats ( int uncompressedSize, int compressedSize, float duration ) 
	{
		// Skipped when either value is zero, so neither division runs on zero. Example: 10000
		// bytes compressed to 2500 over 50 s logs 25% and 50 bytes per second, computed with
		// integer arithmetic.
		if ( duration != 0 && uncompressedSize != 0 )
		{
			Debug.Log( string.Format ( "Original Size: {0} Compressed size: {1} ({2}%) , Duration {3}s, {4} bytes per second", 
			                          uncompressedSize, compressedSize, compressedSize * 100 / uncompressedSize,
			                          (int) duration, 
			                          (int)(compressedSize / duration) ) );
		}
	}
}
