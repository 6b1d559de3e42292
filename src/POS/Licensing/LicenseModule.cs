/*
 * Pairs a module name with the quantity a license grants for it; LicenseContent fills the quantity
 * from the device count, or int.MaxValue for DEMO.
 */
namespace CALVILIO.POS.Licensing
{
    public class LicenseModule
    {
        private readonly string name;
        private readonly int quantity;

        public LicenseModule(string name, int quantity)
        {
            this.name = name;
            this.quantity = quantity;
        }

        public string Name
        {
            get { return this.name; }
        }

        public int Quantity
        {
            get { return this.quantity; }
        }
    }
}
