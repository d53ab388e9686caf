/*
 * Writes the avatar's travelled distance, truncated to whole meters, into a text. It does so at
 * most maxUpdateRate times a second and only when the distance changed.
 */
using UnityEngine;

/// <summary>
/// Use this component for displaying the accumulated avatar distance
/// </summary>
public class MetersGUI : MonoBehaviour
{
	private GUI3DText text;
	private float lastMeters;
	private float lastUpdateTime;
	private int maxUpdateRate = 20;
	
	private void Awake()
	{
		text = GetComponent<GUI3DText>();
		lastMeters = 0f;
		text.Text = "0";
	}
	
	private void Update()
	{
		if (!CharHelper.GetAvatar()) return;

		// With maxUpdateRate 20 the text changes at most every 0.05 s of real time, so a changed
		// time scale does not alter the rate.
		if (lastMeters != CharHelper.GetAvatar().flags.travelledDistance
			&& Time.realtimeSinceStartup  - lastUpdateTime > 1f / maxUpdateRate)
		{
			lastUpdateTime = Time.realtimeSinceStartup;
			text.Text = ((int)CharHelper.GetAvatar().flags.travelledDistance).ToString();
			lastMeters = CharHelper.GetAvatar().flags.travelledDistance;
		}
	}

}
