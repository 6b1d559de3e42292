namespace CALVILIO.POS.Common.Ordering
{
	/// <summary>
	/// Why a child product is on a ticket line.
	/// </summary>
	public enum ProductOrigin
	{
		Aggregation,
		Extension,
		RecipeAuto,
		RecipeManual
	}
}
