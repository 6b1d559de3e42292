/*
 * Enumerates licence kinds, with Invalid as the zero default.
 */
namespace CALVILIO.POS.Common.Licensing
{
    public enum LicenseType
    {
        Invalid,
        Demo,
        Lite,
        Regular
    }
}
