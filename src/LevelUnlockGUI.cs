/*
 * Shows a difficulty-unlock popup with four difficulty icons, one per difficulty index 0 to 3.
 * Icons up to the current level are skinned enabled and the rest disabled. A marker then pops in
 * and slides from the current level's position to the newly unlocked one, and only on arrival is
 * the new icon enabled and its particles played. SetReward, or OnEnable when Testing is set,
 * chooses the two levels and hooks the pop transition's end. OnPopTransitionEnd then chains the
 * move transition, and each handler unhooks itself when it fires and again in OnDisable.
 */
using UnityEngine;

//--------------------
public class LevelUnlockGUI : MonoBehaviorSingletonGUI3D<LevelUnlockGUI> {
//--------------------
    public GUI3DPopFrontTransition MarkerPopupTransition;
    public MarkerMoveTransition MarkerMoveTransition;
    /// <summary>
    /// DiffObjects, DiffPos and Particles are indexed by difficulty; the loops touch DiffObjects 0
    /// to 3, so it needs four entries.
    /// </summary>
    public GUI3DObject[] DiffObjects;
    public Vector3[] DiffPos;
    public ParticleSystem[] Particles;
    public GUI3DText Meters;
    public int TestUnlockedLevel = 1;

    /// <summary>
    /// unlockedLevel is the index the marker travels to and enables last; currentLevel is the
    /// highest index already shown enabled.
    /// </summary>
    private int unlockedLevel = 1;
    private int currentLevel;
    private GUI3DSkinType[] skins;
    private GUI3DSkinType[] disabledSkins;
    
    public bool Testing;
    public int TestLevel;

    //--------------------
	protected override void Initialize() {
    //--------------------
		base.Initialize();
        // Slot order Easy, Normal, Hard, Nightmare must match the difficulty indexes used by
        // UnlockLevel and LockLevel.
        disabledSkins = new GUI3DSkinType[4];
        disabledSkins[0] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Easy_Mode_Disabled");
        disabledSkins[1] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Normal_Mode_Disabled");
        disabledSkins[2] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Hard_Mode_Disabled");
        disabledSkins[3] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Nightmare_Mode_Disabled");
        
        skins = new GUI3DSkinType[4];
        skins[0] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Easy_Mode_Enabled");
        skins[1] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Normal_Mode_Enabled");
        skins[2] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Hard_Mode_Enabled");
        skins[3] = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "Nightmare_Mode_Enabled");
	}

    //--------------------
    private void OnEnable() {
    //--------------------
      SoundManager.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_LEVEL_UP);

      // For example, TestLevel 1 and TestUnlockedLevel 2 enable icons 0 and 1, disable 2 and 3,
      // and move the marker from DiffPos[1] to DiffPos[2].
      if (Testing) {
        currentLevel = TestLevel;
        unlockedLevel = TestUnlockedLevel;
        
        for (int i = 0; i < 4; i++) {
          if (i <= currentLevel) {
            UnlockLevel(i);
          }
          else {
            LockLevel(i);
          }
        }

        MarkerPopupTransition.TransitionEndEvent += OnPopTransitionEnd;
        MarkerMoveTransition.SetValues(DiffPos[currentLevel], DiffPos[unlockedLevel]);
        // Reset places the marker at DiffPos[currentLevel] before the pop intro plays.
        MarkerMoveTransition.Reset();
        MarkerPopupTransition.StartIntroTransition();
      }
    }

    //--------------------
    public void SetReward(RewardsManager.Reward reward) {
    //--------------------
      if (reward != null) {
        RewardsManager.AddRewardToInventory(reward);

        // The reward's difficulty becomes the index; for example, unlockedLevel 2 gives
        // currentLevel 1, so icons 0 and 1 are enabled and 2 and 3 disabled until the marker
        // arrives.
        unlockedLevel = (int)reward.Difficulty;
        // currentLevel is just lower than the one unlocked.
        currentLevel = unlockedLevel - 1;
        
        // When unlockedLevel is 0 or 4, nothing is reskinned and no handler is hooked, so the
        // marker animation chain never runs.
        if ( currentLevel >= 0 && currentLevel != 3) { //Do not try to unlock level 0, it's always unlocked.
          for (int i = 0; i < 4; i++) {
            if (i <= currentLevel) {
              UnlockLevel(i);
            }
            else {
              LockLevel(i);
            }
          }

          // Only the pop's end is hooked here; the move transition starts from OnPopTransitionEnd.
          MarkerPopupTransition.TransitionEndEvent += OnPopTransitionEnd;
          MarkerMoveTransition.SetValues(DiffPos[currentLevel], DiffPos[unlockedLevel]);
        }
      }
    }

    //--------------------
    private void OnDisable() {
    //--------------------
      MarkerPopupTransition.TransitionEndEvent -= OnPopTransitionEnd;
      MarkerMoveTransition.TransitionEndEvent -= OnMoveTransitionEnd;
    }

    //--------------------
    private void OnPopTransitionEnd(GUI3DOnTransitionEndEvent evt) {
    //--------------------
      MarkerPopupTransition.TransitionEndEvent -= OnPopTransitionEnd;
      
      // The move handler is hooked only now, so its end is observed solely for this chain.
      MarkerMoveTransition.TransitionEndEvent += OnMoveTransitionEnd;
      // SetValues also clears the move transition's adjusted flag, so screen scaling is applied
      // afresh to these positions.
      MarkerMoveTransition.SetValues(DiffPos[currentLevel], DiffPos[unlockedLevel]);
      MarkerMoveTransition.StartIntroTransition();
    }

    //--------------------
    private void OnMoveTransitionEnd(GUI3DOnTransitionEndEvent evt) {
    //--------------------
      MarkerMoveTransition.TransitionEndEvent -= OnMoveTransitionEnd;
      
      // The new icon changes skin only once the marker reaches it.
      UnlockLevel(unlockedLevel);
      Particles[unlockedLevel].Play();
    }

    //--------------------
    private void UnlockLevel(int level) {
    //--------------------
      GUI3DSkinType skin = skins[level];
      // UnlockLevel and LockLevel differ only in which skin array they read, indexed by the same
      // difficulty.
      DiffObjects[level].RefreshMaterial(skin);
    }

    //--------------------
    private void LockLevel(int level) {
    //--------------------
      GUI3DSkinType skin = disabledSkins[level];
      DiffObjects[level].RefreshMaterial(skin);
    }
}
