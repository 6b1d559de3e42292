/*
 * Wraps an optional value so callers branch through IfEmpty, Apply and Convert instead of null
 * checks. Empty is one shared instance for each T. The implicit conversion turns null into Empty
 * and any other value into a filled Maybe. IfEmpty and Apply return the same instance, so calls
 * chain. Convert passes the converter's result through that conversion, so a null result becomes
 * Empty.
 */
using System;

namespace CALVILIO.POS.Common
{
    /// <summary>
    /// A value that may be missing: Empty, or holding one value.
    /// </summary>
    public sealed class Maybe<T>
    {
        public static readonly Maybe<T> Empty = new Maybe<T>();

        private readonly T value;
        private readonly bool hasValue;

        private Maybe()
        {
        }

        /// <summary>
        /// Unlike the implicit conversion, this constructor marks even a null value as present.
        /// </summary>
        public Maybe(T value)
        {
            this.value = value;
            this.hasValue = true;
        }

        public static implicit operator Maybe<T>(T value)
        {
            return value == null ? Empty : new Maybe<T>(value);
        }

        public Maybe<T> IfEmpty(Action action)
        {
            if (!hasValue)
            {
                action();
            }

            return this;
        }

        public Maybe<T> Apply(Action<T> action)
        {
            if (hasValue)
            {
                action(value);
            }

            return this;
        }

        public Maybe<TResult> Convert<TResult>(Func<T, TResult> converter)
        {
            return hasValue ? converter(value) : Maybe<TResult>.Empty;
        }

        public T GetValueOr(T defaultValue)
        {
            return hasValue ? value : defaultValue;
        }
    }
}
