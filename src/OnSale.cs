/*
 * Holds a timed price reduction, optionally tied to one item (ItemId is -1 when none is given),
 * with a window of one day after fromDate when no end date is passed.
 */
using System;

public class OnSale
{
	public DateTime FromDate;
	public DateTime ToDate;
	/// <summary>
	/// Price multiplier derived from the percentage: a 25 percent sale stores 0.75 here, while
	/// RealDiscount keeps 25 as a truncated int.
	/// </summary>
	public float Discount;
	public int ItemId;
	public int RealDiscount;

	public OnSale ()
	{}

	public OnSale(DateTime fromDate, DateTime to, float discount, int itemId)
	{
		this.FromDate = fromDate;
		this.ToDate = to;
		this.Discount = (100 - discount)/100;
		this.ItemId = itemId;
		this.RealDiscount = (int)discount;
	}

	public OnSale(DateTime fromDate, DateTime to, float discount)
	{
		this.FromDate = fromDate;
		this.ToDate = to;
		this.Discount = (100 - discount)/100;
		this.ItemId = -1;
		this.RealDiscount = (int)discount;
	}

	public OnSale(DateTime fromDate, float discount)
	{
		this.FromDate = fromDate;
		this.ToDate = fromDate.AddDays(1);
		this.Discount = (100 - discount)/100;
		this.ItemId = -1;
		this.RealDiscount = (int)discount;
	}

	public OnSale(DateTime fromDate, float discount, int itemId)
	{
		this.FromDate = fromDate;
		this.ToDate = fromDate.AddDays(1);
		this.Discount = (100 - discount)/100;
		this.ItemId = itemId;
		this.RealDiscount = (int)discount;
	}
}
