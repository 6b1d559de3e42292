namespace CALVILIO.POS.Common.Ordering
{
	public static class ProductOriginExtensions
	{
		/// <summary>
		/// Checks if the child product was part of a recipe, requires origin to be one of <see cref="ProductOrigin.RecipeAuto"/> or <see cref="ProductOrigin.RecipeManual"/>. Recipes may contain aggregations and extensions
		/// </summary>
		/// <param name="origin">a product origin</param>
		/// <returns>true if origin is a recipe</returns>
		public static bool IsRecipe(this ProductOrigin origin)
		{
			// Only these two origins count; every other origin, including any added later, returns
			// false.
			return origin == ProductOrigin.RecipeAuto ||
			       origin == ProductOrigin.RecipeManual;
		}
	}
}
