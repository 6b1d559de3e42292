/*
 * Supplies the address LicenseActivationService hands to its activation proxy.
 */
namespace CALVILIO.POS.Licensing
{
    public interface IActivationUrlProvider
    {
        string Url { get; }
    }
}
