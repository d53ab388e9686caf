/*
 * Decompresses gzip bytes in memory, decodes the result as ASCII text and passes the string to the
 * success callback, undoing what GD_PackCommand produces. If decompression fails, a warning is
 * logged, the error callback gets the message, and the success callback is not called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

public class GD_UnpackCommand : GD_Command<GameData>
{
	private Action<string> OnSuccess;
	private Action<string> OnError;
	private byte[] packed;
	
	public GD_UnpackCommand(GameData gd, byte[] packed, Action<string> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
		this.packed = packed;
	}
	
	protected override void OnExecute(GameData gd)
	{
        byte[] unpacked = Unpack(packed);
        if (unpacked != null)
        {
			ASCIIEncoding encoding = new ASCIIEncoding();
			string json = encoding.GetString(unpacked);
	        if (json != null && OnSuccess != null)
	        {
	            OnSuccess(json);
	        }
		}
	}
	
    protected byte[] Unpack(byte[] bytes)
    {
        try
        {
            int read_size = 2048;
            byte[] data = new byte[read_size];
            int byte_count = 0;
            List<byte> result = new List<byte>(read_size);

            GZipInputStream un_gz = new GZipInputStream(new MemoryStream(bytes));
            
            try
            {
                // Reads 2048-byte chunks until Read returns 0, appending only the bytes actually
                // read, since a read may fill less than the whole buffer.
                do
                {
                    byte_count = un_gz.Read(data, 0, read_size);
                    for (int i = 0; i < byte_count; i++)
                    {
                        result.Add(data[i]);
                    }
                }
                while (byte_count > 0);
            }
            finally
            {
                // Closed in finally so the stream is released even when a read throws. The outer
                // catch still reports the error.
                un_gz.Close();
            }
            return result.ToArray();
        }
        catch (Exception ex)
        {
        	Debug.LogWarning("[GD_UnpackCommand] Error while unpacking..."+ex.ToString());
			if (OnError != null)
			{
				OnError(ex.Message);
			}
            return null;
        }
    }
}
