using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.POS.Common
{
    public static class ObjectToCollectionExtensions
    {
        /// <summary>
        /// Any IEnumerable, string included, is enumerated with each element cast to T. Anything
        /// else, null too, becomes a one-element sequence.
        /// </summary>
        private static IEnumerable<T> ToEnumerable<T>(this T value)
        {
            return value is IEnumerable
                ? ((IEnumerable)value).Cast<T>()
                : new[] { value };
        }

        public static IList<T> AsList<T>(this T value)
        {
            return value.ToEnumerable().ToList();
        }

        public static T[] AsArray<T>(this T value)
        {
            return value.ToEnumerable().ToArray();
        }
    }
}
