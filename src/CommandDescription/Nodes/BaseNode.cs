/*
 * Abstract tree node that serializes to compact JSON. The object holds the subclass's Function key
 * mapped to FunctionValue, plus an "n" array of its children serialized the same way, recursively.
 * For example, an FNode for Function.Rtf with one childless CNode prints
 * {"f":"RTF","n":[{"c":""}]}.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.CommandDescription.Nodes
{
    internal abstract class BaseNode
    {
        /// <summary>
        /// Funkcia - musí byť definovaná v derivátoch.
        /// </summary>
        public abstract string Function { get; }
        /// <summary>
        /// Prameter pre funkciu
        /// </summary>
        public string FunctionValue { get; }
        /// <summary>
        /// Subnody
        /// </summary>
        private List<BaseNode> _subNodes;

        /// <summary>
        /// Get
        /// </summary>
        public IEnumerable<BaseNode> SubNodes => _subNodes;

        /// <summary>
        /// Konštruktor
        /// </summary>
        /// <param name="functionValue">parameter pre funkciu</param>
        protected BaseNode(string functionValue)
        {
            FunctionValue = functionValue;
        }

        /// <summary>
        /// Pridá subnody
        /// </summary>
        protected void AddSubnodes(params BaseNode[] n)
        {
            // The child list is created only on the first add, so a node that never got children
            // has a null SubNodes and a SubNodesCount of 0.
            if (_subNodes == null)
            {
                // ToList copies the params array, so later AddRange calls never write into the
                // caller's array.
                _subNodes = n.ToList();
                return;
            }
            _subNodes.AddRange(n);
        }

        /// <summary>
        /// Počet subnodov
        /// </summary>
        public int SubNodesCount => _subNodes?.Count ?? 0;

        protected JToken ToJToken(bool includeFunction = true, bool includeSubnodes = true)
        {
            // A null FunctionValue is written as an explicit JSON null, so the key stays present.
            var result = includeFunction ? new JObject { { Function, FunctionValue == null ? JValue.CreateNull() : JValue.CreateString(FunctionValue) } } : new JObject();

            if (includeSubnodes && SubNodes != null)
            {
                var subnodes = new JArray();
                foreach(var subnode in SubNodes)
                {
                    // Children are always serialized with both flags on, so a nested CNode keeps
                    // its "c" key even though its own ToString drops it.
                    subnodes.Add(subnode.ToJToken());
                }
                // A node whose children came from an empty array gets no "n" key at all.
                if(subnodes.Count > 0)
                {
                    result.Add("n", subnodes);
                }
            }
            return result;
        }

        protected string ToString(bool includeFunction, bool includeSubnodes)
        {
            return this.ToJToken(includeFunction, includeSubnodes).ToString(Newtonsoft.Json.Formatting.None);
        }

        public override string ToString()
        {
            return this.ToString(true, true);
        }
    }
}
