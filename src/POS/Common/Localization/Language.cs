/*
 * Holds one language's strings keyed by resource key; DEFAULT builds the "es" set by reflecting
 * over the public static fields of Res's nested types.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.POS.Common.Localization
{
    public class Language
    {
        public Language(string code, IEnumerable<LocalizableString> localizedStrings)
        {
            this.Code = code;
            try
            {
                // ToDictionary fails on duplicate or null keys; that is rethrown as an
                // ArgumentException naming the language's .lang file.
                this.localizedStrings = localizedStrings.ToDictionary(x => x.Key, x => x);
            }
            catch (System.Exception ex)
            {
                throw new System.ArgumentException("No se ha podido inicializar el idioma " + code + ". Revise el fichero " + code + ".lang para asegurar que el formato es correcto y no contiene recursos repetidos.", ex);
            }
        }

        readonly Dictionary<string, LocalizableString> localizedStrings;

        public string Code { get; }

        public string Translate(string key)
        {
            // An unknown key yields null instead of throwing.
            if (!this.localizedStrings.ContainsKey(key)) {
              return null;
			}
            return this.localizedStrings[key].Value;
        }

        /// <summary>
        /// Each field value is cast to LocalizableString, so a field of another type breaks type
        /// initialization.
        /// </summary>
        public static readonly Language DEFAULT = new Language("es", typeof(Res).GetNestedTypes().SelectMany(type => type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)).Select(field => (LocalizableString)field.GetValue(null)));
    }
}
