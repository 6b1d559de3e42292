/*
 * Resolves an enum value's display text in a given language: a member marked with
 * LocalizableDescriptionAttribute is looked up by its resource name, otherwise the general enum
 * description helper supplies the text.
 */
using CALVILIO.Common.Extensions;

namespace CALVILIO.POS.Common.Localization
{
    public static class EnumExtensions
    {
        public static string GetDescription(this System.Enum enumValue, string languageCode)
        {
            var fi = enumValue.GetType().GetMember(enumValue.ToString());

            if (fi != null && fi.Length > 0)
            {
                var attributes = fi[0].GetCustomAttributes(typeof(LocalizableDescriptionAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    return Localize.TextByResName(languageCode, ((LocalizableDescriptionAttribute)attributes[0]).ResName);
                }
            }
            // Also reached when GetMember finds nothing, as for combined flag values.
            return CALVILIO.Common.Extensions.EnumExtensions.GetDescription(enumValue);
        }
    }
}
