/*
 * Holds the title and the encoded description string of one history entry. They are set through
 * Create or by subclasses.
 */
using FTM.Data.NextDB.Commands;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Описание, используемое для формирования элемента в истории
    /// </summary>
    internal class FtmHistoryCommandDesc : IFtmHistoryCommandDesc
    {
        public string Title
        {
            get;
            protected set;
        }

        /// <summary>
        /// Закодированное описание элемента в истории
        /// </summary>
        public string Description 
        { 
            get;
            protected set;
        }

        public static IFtmHistoryCommandDesc Create(string title, string description)
        {
            // Returns null instead of a half-filled object when either string is null; empty
            // strings are accepted.
            if (title == null || description == null)
            {
                return null;
            }

            return new FtmHistoryCommandDesc()
            {
                Title = title,
                Description = description
            };
        }
    }
}
