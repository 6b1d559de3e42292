using System;
using System.Linq;
using CALVILIO.Common.Extensions;
using CALVILIO.POS.Common.Localization;

namespace CALVILIO.POS.Common.Security
{
	/// <summary>
	/// Permission helpers
	/// </summary>
	public static class PermissionHelper
	{
		/// <summary>
		/// Gets a list of available "valid" permissions (excluding obsolete and child permissions).
		/// </summary>
		/// <returns>an array with all the permissions</returns>
		public static Permission[] GetPermissions()
		{
			// Obsolete members are filtered out before NotAvailable ones. Results keep
			// Enum.GetValues order, which is ascending by numeric value. Each call reads
			// attributes through reflection again.
			return ((Permission[])Enum.GetValues(typeof(Permission))).Where(p => !IsObsolete(p)).Where(IsAvailable).ToArray();
		}

		/// <summary>
		/// Check if the permission is obsolete (old permission that should not be used anymore but its index is reserved to avoid conflicts).
		/// </summary>
		/// <param name="permission">a permission to check</param>
		/// <returns>true if the permission is obsolete.</returns>
		public static bool IsObsolete(Permission permission)
		{
			// The enum value must be a defined member. For an undefined number, ToString yields
			// digits, GetField returns null and this line throws a NullReferenceException.
			return typeof(Permission).GetField(permission.ToString()).GetCustomAttributes(typeof(ObsoleteAttribute), false).Length > 0;
		}

		/// <summary>
		/// Translates a permission to an application type indicator.
		/// </summary>
		/// <param name="permission">the permission</param>
		/// <returns>Localized application type indicator, either for a POS or for an Admin Application</returns>
		public static string GetApplication(Permission permission)
		{
			// POS or Admin is decided only by the numeric range in IsPosPermission, never by an
			// attribute.
			return IsPosPermission(permission) ? Localize.Text(Res.Const.ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_POS) : Localize.Text(Res.Const.ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_ADMIN);
		}

		/// <summary>
		/// Check if the permission belongs to an application POS.
		/// </summary>
		/// <param name="permission">the permission</param>
		/// <returns>true if the permissions belongs to a POS.</returns>
		private static bool IsPosPermission(Permission permission)
		{
			// POS range is [100, 10000): 100 and 9999 are POS; 99, 10000 and any negative value
			// fall to Admin.
			return (100 <= (int)permission && (int)permission < 10000);
		}

		/// <summary>
		/// Retrieves the permission assigned by default to a regular user profile.
		/// </summary>
		/// <returns>an array of Permissions</returns>
		public static Permission[] GetRegularUserPermissions()
		{
			// This list is returned as written, without the obsolete or availability filters
			// applied in GetPermissions. A new array is built on every call, so callers can change
			// it freely.
			return new[]
			{
				Permission.SaleLocation_Change,
				Permission.Ticket_AddLineNotes,
				Permission.Ticket_ViewOpened,
				Permission.Ticket_RemoveLine, 
				Permission.Ticket_Close,
				Permission.Ticket_ComposeProduct, 
				Permission.Ticket_ViewClosed,
				Permission.Ticket_SetQuantity,
				Permission.Ticket_PrintCopy, 
				Permission.Ticket_ComposeUnusualProduct,
				Permission.Ticket_SendEmail,
				Permission.Ticket_ChangePayment,
				Permission.Ticket_Invoice,
				Permission.Ticket_OpenCreatedByOtherUser, 
				Permission.Ticket_OpenInUseByOtherUser,
				Permission.Ticket_SetUnusualProductPrice,
				Permission.Ticket_PrepareTicket,
				Permission.Ticket_PrepareTicketAgain, 
				Permission.Ticket_RequestOrderedItems,
				Permission.Ticket_RequestOrderedLine,
				Permission.Ticket_MoveTicket, 
				Permission.Ticket_SetBuyerCustomer,
				Permission.Ticket_AddPayment,
				Permission.Ticket_ShowAuditory,
				Permission.Ticket_UpdateCustomerData,
				Permission.Ticket_UpdateTips,
				Permission.Ticket_PrepareTicketLine,
				Permission.Ticket_PrepareTicketLineAgain,
				Permission.Ticket_UseProductFromOtherRoleInMenu,
				Permission.Ticket_CompleteMenu, 
				Permission.Ticket_AllowNegativeLines,
				Permission.Ticket_SetMinTicketAmount,
				Permission.Ticket_PrintGift,
				Permission.DeliveryNote_Create,
				Permission.DeliveryNote_FindPending,
				Permission.Ticket_Reopen,
				Permission.DeliveryNote_Invoice,
				Permission.DeliveryNote_Reopen,
				Permission.DeliveryNote_AddPayment,
				Permission.DeliveryNote_Print,
				Permission.DeliveryNote_SendEmail,
				Permission.DeliveryNote_ChangeCustomer,
				Permission.Pos_OpenDay,
				Permission.Pos_CloseDay,
				Permission.Pos_PrintTotalBalanceReport,
				Permission.Pos_PrintPartialBalanceReport,
				Permission.Pos_RegisterBalanceIncident,
				Permission.Pos_ChangePrintMode,
				Permission.Pos_PrintTrainingSession,
				Permission.Pos_OpenDayWithDifferentDate,
				Permission.Cashdrawer_Open,
				Permission.System_ShowStatus,
				Permission.System_PrintStatusReport,
				Permission.System_ShowPointsOfSaleStatus,
				Permission.SalesOrder_Create,
				Permission.SalesOrder_Complete,
				Permission.SalesOrder_AddPayment,
				Permission.SalesOrder_Reopen,
				Permission.SalesOrder_Print,
				Permission.SalesOrder_SendEmail,
				Permission.SalesOrder_ChangeCustomer,
				Permission.SalesOrder_ShowTakeOutOrders,
				Permission.SalesOrder_Deliver,
				Permission.SalesOrder_MarkAsDelivered,
				Permission.SalesOrder_Accept,
				Permission.SalesOrder_MarkAsPrepared,
				Permission.SalesOrder_Reject,
				Permission.SalesOrder_ShowPreparation,
				Permission.Appointment_CreateOrModify,
				Permission.Appointment_Delete,
				Permission.Appointment_Cancel,
				Permission.Appointment_ShowList,
				Permission.Appointment_Close,
				Permission.Customer_ShowRecentSales,
				Permission.Ticket_Loss,
				Permission.Ticket_SetFriendlyName,
				Permission.SalesOrder_StartTakeOut,
				Permission.SalesOrder_EndTakeOut,
				Permission.DeliveryPerson_AddBalance,
				Permission.DeliveryPerson_ShowStatus,
				Permission.DeliveryPerson_SubstractBalance,
				Permission.ScaleTicket_ShowList
			};
		}

		/// <summary>
		/// Retrieves the permissions assigned (by default) to a power user profile.
		/// </summary>
		/// <returns>an array of Permissions</returns>
		public static Permission[] GetPowerUserPermissions()
		{
			// Power users get every valid permission in the POS range and no Admin-range
			// permission.
			return GetPermissions().Where(IsPosPermission).ToArray();
		}

		/// <summary>
		/// Evaluates if a permission has the <see cref="NotAvailableAttribute"/> (Doesn't mean that it's disabled)
		/// </summary>
		private static bool IsAvailable(Permission permission)
		{
			// Only the attribute declared on the field itself counts, because inherit is false.
			// Presence hides the permission from GetPermissions.
			return typeof(Permission).GetField(permission.ToString()).GetCustomAttributes(typeof(NotAvailableAttribute), false).Length == 0;
		}
	}
}
