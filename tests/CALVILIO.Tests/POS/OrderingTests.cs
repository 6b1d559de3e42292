/*
 * Checks the payment calculator and the line-amount arithmetic with a settable IPayment. The Cash,
 * Card and Voucher helpers fix the flags each kind carries: cash gives change and allows
 * overpaying, a card allows neither, and a refund voucher allows overpaying but gives no change
 * unless a test sets it. The tests trace change amounts, the refusal messages of CanPay, which
 * method returns the change, and rounding and margin results.
 */
using CALVILIO.POS.Common.Ordering;
using Xunit;
using Math = CALVILIO.POS.Common.Ordering.Math;

namespace CALVILIO.Tests.POS
{
	public class OrderingTests
	{
		class Payment : IPayment
		{
			public decimal Amount { get; set; }
			public bool GiveChange { get; set; }
			public bool AllowOverPaid { get; set; }
			public string MethodName { get; set; }
			public bool RegisterTip { get; set; }
			public decimal TipAmount { get; set; }
			public bool IsRefundVoucher { get; set; }
			public int MethodId { get; set; }
			public bool IsCash { get; set; }
		}

		/// <summary>
		/// Distinct method ids 1, 2 and 7 let the results of GetChangeMethodId be told apart.
		/// </summary>
		static Payment Cash(decimal amount) => new Payment { Amount = amount, GiveChange = true, AllowOverPaid = true, IsCash = true, MethodId = 1, MethodName = "Efectivo" };
		static Payment Card(decimal amount) => new Payment { Amount = amount, MethodId = 2, MethodName = "Tarjeta" };
		static Payment Voucher(decimal amount) => new Payment { Amount = amount, AllowOverPaid = true, IsRefundVoucher = true, MethodId = 7, MethodName = "Vale" };

		/// <summary>
		/// xUnit creates a new test-class instance for each test, so every test gets its own
		/// calculator.
		/// </summary>
		readonly PaymentCalculator calculator = new PaymentCalculator();

		[Fact]
		public void ChangeForASaleAndARefund()
		{
			// Card 8 plus cash 5 is 13 against 10 due, so 3 is change; overpaying by card alone
			// gives 0, as does exact cash; a refund of -10 paid with -15 cash gives -5.
			Assert.Equal(3m, calculator.GetChangeAmount(new IPayment[] { Card(8), Cash(5) }, 10));
			Assert.Equal(0m, calculator.GetChangeAmount(new IPayment[] { Card(15) }, 10));
			Assert.Equal(0m, calculator.GetChangeAmount(new IPayment[] { Cash(10) }, 10));
			Assert.Equal(-5m, calculator.GetChangeAmount(new IPayment[] { Cash(-15) }, -10));
		}

		[Fact]
		public void CanPayRefusesWithItsMessage()
		{
			// Success leaves the message empty; each refusal returns its reason in Spanish.
			Assert.True(calculator.CanPay(new IPayment[] { Cash(12) }, 10, out var message));
			Assert.Equal("", message);

			// A card paying 12 against 10 is refused because it does not allow overpaying, and the
			// message names the method.
			Assert.False(calculator.CanPay(new IPayment[] { Card(12) }, 10, out message));
			Assert.Equal("La forma de pago Tarjeta no admite pagar más del importe pendiente", message);

			// Paying 5 against 10 is refused as insufficient.
			Assert.False(calculator.CanPay(new IPayment[] { Cash(5) }, 10, out message));
			Assert.Equal("El importe pagado no es suficiente", message);

			// Both payments carry tips and neither has RegisterTip, so both names are listed,
			// comma-separated in payment order.
			var tipped = Cash(10);
			tipped.TipAmount = 1;
			Assert.False(calculator.CanPay(new IPayment[] { tipped, new Payment { Amount = 1, AllowOverPaid = true, MethodName = "Cheque", TipAmount = 2 } }, 10, out message));
			Assert.Equal("Las siguientes formas de pago no admiten propina: Efectivo, Cheque", message);

			// A voucher of 12 already covers the 10, so adding cash to it is refused.
			Assert.False(calculator.CanPay(new IPayment[] { Voucher(12), Cash(5) }, 10, out message));
			Assert.Equal("El vale Vale cubre el importe y no se puede combinar con otras formas de pago", message);
		}

		[Fact]
		public void ChangeMethodWithAndWithoutVouchers()
		{
			// Exact cash leaves no change, so the Maybe is empty and the -1 fallback shows; 20
			// cash against 10 returns change through method 1.
			Assert.Equal(-1, calculator.GetChangeMethodId(new IPayment[] { Cash(10) }, 10).GetValueOr(-1));
			Assert.Equal(1, calculator.GetChangeMethodId(new IPayment[] { Cash(20) }, 10).GetValueOr(-1));
			// The refused voucher-plus-cash mix yields no change method.
			Assert.Equal(-1, calculator.GetChangeMethodId(new IPayment[] { Voucher(12), Cash(5) }, 10).GetValueOr(-1));
			var voucher = Voucher(8);
			voucher.GiveChange = true;
			// With GiveChange on the voucher, 8 plus 5 cash against 10 gives change in cash (id
			// 1); with a card, which gives no change, the voucher's id 7 is returned.
			Assert.Equal(1, calculator.GetChangeMethodId(new IPayment[] { voucher, Cash(5) }, 10).GetValueOr(-1));
			Assert.Equal(7, calculator.GetChangeMethodId(new IPayment[] { voucher, Card(5) }, 10).GetValueOr(-1));
			voucher = Voucher(15);
			voucher.GiveChange = true;
			// A voucher of 15 on its own returns the change itself.
			Assert.Equal(7, calculator.GetChangeMethodId(new IPayment[] { voucher }, 10).GetValueOr(-1));
		}

		[Fact]
		public void LineAmountsRoundingAndMargin()
		{
			var helper = new LineAmountHelper();
			// The numbers trace as 3 × 1.99 = 5.97, less 10% is 5.373, rounded to two places 5.37,
			// less 0.5 is 4.87; the cash-discount rate is 0.5 over that 5.37.
			Assert.Equal(4.87m, helper.GetTotalAmount(3, 1.99m, 0.1m, 0.5m, 2));
			Assert.Equal(System.Math.Round(0.5m / 5.37m, 10), System.Math.Round(helper.GetCashDiscountRate(3, 1.99m, 0.1m, 0.5m, 2), 10));
			// A zero quantity gives a zero base and the rate is 0 rather than a division by zero.
			Assert.Equal(0m, helper.GetCashDiscountRate(0, 1, 0, 0, 2));
			// This Math.Round rounds halves away from zero, 2.345 to 2.35 and -2.345 to -2.35,
			// unlike the default to-even mode of System.Math.Round, which gives 2.34.
			Assert.Equal(2.35m, Math.Round(2.345m));
			Assert.Equal(-2.35m, Math.Round(-2.345m));
			// 10 / 3 is rounded to 3.33.
			Assert.Equal(3.33m, Math.Div(10, 3));
			// Margin is (price − cost) / price × 100: 10 against 8 is 20; a zero price with a cost
			// gives -100, and both zero give 0.
			Assert.Equal(20m, Math.Margin(10, 8));
			Assert.Equal(-100m, Math.Margin(0, 8));
			Assert.Equal(0m, Math.Margin(0, 0));
		}

		[Fact]
		public void OnlyRecipeOriginsAreRecipes()
		{
			// Both recipe origins count as recipes and Aggregation does not.
			Assert.True(ProductOrigin.RecipeAuto.IsRecipe());
			Assert.True(ProductOrigin.RecipeManual.IsRecipe());
			Assert.False(ProductOrigin.Aggregation.IsRecipe());
		}
	}
}
