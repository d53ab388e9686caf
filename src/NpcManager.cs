/* Keeps the NPC riders of a run. Reset (GameLogic, at each new game) puts every NPC in the scene
 * back on its feet where it was placed; an NPC that died (ActNpcDead, once its death has played)
 * leaves the run until the next reset. */
using System.Collections.Generic;
using UnityEngine;

public class NpcManager : MonoBehaviorSingleton<NpcManager>
{
	private List<NpcAvatar> deadNpcs = new List<NpcAvatar>();

	public void Reset()
	{
		// the dead ones were put away: bring them back first
		for (int i = 0; i < deadNpcs.Count; i++)
		{
			if (deadNpcs[i])
			{
				deadNpcs[i].gameObject.SetActive(true);
			}
		}
		deadNpcs.Clear();
		NpcAvatar[] npcs = FindObjectsOfType<NpcAvatar>();
		for (int i = 0; i < npcs.Length; i++)
		{
			NpcAvatar npc = npcs[i];
			if (!npc)
			{
				continue;
			}
			if (npc.physics == null)
			{
				npc.Initialize();
			}
			npc.Reset(true, true);
		}
	}

	public void OnNpcDied(NpcAvatar npc)
	{
		if (!npc || deadNpcs.Contains(npc))
		{
			return;
		}
		deadNpcs.Add(npc);
		npc.gameObject.SetActive(false);
	}
}
