/*
 * Tests membership with default equality, so 3.IsIn(1, 3) is true.
 */
using System;

namespace CALVILIO.Common.Extensions
{
	public static class ObjectExtensions {
		public static bool IsIn<T>(this T value, params T[] values) {
			return Array.IndexOf(values, value) != -1;
		}
	}
}
