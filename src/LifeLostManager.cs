/*
 * Shows the player's lives as icons over background slots and centres them in a container. When
 * its panel's transition ends, it waits WaitTime seconds in the Show state and then plays the
 * outro of the icon for the life just lost. The avatar and inventory are cached in Initialize and
 * are needed by Reset, OnEnable and Update.
 */
using UnityEngine;

public class LifeLostManager : MonoBehaviorSingletonGUI3D<LifeLostManager> {
	public GameObject	Container;
	public GUI3DObject[]	Lives;
	public GUI3DObject[]	LivesBG;
	public float		WaitTime = 1f;
	private int		lastLives;
	private GUI3DTransition	transition;
	private Vector3		containerPos;
	private int		maxLives;
	private float		timer;
	private bool		shown;
	private PlayerAvatar	player;
	private AvatarInventory	playerInventory;

	protected override void Initialize() {
		player = CharHelper.GetAvatar();
		playerInventory = player.inventory;
	}

	public void Reset() {
		if(transition == null) {
			transition = this.GetComponent<GUI3DTransition>();
		}
		if(Container != null) {
			containerPos = Container.transform.localPosition;
		}
		// Reset requires Initialize to have run, because it dereferences playerInventory without a
		// check.
		lastLives = playerInventory.GetLives();
		LocateContainer(lastLives, playerInventory.GetMaxLives());
	}

	public void OnEnable() {
		if(transition == null) {
			transition = this.GetComponent<GUI3DTransition>();
		}
	
		transition.TransitionEndEvent += OnTransitionEnd;

		shown = true;
		if (playerInventory)
		{
			LocateContainer(playerInventory.GetLives(), playerInventory.GetMaxLives());

			// Each index in Lives is paired with the same index in LivesBG, so LivesBG needs at
			// least as many entries as Lives. Icons are lit below the current life count and
			// background slots below the maximum.
			for(int i=0; i<Lives.Length; i++) {
				GUI3DObject icon = Lives[i];
				GUI3DObject iconBG = LivesBG[i];

				if(i < playerInventory.GetLives()) {
					icon.SetVisible(true);
				} else {
					icon.SetVisible(false);
				}
				if(i < playerInventory.GetMaxLives()) {
					iconBG.SetVisible(true);
				} else {
					iconBG.SetVisible(false);
				}
			}
		}
	}

	void OnDisable() {
		if(transition == null) {
			transition = this.GetComponent<GUI3DTransition>();
		}

		transition.TransitionEndEvent -= OnTransitionEnd;
	}

	public void Update() {
		if (!player)
			return;

		// shown is cleared only by OnTransitionEnd, which also reloads the timer, so the countdown
		// runs once per transition end.
		if(!shown && transition != null) {
			if(transition.CurrentState == GUI3DTransition.States.Show) {
				timer -= MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;

				if(timer <= 0) {
					shown = true;
					if (player.avatarStateMachine.GetCurrentState() == ActionCode.RESPAWNING)
					{
						UpdateLives(playerInventory.GetLives() + 1); // Using +1 because of the respawn
					}
					else
					{
						UpdateLives(playerInventory.GetLives());
					}
				}
			}
		}
	}

	private void UpdateLives(int lives) {
		// Only counts from 1 to Lives.Length animate an icon. For example, lives = 3 plays the
		// outro of Lives[2]. lastLives is updated in every case.
		if(lives > 0 && lives <= Lives.Length) {
			var 	ic = Lives[lives - 1];

			GUI3DTransition	trans = ic.GetComponent<GUI3DTransition>();
			trans.StartOutroTransition();
		}
		lastLives = lives;
	}

	/// <summary>
	/// Looks at icons with index up to the larger of lives and maxLives. Among them, it takes the
	/// highest x as first and the lowest x as last, and shifts the container left by half that
	/// span. For example, icons at x 50, 100 and 150 give first 150 and last 50, so the container's
	/// x becomes -50.
	/// </summary>
	private void LocateContainer(int lives, int maxLives) {
		Vector3	first = Vector3.zero;
		Vector3	last = Vector3.zero;
		
		for(int i=0; i<Lives.Length; i++) {
			GUI3DObject io = Lives[i];
			
			if(i < lives + 1 || i < maxLives + 1) {
				if(first.x == 0 || io.transform.localPosition.x >= first.x) {
					first = io.transform.localPosition;
				}
				if(last.x == 0 || io.transform.localPosition.x <= last.x) {
					last = io.transform.localPosition;
				}
			}	
		}
		containerPos.x = -(first.x - last.x) / 2;
		Container.transform.localPosition = containerPos;
	}

	/// <summary>
	/// Removes itself so only the first transition end after enabling starts the countdown.
	/// </summary>
	private void OnTransitionEnd(GUI3DOnTransitionEndEvent evt) {
		transition.TransitionEndEvent -= OnTransitionEnd;
	
		shown = false;
		timer = WaitTime;
	}
}
