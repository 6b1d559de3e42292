/*
 * Provides a clock that can be replaced. Now is a public, process-wide delegate, and Today and
 * NowTruncToSeconds both read through it, so swapping Now changes all three.
 */
using System;
using CALVILIO.Common.Extensions;

namespace CALVILIO.Common.System
{
    public static class SystemTime
    {
        #region Properties and c-tors
        public static Func<DateTime> Now = () => DateTime.Now;
        public static readonly Func<DateTime> Today = () => Now().Date;
        public static readonly Func<DateTime> NowTruncToSeconds = () => Now().TruncToSeconds();
        #endregion

        #region Public methods
        public static void ToDefault()
        {
            Now = () => DateTime.Now;
        }

        public static void Reset()
        {
            ToDefault();
        }

        /// <summary>
        /// Replaces the clock for the whole process until the returned object is disposed.
        /// Disposing restores DateTime.Now through ToDefault, not any custom provider that was set
        /// before.
        /// </summary>
        public static IDisposable Custom(Func<DateTime> customNowProvider)
        {
            Now = customNowProvider;
            return new DisposableAction(ToDefault);
        }
        #endregion
    }
}
