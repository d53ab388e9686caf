/*
 * Keeps a test challenge and a completed-and-won flag in a singleton that persists across scene
 * loads.
 */
using UnityEngine;

public class TestMobsBehaviour : MonoBehaviorSingleton<TestMobsBehaviour> {
	public bool testAsCompletedAndWon;
	public FredMobData testMobData;

	protected override void Initialize() {
		DontDestroyOnLoad(this.gameObject);
	}
}
