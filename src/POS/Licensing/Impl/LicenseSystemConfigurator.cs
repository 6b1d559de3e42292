using System.Linq;
using CALVILIO.POS.Common.Licensing;

namespace CALVILIO.POS.Licensing.Impl
{
    public class LicenseSystemConfigurator
    {
        private readonly LocalLicenseStore store;
        private readonly LicenseFactory factory;
        private readonly MachineIdGenerator machineIdGenerator;
        private readonly LicensingDateProvider dateProvider;

        public LicenseSystemConfigurator(LocalLicenseStore store, LicenseFactory factory, MachineIdGenerator machineIdGenerator, LicensingDateProvider dateProvider)
        {
            this.store = store;
            this.factory = factory;
            this.machineIdGenerator = machineIdGenerator;
            this.dateProvider = dateProvider;
        }

        /// <summary>
        /// Fills the container with the stored licences or, with none stored, the demo licence, which
        /// expires License.DEMO_DAYS after the installation date. A licence for another machine, or
        /// one expired by the database's current date (the demo too), is invalidated.
        /// </summary>
        public void Configure(LicenseContainer container)
        {
            var machineId = this.machineIdGenerator.Generate();
            var installationDate = this.dateProvider.GetInstallationDate();
            var currentDate = this.dateProvider.GetCurrentDate();
            var contents = this.store.ReadAll();

            container.ClearAllLicenses();
            container.InstallationDate = installationDate;
            var licenses = contents.Select(this.factory.Create).ToList();
            if (!licenses.Any())
            {
                var demo = LicenseContent.DEMO;
                licenses.Add(License.Classic(demo.Serial, machineId, demo.Owner, demo.Modules[0].Name, demo.Modules[0].Quantity,
                    LicensingMode.Temporary, installationDate.AddDays(License.DEMO_DAYS)));
            }

            foreach (var license in licenses)
            {
                if (license.Machine != machineId || License.IsExpiredDate(currentDate, license.ExpirationDate))
                {
                    license.Invalidate();
                }

                container.Add(license);
            }
        }
    }
}
