namespace SOLDERA.NormalizeBI.Model
{
    /// <summary>
    /// State of the Analyze licence.
    /// </summary>
    public enum LicenseStatus
    {
        NotRegistered,
        Active,
        InvalidLicense,
        Expired
    }

    /// <summary>
    /// The Analyze licence as the licence manager reports it.
    /// </summary>
    public class PentahoLicense
    {
        public LicenseStatus Status { get; set; }

        public string Begin { get; set; }

        public string Expiration { get; set; }
    }
}
