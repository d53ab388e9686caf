/*
 * Slides the logo in step with the main menu's slide transition. When the menu starts collapsing
 * or expanding while the logo is at rest, the logo toggles too. lastMainMenuState holds the menu
 * state last acted on, so each menu change triggers one toggle, and OnResetTransition resyncs it.
 */
using UnityEngine;

public class LogoTransition : GUI3DMenuSlideTransition
{
    public GUI3DMenuSlideTransition MainMenuTransition;
    GUI3DTransition.States lastMainMenuState = GUI3DTransition.States.Hide;

    protected override void OnResetTransition()
    {
        base.OnResetTransition();

        lastMainMenuState = MainMenuTransition.CurrentState;
    }

    protected override void OnUpdate()
    {
        if (lastMainMenuState != MainMenuTransition.CurrentState &&
            MainMenuTransition.CurrentState != CurrentState)
        {
            // While the logo is mid-slide the stored menu state stays old, so the change is
            // handled on a later frame once the logo is at rest.
            if (CurrentState == States.Hide || CurrentState == States.Collapsed || CurrentState == States.Expanded || CurrentState == States.Show)
            {
                lastMainMenuState = MainMenuTransition.CurrentState;
                if (MainMenuTransition.CurrentState == States.Collapsing || MainMenuTransition.CurrentState == States.Expanding)
                {
                    ToggleExpanded();
                }
            }
        }

        base.OnUpdate();
    }
}
