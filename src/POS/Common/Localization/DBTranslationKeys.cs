/*
 * Builds translation keys for database records, with one static method per entity and text field.
 * Each key has the form Entity/id/Field, so ProductName(42) yields "Product/42/Name". The methods
 * keep no state and can be called in any order; changing a format string gives a different key for
 * the same id.
 */
namespace CALVILIO.POS.Common.Localization
{
	/// <summary>
	/// Translation keys for data such as products, families, sale centers, etc.
	/// </summary>
	public static class DBTranslationKeys
	{
		#region MasterData
		/// <summary>
		/// The id is inserted as is, without validation, so an id of 0 still gives a key,
		/// "Product/0/Name".
		/// </summary>
		public static string ProductName(int productId)
		{
			return string.Format("Product/{0}/Name", productId);
		}

		/// <summary>
		/// Four sale format keys share the prefix "SaleFormat/{id}/" and differ only in the last
		/// segment, so one sale format can carry a name and preparation, document and style texts
		/// side by side.
		/// </summary>
		public static string SaleFormatName(int saleFormatId)
		{
			return string.Format("SaleFormat/{0}/Name", saleFormatId);
		}

		public static string SaleFormatPreparationText(int saleFormatId)
		{
			return string.Format("SaleFormat/{0}/PreparationText", saleFormatId);
		}

		public static string SaleFormatDocumentText(int saleFormatId)
		{
			return string.Format("SaleFormat/{0}/DocumentText", saleFormatId);
		}

		public static string SaleFormatStyleText(int saleFormatId)
		{
			return string.Format("SaleFormat/{0}/StyleText", saleFormatId);
		}

		public static string AddinRoleName(int addinRoleId)
		{
			return string.Format("AddinRole/{0}/Name", addinRoleId);
		}

		public static string AddinRoleStyleText(int addinRoleId)
		{
			return string.Format("AddinRole/{0}/StyleText", addinRoleId);
		}

        /// <summary>
        /// Only this key has two variable segments: a group is addressed by its menu id and its
        /// index within that menu, so MenuGroupName(7, 2) gives "MenuGroup/7/2/Name". The same
        /// group placed at another index gets a different key.
        /// </summary>
        public static string MenuGroupName(int menuId, int groupIndex)
		{
		    return string.Format("MenuGroup/{0}/{1}/Name", menuId, groupIndex);
        }

        public static string MajorGroupName(int majorGroupId)
        {
            return string.Format("MajorGroup/{0}/Name", majorGroupId);
        }

        public static string FamilyName(int familyId)
		{
			return string.Format("Family/{0}/Name", familyId);
		}

		public static string SizeName(int sizeId)
		{
			return string.Format("Size/{0}/Name", sizeId);
		}
		
		public static string ColorName(int colorId)
		{
			return string.Format("Color/{0}/Name", colorId);
		}

		/// <summary>
		/// Shares the "Family/{id}/" prefix with FamilyName; only the segment after the id tells
		/// the two texts apart.
		/// </summary>
		public static string FamilyStyleText(int familyId)
		{
			return string.Format("Family/{0}/StyleText", familyId);	
		}

		public static string CategoryName(int categoryId)
		{
			return string.Format("Category/{0}/Name", categoryId);
		}

		public static string CategoryStyleText(int categoryId)
		{
			return string.Format("Category/{0}/StyleText", categoryId);
		}

		public static string NamedDiscountName(int discountId)
		{
			return string.Format("NamedDiscount/{0}/Name", discountId);
		}

		public static string NamedDiscountStyleText(int namedDiscountId)
		{
			return string.Format("NamedDiscount/{0}/StyleText", namedDiscountId);
		}

		public static string PaymentMethodName(int paymentMethodId)
		{
			return string.Format("PaymentMethod/{0}/Name", paymentMethodId);
		}

		public static string PaymentMethodStyleText(int paymentMethodId)
		{
			return string.Format("PaymentMethod/{0}/StyleText", paymentMethodId);
		}
		

		/// <summary>
		/// Predefined notes end in "Text" rather than "Name", so a lookup with a "Name" key would
		/// not match this key.
		/// </summary>
		public static string PredefinedNoteText(int predefonedNotesId)
		{
			return string.Format("PredefinedNote/{0}/Text", predefonedNotesId);
		}

		public static string PredefinedNoteStyleText(int predefinedNoteId)
		{
			return string.Format("PredefinedNote/{0}/StyleText", predefinedNoteId);
		}
	
		public static string SaleCenterStyleText(int saleCenterId)
		{
			return string.Format("SaleCenter/{0}/StyleText", saleCenterId);
		}

		public static string UserStyleText(int userId)
		{
			return string.Format("User/{0}/StyleText", userId);
		}

		public static string CustomActionButtonText(int actionButtonId)
		{
			return string.Format("CustomActionButon/{0}/Text", actionButtonId);
		}

		public static string PreparationOrderName(int preparationOrderId)
		{
			return string.Format("PreparationOrder/{0}/Name", preparationOrderId);
		}

		public static string PreparationTypeName(int preparationTypeId)
		{
			return string.Format("PreparationType/{0}/Name", preparationTypeId);
		}

		
		#endregion

		#region Transactions

		/// <summary>
		/// Transaction keys follow the same Entity/id/Field scheme as master data; equal ids of
		/// different entities give distinct keys because the first segment differs.
		/// </summary>
		public static string LineCancellationReasonText(int lineCancellationReasonId)
		{
			return string.Format("LineCancellationReason/{0}/Text", lineCancellationReasonId);
		}

		public static string OfferName(int offerId)
		{
			return string.Format("Offer/{0}/Name", offerId);
		}

		public static string PriceListName(int priceListId)
		{
			return string.Format("PriceLise/{0}/Name", priceListId);
		}

		public static string AllergenName(int allergenId)
		{
			// For example, AllergenName(3) gives "Allergen/3/Name".
			return string.Format("Allergen/{0}/Name", allergenId);
		}
		#endregion
	}
}
