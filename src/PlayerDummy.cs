using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// void script for game's dummy characters.
/// </summary>
public class PlayerDummy : MonoBehaviour 
{
	public GameObject head;
	public GameObject body;
	public GameObject snowboard;
	public GameObject scarf;
	public List<GameObject> scarfConflicted; //改为游戏对象列表
	public GameObject hat;
	public List<GameObject> hatConflicted;
	public string playerNameSubtext;	// any arbitrary text that should show under the players name, eg: the challenge t
}
