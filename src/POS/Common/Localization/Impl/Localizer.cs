namespace CALVILIO.POS.Common.Localization.Impl
{
    /// <summary>
    /// Translates in the current language; a key that it lacks falls back to the Spanish text.
    /// </summary>
    public class Localizer : ILocalizer
    {
        private readonly LanguageProvider languageProvider;

        public Localizer(LanguageProvider languageProvider)
        {
            this.languageProvider = languageProvider;
            this.CurrentLanguage = Language.DEFAULT;
        }

        public Language CurrentLanguage { get; private set; }

        public void SetLanguageCode(string languageCode)
        {
            this.CurrentLanguage = this.languageProvider.GetLanguage(languageCode);
        }

        public string Translate(string key)
        {
            return this.CurrentLanguage.Translate(key) ?? Language.DEFAULT.Translate(key);
        }

        public string this[string resName] => this.Translate(resName);
    }
}
