/*
 * Drops sub-second precision. The rebuilt value loses the original Kind and becomes Unspecified.
 */
using System;

namespace CALVILIO.Common.Extensions
{
	public static class DateTimeExtensions {
		public static DateTime TruncToSeconds(this DateTime date) {
			return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
		}
	}
}
