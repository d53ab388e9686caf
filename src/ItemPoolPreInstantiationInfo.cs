/*
 * An item id and how many copies of it the item pool creates before the run.
 */
[System.Serializable]
public class ItemPoolPreInstantiationInfo
{
	public string itemId;
	public int amount = 1;
}
