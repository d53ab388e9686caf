/// <summary>
/// Item type with no behaviour beyond the base Item.
/// </summary>
public class ItemObstacle : Item
{
}
