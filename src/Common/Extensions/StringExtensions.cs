/*
 * Provides string helpers: format shortcuts, fixed-pattern day-first date parsing with the
 * invariant culture, and lookup of an enum value by its Description text.
 */
using System;
using CALVILIO.Common.System;
using JetBrains.Annotations;

namespace CALVILIO.Common.Extensions
{
	public static class StringExtensions {
        [StringFormatMethod("string")]
        public static string FormatWith(this string @string, params object[] args) {
            return string.Format(@string, args);
        }
        
		/// <summary>
		/// Shortcut para FormatWith
		/// </summary>
        [StringFormatMethod("string")]
        public static string F(this string @string, params object[] args) {
			return FormatWith(@string, args);
		}

		public static DateTime ToDate(this string @string)
		{
			// The day comes first, and any other layout throws FormatException.
			return DateTime.ParseExact(@string, "dd/MM/yyyy", global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public static DateTime ToDateTime(this string @string)
		{
			return DateTime.ParseExact(@string, "dd/MM/yyyy HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public static TEnum ToEnum<TEnum>(this string @string)
		{
			var type = typeof(TEnum);
			// Checked at run time because the generic parameter has no enum constraint.
			if (!type.IsEnum) {
				throw new ArgumentException("El tipo tiene que ser un tipo enumerado");
			}

			foreach (var item in EnumEx.GetValues(type) )
			{
				// Compares against the Description text, or the member name when there is none,
				// and returns the first match in value order.
				if(((Enum)item).GetDescription() == @string)
					return (TEnum)item;
			}

			throw new ArgumentException("El valor {0} no se corresponde con ningún valor válido".FormatWith(@string));
		}
	}
}
