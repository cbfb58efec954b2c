namespace ACG_Tool.Model
{
    /// <summary>
    /// Class for the options of the tool.
    /// </summary>
    public class OptionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionHandler" /> class.
        /// </summary>
        /// <param name="projectHandler">Reference of the project handler</param>
        public OptionHandler(ProjectHandler projectHandler)
        {
        }
    }
}
