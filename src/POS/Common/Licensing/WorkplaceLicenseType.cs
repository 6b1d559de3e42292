/*
 * Enumerates workplace licence kinds, with Unknown as the zero default.
 */
namespace CALVILIO.POS.Common.Licensing
{
    public enum WorkplaceLicenseType
    {
        Unknown,
        Demo,
        Classic,
        Bundle
    }
}
