/*
 * Holds the licenses installed for one owner and derives the overall license type, the valid and
 * non-valid subsets, per-module counts and the workplace type. Every license enters through Add.
 * Add rejects a license whose owner differs from the current one, replaces an equal license
 * already held, and purges demo licenses once any non-demo license is present. The owner is not
 * stored; it is read from the first license that carries a non-empty Cif. LicenseType is
 * recomputed on each read, and the valid, non-valid and count queries depend on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVILIO.POS.Common;
using CALVILIO.POS.Common.Extensions;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Common.Localization;

namespace CALVILIO.POS.Licensing
{
    public class LicenseContainer
    {
        private readonly List<License> licenses = new List<License>();

        public LicenseContainer() : this(Enumerable.Empty<License>())
        {
        }

        public LicenseContainer(params License[] licenses)
            : this((IEnumerable<License>)licenses)
        {
        }

        /// <summary>
        /// Routing each license through Add applies the owner check and demo purge during
        /// construction, so a license with a different owner throws LicenseException from the
        /// constructor.
        /// </summary>
        public LicenseContainer(IEnumerable<License> licenses)
        {
            foreach (License license in licenses)
            {
                this.Add(license);
            }

            this.InstallationDate = DateTime.MinValue;
        }

        public DateTime InstallationDate { get; set; }

        private IEnumerable<License> GetUnexpiredLicenses()
        {
            return this.licenses.Where(x => !x.IsExpired).AsEnumerable();
        }

        public IEnumerable<License> GetValidLicenses()
        {
            var unexpired = this.GetUnexpiredLicenses();
            // In Regular mode lite licenses are dropped from the valid set; in any other mode
            // every unexpired license counts.
            return this.LicenseType == Common.Licensing.LicenseType.Regular
                ? unexpired.Where(x => !x.IsLite)
                : unexpired;
        }

        /// <summary>
        ///     Returns the list of licenses that are not valid for the current configuration.
        /// </summary>
        public IEnumerable<License> GetExpiredLicenses()
        {
            // The difference holds expired licenses and, in Regular mode, unexpired lite ones; the
            // following filter then hides every lite license in Regular mode.
            var expired = this.GetAllLicenses().Except(this.GetValidLicenses());
            return this.LicenseType == Common.Licensing.LicenseType.Regular
                ? expired.Where(x => !x.IsLite)
                : expired;
        }

        public IEnumerable<License> GetAllLicenses()
        {
            return this.licenses.AsEnumerable();
        }

        public int GetCount(string module)
        {
            var count = this.GetValidLicenses().Sum(l => l.GetCount(module));
            // POSLite is capped at one: two valid licenses granting 3 each sum to 6, which is
            // returned as 1.
            return module == "POSLite" ? Math.Min(count, 1) : count;
        }

        public DateTime? GetMaxExpirationDate(string module)
        {
            // Every held license containing the module is considered, expired ones included.
            return this.licenses.Where(x => x.Contains(module)).MaxOrDefault(x => x.ExpirationDate);
        }

        public void Add(License license)
        {
            this.AssertOwnerIsCompatible(license);
            // An equal license already held is removed first, so the new instance replaces it at
            // the end of the list.
            if (this.licenses.Contains(license))
            {
                this.licenses.Remove(license);
            }

            this.licenses.Add(license);
            RemoveDemoIsAnyRegularLicenseIsRegistered();
        }

        private void AssertOwnerIsCompatible(License license)
        {
            if (!license.Owner.IsTheSameAs(this.Owner))
            {
                throw new Common.Exceptions.LicenseException(
                    Localize.Text(Common.Localization.Res.Msg.MSG_INVALID_LICENSE_BECAUSE_OWNER_IS_DIFFERENT, license.Serial),
                    Common.Exceptions.LicenseErrorType.KillApplication);
            }
        }

        public LicenseOwner Owner
        {
            get
            {
                // When no license has a Cif, a fresh LicenseOwner is returned, and the check in
                // Add compares against that.
                return this.licenses.FirstOrDefault(x => !string.IsNullOrEmpty(x.Owner.Cif)).ToMaybe().Convert(x => x.Owner).GetValueOr(new LicenseOwner());
            }
        }

        private void RemoveDemoIsAnyRegularLicenseIsRegistered()
        {
            if (this.licenses.Any(x => !x.IsDemo))
            {
                this.licenses.RemoveAll(x => x.IsDemo);
            }
        }

        public Common.Licensing.LicenseType LicenseType
        {
            get
            {
                // The checks run in order: no unexpired license gives Invalid, all demo gives
                // Demo, any lite with all lite-compatible gives Lite, otherwise Regular. For
                // example, one lite license plus one that is not lite-compatible yields Regular.
                var validLicenses = this.GetUnexpiredLicenses().ToArray();
                if (!validLicenses.Any())
                {
                    return Common.Licensing.LicenseType.Invalid;
                }

                if (validLicenses.All(x => x.IsDemo))
                {
                    return Common.Licensing.LicenseType.Demo;
                }

                if (validLicenses.Any(x => x.IsLite) && validLicenses.All(x => x.IsLiteCompatible))
                {
                    return Common.Licensing.LicenseType.Lite;
                }

                return Common.Licensing.LicenseType.Regular;
            }
        }

        public Common.Licensing.WorkplaceLicenseType GetWorkplaceLicenseType()
        {
            if (this.LicenseType == Common.Licensing.LicenseType.Invalid)
            {
                return Common.Licensing.WorkplaceLicenseType.Unknown;
            }

            if (this.LicenseType == Common.Licensing.LicenseType.Demo)
            {
                return Common.Licensing.WorkplaceLicenseType.Demo;
            }

            // Bundle only when every valid license is a bundle; a single non-bundle license makes
            // the workplace Classic.
            return this.GetValidLicenses().All(x => x.IsBundle) ? Common.Licensing.WorkplaceLicenseType.Bundle : Common.Licensing.WorkplaceLicenseType.Classic;
        }

        public void ClearAllLicenses()
        {
            this.licenses.Clear();
        }
    }
}
