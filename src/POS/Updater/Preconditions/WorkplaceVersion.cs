/*
 * Holds a name paired with a version string, both plain settable properties.
 */
using CALVILIO.POS.Setup.Common;
using System;
using System.Data.SqlClient;

namespace CALVILIO.POS.Updater.Preconditions
{
    public class WorkplaceVersion
    {
        public string Name { get; set; }

        public string Version { get; set; }
    }


}
