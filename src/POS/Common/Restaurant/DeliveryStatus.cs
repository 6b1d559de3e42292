namespace CALVILIO.POS.Common.Restaurant
{
	/// <summary>
	/// Status of a delivery note / sales order, in the order it goes through them.
	/// </summary>
	public enum DeliveryStatus
	{
		New,
		Accepted,
		Preparing,
		Prepared,
		Delivering,
		Delivered,
		Rejected
	}
}
