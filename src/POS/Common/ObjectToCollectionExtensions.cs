using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.POS.Common
{
    public static class ObjectToCollectionExtensions
    {
        /// <summary>
        /// An IEnumerable, string included, is enumerated with each element cast to T when T is not
        /// itself a collection type (object, for example). Anything else, null too, becomes a
        /// one-element sequence, so a string or a list held as its own type stays whole.
        /// </summary>
        private static IEnumerable<T> ToEnumerable<T>(this T value)
        {
            return value is IEnumerable && !typeof(IEnumerable).IsAssignableFrom(typeof(T))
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
