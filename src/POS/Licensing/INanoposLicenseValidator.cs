/*
 * Declares a single Validate call with no arguments or result.
 */
namespace CALVILIO.POS.Licensing
{
    public interface INanoposLicenseValidator
    {
        void Validate();
    }
}
