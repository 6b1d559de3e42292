/*
 * Provides small collection helpers: order-sensitive equality for lists and dictionaries, a
 * pairwise duplicate check, an eager side-effect pass and an array copy. The comparisons use
 * object.Equals.
 */
using System;
using System.Collections.Generic;

namespace CALVILIO.Common.Extensions
{
	public static class CollectionExtensions {
		public static bool StrictEquals<T>(this IList<T> list1, IList<T> list2) {
			// The same reference, including both null, counts as equal. If only one is null, the
			// Count read below throws.
			if(ReferenceEquals(list1, list2))
				return true;

			if(list1.Count != list2.Count)
				return false;

			// Order matters, so [1,2] and [2,1] differ.
			for(int i = 0 ; i < list1.Count ; i++) {
				if(!Equals(list1[i], list2[i]))
					return false;
			}

			return true;
		}

		public static bool StrictEquals<T, U>(this IDictionary<T, U> dict1, IDictionary<T, U> dict2) {
			if(ReferenceEquals(dict1, dict2))
				return true;

			if(dict1.Count != dict2.Count)
				return false;

			foreach(var key in dict1.Keys) {
				U value;
				// Equal counts plus every key of dict1 found in dict2 with an equal value means
				// both hold the same pairs.
				if(!dict2.TryGetValue(key, out value) || !Equals(dict1[key], value))
					return false;
			}
			 
			return true;
		}
		
		public static bool HasDuplicates<T>(this IEnumerable<T> enumerable) {
			// Copying first lets a one-shot sequence be read once. The pairwise check then costs
			// O(n²).
			var col = new List<T>(enumerable);
			for ( var i = 0; i < col.Count; i++ ) {
				for ( var j = i + 1; j < col.Count; j++ ) {
					if ( Equals(col[i], col[j]) ) {
						return true;
					}
				}
			}

			return false;
		}
		
		/// <summary>
		/// Runs eagerly and returns the same sequence, so a lazy query is enumerated again by
		/// whoever reads the result.
		/// </summary>
		public static IEnumerable<T> Each<T>(this IEnumerable<T> items, Action<T> action) {
			foreach(var item in items)
				action(item);

			return items;
		}
		
		public static T[] Copy<T>(this T[] source)
        {
            var target = new T[source.Length];
            // Shallow copy: reference elements are shared with the source.
            Array.Copy(source, target, source.Length);
            return target;
        }
	}
}
