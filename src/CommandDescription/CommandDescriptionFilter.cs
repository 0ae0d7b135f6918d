/*
 * Keeps a process-wide, nestable set of allowed template keys and uses it to drop description
 * nodes whose key is not allowed. Each push adds an array to a stack and raises a per-key count;
 * each pop removes the latest array and lowers those counts. A key passes while any pushed array
 * still contains it. With no active filter, both filter methods return their input unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.CommandDescription
{
    internal static class CommandDescriptionFilter
    {
        private static readonly object _filterSyncObject = new object();
        /// <summary>
        /// Remembers each pushed array so a pop can undo exactly the counts that push added.
        /// </summary>
        private static Stack<string[]> _filterStack = new Stack<string[]>();
        /// <summary>
        /// Reference count per key: push ["A","B"] then ["A"] gives A=2, B=1; one pop leaves A=1,
        /// B=1; a second pop empties it.
        /// </summary>
        private static Dictionary<string, int> _aggregatedFilter = new Dictionary<string, int>();
        private static int _filterCount = 0;

        internal static void PushCommandDescriptionFilter(IEnumerable<string> templatesToIncludeToDescription)
        {
            lock (_filterSyncObject)
            {
                // Materialized once so the same keys are counted now and uncounted on pop; a key
                // repeated in one array is counted once per occurrence.
                var array = templatesToIncludeToDescription.ToArray();
                foreach(var key in array)
                {
                    if(_aggregatedFilter.TryGetValue(key, out var value))
                    {
                        _aggregatedFilter[key] = ++value;
                    }
                    else
                    {
                        _aggregatedFilter[key] = 1;
                    }
                }                
                _filterStack.Push(array);
                _filterCount++;
            }
        }

        /// <summary>
        /// Takes no argument and always undoes the most recent push, so pops must come in reverse
        /// push order; Stack.Pop throws InvalidOperationException when nothing was pushed.
        /// </summary>
        internal static void PopCommandDescriptionFilter()
        {
            lock (_filterSyncObject)
            {
                var array = _filterStack.Pop();
                _filterCount--;
                foreach(var key in array)
                {
                    if (_aggregatedFilter.TryGetValue(key, out var value))
                    {
                        // A count of 1 is removed instead of kept at 0, so ContainsKey alone means
                        // the key is allowed.
                        if(value < 2)
                        {
                            _aggregatedFilter.Remove(key);
                        }
                        else
                        {
                            _aggregatedFilter[key] = --value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filter should be used
        /// </summary>
        public static bool HasFilter
        {
            get
            {
                return _filterCount > 0;
            }
        }

        /// <summary>
        /// Returns the node when its function key is allowed by any active filter, otherwise null;
        /// null input and an inactive filter pass through.
        /// </summary>
        public static BaseNode DoFilterCommandDescription(BaseNode srcNode)
        {
            if (!HasFilter || srcNode == null)
            {
                return srcNode;
            }

            lock (_filterSyncObject)
            {
                if (_aggregatedFilter.ContainsKey(srcNode.FunctionValue))
                {
                    return srcNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new node holding only the allowed sub-nodes, in their original order. An empty
        /// input is returned as is, and so is the original when no filter is active.
        /// </summary>
        public static VariantNode DoFilterCommandDescription(VariantNode srcNode)
        {
            if (!HasFilter || srcNode == null || srcNode.IsEmpty)
            {
                return srcNode;
            }

            var result = new VariantNode();
            lock (_filterSyncObject)
            {
                foreach (BaseNode subNode in srcNode.SubNodes)
                {
                    if (_aggregatedFilter.ContainsKey(subNode.FunctionValue))
                    {
                        result.Add(subNode);
                    }
                }
            }

            return result;
        }

    }
}
