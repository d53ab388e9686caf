/*
 * Holds placement data for a track decoration: a radius and flags for track, hill, wall or ceiling
 * placement. It swaps its renderers' shared materials between fog and original versions through
 * FogShaderManager. The usingFogShader flag makes each switch run only once, so a material is
 * never converted twice. When the object is selected, the radius is drawn as a green wire sphere.
 */
using UnityEngine;

public class Decoration : MonoBehaviour
{
  public float radius = 1f;
  public bool placeOnTrack = false;
  public bool placeOnHill = false;
  public bool placeOnWall = false;
  public bool placeOnCeil = false;
  public Transform trans;
  public GameObject go;
  public Renderer[] renderers;

  private bool usingFogShader = false;

  public void SwitchToFogShader()
  {
    if(!usingFogShader)
    {
      usingFogShader = true;

      int rendersLen = renderers.Length;
      for(int i = 0 ; i < rendersLen ; ++i)
      {
        // Changing sharedMaterial affects every renderer that uses that material, not just this
        // decoration.
        renderers[i].sharedMaterial = MonoBehaviorSingleton<FogShaderManager>.Instance.GetFogMaterial(renderers[i].sharedMaterial);
      }
    }
  }

  public void SwitchToDefaultShader()
  {
    if(usingFogShader)
    {
      usingFogShader = false;

      int rendersLen = renderers.Length;
      for(int i = 0 ; i < rendersLen ; ++i)
      {
        renderers[i].sharedMaterial = MonoBehaviorSingleton<FogShaderManager>.Instance.GetOriginalMaterial(renderers[i].sharedMaterial);
      }
    }
  }

  public void OnDrawGizmosSelected()
  {
    Gizmos.color = Color.green;
    Gizmos.DrawWireSphere(trans.position, radius);
  }
}
