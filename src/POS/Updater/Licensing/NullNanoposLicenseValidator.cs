namespace CALVILIO.POS.Updater.Licensing
{
    using CALVILIO.POS.Licensing;

    /// <summary>
    /// Validate does nothing and never throws, so any caller proceeds.
    /// </summary>
    public class NullNanoposLicenseValidator : INanoposLicenseValidator
    {
        public void Validate()
        {
            // No hago nada, si me llaman, no valido.
        }
    }
}
