// Stand-in for the maker's licence client (GALDALOR.BRIX.Win.Toolbox.LicenceHandler).
// No licence server can be reached from these machines, so this stand-in ALWAYS refuses:
// every checkout returns 0 and says that no licence server answered. No key, setting,
// date or test makes it pass.
namespace GALDALOR.BRIX.Win.Toolbox
{
    public sealed class LicenceHandler
    {
        private static readonly LicenceHandler Instance = new LicenceHandler();

        private LicenceHandler()
        {
        }

        public static LicenceHandler LicenceHandlerInstance
        {
            get { return Instance; }
        }

        /// <summary>
        /// Asks the licence server for the feature. Returns the number of licences checked out:
        /// always 0 here, with the reason in message.
        /// </summary>
        public long CheckOut(string feature, double version, ref string message)
        {
            message = string.Format("No licence server answered: the feature {0} (version {1}) could not be checked out.", feature, version);
            return 0;
        }
    }
}
