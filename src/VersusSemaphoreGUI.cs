/*
 * Shows a start light for versus races. Show lights red and slides the panel in. Update then keeps
 * red while VersusManager's start delay is above 0.5, turns green below that, and slides out once
 * the delay reaches 0.
 */
using UnityEngine;

public class VersusSemaphoreGUI : MonoBehaviorSingletonGUI3D<VersusSemaphoreGUI>
{
  private enum LightState
  {
    Off, //Apagado
    Red,
    Green
  }

  public GUI3DTransition transition;

  public GameObject[] redLights;
  public GameObject[] greenLights;
  public GameObject[] offLights;

  private bool showing;

  protected override void Initialize()
  {
  }

  public void Show()
  {
    showing = true;
    UpdateLights(LightState.Red);
    transition.StartIntroTransition();
  }

  public void Update()
  {
    if (showing)
    {
      // The green check comes before the end check, so the frame that ends the countdown still
      // switches to green before the outro starts.
      if (MonoBehaviorSingleton<VersusManager>.Instance.StartDelayTime > 0.5f)
      {
        UpdateLights(LightState.Red);
      }
      else
      {
        UpdateLights(LightState.Green);
      }

      if (MonoBehaviorSingleton<VersusManager>.Instance.StartDelayTime <= 0)
      {
        showing = false;
        transition.StartOutroTransition();
      }
    }
  }

  /// <summary>
  /// Activates the light group matching the given state and deactivates the other two groups.
  /// </summary>
  private void UpdateLights(LightState state)
  {
    for (int i = 0; i < redLights.Length; i++)
    {
      redLights[i].SetActive(state == LightState.Red);
    }
    for (int i = 0; i < greenLights.Length; i++)
    {
      greenLights[i].SetActive(state == LightState.Green);
    }
    for (int i = 0; i < offLights.Length; i++)
    {
      offLights[i].SetActive(state == LightState.Off);
    }
  }
}
