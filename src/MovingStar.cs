/*
 * Moves a star across the screen from Origin to Dest over TimeToEnd seconds, growing it from
 * MinScale to MaxScale and shrinking it back on the way. Awake rescales both scale limits once for
 * the current screen using the panel's scale mode, then resets. Resetting places the star at
 * Origin and works out per-second movement and scaling speeds. Each Intro frame moves and scales
 * the star, and the transition ends as soon as the star starts getting farther from Dest.
 */
using UnityEngine;

public class MovingStar : GUI3DTransition {
	protected override void Awake() {
		base.Awake();
		
		// MinScale and MaxScale are overwritten in place, so this adjustment happens once per
		// object and is not repeated if the screen size later changes.
		MinScale = AdjustScale(MinScale);
		MaxScale = AdjustScale(MaxScale);
		
		Reset();
	}

	private void AdjustPositions() {
		if(adjusted || panel == null) {
			return;
		}

		adjusted = true;
		
		if(panel.AutoAdjustPosition) {
			Origin.x = Origin.x / panel.ReferenceScreenWidth * Screen.width;
			Origin.y = Origin.y / panel.ReferenceScreenHeight * Screen.height;
			
			Dest.x = Dest.x / panel.ReferenceScreenWidth * Screen.width;
			Dest.y = Dest.y / panel.ReferenceScreenHeight * Screen.height;
		}
	}

	/// <summary>
	/// Scales the x and/or y of a size by the ratio of the actual screen to the panel's reference
	/// screen. For example, with Stretch, a 1024x768 reference and a 2048x1536 screen, x = 10
	/// becomes 20. With StretchMinToFitAspect on a 1080x1920 screen, the sizes used are 768 and
	/// 1080, so 10 becomes about 14.06. z is never changed, and the size is returned as is when the
	/// screen matches the reference.
	/// </summary>
	private Vector3 AdjustScale(Vector3 scale) {
		if(panel.AutoAdjustScale != GUI3DAdjustScale.DoNotAdjust) {
			if(Screen.width != panel.ReferenceScreenWidth || Screen.height != panel.ReferenceScreenHeight) {
				float refSize = 0f;
				float screenSize = 0f;
				
				switch(panel.AutoAdjustScale) {
					case GUI3DAdjustScale.Stretch:
						scale.x = scale.x / panel.ReferenceScreenWidth * Screen.width;
						scale.y = scale.y / panel.ReferenceScreenHeight * Screen.height;
						break;
						
					case GUI3DAdjustScale.StretchHorizontal:
						scale.x = scale.x / panel.ReferenceScreenWidth * Screen.width;
						break;

					case GUI3DAdjustScale.StretchVertical:
						scale.y = scale.y / panel.ReferenceScreenHeight * Screen.height;
						break;

					case GUI3DAdjustScale.StretchAverageToFitAspect:
						refSize = (panel.ReferenceScreenWidth + panel.ReferenceScreenHeight) / 2.0f;
						screenSize = (Screen.width + Screen.height) / 2.0f;
						
						scale.x = scale.x / refSize * screenSize;
						scale.y = scale.y / refSize * screenSize;
						break;
						
					case GUI3DAdjustScale.StretchMaxToFitAspect:
						refSize = Mathf.Max(panel.ReferenceScreenWidth, panel.ReferenceScreenHeight);
						screenSize = Mathf.Max(Screen.width, Screen.height);
						
						scale.x = scale.x / refSize * screenSize;
						scale.y = scale.y / refSize * screenSize;
						break;

					case GUI3DAdjustScale.StretchMinToFitAspect:
						refSize = Mathf.Min(panel.ReferenceScreenWidth, panel.ReferenceScreenHeight);
						screenSize = Mathf.Min(Screen.width, Screen.height);

						scale.x = scale.x / refSize * screenSize;
						scale.y = scale.y / refSize * screenSize;
						break;
				}
			}
		}
		
		return scale;
	}

	protected override void OnResetTransition() {
		pos = Origin;
		diff = Dest - pos;
		diff.z = 0;
		
		// Squared distance to Dest; OnUpdate compares against it to detect passing the target.
		lastDistance = diff.sqrMagnitude;
		
		if(TimeToEnd > 0f) {
			speed = diff / TimeToEnd;
			
			// Doubled so the star reaches MaxScale halfway through TimeToEnd and can shrink back
			// to MinScale in the remaining half.
			scalingSpeed = (MaxScale - MinScale) / TimeToEnd * 2f;
			scalingSpeed.z = 0;
		}
		
		transform.position = pos;
		transform.localScale = scale = MinScale;
		
		scalingUp = true;
	}

	protected override void OnStartTransition() {
		Reset();
		
		CurrentState = States.Intro;
	}

	protected override void OnStopTransition() {
		Reset();
		
		CurrentState = States.Hide;
	}

	protected override void OnUpdate() {
		if(CurrentState == States.Intro) {
			pos += speed * deltaTime;
			
			diff = Dest - pos;
			diff.z = 0;
			
			float dist = diff.sqrMagnitude;
			
			// Once the squared distance grows, the star has passed Dest. For example, with Origin
			// (0,0), Dest (100,50) and TimeToEnd 1, the speed is (100,50) per second, and the
			// first frame past (100,50) ends the move.
			if(lastDistance < dist) {
				Reset();
				
				pos = Dest;
				
				StopTransition();
				
				CurrentState = States.Hide;
			} else {
				lastDistance = dist;
				
				scale += scalingSpeed * deltaTime;
				
				if(scalingUp) {
					if(scale.x >= MaxScale.x) {
						scale = MaxScale;
						// Reversing the speed turns growth into shrinking for the rest of the
						// flight.
						scalingSpeed *= -1f;
						
						scalingUp = false;
					}
				} else {
					// After shrinking back, the scale is clamped to MinScale on every later frame
					// until the move ends.
					if(scale.x <= MinScale.x) {
						scale = MinScale;
						scale.z = 1f;
					}
				}
			}
			
			transform.position = pos;
			transform.localScale = scale;
		}
	}

	/// <summary>
	/// Builds a position from the transform's local position times its parent's x scale plus the
	/// local positions of its parent and grandparent. Both transforms must have a parent and a
	/// grandparent. z is zeroed so only screen-plane distance counts.
	/// </summary>
	public void SetValues(Transform origin, Transform dest) {
		Origin = origin.localPosition * origin.parent.localScale.x
					+ origin.parent.transform.localPosition
					+ origin.parent.parent.localPosition;
		Dest = dest.localPosition * dest.parent.localScale.x
					+ dest.parent.transform.localPosition
					+ dest.parent.parent.localPosition;
		Origin.z = 0;
		Dest.z = 0;
		Reset();
	}

	public Vector3 Origin;
	public Vector3 Dest;
	public Vector3 MinScale;
	public Vector3 MaxScale;
	public float TimeToEnd = 1f; // Determines how many second the star will move

	private float lastDistance = 0f;
	private Vector3 pos;
	private Vector3 diff;
	private Vector3 speed;
	private Vector3 scale;
	private bool scalingUp = true;
	private Vector3 scalingSpeed;

	private bool adjusted = false;
}
