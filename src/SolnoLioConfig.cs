/*
 * The SolnoLio services' settings, a component beside SolnoLioDataStore, SolnoLioStartupQuery and
 * SolnoLioPlayerInfoManager: which cloud store keeps the GameData and which stats system is used,
 * for the editor, iOS and Android, and the player name the editor uses for the web data store.
 * Android and the editor keep the GameData on the game's backend, iOS in iCloud.
 */
using UnityEngine;

public class SolnoLioConfig : MonoBehaviour
{
	public SolnoLioWebDataStoreType webDSEditor = SolnoLioWebDataStoreType.GARVARO;
	public SolnoLioWebDataStoreType webDSIOS = SolnoLioWebDataStoreType.ICLOUD;
	public SolnoLioWebDataStoreType webDSAndroid = SolnoLioWebDataStoreType.GARVARO;

	public SolnoLioStatSystemType statEditor = SolnoLioStatSystemType.GARVARO;
	public SolnoLioStatSystemType statIOS = SolnoLioStatSystemType.GARVARO;
	public SolnoLioStatSystemType statAndroid = SolnoLioStatSystemType.GARVARO;

	public string editorTestPlayerName = "editor-player";
}
