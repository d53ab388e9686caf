/*
 * Holds the settings for a cinematic camera: probability, time scale and timeout, which are
 * serialized under their own keys. On init it passes them, together with the camera component on
 * the same object, to its child activation and deactivation triggers, and the activation trigger
 * starts inactive. The item itself does nothing when an avatar hits it.
 */
using UnityEngine;

public class ItemCinematicCamera : Item
{
    private const bool DISABLE_CINEMATIC_CAMERA = true;

    [DataSerializable]
    private float probability = 1.0f;
    [DataSerializable]
    private float timeScale = 0.5f;
    [DataSerializable]
    private float timeout = 3.0f;

    private CameraLookingPlayer camLookingPlayer;
    private ActivationTrigger activationTrigger;
    private DeactivationTrigger deactivationTrigger;

    public override void Awake()
    {
        base.Awake();
        camLookingPlayer = GetComponent<CameraLookingPlayer>();
        activationTrigger = GetComponentInChildren<ActivationTrigger>();
        deactivationTrigger = GetComponentInChildren<DeactivationTrigger>();
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (activationTrigger != null)
        {
			activationTrigger.SetCameraLookingPlayer(camLookingPlayer, probability, timeScale, deactivationTrigger);
            activationTrigger.gameObject.SetActive(false);
        }
        if (deactivationTrigger != null)
        {
            deactivationTrigger.SetCameraLookingPlayer(camLookingPlayer, timeout);
        }
    }

    /// <summary>
    /// Restores the same values as the field initializers.
    /// </summary>
    public override void LoadDefaultParameters()
    {
        probability = 1.0f;
        timeScale = 0.5f;
        timeout = 3.0f;
    }

    public override void Serialize(DataSerializer dataSerializer)
    {
        // Each value is read and written under its own key, so a key and its ref field must stay
        // paired.
        dataSerializer.Serialize("cinCamProbability", ref probability);
        dataSerializer.Serialize("cinCamTimeScale", ref timeScale);
        dataSerializer.Serialize("cinCamTimeout", ref timeout);
    }

    protected override void OnHitByAvatar(Avatar avatar, Collider collider)
    {
        //Only for configuration. Not used in game. Should be handled by its triggers.
    }
}
