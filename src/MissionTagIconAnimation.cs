/*
 * Pulses the object's x and y scale between 0.75 and 1.1, driven by the GUI manager's delta time.
 */
using UnityEngine;

public class MissionTagIconAnimation : MonoBehaviour
{
  private const float ANIMATION_SPEED = 1.5f;
  private const float MIN_SCALE = 0.75f;
  private const float MAX_SCALE = 1.1f;

  private Transform trans;
  private float scale = 1f;
  private float scaleDirection = 1f;

  public void Awake()
  {
    trans = transform;
  }

  public void Update()
  {
    scale += scaleDirection * ANIMATION_SPEED * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
    // Reaching a bound clamps the scale to it and reverses direction. At speed 1.5, a full 0.35
    // sweep takes about 0.23 s.
    if (scaleDirection == 1f && scale > MAX_SCALE)
    {
      scale = MAX_SCALE;
      scaleDirection = -1f;
    }
    else if (scaleDirection == -1f && scale < MIN_SCALE)
    {
      scale = MIN_SCALE;
      scaleDirection = 1f;
    }

    trans.localScale = new Vector3(scale, scale, 1f);
  }
}
