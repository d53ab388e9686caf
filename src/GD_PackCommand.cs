/*
 * Encodes a JSON string as ASCII bytes, gzip-compresses them in memory with SharpZipLib and passes
 * the compressed bytes to the success callback. If compression fails, the error is logged and
 * passed to the error callback, and the success callback is not called.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

public class GD_PackCommand : GD_Command<GameData>
{
	private Action<byte[]> OnSuccess;
	private Action<string> OnError;
	private string json = string.Empty;
	
	public GD_PackCommand(GameData gd, string json, Action<byte[]> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
		this.json = json;
	}
	
	protected override void OnExecute(GameData gd)
	{
		ASCIIEncoding encoding = new ASCIIEncoding();
	    byte[] bytes = encoding.GetBytes(this.json);
        byte[] tmp = Pack(bytes);
        if (tmp != null && OnSuccess != null)
        {
            OnSuccess(tmp);
        }
	}
	
    protected byte[] Pack(byte[] bytes)
    {
        MemoryStream io = new MemoryStream();
        try
        {
            GZipOutputStream un_gz = new GZipOutputStream(io);
            un_gz.Write(bytes, 0, bytes.Length);
            // Closing the gzip stream writes out the remaining compressed data, which must happen
            // before ToArray reads the buffer.
            un_gz.Close();
            byte[] b = io.ToArray();
            return b;
        }
        catch (Exception ex)
        {
        	Debug.LogError("[GD_PackCommand] Error while packing: " + ex.Message);
			if (OnError != null)
			{
				OnError(ex.Message);
			}
            return null;
        }
        finally
        {
            io.Close();
        }
    }
}
