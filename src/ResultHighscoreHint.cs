/*
 * Starts a hint transition once the score counter finishes, if this run's score equals or beats
 * the stored highscore.
 */
using UnityEngine;

public class ResultHighscoreHint : MonoBehaviour {

	public ValueCounterGUI scoreCounter;
	public GUI3DTransition hintTransition;

	private bool attached = false;

	public void OnEnable() {
		// The attached flag keeps later enables from adding the handler again. The single handler
		// is removed in OnDestroy.
		if (scoreCounter && !attached) scoreCounter.OnFinalValueReachedEvent += OnFinalValueReached;
		attached = true;
	}

	public void OnDestroy() {
		if (scoreCounter) scoreCounter.OnFinalValueReachedEvent -= OnFinalValueReached;
	}

	public void OnFinalValueReached(ValueCounterGUI scoreGUI) {
		if (CharHelper.Available) {
			int score = CharHelper.GetAvatar().score.Score;
			// >= means a tie with the highscore also shows the hint.
			if (score >= CharHelper.GetAvatar().score.Highscore) {
				hintTransition.StartTransition();
			}
		}

	}

}
