/// <summary>
/// Generic singleton base: its constructor stores each new object as the static Instance, logging
/// an error if one already existed but replacing it anyway. Encode and decode calls forward to the
/// subclass's abstract hooks, and the four encrypt and decrypt hooks return data unchanged unless
/// overridden.
/// </summary>
public abstract class GameDataBase<T> where T : GameDataBase<T>
{
	public const string Magic = "DDL";
	public const string EncryptionMagic = "Telvenia";

	private static T instance;

	public GameDataBase()
	{
		if(instance != null)
        {
            UnityEngine.Debug.LogError("Creating another instance of GameData!");
        }
		instance = this as T;
	}

	public static T Instance
	{
		get
		{
			return instance;
		}
	}

	public string EncodeToBase64()
	{
		return OnEncodeToBase64();
	}

	protected abstract string OnEncodeToBase64();

	public void DecodeFromBase64(string base64)
	{
		OnDecodeFromBase64(base64);
	}
	
	protected abstract void OnDecodeFromBase64(string base64);

	protected virtual byte[] EncryptServer(byte[] data)
	{
		return data;
	}
	
	protected virtual byte[] DecryptServer(byte[] data)
	{
		return data;
	}

	protected virtual byte[] EncryptLocal(byte[] data)
	{
		return data;
	}
	
	protected virtual byte[] DecryptLocal(byte[] data)
	{
		return data;
	}
}
