/*
 * Hands out Language objects by code from a dictionary that the constructor seeds with the default
 * language. LocalizationParser reads an unknown code from its file, and the result is cached. The
 * lock covers both lookup and load, so concurrent first requests for one code share a single
 * parse. A missing file throws FileNotFoundException and caches nothing, so a later request tries
 * the disk again.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CALVILIO.POS.Common.Localization.Impl
{
    /// <summary>
    /// "es" is the built-in Language.DEFAULT; any other code is read once from &lt;code&gt;.lang in the
    /// program's folder.
    /// </summary>
    public class LanguageProvider
    {
        private readonly LocalizationParser parser;
        private readonly Dictionary<string, Language> languages = new Dictionary<string, Language>();

        public LanguageProvider(LocalizationParser parser)
        {
            this.parser = parser;
            this.languages[Language.DEFAULT.Code] = Language.DEFAULT;
        }

        public Language GetLanguage(string languageCode)
        {
            lock (this.languages)
            {
                // Codes compare case-sensitively, so "ES" misses the cached "es" and looks for
                // ES.lang on disk.
                if (!this.languages.TryGetValue(languageCode, out var language))
                {
                    var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, languageCode + ".lang");
                    if (!File.Exists(file))
                    {
                        throw new FileNotFoundException("No se encuentra el fichero de idioma " + file, file);
                    }

                    // File.ReadAllLines assumes UTF-8 unless a byte-order mark says otherwise, so
                    // accented text saved in another encoding reads wrong.
                    language = this.parser.Parse(languageCode, File.ReadAllLines(file));
                    this.languages[languageCode] = language;
                }

                return language;
            }
        }
    }
}
