using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.FormatInfo;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Helper methods for converting command owner title and command description from/to nodes
    /// </summary>
    /// <remarks>
    /// This class is public to be invoked from another assemblies
    /// </remarks>
    public static class ConvertHelper
    {
        /// <summary>
        /// Creates a title node from title string
        /// </summary>
        /// <param name="title"> Title string</param>
        /// <returns> Generated title node</returns>
        public static string ConvertTitleFromStringToNode(string title)
        {
            // Wraps the title in an owner node and returns that node's string form.
            return title != null ? CommandCreatorHelper.ToOwnerNode(title).ToString() : null;
        }

        /// <summary>
        /// Creates a string command description node from given string.
        /// </summary>
        /// <param name="description">Command description</param>
        /// <returns> Command data node is given as a string</returns>
        public static string ConvertDescriptionFromStringToNode(string description)
        {
            // Wraps the text in a constant node and returns that node's string form.
            return description != null ? CommandCreatorHelper.ToConstantNode(description).ToString() : null;
        }

        /// <summary>
        /// Creates parent title or command description string from node string
        /// </summary>
        /// <param name="nodeString"> command description node as a string</param>
        /// <returns>generated description string</returns>
        public static string ConvertFromNodeToString(string nodeString)
        {
            // Formats with the default node format info.
            return nodeString != null ? CommandNodeFormatInfo.Default.Format(null, nodeString, null) : null;
        }
    }
}
