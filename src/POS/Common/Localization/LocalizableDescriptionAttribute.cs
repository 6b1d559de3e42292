/*
 * Carries a resource name whose Description is resolved through Localize in the current language
 * each time it is read.
 */
using System.ComponentModel;

namespace CALVILIO.POS.Common.Localization
{
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resName)
        {
            ResName = resName;
        }

        public override string Description => Localize.TextByResName(ResName);

        public string ResName { get; }
    }
}
