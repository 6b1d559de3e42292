/*
 * Immutable key and text pair; Language indexes these by Key and returns Value.
 */
namespace CALVILIO.POS.Common.Localization
{
    public class LocalizableString
    {
        public LocalizableString(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; }
        public string Value { get; }
    }
}
