// A short caller of the FTM.Data library: what a desktop program does with it.
using System;
using FTM.Data;
using FTM.Data.CommandDescription;

namespace FTM.Data.Example
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Commands made inside this scope skip descriptions of citation-owned changes.
            using (new CommandDescriptionBehaviorScope(CommandDescriptionBehavior.IgnoreOwnedByCitation))
            {
                Console.WriteLine($"description behaviour: {CommandDescriptionBehavior.IgnoreOwnedByCitation}");
            }
            Console.WriteLine($"person sort orders: {string.Join(", ", Enum.GetNames(typeof(FtmPersonSortOrder)))}");
            return 0;
        }
    }
}
