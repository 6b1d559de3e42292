/*
 * Reads the licensing dates from the database whose connection string hibernate.cfg.xml in the
 * application folder gives. The file is read again on every call, and each date comes from a fresh
 * connection that runs one scalar query. Only the day is kept, never the time.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

namespace CALVILIO.POS.Licensing.Impl
{
    /// <summary>
    /// The installation and current dates as the server's database gives them: the Date of its
    /// Installation row, and GETDATE().
    /// </summary>
    public class LicensingDateProvider
    {
        private readonly ILicensingEnvironment environment;

        public LicensingDateProvider(ILicensingEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// The connection.connection_string property of hibernate.cfg.xml.
        /// </summary>
        protected virtual string GetConnectionString()
        {
            var hibernateCfg = new XmlDocument();
            hibernateCfg.Load(Path.Combine(this.environment.ApplicationLocation, "hibernate.cfg.xml"));
            var ns = new XmlNamespaceManager(hibernateCfg.NameTable);
            ns.AddNamespace("nh", "urn:nhibernate-configuration-2.2");
            // SelectSingleNode gives null when the file lacks this property or uses another
            // namespace, and reading InnerText then throws NullReferenceException.
            return hibernateCfg.SelectSingleNode("/nh:hibernate-configuration/nh:session-factory/nh:property[@name='connection.connection_string']", ns).InnerText;
        }

        public virtual DateTime GetInstallationDate()
        {
            // MIN picks the earliest row when Installation holds several. With no rows the query
            // gives DBNull, which Convert.ToDateTime rejects with an exception.
            return this.ReadDate("SELECT MIN([Date]) FROM Installation");
        }

        public virtual DateTime GetCurrentDate()
        {
            // GETDATE reads the database server's clock, not this machine's.
            return this.ReadDate("SELECT GETDATE()");
        }

        private DateTime ReadDate(string sql)
        {
            using (var connection = new SqlConnection(this.GetConnectionString()))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                // Date drops the time of day, leaving midnight, so both dates compare by day only.
                return Convert.ToDateTime(command.ExecuteScalar()).Date;
            }
        }
    }
}
