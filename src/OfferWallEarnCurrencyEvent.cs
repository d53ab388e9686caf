/// <summary>
/// Event launched when the user watches one offer and must be rewarded.
/// </summary>
public class OfferWallEarnCurrencyEvent : GameEvent
{
    /// <summary>
    /// Name of the event.
    /// </summary>
    public const string NAME = "OfferWallEarnCurrencyEvent";

    /// <summary>
    /// Number of coins to reward the user.
    /// </summary>
    public int currencyValue;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="currencyValue">Number of coins to reward the user.</param>
    public OfferWallEarnCurrencyEvent(int currencyValue)
    {
        // NAME is set through the inherited name field rather than a base constructor argument.
        name = NAME;
		
        // Stored as given, with no check on sign or zero. Each reward needs its own event instance
        // because nothing here reuses it.
        this.currencyValue = currencyValue;
    }
}
