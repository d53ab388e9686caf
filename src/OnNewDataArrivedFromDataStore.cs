/*
 * Called when the data store has received newer game data from its backend.
 */
public delegate void OnNewDataArrivedFromDataStore();
