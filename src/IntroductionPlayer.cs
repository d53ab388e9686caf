/*
 * Builds an animated title-screen character and lets outside callers drive it. Start asks
 * CharBuilder for a player dummy, moves the dummy's body under this transform at 0.444 of its
 * scale, keeps its hat, scarf, head, body, snowboard and conflicted lists, clones the snowboard
 * under the door, passes the dummy's name subtext on, and destroys the dummy object. Nothing here
 * calls Jump, Look, Slide, ShowPlayerDestruction or the sound methods. They toggle the stored
 * objects, set Animator bools and pick voice clips from the selected bodyID accessory, so they
 * depend on Start having run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hack just for the introduction to make the player animate on the title screeen.
/// </summary>
public class IntroductionPlayer : MonoBehaviour
{
    public GameObject		door;
	public GameObject		door2;
	public GameObject		snowboard;
	/// <summary>
	/// Start overwrites body, scarf, head, hat, snowboard and both conflicted lists with the
	/// dummy's objects, so only door, door2 and outhouse take effect from the inspector.
	/// </summary>
	public GameObject		body;
	public GameObject		scarf;
	public GameObject		head;
	public GameObject		hat;
	public List<GameObject> scarfConflicted;
	public List<GameObject> hatConflicted;
	public OuthouseDestruction outhouse;
	
	public void Start()
	{
		// create player
		PlayerDummy playerDummy = MonoBehaviorSingleton<CharBuilder>.Instance.BuildIntroductionPlayer(false);
				
		// keep original scale
		Vector3 origScale = playerDummy.body.transform.localScale;
				
		// put character body
		playerDummy.body.transform.parent = transform;
		// The scale was read before reparenting because assigning parent keeps the world scale and
		// changes localScale. The local pose is then reset so the body sits at this object's
		// origin. An original scale of (1,1,1) ends as (0.444,0.444,0.444).
		playerDummy.body.transform.localPosition = Vector3.zero;
		playerDummy.body.transform.localRotation = Quaternion.identity;
		playerDummy.body.transform.localScale = Vector3.Scale( origScale, Vector3.one * 0.444f );
		
		scarfConflicted = playerDummy.scarfConflicted;
		hatConflicted = playerDummy.hatConflicted;
		
		hat = playerDummy.hat;
		scarf = playerDummy.scarf;
		head = playerDummy.head;
		body = playerDummy.body;
		
		snowboard = playerDummy.snowboard;
		
		// create snowboard
		GameObject newSnowboard = Instantiate( snowboard ) as GameObject;
		// door must be assigned and have a child named SnowboardOffset. The clone then shows and
		// hides with door, while the stored snowboard is toggled on its own by Slide.
		newSnowboard.transform.parent = door.transform.Find( "SnowboardOffset" );
		newSnowboard.transform.localPosition = Vector3.zero;
		newSnowboard.transform.localRotation = Quaternion.identity;
		newSnowboard.transform.localScale = Vector3.one;
		
		MonoBehaviorSingleton<IntroductionFredName>.Instance.SetSubtext(playerDummy.playerNameSubtext);
		
		// destroy new player
		Destroy( playerDummy.gameObject );
		
		
		// Conflicted objects start visible and the hat and scarf start hidden. Jump reverses this,
		// but only for the groups whose hat or scarf exists.
		for (int i = 0; i < hatConflicted.Count; i++)
			hatConflicted[i].gameObject.SetActive(true);
		for (int i = 0; i < scarfConflicted.Count; i++)
			scarfConflicted[i].gameObject.SetActive(true);
		
		// Head
		if (head && head.GetComponent<Animator>())
			head.GetComponent<Animator>().SetBool("terror",true);
		
		// door
		if (door)
			door.SetActive(false);
		// hat
		if (hat)
			hat.SetActive(false);
		// scarf
		if (scarf)
			scarf.SetActive(false);
		// second door
		if (door2)
			door2.SetActive(false);
		// snowboard
		if (snowboard)
			snowboard.SetActive(false);
	}
	
	
	/// <summary>
	/// Also plays the first ouch variant for the current body, plus the wood-destroyed effect.
	/// </summary>
	public void ShowPlayerDestruction()
	{
		if (outhouse)
			outhouse.DestructByPlayer();
		PlayOuch(1);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WOOD_DESTROYED);
	}
	
	public void Jump()
	{
		if (hat)
		{
			for (int i=0; i<hatConflicted.Count; i++)
			{
				if (hatConflicted[i])
					hatConflicted[i].gameObject.SetActive(false);
			}
		}
		if (scarf)
		{
			for (int i=0; i<scarfConflicted.Count; i++)
			{
				if (scarfConflicted[i])
					scarfConflicted[i].gameObject.SetActive(false);
			}
		}
		if (hat)
		{
			hat.SetActive(true);
		}
		if (scarf)
		{
			scarf.SetActive(true);
		}
		if (body && body.GetComponent<Animator>())
			body.GetComponent<Animator>().SetBool("jump",true);
		
		// doPattern is false when the selected snowboard accessory is "Outhouse". In that case
		// door2 stays hidden and only door appears.
		bool doPattern = (MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("snowboardID") != "Outhouse");
		
		if (door)
			door.SetActive(true);
		if (door2 && doPattern)
			door2.SetActive(true);
	}
	
	/// <summary>
	/// Sets look and clears slide. Slide does the reverse, so the two Animator flags are never left
	/// both set by these methods.
	/// </summary>
	public void Look()
	{
		if (body && body.GetComponent<Animator>())
		{
			body.GetComponent<Animator>().SetBool("look",true);
			body.GetComponent<Animator>().SetBool("slide",false);
		}
	}
	
	/// <summary>
	/// The clip depends on the body ID group. In the first two groups, i==1 picks variant 1 and any
	/// other value picks variant 2. The other groups ignore i, and an unlisted body ID plays
	/// nothing.
	/// </summary>
	public void PlayExcited(int i)
	{
	switch (MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("bodyID"))
	{
		case "Fred":
		case "Aviator":
		case "ProFred":
		case "WinterFred":
		case "ToughGuy":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRED_EXCITED1);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRED_EXCITED2);
			break;
		case "Frida":
		case "FridaCroft":
		case "FridaNurse":
		case "FridaSamus":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_EXCITED1);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_EXCITED2);
			break;
		case "MentalDude":
		case "Hobo":	
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_DUDE_EXCITED1);
			break;
			
		case "Yeti":
		case "Snowman":
		case "Demon":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_YETI_EXCITED1);
			break;
		case "Alien":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_ALIEN_EXCITED1);
			break;
		}
	}
	
	public void PlayYell()
	{
	// Uses the same body ID grouping as PlayExcited, with one yell per group. Unlisted IDs stay
	// silent.
	switch (MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("bodyID"))
	{
		case "Fred":
		case "Aviator":
		case "ProFred":
		case "WinterFred":
		case "ToughGuy":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRED_YELL);
			break;
		case "Frida":
		case "FridaCroft":
		case "FridaNurse":
		case "FridaSamus":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_YELL);
			break;
		case "MentalDude":
		case "Hobo":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_DUDE_YELL);
			break;
			
		case "Yeti":
		case "Snowman":
		case "Demon":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_YETI_YELL);
			break;
		case "Alien":
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_ALIEN_YELL);
			break;
		}
	}
	
	/// <summary>
	/// i==1 gives variant 1, i==2 gives variant 2, and any other value gives variant 3. The first
	/// group has only two clips, so any i other than 1 gives its second.
	/// </summary>
	public void PlayOuch(int i)
	{
	switch (MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("bodyID"))
	{
		case "Fred":
		case "Aviator":
		case "ProFred":
		case "WinterFred":
		case "ToughGuy":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRED_OUCH1);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRED_OUCH2);
			break;
		case "Frida":
		case "FridaCroft":
		case "FridaNurse":
		case "FridaSamus":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_OUCH1);
			else if (i==2)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_OUCH2);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_FRIDA_OUCH3);
			break;
		case "MentalDude":
		case "Hobo":	
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_DUDE_OUCH1);
			else if (i==2)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_DUDE_OUCH2);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_DUDE_OUCH3);
			break;
		case "Yeti":
		case "Snowman":
		case "Demon":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_YETI_OUCH1);
			else if (i==2)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_YETI_OUCH2);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_YETI_OUCH3);
			break;
		case "Alien":
			if (i==1)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_ALIEN_OUCH1);
			else if (i==2)
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_ALIEN_OUCH2);
			else
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_AVATAR_ALIEN_OUCH3);
			break;
		}
	}
	
	/// <summary>
	/// Hiding door also hides the snowboard clone placed under it, while the stored snowboard is
	/// shown instead.
	/// </summary>
	public void Slide()
	{
		if (body && body.GetComponent<Animator>())
			body.GetComponent<Animator>().SetBool("slide",true);
		
		if (body && body.GetComponent<Animator>())
			body.GetComponent<Animator>().SetBool("look",false);
		
		if (door)
			door.SetActive(false);
		if (door2)
			door2.SetActive(false);
		if (snowboard)
			snowboard.SetActive(true);
	}
}
