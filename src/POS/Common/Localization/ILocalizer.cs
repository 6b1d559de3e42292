/*
 * Declares translation by key in a current language that SetLanguageCode changes; Localizer's
 * indexer calls Translate.
 */
namespace CALVILIO.POS.Common.Localization
{
    public interface ILocalizer
    {
        Language CurrentLanguage { get; }

        void SetLanguageCode(string languageCode);

        string Translate(string key);

        string this[string resName] { get; }
    }
}
