/*
 * Fills a popup's reward text from its first parameter when that is an int, and opens the offers
 * when the popup closes with OK.
 */
using UnityEngine;

public class OfferWallReward : MonoBehaviour
{
    public GUI3DText Reward;
    private GUI3DPopup popup;
    
    private void OnEnable()
    {
        if(popup == null)
        {
            popup = GetComponent<GUI3DPopup>();
        }
        
        if(popup != null)
        {
            object[] parameters = popup.Params;
            if(parameters != null && parameters.Length > 0 && parameters[0] is int && Reward != null)
            {
                Reward.Text = StringUtil.FormatNumbers((int)parameters[0]);
            }
            
            // Added on each enable and removed both on close and on disable, so the handler runs
            // at most once per showing.
            popup.CloseEvent += OnCloseOfferWallPopup;
        }
    }
    
    private void OnDisable()
    {
        if(popup != null)
        {
            popup.CloseEvent -= OnCloseOfferWallPopup;
        }
    }
    
    private void OnCloseOfferWallPopup(GUI3DPopupManager.PopupResult res)
    {
        popup.CloseEvent -= OnCloseOfferWallPopup;
        if(res == GUI3DPopupManager.PopupResult.OK)
        {
            OfferWallManager.ShowOffers();
        }
    }
}
