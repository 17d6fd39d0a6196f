// Stand-in for the Analyze licence manager: the licence state is NotRegistered, every
// registration is refused as invalid, and restoring from the backup changes nothing.

namespace Licensing
{
    /// <summary>
    /// State of the licence as the manager reports it.
    /// </summary>
    public enum LicenseState
    {
        NotRegistered,
        Invalid
    }

    /// <summary>
    /// The manager's answer: the state and the licence period (empty when there is none).
    /// </summary>
    public class LicenseInfo
    {
        public LicenseState State { get; set; }

        public string Begin { get; set; }

        public string Expiration { get; set; }
    }

    /// <summary>
    /// The licence manager. Nothing is registered here and no file is accepted.
    /// </summary>
    public static class AnalyzeLicenseManager
    {
        /// <summary>
        /// The registered licence: none.
        /// </summary>
        public static LicenseInfo GetLicense()
        {
            return new LicenseInfo { State = LicenseState.NotRegistered, Begin = "", Expiration = "" };
        }

        /// <summary>
        /// Registers the licence file: always refused.
        /// </summary>
        public static LicenseInfo Register(string licenseFile)
        {
            return new LicenseInfo { State = LicenseState.Invalid, Begin = "", Expiration = "" };
        }

        /// <summary>
        /// Restores the licence from its backup: there is none, the state stays NotRegistered.
        /// </summary>
        public static void RestoreFromBackup()
        {
        }
    }
}
