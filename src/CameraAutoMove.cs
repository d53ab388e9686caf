/*
 * Each frame nudges Y and Z by the same sine of accumulated time times 0.02, so the object bobs
 * diagonally.
 */
using UnityEngine;

public class CameraAutoMove : MonoBehaviour {

	private float accumTime = 0f;
	
	// Update is called once per frame
	void Update () {
		accumTime += Time.deltaTime;
		transform.position = new Vector3(
			transform.position.x,
			transform.position.y + Mathf.Sin(accumTime)*0.02f,
			transform.position.z + Mathf.Sin(accumTime)*0.02f
		);
	}
}
