/*
 * A cloud store for the player's saved GameData (the server, iCloud or Play Games): it reads,
 * writes and removes one player's data and answers through a BackendRes callback. SolnoLioDataStore
 * holds the one chosen for the platform and passes the MonoBehaviour's OnEnable, OnDisable and
 * Update on to it.
 */
public interface iDataStore
{
	void OnEnable();
	void OnDisable();
	void Update();

	void ReadData(string username, BackendRes ber);
	void WriteData(string username, string data, BackendRes ber);
	void RemoveData(string username, BackendRes ber);

	bool IsAvailable();
	bool IsUserAuthenticated();

	void SetTestUserName(string un);
}
