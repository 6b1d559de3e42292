/*
 * Returns an enum type's values by passing straight to Enum.GetValues.
 */
using System;

namespace CALVILIO.Common.Extensions
{
	public static class EnumEx {
		public static Array GetValues(Type enumType) {
			return Enum.GetValues(enumType);
		}
	}
}
