/*
 * Carries the title and description text of one history command; both are set only through Create.
 */
namespace FTM.Data.CommandDescription
{
    using FTM.Data.NextDB.Commands;

    internal class FtmHistoryCommandDesc : IFtmHistoryCommandDesc
    {
        /// <summary>
        /// Returns null unless both strings are non-null; empty strings are still accepted.
        /// </summary>
        public static IFtmHistoryCommandDesc Create(string title, string description)
        {
            return (title == null || description == null) ? null : new FtmHistoryCommandDesc() { Title = title, Description = description };
        }

        public string Title { get; protected set; }

        public string Description { get; protected set; }
    }
}
