/*
 * Checks the compact JSON text that the command description nodes write. Template, function,
 * children and plain values go under the short keys "t", "f", "n" and "u", and absent parts are
 * dropped. Function values round-trip to and from their stored names.
 */
using FTM.Data.CommandDescription.Nodes;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;

namespace FTM.Data.Tests
{
    public class CommandDescriptionNodeTests
    {
        [Fact]
        public void TemplateNodeWithChildrenBecomesCompactStoredText()
        {
            var node = new TNode("PA", new UNode("John Smith"), new FNode(Function.Sex, new UNode(1)));

            // Numbers are stored as text: UNode(1) comes out as "1". FNode writes Function.Sex
            // under its stored name "SEX".
            Assert.Equal("{\"t\":\"PA\",\"n\":[{\"u\":\"John Smith\"},{\"f\":\"SEX\",\"n\":[{\"u\":\"1\"}]}]}", node.ToString());
        }

        [Fact]
        public void OwnerNodeStoresNameTableAndIdAndReadsBackItsFunction()
        {
            var text = new ONode("Smith, John", 3, 42).ToString();

            var obj = JObject.Parse(text);
            Assert.Equal(Function.Owner, ((string)obj["f"]).ParseFunctionName());
            // The owner node keeps its three arguments as plain-value children in order, so the
            // table 3 and the id 42 read back as strings.
            Assert.Equal(new[] { "Smith, John", "3", "42" }, ((JArray)obj["n"]).Select(n => (string)n["u"]).ToArray());
        }

        [Fact]
        public void ContainerAndVariantNodesOmitTheirKeyAndEmptyChildren()
        {
            Assert.Equal("{}", new CNode().ToString());
            Assert.Equal("{\"n\":[{\"u\":\"a\"},{\"u\":\"b\"}]}", new CNode(new UNode("a"), new UNode("b")).ToString());
            // a single-item variant reads like the item itself
            Assert.Equal("{\"u\":\"a\"}", new VariantNode(new UNode("a")).ToString());
            // A null value keeps its key and writes JSON null, unlike empty children, which are
            // left out entirely.
            Assert.Equal("{\"u\":null}", new UNode((object)null).ToString());
        }

        [Fact]
        public void UnknownStoredFunctionNameIsInvalidAndUnmappedFunctionHasNoName()
        {
            Assert.Equal(Function.Invalid, "NOPE".ParseFunctionName());
            // Invalid has no stored name, so writing it out yields null rather than any string.
            Assert.Null(Function.Invalid.ToFunctionName());
        }
    }
}
