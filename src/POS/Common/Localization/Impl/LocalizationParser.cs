using System.Linq;

namespace CALVILIO.POS.Common.Localization.Impl
{
    /// <summary>
    /// Reads a .lang file: one KEY=text a line; lines without "=", such as blank ones, are skipped.
    /// </summary>
    public class LocalizationParser
    {
        public Language Parse(string languageCode, string[] lines)
        {
            return new Language(languageCode, lines
                .Where(line => line.Contains("="))
                .Select(line => new LocalizableString(line.Substring(0, line.IndexOf('=')).Trim(), line.Substring(line.IndexOf('=') + 1))));
        }
    }
}
