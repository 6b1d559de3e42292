/*
 * Returns an enum value's Description attribute text, falling back to its name when the member has
 * none.
 */
using System;
using System.ComponentModel;

namespace CALVILIO.Common.Extensions
{
	public static class EnumExtensions {
		public static string GetDescription(this Enum @enum) {
			var type = @enum.GetType();
			var memberInfo = type.GetMember(@enum.ToString());
			// Flag combinations and undefined values have no matching member, so they fall back to
			// ToString.
			if (memberInfo != null && memberInfo.Length > 0) {
				var attrs = memberInfo[0].GetCustomAttributes(typeof (DescriptionAttribute), false);
				if (attrs != null && attrs.Length > 0)
					return ((DescriptionAttribute) attrs[0]).Description;
			}
			return @enum.ToString();
		}
	}
}
