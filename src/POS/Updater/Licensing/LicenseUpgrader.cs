/*
 * Checks the licenses on this machine and re-registers them with the activation service for the
 * application version being installed, as part of an update. The constructor wires one
 * environment, store and machine id generator into both the configurator and the activation
 * service. UpgradeLicenses first has the configurator fill the shared license container, then
 * stops with success for demo or invalid installations. Otherwise it obtains an owner and passes
 * the non-demo serials to ReactivateLicenses. It returns false when no owner is obtained or the
 * upgrade throws.
 */
namespace CALVILIO.POS.Updater.Licensing
{
    using System;
    using System.Linq;

    using CALVILIO.Common.System.Impl;
    using CALVILIO.POS.Common;
    using CALVILIO.POS.Common.Licensing;
    using CALVILIO.POS.Licensing;
    using CALVILIO.POS.Licensing.Impl;
    using CALVILIO.POS.Setup.Common;
    using CALVILIO.POS.Setup.Common.UI;

    using Log = CALVILIO.POS.Setup.Common.Util.Log;

    public class LicenseUpgrader
    {
        private readonly LicenseContainer licenseContainer;
        private readonly LicenseSystemConfigurator configurator;
        private readonly LicenseActivationService activationService;

        /// <summary>
        /// The same store and machine id generator go to both services, so the configurator reads
        /// the same local license store that activation writes to.
        /// </summary>
        public LicenseUpgrader()
        {
            var environment = new LicensingEnvironment();
            var machineIdGenerator = new MachineIdGenerator();
            var urlProvider = new UrlProvider();
            var fileSystem = new FileSystem();
            var store = new LocalLicenseStore(environment, fileSystem);
            this.licenseContainer = new LicenseContainer();
            this.activationService = new LicenseActivationService(environment, machineIdGenerator, store, urlProvider);
            this.configurator = new LicenseSystemConfigurator(
                store, 
                new LicenseFactory(environment), 
                machineIdGenerator, 
                new UpdaterLicensingDateProvider(environment));
        }

        public bool UpgradeLicenses(WaitForm waitForm)
        {
            Log.Debug("Actualizando licencias");
            // Must run first: the type, owner and serials read below all come from the container
            // this call fills.
            this.configurator.Configure(this.licenseContainer);
            Log.Debug("Obtenido LicenseContainer");

            // Demo and Invalid both return true, so the update goes on with nothing reactivated.
            if (this.licenseContainer.LicenseType == LicenseType.Demo)
            {
                Log.Debug("La aplicación está en modo demo. No se actualizará ninguna licencia");
                return true;
            }

            if (this.licenseContainer.LicenseType == LicenseType.Invalid)
            {
                Log.Debug("La aplicación no tiene licencias válidas. No se actualizará ninguna licencia.");
                return true;
            }

            // If GetNewOwner yields no owner, ReactivateLicenses is not called and the result
            // falls back to false.
            return this.GetNewOwner(waitForm)
                       .Convert(this.ReactivateLicenses)
                       .GetValueOr(false);
        }

        private bool ReactivateLicenses(LicenseOwner owner)
        {
            // Demo licenses are filtered out; if none remain, an empty array is still sent to the
            // activation service.
            var serials = this.licenseContainer
                              .GetValidLicenses()
                              .Where(x => !x.IsDemo)
                              .Select(x => x.Serial)
                              .ToArray();

            try
            {
                Log.Debug($"Actualizando las siguientes licencias: {string.Join(", ", serials)}");
                this.activationService.UpgradeLicenses(serials, owner, Util.Version);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to the user, whose message says the update
                // will be cancelled, and false is returned.
                Log.Error("No ha sido posible actualizar las licencias", ex);

                UIFacade.ShowError(
                    "No se han podido completar la actualización de las licencias. Se cancelará el proceso de actualización de Ágora:\r\n\r\n{0}",
                    ex.Message);
                return false;
            }
        }

        private Maybe<LicenseOwner> GetNewOwner(WaitForm waitForm)
        {
            // The user is asked for owner data only when the stored owner is empty or has no
            // business type; otherwise the stored owner is reused unchanged.
            if (this.licenseContainer.Owner.IsEmpty() ||
                string.IsNullOrEmpty(this.licenseContainer.Owner.BusinessType))
            {
                return OwnerInfoForm.GetOwnerInfo(waitForm, this.licenseContainer.Owner);
            }
            else
            {
                return this.licenseContainer.Owner;
            }
        }
    }
}
