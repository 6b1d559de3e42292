using CALVILIO.POS.Common.Restaurant;

namespace CALVILIO.POS.Common.Licensing
{
    /// <summary>
    /// Who a licence belongs to. A new LicenseOwner is the empty owner.
    /// </summary>
    public class LicenseOwner
    {
        public string FiscalName { get; set; } = string.Empty;
        public string BusinessName { get; set; } = string.Empty;
        public string Cif { get; set; } = string.Empty;
        public Address Address { get; set; } = new Address();
        public string Email { get; set; } = string.Empty;
        public string Phone { get; set; } = string.Empty;
        public string Contact { get; set; } = string.Empty;
        public string Web { get; set; } = string.Empty;
        public string BusinessType { get; set; } = string.Empty;

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(FiscalName) && string.IsNullOrEmpty(BusinessName) && string.IsNullOrEmpty(Cif)
                && string.IsNullOrEmpty(Email) && string.IsNullOrEmpty(Phone) && string.IsNullOrEmpty(Contact)
                && string.IsNullOrEmpty(Web) && string.IsNullOrEmpty(BusinessType)
                && (Address == null || Address.Equals(new Address()));
        }

        /// <summary>
        /// An owner without a Cif fits any owner; otherwise both Cifs must match.
        /// </summary>
        public bool IsTheSameAs(LicenseOwner other)
        {
            return string.IsNullOrEmpty(Cif) || string.IsNullOrEmpty(other.Cif) || Cif == other.Cif;
        }
    }
}
