/*
 * Declares the get-only message strings behind Loc.MSG, which the application sets. Members
 * prefixed Err_ name error texts and members prefixed UI_ name labels, among them seven filter
 * conditions and the yes and no answers. Reading any member through Loc.MSG before the application
 * sets it throws a NullReferenceException.
 */
namespace CALVILIO.Common
{
	public interface ICommonMessages
	{
		string Err_CannotStartProcess { get; }
		string Err_ProcessTimeout { get; }
		string Err_InvalidFormat { get; }
		string Err_InvalidColumnValue { get; }
		string Err_InvalidValue { get; }
		string UI_RemoveFilter { get; }
		string Err_MustSelectTheFilterColumn { get; }
		string Err_MustSelectTheFilterCondition { get; }
		string UI_Yes { get; }
		string UI_No { get; }
		string UI_FilterContains { get; }
		string UI_FilterIsEqualTo { get; }
		string UI_FilterIsGreaterThan { get; }
		string UI_FilterIsLessThan { get; }
		string UI_FilterIsNotEqualTo { get; }
		string UI_FilterIsNotNullOrEmpty { get; }
		string UI_FilterIsNullOrEmpty { get; }
		string Err_CannotConvertTextToBooleanValue { get; }
		string UI_TrueRepresentations { get; }
		string UI_FalseRepresentations { get; }
		string UI_FilterOptions { get; }
		string UI_AddFilter { get; }
		string UI_RemoveAllFilters { get; }
		string UI_ApplyFilter { get; }
		string UI_ShowFilter { get; }
		string UI_HideFilter { get; }
		string UI_TextFilterDescription { get; }
		string UI_TextFilterEmpty { get; }
		string UI_Error { get; }
		string UI_Warning { get; }
	}
}
