namespace FTM.Data.CommandDescription
{
    using FTM.Data.CommandDescription.FormatInfo;
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.Commands.CommandCreators;

    /// <summary>
    /// A helper class for converting between string and node string.
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// Convert Title from <see cref="string"/> to node string.
        /// </summary>
        /// <param name="title"> The Title of the command owner.</param>
        /// <returns>The node string.</returns>
        public static string ConvertTitleFromStringToNode(string title)
        {
            // Null passes through as null so an absent title stays absent instead of becoming an
            // empty node.
            return title == null ? null : CommandCreatorHelper.ToOwnerNode(title).ToString();
        }

        /// <summary>
        /// Convert Description from <see cref="string"/> to node string.
        /// </summary>
        /// <param name="description"> The Description of the command.</param>
        /// <returns>The node string.</returns>
        public static string ConvertDescriptionFromStringToNode(string description)
        {
            // Null is kept as null, matching the title conversion, so callers can test for a
            // missing description.
            return description == null ? null : CommandCreatorHelper.ToConstantNode(description).ToString();
        }
        
        /// <summary>
        /// Convert node string to <see cref="string"/>.
        /// </summary>
        /// <param name="nodeString"> The node string.</param>
        /// <returns>The <see cref="string"/> representation of <see cref="BaseNode"/>.</returns>
        public static string ConvertFromNodeToString(string nodeString)
        {
            // Renders a stored node string back to readable text with the default command node
            // format; null yields null.
            return nodeString == null ? null : CommandNodeFormatInfo.Default.Format(null, nodeString, null);
        }
    }
}
