namespace CALVILIO.POS.Common.Ordering
{
	/// <summary>
	/// A payment of a ticket, as PaymentCalculator reads it.
	/// </summary>
	public interface IPayment
	{
		decimal Amount { get; }
		bool GiveChange { get; }
		bool AllowOverPaid { get; }
		string MethodName { get; }
		bool RegisterTip { get; }
		decimal TipAmount { get; }
		bool IsRefundVoucher { get; }
		int MethodId { get; }
		bool IsCash { get; }
	}
}
