/*
 * Tints every GUI3D object under this one with BackgroundColor whenever the menu enters a state
 * not listed in ForegroundStates. Entering a listed state restores the colours the objects had in
 * Awake. Awake saves those colours and subscribes to the transition manager's state event, but
 * does neither when there are no objects or no foreground states.
 */
using UnityEngine;

public class DarkenObjectsOnBackground : MonoBehaviour
{
    public Color BackgroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public string[] ForegroundStates;
    
    GUI3DObject[] objects;
    Color[] colors;

    #region Unity events
    void Awake()
    {
        this.objects = GetComponentsInChildren<GUI3DObject>(true);
        
        if(objects != null && objects.Length > 0 && ForegroundStates != null && ForegroundStates.Length > 0)
        {
            colors = new Color[objects.Length];
            
            for(int i = 0; i < objects.Length; i++)
            {
                GUI3DObject g = objects[i];

                // Colours are saved by index, so objects and colors must stay in the same order.
                colors[i] = g.color;
            }

            GUI3DManager.Instance.TransitionManager.OnChangeState += OnChangeState;
        }
    }
    #endregion
    
    void OnChangeState(string state)
    {
        foreach(string name in ForegroundStates)
        {
            // A matching state restores the saved colours and returns, so the darkening loop below
            // runs only for states not in the list.
            if(name == state)
            {
                for(int i = 0; i < objects.Length; i++)
                {
                    GUI3DObject g = objects[i];
                    
                    if(g.renderer != null && g.renderer.sharedMaterial != null)
                    {
                        // Sets the shared material's colour, so every object using that material
                        // changes with it.
                        g.renderer.sharedMaterial.color = colors[i];
                    }
                }
                
                return;
            }
        }

        for(int i = 0; i < objects.Length; i++)
        {
            GUI3DObject g = objects[i];

            if(g.renderer != null && g.renderer.sharedMaterial != null)
            {
                g.renderer.sharedMaterial.color = BackgroundColor;
            }
        }
    }
}
