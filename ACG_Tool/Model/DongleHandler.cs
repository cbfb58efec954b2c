/*
 * The licences of the licence dongle. No dongle can be read on this machine, so both licences are
 * refused: values that need a dongle are not sent, and no workshop number is written.
 */
namespace ACG_Tool.Model
{
    /// <summary>
    /// Class for the licences of the dongle.
    /// </summary>
    public class DongleHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DongleHandler" /> class.
        /// </summary>
        /// <param name="projectHandler">Reference of the project handler</param>
        public DongleHandler(ProjectHandler projectHandler)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the dongle holds a workshop number to write.
        /// </summary>
        public bool IsWorkshopNumberAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the dongle holds the licence for dongle-only values.
        /// </summary>
        public bool IsViewLineLicenseAvailable
        {
            get { return false; }
        }
    }
}
