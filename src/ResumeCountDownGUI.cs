/*
 * Counts 3, 2, 1 and then unpauses through PauseManager. ResumeGame starts the count, and Update
 * ends it early when skip is pressed.
 */
using UnityEngine;

public class ResumeCountDownGUI : MonoBehaviorSingletonGUI3D<ResumeCountDownGUI>
{
	private const int DURATION = 3;
	private const float TIME_MULTIPLIER = 1.25f;

	public GUI3DTransition transition;
	public GUI3DText text;

	private Transform textTransform;
	private bool counting;
	private float countdown;
	private float startingScale;

	public void Start()
	{
		textTransform = text.transform;
		startingScale = textTransform.localScale.x;
	}
	
	public bool IsCounting()
	{
		return counting;
	}
	
	public void ResumeGame()
	{
		counting = true;
		countdown = DURATION;
		transition.StartIntroTransition();
		textTransform.localScale = Vector3.one * startingScale;
		text.Text = DURATION.ToString();
	}
	
	public void Update()
	{
		if (counting)
		{
			// GUI3DManager's delta time is sped up 1.25 times, so the three counts take 2.4 s.
			countdown -= MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime * TIME_MULTIPLIER;
			if (countdown <= 0 || AvatarInput.IsSkipPressed())
			{
				transition.StartOutroTransition();
				counting = false;
				MonoBehaviorSingleton<PauseManager>.Instance.SetPause(false);
			}
			else
			{
				int ceil = Mathf.CeilToInt(countdown);
				text.Text = ceil.ToString();
				// Within each count the text shrinks from full toward half scale. At countdown
				// 2.6, ceil is 3 and the lerp is 0.4 of the way.
				textTransform.localScale = Vector3.one * Mathf.Lerp(startingScale, startingScale * 0.5f, ceil - countdown);
			}
		}
	}
}
