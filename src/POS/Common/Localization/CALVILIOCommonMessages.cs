using CALVILIO.Common;
using CALVILIO.POS.Common.Localization;

namespace CALVILIO.POS.Common.Localization
{
	/// <summary>
	/// Each property resolves its resource key at the moment it is read; this class stores no text.
	/// </summary>
	public class CALVILIOCommonMessages : ICommonMessages
	{
		#region Implementation of ICommonMessages

		/// <summary>
		/// Indicates that a subprocess cannot be started (maybe because it's not installed)
		/// </summary>
		public string Err_CannotStartProcess
		{
			get
			{
				// Errors come from Res.Msg, while labels and captions come from Res.Common.
				return Localize.Text(Res.Msg.MSG_CANNOT_START_PROCESS);
			}
		}

		/// <summary>
		/// Indicates that a subprocess has not finished within a predefined timeout
		/// </summary>
		public string Err_ProcessTimeout
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_PROCESS_TIMEOUT);
			}
		}

		/// <summary>
		/// Indicates that a value cannot be converted, because it has an invalid format (not because its value cannot be parsed).
		/// <example>"The date 'abc' has an invalid format" </example>
		/// </summary>
		public string Err_InvalidFormat
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_INVALID_FORMAT);
			}
		}

		/// <summary>
		/// Indicates that a specific field value is not considered valid
		/// <example>The Price value is invalid</example>
		/// </summary>
		public string Err_InvalidColumnValue
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_INVALID_COLUMN_VALUE);
			}
		}

		/// <summary>
		/// Indicates that a value is not valid
		/// <example>The Date valid is invalid</example>
		/// </summary>
		public string Err_InvalidValue
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_INVALID_VALUE);
			}
		}

		/// <summary>
		/// Text for the "Remove filter" button
		/// </summary>
		public string UI_RemoveFilter
		{
			get
			{
				return Localize.Text(Res.Common.CMN_REMOVE_FILTER);
			}
		}

		/// <summary>
		/// Indicates that a user "forgot" to select the column to apply the filter
		/// </summary>
		public string Err_MustSelectTheFilterColumn
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_MUST_SELECT_THE_FILTER_COLUMN);
			}
		}

		/// <summary>
		/// Indicates that a user "forgot" to indicate the filter condition (different usually from the compared values)
		/// </summary>
		public string Err_MustSelectTheFilterCondition
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_MUST_SELECT_THE_FILTER_CONDITION);
			}

		}

		/// <summary>
		/// Standard "yes" word in messages.
		/// </summary>
		public string UI_Yes
		{
			get
			{
				// Used as a button caption, so it follows the same key as other YES buttons.
				return Localize.Text(Res.Common.YES_BTN);
			}
		}

		/// <summary>
		/// Standard "no" word in messages.
		/// </summary>
		public string UI_No
		{
			get { return Localize.Text(Res.Common.NO_BTN); }
		}

		/// <summary>
		/// Indicates that the condition is "the current value contains the specified text"
		/// </summary>
		public string UI_FilterContains
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_CONTAINS);
			}
		}

		/// <summary>
		/// Indicates that the condition is "the value is strictly equals to".
		/// </summary>
		public string UI_FilterIsEqualTo
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_EQUAL_TO);
			}
		}

		/// <summary>
		/// Indicates that the condition is "the value is greater than"
		/// </summary>
		public string UI_FilterIsGreaterThan
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_GREATER_THAN);
			}
		}

		/// <summary>
		/// Indicates that the condition is "the value is smaller than"
		/// </summary>
		public string UI_FilterIsLessThan
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_LESS_THAN);
			}
		}

		/// <summary>
		/// Indicates that the condition is "the value is nos strictly equals to"
		/// </summary>
		public string UI_FilterIsNotEqualTo
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_NOT_EQUAL_TO);
			}
		}

		/// <summary>
		/// Indicates that the condition is "the value is not null nor empty"
		/// </summary>
		public string UI_FilterIsNotNullOrEmpty
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_NOT_NULL_OR_EMPTY);
			}
		}

		/// <summary>
		/// Indicates that the condition is "no (the value is null or empty)"
		/// </summary>
		public string UI_FilterIsNullOrEmpty
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_IS_NULL_OR_EMPTY);
			}
		}

		/// <summary>
		/// Indicates that a boolean value couldn't be converted.
		/// </summary>
		public string Err_CannotConvertTextToBooleanValue
		{
			get
			{
				return Localize.Text(Res.Msg.MSG_CANNOT_CONVERT_TEXT_TO_BOOLEAN_VALUE);
			}
		}

		/// <summary>
		/// Lists what words are considered as boolean truth
		/// </summary>
		public string UI_TrueRepresentations
		{
			get
			{
				// Returns display text that lists the accepted words; this class does no parsing
				// itself.
				return Localize.Text(Res.Common.CMN_TRUE_REPRESENTATIONS);
			}
		}

		/// <summary>
		/// Lists what words are considered as boolean falsehood
		/// </summary>
		public string UI_FalseRepresentations
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FALSE_REPRESENTATIONS);
			}
		}

		/// <summary>
		/// Title of filter tool dialog
		/// </summary>
		public string UI_FilterOptions
		{
			get
			{
				return Localize.Text(Res.Common.CMN_FILTER_OPTIONS);
			}
		}

		/// <summary>
		/// Label for the Add filter tool button
		/// </summary>
		public string UI_AddFilter
		{
			get
			{
				return Localize.Text(Res.Common.CMN_ADD_FILTER);
			}
		}

		/// <summary>
		/// Label for the Remove all filters tool button
		/// </summary>
		public string UI_RemoveAllFilters
		{
			get
			{
				return Localize.Text(Res.Common.CMN_REMOVE_ALL_FILTERS);
			}
		}

		/// <summary>
		/// Label for the Apply button
		/// </summary>
		public string UI_ApplyFilter
		{
			get
			{
				return Localize.Text(Res.Common.CMN_APPLY_FILTER);
			}
		}

		/// <summary>
		/// Label for the Show filter tool button
		/// </summary>
		public string UI_ShowFilter
		{
			get
			{
				return Localize.Text(Res.Common.CMN_SHOW_FILTER);
			}
		}

		/// <summary>
		/// Label for the Hide filter tool button
		/// </summary>
		public string UI_HideFilter
		{
			get
			{
				return Localize.Text(Res.Common.CMN_HIDE_FILTER);
			}
		}
		/// <summary>
		/// Description for the Text column selector
		/// </summary>
		public string UI_TextFilterDescription
		{
			get
			{
				return Localize.Text(Res.Common.CMN_TEXT_FILTER_DESCRIPTION);
			}
		}
		/// <summary>
		/// Label for no available column
		/// </summary>
		public string UI_TextFilterEmpty
		{
			get
			{
				return Localize.Text(Res.Common.CMN_TEXT_FILTER_EMPTY);
			}
		}

		/// <summary>
		/// Error message caption for all update modules
		/// </summary>
		public string UI_Error
		{
			get
			{
				// Shared caption key; changing it changes every module that uses UI_Error.
				return Localize.Text(Res.Common.ERROR);
			}
		}

		/// <summary>
		/// Warning message caption for all update modules
		/// </summary>
		public string UI_Warning
		{
			get
			{
				return Localize.Text(Res.Common.WARNING);
			}
		}
		#endregion
	}
}
