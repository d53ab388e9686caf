using UnityEngine;

/// <summary>
/// Allows the introduction segment to move without any specific code
/// </summary>
[ExecuteInEditMode]
public class IntroductionContainer : MonoBehaviour
{
    public Transform introductionSegmentTransform = null;
    
    public void Update()
    {
        if (introductionSegmentTransform)
        {
            transform.position = introductionSegmentTransform.position;
            transform.rotation = introductionSegmentTransform.rotation;
        }
    }
}
