/*
 * LicenseFactory reads SkipVersionCheck and ApplicationVersion; LicenseActivationService reads
 * ProductName and ApplicationVersion.
 */
namespace CALVILIO.POS.Licensing
{
    public interface ILicensingEnvironment
    {
        bool SkipVersionCheck { get; }

        string ProductName { get; }

        string ApplicationVersion { get; }

        string ApplicationLocation { get; }
    }
}
