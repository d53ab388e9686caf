/*
 * Holds four letter objects set in the scene. The enable handler is empty.
 */
using UnityEngine;

public class LettersCollectedPopup : MonoBehaviour {

	public GUI3DObject LetterF;
	public GUI3DObject LetterR;
	public GUI3DObject LetterE;
	public GUI3DObject LetterD;

	void OnEnable() {

	}
}
