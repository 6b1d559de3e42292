/*
 * Wraps a value in Maybe, giving Empty for null, with one overload for references and one for
 * nullable structs. Match hands the empty action to IfEmpty and the just action to Apply on the
 * result.
 */
using System;

namespace CALVILIO.POS.Common
{
    public static class MaybeExtensions
    {
        public static Maybe<T> ToMaybe<T>(this T value)
        {
            return value == null
                ? Maybe<T>.Empty
                : new Maybe<T>(value);
        }

        public static Maybe<T> ToMaybe<T>(this T? value) where T : struct
        {
            return value == null
                ? Maybe<T>.Empty
                : new Maybe<T>(value.Value);
        }

        public static void Match<T>(this Maybe<T> maybe, Action empty, Action<T> just)
        {
            maybe.IfEmpty(empty).Apply(just);
        }
    }
}
