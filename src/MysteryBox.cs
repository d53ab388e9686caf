/*
 * Runs a reward box through three states. A tap while Closed rotates the box to TargetAngle. Once
 * RotateGUI reaches that angle, the lid parts are opened. When a part reports Opened, a random
 * reward is granted, its display item and name are shown and fireworks play. A tap while Opened
 * moves on through "GoNext". Enabling and disabling both reset items, text and transitions.
 */
using UnityEngine;

public class MysteryBox : MonoBehaviour {
	public enum States {
		Closed,
		Opening,
		Opened
	}
	/// <summary>
	/// Links a reward type and minimum count to the object shown for it.
	/// </summary>
	[System.Serializable]
	public class Reward {
		public RewardsManager.RewardType	Type;
		public GameObject					Item;
		public int							Count;
	}
	public Reward[]					Items;
	private RotateGUI				rotateGUI;
	public float					RotSpeed = 250f;
	public float					TargetAngle = 0f;
	public States					State = States.Closed;
	public ParticleSystem			fireworks;
	public MysteryBoxPart[]			BoxParts;
	public GUI3DSlideBounceTransition	StartTransition;
	public GUI3DSlideTransition			Transition;
	public GUI3DTransition				ObjectTransition;
	public GUI3DTransition				NameTransition;
	public GUI3DTransition				RewardTransition;
	public GUI3DText					NameText;
	public GUI3DText					TapToContinue;

	private void Awake() {
		// Loaded before Reset, because Reset reads the MysteryBox text table.
		GUI3DLocalization.Instance.Load("MysteryBox");
		rotateGUI = this.GetComponent<RotateGUI>();

		Reset();
	}

	public void Open() {
		rotateGUI.RotateTo(TargetAngle, RotSpeed);
		State = States.Opening;
	}

	private void Reset() {
		State = States.Closed;
		foreach(Reward reward in Items) {
			reward.Item.SetActive(false);
		}
		// Text entry 1 is the prompt before opening; SelectItem switches to entry 2 afterwards.
		TapToContinue.Text = GUI3DLocalization.Instance.GetText("MysteryBox", 1, "!BAD TEXT!");
		StartTransition.Reset();
		Transition.Reset();
		ObjectTransition.Reset();
		NameTransition.Reset();
		RewardTransition.Reset();
	}

	private void OnEnable() {
		Reset();

		StartTransition.StartIntroTransition();
	}

	private void OnDisable() {
		Reset();
	}

	/// <summary>
	/// The reward is added to the inventory before display. For Skullies, matching entries are
	/// switched on in order until one has Count of at least the reward count, or Count 0. For
	/// example, entries with Count 1, 5, 0 and a reward of 3 light the first two. For other types,
	/// only the first match is shown.
	/// </summary>
	private void SelectItem() {
		if(Items != null && Items.Length > 0) {
			RewardsManager.Reward	reward = MonoBehaviorSingleton<RewardsManager>.Instance.GetRandomMysteryBoxReward();
			if(reward != null) {
				RewardsManager.AddRewardToInventory(reward);

				for(int i=0; i<Items.Length; i++) {
					if(Items[i].Type == reward.Type) {
						if(reward.Type == RewardsManager.RewardType.Skullies) {
							Items[i].Item.SetActive(true);
							if(reward.Count <= Items[i].Count || Items[i].Count == 0) {
								break;
							}
						} else {
							Items[i].Item.SetActive(true);
							break;	
						}
					}
				}

				NameText.Text = reward.Name;
			}

			NameTransition.StartIntroTransition();
			RewardTransition.StartIntroTransition();

			if(fireworks)
			{
				fireworks.Stop();
				fireworks.Clear();
				
				fireworks.Play();
			}
			
			TapToContinue.Text = GUI3DLocalization.Instance.GetText("MysteryBox", 2, "!BAD TEXT!");
		}
	}

	private void Update() {
		switch(State) {
			case States.Opening:
			// Requires an exact match. RotateGUI sets angle to the target value when it stops,
			// which makes the comparison reach true.
			if(rotateGUI.angle == TargetAngle) {
				foreach(MysteryBoxPart part in BoxParts) {
					// Closed parts are started on one frame. The state only advances on a later
					// frame, when a part has reached Opened.
					if(part.State == MysteryBoxPart.States.Closed) {
						part.Open();
					} else if(part.State == MysteryBoxPart.States.Opened) {
						State = States.Opened;

						Transition.StartIntroTransition();
						rotateGUI.RotateFree();
						ObjectTransition.StartIntroTransition();

						SelectItem();
						break;
					}
				}
			}
			break;
			default:
			// Handles Closed and Opened. Taps during Opening are ignored.
			if(Input.GetButtonDown("Fire1")) {
				if(State == States.Closed) {
					Open();
				} else {
					MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext");
				}
			}
			break;
		}
	}
}
