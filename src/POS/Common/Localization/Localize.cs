/*
 * Static front end for translation: every lookup calls the LocalizerStore delegate, which defaults
 * to one shared Localizer and can be swapped with Configure. Disposing Configure's result or
 * calling ResetToDefaultConfiguration restores a store. Overloads taking a language code
 * temporarily switch the localizer's current language and restore it afterwards, so they change
 * shared state while the lookup runs.
 */
using System;
using CALVILIO.Common;
using CALVILIO.Common.System;
using CALVILIO.POS.Common.Localization.Impl;

namespace CALVILIO.POS.Common.Localization
{
    public static class Localize
    {
        /// <summary>
        /// The lambda reads DEFAULT_LOCALIZER only when invoked, so declaring it before that field
        /// is fine.
        /// </summary>
        public static Func<ILocalizer> LocalizerStore { get; private set; } = () => DEFAULT_LOCALIZER;

        private static readonly Localizer DEFAULT_LOCALIZER = new Localizer(new LanguageProvider(new LocalizationParser()));

        static Localize()
        {
            CALVILIO.Common.Loc.MSG = new CALVILIOCommonMessages();
        }

        public static string CurrentLanguageCode => LocalizerStore().CurrentLanguage.Code;

        public static string Text(LocalizableString locString)
        {
            return LocalizerStore().Translate(locString.Key);
        }

        // Parameterized Messages

        public static string Text(LocalizableString locString, params object[] args)
        {
            // The translated text is the format string, so placeholders in each translation must
            // fit args.
            return string.Format(Text(locString), args);
        }

        public static string Text(string languageCode, LocalizableString locString)
        {
            var localizer = LocalizerStore();
            var initialLanguageCode = localizer.CurrentLanguage.Code;
            try
            {
                localizer.SetLanguageCode(languageCode);
                return localizer.Translate(locString.Key);
            }
            finally
            {
                // Restoring in finally keeps the original language even when Translate throws;
                // other callers of the same localizer see the switched language until then.
                localizer.SetLanguageCode(initialLanguageCode);
            }
        }

        // Parameterized Messages

        public static string Text(string languageCode, LocalizableString locString, params object[] args)
        {
            return string.Format(Text(languageCode, locString), args);
        }

        public static string TextByResName(string languageCode, string resName)
        {
            var localizer = LocalizerStore();
            var initialLanguageCode = localizer.CurrentLanguage.Code;
            try
            {
                localizer.SetLanguageCode(languageCode);
                return localizer[resName];
            }
            finally
            {
                localizer.SetLanguageCode(initialLanguageCode);
            }
        }

        public static string TextByResName(string resName)
        {
            return LocalizerStore()[resName];
        }

        public static DisposableAction Configure(Func<ILocalizer> localizerStore)
        {
            var oldLocalizer = LocalizerStore;
            // Disposing reinstalls the captured store through Configure, so nested configurations
            // unwind in reverse order.
            var disposableAction = new DisposableAction(() => Configure(oldLocalizer));
            LocalizerStore = localizerStore;
            return disposableAction;
        }

        public static void ResetToDefaultConfiguration()
        {
            // Pending DisposableActions are not cleared; disposing one later still reinstalls its
            // captured store.
            LocalizerStore = () => DEFAULT_LOCALIZER;
        }
    }
}
