using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.POS.Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The greatest selected value, or null when nothing is selected.
        /// </summary>
        public static TResult? MaxOrDefault<T, TResult>(this IEnumerable<T> source, Func<T, TResult?> selector) where TResult : struct
        {
            return source.Select(selector).Max();
        }
    }
}
