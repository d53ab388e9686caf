/*
 * A repeating-key XOR: each byte (or character) of the data is XORed with the key's character at
 * the same position modulo the key's length, so Decrypt is the same operation as Encrypt. An empty
 * key leaves the data as it is. The results are new arrays and strings.
 */
using System.Text;

public class XOREncryption
{
	public static byte[] Encrypt(byte[] data, string key)
	{
		if (data == null)
		{
			return null;
		}

		byte[] result = new byte[data.Length];
		if (string.IsNullOrEmpty(key))
		{
			System.Array.Copy(data, result, data.Length);
			return result;
		}

		for (int i = 0; i < data.Length; i++)
		{
			result[i] = (byte)(data[i] ^ (byte)key[i % key.Length]);
		}
		return result;
	}

	public static byte[] Decrypt(byte[] data, string key)
	{
		return Encrypt(data, key);
	}

	public static string Encrypt(string data, string key)
	{
		if (data == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(key))
		{
			return data;
		}

		StringBuilder result = new StringBuilder(data.Length);
		for (int i = 0; i < data.Length; i++)
		{
			result.Append((char)(data[i] ^ key[i % key.Length]));
		}
		return result.ToString();
	}
}
