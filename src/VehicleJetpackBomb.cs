/*
 * Bomb version of the jetpack that cannot fly and whose fuel bar and lights follow a Mob mission's
 * bomb timer. Empty hooks replace the jetpack's so no jetpack sound or particles start, and
 * attaching resets it to a green Idle light. Each Update during an unfinished Mob mission with a
 * positive bomb duration maps remaining time onto fuel and steps the light state machine: green
 * while idle, black and red blinking faster as time runs out, then red and an explosion sound.
 * Unequip runs the jetpack drop logic and then destroys the object at once.
 */
using UnityEngine;

public class VehicleJetpackBomb : VehicleJetpack
{
    private enum State
    {
        Idle,
        Blinking,
        Exploded
    }

    public GameObject blackLight;
    public GameObject greenLight;
    public GameObject redLight;

    public float RedBlinkStartTime = 5.0f;
    public float RedBlinkStartFrequency = 2.0f;
    public float RedBlinkEndFrequency = 10.0f;

    private State state;
    private bool redLightOn;
    private float blinkTime;

    public override bool CanFly
    {
        get
        {
            return false;
        }
    }

    protected override void OnAddedToAvatar()
    {
        state = State.Idle;
        greenLight.SetActive(true);
        blackLight.SetActive(false);
        redLight.SetActive(false);
    }

    protected override void OnRemovedFromAvatar()
    {
    }

    protected override void OnVehicleActivated()
    {
    }

    protected override void OnVehicleDeactivated()
    {
    }

    public override void Update()
    {
        base.Update();

        if (avatar && GameModeManager.GetMode() == GameMode.Mob && !MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.BombDuration > 0)
        {
            UpdateLights();

            // Fuel follows the bomb timer; with BombDuration 60, 15 s left and MaxFuel 100, fuel
            // is 25.
            fuel = MaxFuel * MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime / (float)MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.BombDuration;
        }
    }

    private void UpdateLights()
    {
        switch (state)
        {
            case State.Idle:
                {
                    // At 5 s or less left, switches from green to black to start blinking with the
                    // red light off.
                    if (MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime <= RedBlinkStartTime)
                    {
                        greenLight.SetActive(false);
                        blackLight.SetActive(true);
                        redLight.SetActive(false);
                        redLightOn = false;
                        state = State.Blinking;
                    }
                    break;
                }

            case State.Blinking:
                {
                    // If time is added back above the threshold, returns to the green idle light.
                    if (MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime > RedBlinkStartTime)
                    {
                        state = State.Idle;
                        greenLight.SetActive(true);
                        blackLight.SetActive(false);
                        redLight.SetActive(false);
                    }
                    else if (MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime <= 0.5f)
                    {
                        state = State.Exploded;
                        greenLight.SetActive(false);
                        blackLight.SetActive(false);
                        redLight.SetActive(true);

                        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_BOMB_EXPLODE);
                    }
                    else
                    {
                        blinkTime += Time.deltaTime;
                        // Toggle period is 1 over a frequency that rises from 2 to 10 as time runs
                        // out: 5 s left gives 0.5 s, 2.5 s gives about 0.17 s, 1 s gives about
                        // 0.12 s.
                        float t = 1.0f / Mathf.Lerp(RedBlinkStartFrequency, RedBlinkEndFrequency, 1 - (MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime / RedBlinkStartTime));

                        if (blinkTime > t)
                        {
                            blinkTime = 0;
                            redLightOn = !redLightOn;

                            // A tick plays on every toggle, so ticks speed up with the blinking.
                            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_BOMB_TIC);

                            if (redLightOn)
                            {
                                blackLight.SetActive(false);
                                redLight.SetActive(true);
                            }
                            else
                            {
                                blackLight.SetActive(true);
                                redLight.SetActive(false);
                            }
                        }
                    }
                    break;
                }
            case State.Exploded:
                {
                    break;
                }
        }
    }

    public override void Unequip()
    {
        base.Unequip();

        if (gameObject)
        {
            // The base drop countdown never runs because the object is destroyed right after
            // base.Unequip.
            Destroy(gameObject);
        }
    }
}
