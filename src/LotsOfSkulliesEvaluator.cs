/*
 * Applies only to an incentive never viewed, when the player holds at least count of the currency
 * picked by hardCash and the shop has something purchasable with that currency.
 */
using UnityEngine;

public class LotsOfSkulliesEvaluator : PriorityEvaluator
{
    private bool hardCash;
    
    /// <summary>
    /// The constructor always overwrites this 800 default.
    /// </summary>
    int count = 800;

    public LotsOfSkulliesEvaluator(int count,bool hardCash)
    {
        this.count = count;
        this.hardCash = hardCash;
    }

    public override int Evaluate(Incentive incentive)
    {
        // The game data instance is null-checked first because both branches read cash from it.
        if (incentive.ViewsCount == 0 && GameDataBase<GameData>.Instance!= null)
        {	// Si nero muestaes son 0 y si tienes los skull
            if (hardCash) 
            {
                if (GameDataBase<GameData>.Instance.PlayerHardCash >= count && Shop.Instance.CanPurchaseItemsHardCash())
                {   // can buy something
                    return incentive.Priority;
                }
            }
            else
            {
                if (GameDataBase<GameData>.Instance.PlayerSoftCash >= count && Shop.Instance.CanPurchaseItemsSoftCash())
                {   // can buy something
                    return incentive.Priority;
                }
            }	

        }

        return -1;
    }
}
