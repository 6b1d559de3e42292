using System;
using System.Collections.Generic;
using System.Linq;
using CALVILIO.POS.Common.Localization;
using CALVILIO.POS.Common.Security;

namespace CALVILIO.POS.Common.Ordering
{
	/// <summary>
	/// Provides ticket's price amount related calculations.
	/// </summary>
	public class PaymentCalculator
	{
		/// <summary>
		/// Calculate how much the cashier must "give change" to the customer
		/// </summary>
		public decimal GetChangeAmount(IPayment[] payments, decimal amountToPay)
		{
			// Any positive amount marks a sale; otherwise the payments are treated as a refund.
			// This flag picks Min or Max below.
			var isOverPaidPayment = payments.Any(x=>x.Amount > 0) ;
			var changeAmount = payments.Where(x => x.GiveChange).Sum(x => x.Amount);
			var nonChangeAmount = payments.Where(x=>!x.GiveChange).Sum(x=>x.Amount);
			var totalPaidAmount = changeAmount + nonChangeAmount;

			// Magnitudes are compared so refunds, with negative amounts, behave like sales. Empty
			// payments total 0, so they always give zero change.
			if (System.Math.Abs(amountToPay) >= System.Math.Abs(totalPaidAmount))
			{
				return decimal.Zero;
			}

			var calculatedChangeAmount = totalPaidAmount - amountToPay;
			// Change never exceeds what change-giving methods supplied. Example: due 10, card 8
			// (no change), cash 5 gives min(3, 5) = 3. Due 10 paid by card 15 gives min(5, 0) = 0.
			// Refund: due -10, cash -15 gives max(-5, -15) = -5.
			return isOverPaidPayment? System.Math.Min( calculatedChangeAmount, changeAmount):System.Math.Max(calculatedChangeAmount, changeAmount);
		}

		/// <summary>
		/// Checks if payments can be processed.
		/// </summary>
		/// <param name="errorMessage">if the payments can't be processed indicates the reason</param>
		public bool CanPay(IPayment[] payments, decimal amountToPay, out string errorMessage)
		{
			// Runs first so the voucher-mixing message takes precedence over the amount checks.
			if (!HasVoucherCompatiblePayments(payments, amountToPay, out errorMessage))
			{
				return false;
			}
			var paidAmount = payments.Sum(payment => payment.Amount);
			// Sums only methods that may not be overpaid. Example: due 10, card 12 fails, while
			// cash 12 passes here.
			var overPaidAmount = payments.Where(payment => !payment.AllowOverPaid).Sum(payment => payment.Amount);
			// Names the last non-zero method that may not be overpaid, or "" when there is none.
			var lastUsedPayment = payments.LastOrDefault(payment => !payment.AllowOverPaid && payment.Amount != decimal.Zero)?.MethodName??"";

			errorMessage = "";
			//Out of bounds paid
			if (System.Math.Abs(overPaidAmount) > System.Math.Abs(amountToPay))
			{
				errorMessage =Localize.Text(Res.Msg.MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED,lastUsedPayment);
				return false;
			}
			//A lack of payment
			if (System.Math.Abs(paidAmount) < System.Math.Abs(amountToPay))
			{
				errorMessage = Localize.Text(Res.Msg.MSG_NOT_ENOUGH_PAID_AMOUNT);
				return false;
			}

			// Lists every method carrying a tip it does not register, not just the first.
			var methodNamesInError = ( payments
				.Where(x => (!x.RegisterTip) && x.TipAmount != decimal.Zero)
				.Select(x => x.MethodName))
				.ToArray();
			if (methodNamesInError.Any())
			{
				errorMessage = Localize.Text(Res.Msg.MSG_METHOD_NOT_ALLOW_TIP, string.Join(", ", methodNamesInError));
				return false;
			}

			return true;
		}

		//Mixing other payment methods and refund vouchers is not supported
		private bool HasVoucherCompatiblePayments(IEnumerable<IPayment> payments, decimal amountToPay,out string errorMessage)
		{
			var refundVouchersAmount = payments.Where(x => x.IsRefundVoucher).Sum(x => x.Amount);
			var otherPaymentAmount = payments.Where(x => !x.IsRefundVoucher).Sum(x => x.Amount);
			// Fails only when vouchers alone cover the due amount and other methods are also
			// non-zero. Example: due 10, voucher 12 and cash 5 fails; voucher 8 and cash 5 passes.
			errorMessage = refundVouchersAmount != decimal.Zero 
				&& System.Math.Abs(refundVouchersAmount) >= System.Math.Abs(amountToPay) 
				&& otherPaymentAmount != decimal.Zero ? 
				Localize.Text(Res.Msg.MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED_WITH_ANOTHER_PAYMENTS, payments.First(x => x.IsRefundVoucher).MethodName) : "";

			return string.IsNullOrEmpty(errorMessage);
		}

		/// <summary>
		/// Gets the favorite (suggested) method for deliver back remnant amount
		/// </summary>
		/// <returns>empty if there is no remnant or the payments are incompatible; the first refund voucher method if the vouchers exceed the amount to pay or no cash was paid alongside them; otherwise the cash method</returns>
		public Maybe<int> GetChangeMethodId(IPayment[] payments, decimal amountToPay)
		{
			if (GetChangeAmount(payments, amountToPay) == decimal.Zero)
			{
				return Maybe<int>.Empty;
			}

			string unused;
			if (!HasVoucherCompatiblePayments(payments, amountToPay, out unused))
			{
				return Maybe<int>.Empty;
			}

			var refundVoucherAmount = payments.Where(payment => payment.IsRefundVoucher).Sum(payment => payment.Amount);

			if (refundVoucherAmount == decimal.Zero)
			{
				// With no vouchers the suggestion is always the cash method.
				return Currency.CASH_ID;
			}


			var firstVoucherPayment = payments.First(payment => payment.IsRefundVoucher);
			// Vouchers exceeding the due amount return the change to the first voucher's method.
			if (System.Math.Abs(refundVoucherAmount) > System.Math.Abs(amountToPay))
			{
				return firstVoucherPayment.MethodId;
			}
			
			// Vouchers at or below the due amount: the cash method if any cash was paid, otherwise the
			// first voucher's method.
			return (payments.Where(payment => payment.IsCash).Sum(p => p.Amount) != decimal.Zero
					? Currency.CASH_ID
					: firstVoucherPayment.MethodId);
		}
	}

	/// <summary>
	/// Methods for calculating ticket line amounts
	/// </summary>
	public class LineAmountHelper
	{
		/// <summary>
		/// Gets the net (total) on a ticket line detail
		/// </summary>
		public decimal GetTotalAmount(decimal quantity, decimal unitPrice, decimal discountRate, decimal cashDiscount,
		                                int decimalPlaces)
		{
			// discountRate is a fraction, so 0.1 means 10%. Rounding happens before the cash
			// discount is subtracted. Example: 3 × 1.99 × 0.9 = 5.373, rounded to 5.37, minus 0.50
			// gives 4.87.
			return Math.Mult(new[] {quantity, unitPrice, 1 - discountRate}, decimalPlaces) - cashDiscount;
		}

		/// <summary>
		/// Gets the cash discount rate on a ticket line detail
		/// </summary>
		public decimal GetCashDiscountRate(decimal quantity, decimal unitPrice, decimal discountRate,
		                                   decimal cashDiscount, int decimalPlaces)
		{
			var totalAmount = GetTotalAmount(quantity, unitPrice, discountRate, cashDiscount, decimalPlaces);
			// The denominator is the rounded gross before the cash discount, so 0.50 / 5.37 is
			// about 0.0931. A zero gross returns 0 instead of dividing by zero.
			return totalAmount + cashDiscount == 0 ? 0 : cashDiscount/(totalAmount + cashDiscount);
		}
	}

	/// <summary>
	/// Inside this namespace the name Math hides System.Math, which is why the calculators qualify
	/// System.Math explicitly.
	/// </summary>
	public static class Math
	{
		public const int DecimalPlacesInSales = 2;
		public const int DecimalPlacesInPurchases = 5;
		public const int DecimalPlacesInQuantity = 3;

		public static decimal Round(decimal value, int decimalPlaces = 2)
		{
			// AwayFromZero rounds 2.345 to 2.35 and -2.345 to -2.35, where the default banker's
			// rounding would give 2.34 and -2.34.
			return System.Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
		}

		public static decimal Mult(decimal[] values, int decimalPlaces = 2)
		{
			// An empty array yields 1.
			decimal result = 1;
			foreach (var d in values)
			{
				result *= d;
			}
			// Rounds once at the end, not after each factor.
			return Round(result, decimalPlaces);
		}

		public static decimal Div(decimal d1, decimal d2, int decimalPlaces = 2)
		{
			// A zero d2 throws DivideByZeroException.
			return Round(d1 / d2, decimalPlaces);
		}


		/// <summary>
		/// Calculates the profit margin as a percentage: 100 * (price - cost) / price
		/// </summary>
		/// <returns>e.g. 20 = 20% margin</returns>
		public static decimal Margin(decimal price, decimal cost)
		{
			if (cost == decimal.Zero && price == decimal.Zero)
			{
				return decimal.Zero;
			}
			else if (price == decimal.Zero)
			{
				// A zero price with a non-zero cost reports -100.
				return -100m;
			}

			// Example: price 10, cost 8 gives 20. A cost above the price gives a negative margin.
			return Round(100m*(1 - cost/price), 2);
		}
	}
}
