/*
 * Opens the "VersusPendingMatchesList" popup on each click of the assigned button, subscribing
 * once in Awake.
 */
using UnityEngine;

public class VersusPendingMatchesButton : MonoBehaviour
{
    public GUI3DButton button;

    public void Awake()
    {
        button.ClickEvent += OnClick;
    }
    private void OnClick(GUI3DOnClickEvent evt)
    {
        GUI3DPopupManager.Instance.ShowPopup("VersusPendingMatchesList");
    }
}
