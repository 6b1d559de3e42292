/*
 * Enumerates licensing modes; the demo licence is built as Temporary.
 */
namespace CALVILIO.POS.Common.Licensing
{
    public enum LicensingMode
    {
        Perpetual,
        Temporary,
        Subscription
    }
}
