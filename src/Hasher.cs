using UnityEngine;
using System;
using System.Text;

/// <summary>
/// A hasher which mixes random digits into the hashed output.
/// </summary>
public class Hasher
{
	public static byte[] Hash(string str)
	{
		UTF8Encoding encoding = new UTF8Encoding();
        byte[] strBytes = encoding.GetBytes(str);
		
		// Get 2 chars sum
		byte sum1 = 0;
		byte sum2 = 0;
        for (int i = 0; i < strBytes.Length / 2; i++)
		{
			sum1 = (byte)(sum1  ^ strBytes[i*2]);
			sum2 = (byte)(sum2  ^ strBytes[i*2 + 1]);
		}
		
		
		// Prepare 2 chars sums
		string strSum1 = sum1.ToString();
		int padding = 3 - strSum1.Length;
		for(int i = 0; i < padding; ++i)
		{
			strSum1 = "0" + strSum1;
		}
		
		string strSum2 = sum2.ToString();
		padding = 3 - strSum2.Length;
		for(int i = 0; i < padding; ++i)
		{
			strSum2 = "0" + strSum2;
		}
		
		// Prepare randoms
		string rand1 = UnityEngine.Random.Range(0,999).ToString();
		padding = 3 - rand1.Length;
		for(int i = 0; i < padding; ++i)
		{
			rand1 = "0" + rand1;
		}
		
		string rand2 = UnityEngine.Random.Range(0,999).ToString();
		padding = 3 - rand2.Length;
		for(int i = 0; i < padding; ++i)
		{
			rand2 = "0" + rand2;
		}
		
		// Mix sums with randoms to obscure
		string output = rand1 + strSum1 + rand2 + strSum2;
		
        return encoding.GetBytes(output);
	}
}
