/*
 * Disposable wrapper that pushes a key filter on construction and pops the latest filter on
 * Dispose, so nested scopes must be disposed in reverse order of creation.
 */
using System;
using System.Collections.Generic;

namespace FTM.Data.CommandDescription
{
    public class CommandDescriptionFilterScope : IDisposable
    {
        public CommandDescriptionFilterScope(IEnumerable<string> filter)
        {
            CommandDescriptionFilter.PushCommandDescriptionFilter(filter);
        }

        public void Dispose()
        {
            CommandDescriptionFilter.PopCommandDescriptionFilter();
        }
    }
}
