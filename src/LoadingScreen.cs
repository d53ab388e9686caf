/*
 * Picks one of three loading skins at random when the screen starts and refreshes the object's
 * texture coordinates to match.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    GUI3DObject loading = null;
    // Use this for initialization
    void Start()
    {
        if(loading == null)
            loading = GetComponent<GUI3DObject>();
        
        // The int overload excludes its upper bound, so skinId is 0, 1 or 2 and one case always
        // matches.
        int skinId = Random.Range(0, 3);
        
        switch(skinId)
        {
        case 0:
            loading.RefreshMaterial(GUI3DSkinType.Loading1);
            break;
        case 1:
            loading.RefreshMaterial(GUI3DSkinType.Loading2);
            break;
        case 2:
            loading.RefreshMaterial(GUI3DSkinType.Loading3);
            break;
        }
        
        loading.RefreshUV();
    }
}
