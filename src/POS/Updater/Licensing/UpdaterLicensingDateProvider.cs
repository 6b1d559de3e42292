/*
 * Overrides the inherited licensing date lookups so that a database error falls back to the local
 * current date instead of propagating. The inherited connection string is kept, but its connect
 * timeout is shortened so that an unreachable server fails fast before the fallback applies.
 */
using System;
using System.Data.SqlClient;
using CALVILIO.Common.Extensions;
using CALVILIO.Common.System;
using CALVILIO.POS.Licensing;
using CALVILIO.POS.Licensing.Impl;
using static CALVILIO.POS.Setup.Common.Util;

namespace CALVILIO.POS.Updater.Licensing
{
    public class UpdaterLicensingDateProvider : LicensingDateProvider
    {
        public UpdaterLicensingDateProvider(ILicensingEnvironment environment) : base(environment) { }

        protected override string GetConnectionString()
        {
            // Every other setting of the inherited connection string is kept; only ConnectTimeout,
            // in seconds, is replaced with 5.
            var b = new SqlConnectionStringBuilder(base.GetConnectionString()) { ConnectTimeout = 5 };
            return b.ToString();
        }

        public override DateTime GetInstallationDate()
        {
            try
            {
                return base.GetInstallationDate();
            }
            catch (SqlException ex)
            {
                Log.Debug("No se pudo obtener la fecha de instalación de la base de datos. {0}".F(ex.Message));
                // Only SqlException is caught, so other exceptions still reach the caller;
                // SystemTime.Today() supplies the fallback date.
                return SystemTime.Today();
            }
        }

        public override DateTime GetCurrentDate()
        {
            try
            {
                return base.GetCurrentDate();
            }
            catch (SqlException ex)
            {
                Log.Debug("No se pudo obtener la fecha de actual de la base de datos. {0}".F(ex.Message));
                // Same fallback as the installation date.
                return SystemTime.Today();
            }
        }
    }
}
