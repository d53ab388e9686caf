/*
 * Resets the linked subsection's view every time this component is enabled.
 */
using UnityEngine;
public class ResetSubViewOnDisable : MonoBehaviour
{
    public SubsectionBackButtonEnabler SubSection;
    
    private void OnEnable()
    {
        if(SubSection != null)
        {
            SubSection.ResetView();
        }
    }
}
