/*
 * Requests a licence upgrade from the remote activation service and keeps what it grants.
 * UpgradeLicenses sends a single request that holds the serials, the owner and the target version,
 * together with this machine's id and the application's product name and current version. The
 * request goes to whatever URL the provider returns at call time. A refusal throws before anything
 * is stored. On success, each returned detail is turned into a LicenseContent and saved to the
 * local store.
 */
using CALVILIO.POS.Common.Exceptions;
using CALVILIO.POS.Common.Licensing;

namespace CALVILIO.POS.Licensing.Impl
{
    public class LicenseActivationService
    {
        private readonly ILicensingEnvironment environment;
        private readonly MachineIdGenerator machineIdGenerator;
        private readonly LocalLicenseStore store;
        private readonly IActivationUrlProvider urlProvider;

        public LicenseActivationService(ILicensingEnvironment environment, MachineIdGenerator machineIdGenerator, LocalLicenseStore store, IActivationUrlProvider urlProvider)
        {
            this.environment = environment;
            this.machineIdGenerator = machineIdGenerator;
            this.store = store;
            this.urlProvider = urlProvider;
        }

        /// <summary>
        /// Asks the activation service to upgrade the licences to version and stores those it
        /// returns; a refusal throws a LicenseException with the service's message.
        /// </summary>
        public void UpgradeLicenses(string[] serials, LicenseOwner owner, string version)
        {
            // A new proxy is built on every call, so a change in the provider's URL takes effect
            // at the next upgrade.
            var proxy = new ActivationWebServiceProxy(this.urlProvider.Url);
            var result = proxy.UpgradeLicenses(new UpgradeParameters
            {
                Serials = serials,
                MachineId = this.machineIdGenerator.Generate(),
                Application = this.environment.ProductName,
                FromVersion = this.environment.ApplicationVersion,
                ToVersion = version,
                Owner = owner
            });

            if (!result.IsUpgraded)
            {
                throw new LicenseException(result.ErrorMessage, LicenseErrorType.KillApplication);
            }

            // Saves run one after another; if one throws, the licences saved before it stay stored
            // and the rest are skipped.
            foreach (var details in result.LicensesDetails)
            {
                this.store.Save(LicenseContent.CreateFromXml(details));
            }
        }
    }
}
