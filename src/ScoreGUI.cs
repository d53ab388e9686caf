/*
 * Shows the player's score while the game mode allows it, and pops up a "+points" hint whose size
 * grows with the points added. OnEnable hooks the avatar's score event and picks Show or Hide.
 * Update then keeps the number current, or hides the panel once scores are no longer shown.
 */
using UnityEngine;

public class ScoreGUI : MonoBehaviorSingletonGUI3D<ScoreGUI>
{
  public GUI3DText ScoreHint;
  public GUI3DText ScoreText;

	private GUI3DTransition transition;
  private GUI3DPopFrontTransition hintTransition;

	private PlayerAvatar player;
	private PlayerAvatarScore playerScore;

  public int threshold = 100;
  public int maxScore = 5000;

  protected override void Initialize()
  {
    transition = GetComponent<GUI3DTransition>();
  }

	public void OnEnable()
	{
		player = CharHelper.GetAvatar();
		playerScore = player.score;

    player.OnAvatarScoreAddEvent += OnAvatarScoreAdd;
    if(ScoreHint) {
      hintTransition = ScoreHint.GetComponent<GUI3DPopFrontTransition>();
    }

		if (GameModeManager.ShowScore())
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

  public void OnDisable()
  {
		player.OnAvatarScoreAddEvent -= OnAvatarScoreAdd;
	}

  private void OnAvatarScoreAdd(int addedPoints)
  {
    if(ScoreHint != null && hintTransition != null && addedPoints >= threshold)
    {
      // The hint scale runs from 0.5 to 1 with the square of points over maxScore. For example,
      // 2500 of 5000 gives 0.5 + 0.25 * 0.5 = 0.625, and 5000 or more gives 1.
      float percentage = Mathf.Clamp01(addedPoints / (float) maxScore);
      hintTransition.EndScale = Vector3.one * (0.5f + Mathf.Pow(percentage, 2f) * 0.5f);
      hintTransition.ForceAdjustScale();
      hintTransition.Reset();
      hintTransition.StartIntroTransition(true);
      ScoreHint.Text = "+" + addedPoints;
    }
  }

	public void Update()
	{
		if (GameModeManager.ShowScore())
		{
			ScoreText.Number = playerScore.Score;
		}
		else
		{
			Hide();
		}
	}

	public void Show()
	{
		if (GameModeManager.ShowScore())
		{
			transition.StartIntroTransition();
		}
	}

	public void Hide()
	{
		transition.StartOutroTransition();
	}
}
