/*
 * Provides extension methods that turn strings, numbers and domain values into description nodes
 * and write them onto commands as text. Plain strings become UNode constants, template keys become
 * TNode templates with their parameter nodes, and Function values become FNode function calls. The
 * SetTitle and SetDescription helpers store each node's ToString result on the command, so the
 * command keeps text and not node objects.
 */
using System;
using System.Globalization;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    // helper methods to make creating commands short.
    public static class CommandCreatorHelper
    {
        /// <summary>
        /// An owner node and a constant node are built the same way, as a UNode around the string.
        /// </summary>
        static internal BaseNode ToOwnerNode(this string str)
        {
            return new UNode(str);
        }

        static internal BaseNode ToOwnerNode(this IMedia media)
        {
            // Media without a caption falls back to the file name without its folder. For example,
            // an empty caption and "C:\pics\a.jpg" give "a.jpg".
            return ToOwnerNode(String.IsNullOrEmpty(media.Caption) ? System.IO.Path.GetFileName(media.Filename) : media.Caption);
        }

        static internal UNode ToConstantNode(this string str)
        {
            return new UNode(str);
        }

        static internal TNode ToTemplateNode(this string str)
        {
            return new TNode(str, Array.Empty<BaseNode>());
        }

        static internal TNode ToTemplateNode(this string str, string param1)
        {
            return new TNode(str, new BaseNode[] { param1.ToConstantNode() });
        }

        static internal TNode ToTemplateNode(this string str, BaseNode param1)
        {
            return new TNode(str, new[] { param1 });
        }

        static internal TNode ToTemplateNode(this string str, int param1)
        {
            // Integers are formatted with the invariant culture so the stored parameter text does
            // not depend on the current culture.
            return new TNode(str, new BaseNode[] { param1.ToString(CultureInfo.InvariantCulture).ToConstantNode() });
        }

        /// <summary>
        /// Parameter order in every overload matches the argument order, which the template
        /// presumably relies on when filling its slots.
        /// </summary>
        static internal TNode ToTemplateNode(this string str, string param1, int param2)
        {
            return new TNode(str, new BaseNode[] {
                param1.ToConstantNode(),
                param2.ToString(CultureInfo.InvariantCulture).ToConstantNode() });
        }

        static internal TNode ToTemplateNode(this string str, string param1, BaseNode param2)
        {
            return new TNode(str, new[] { param1.ToConstantNode(), param2 });
        }

        static internal TNode ToTemplateNode(this string str, int param1, BaseNode param2)
        {
            return new TNode(str, new[] { param1.ToString(CultureInfo.InvariantCulture).ToConstantNode(), param2 });
        }

        static internal TNode ToTemplateNode(this string str, string param1, string param2)
        {
            return new TNode(str, new BaseNode[] { param1.ToConstantNode(), param2.ToConstantNode() });
        }

        static internal TNode ToTemplateNode(this string str, BaseNode param1, string param2, string param3)
        {
            return new TNode(str, new[] { param1, param2.ToConstantNode(), param3.ToConstantNode() });
        }

        static internal TNode ToTemplateNode(this string str, BaseNode param1, string param2)
        {
            return new TNode(str, new[] { param1, param2.ToConstantNode() });
        }

        static internal TNode ToTemplateNode(this string str, BaseNode param1, BaseNode param2)
        {
            return new TNode(str, new[] { param1, param2 });
        }



        static internal void SetDescription(this CommandBoundary cmd, BaseNode description)
        {
            // A null description would throw here, because it is dereferenced without a check.
            cmd.Description = description.ToString();
        }

        static internal void SetTitle(this CommandBoundary cmd, string title)
        {
            // A null title string stays null instead of becoming an empty owner node.
            cmd.Title = title != null ? title.ToOwnerNode().ToString() : null;
        }

        static internal void SetTitle(this CommandBoundary cmd, BaseNode title)
        {
            cmd.Title = title?.ToString();
        }

        /// <summary>
        /// The title is set before the description, and the two steps are independent.
        /// </summary>
        static internal void SetTitleAndDescription(this CommandBoundary cmd, string title, BaseNode description)
        {
            cmd.SetTitle(title);
            cmd.SetDescription(description);
        }

        static internal void SetTitleAndDescription(this CommandBoundary cmd, BaseNode title, BaseNode description)
        {
            cmd.SetTitle(title);
            cmd.SetDescription(description);
        }

        static internal FNode ToFunctionNode(this Function str, string param1)
        {
            return new FNode(str, new BaseNode[] { param1.ToConstantNode() });
        }

        static internal FNode ToFunctionNode(this Function str, string param1, string param2)
        {
            return new FNode(str, new BaseNode[] { param1.ToConstantNode(), param2.ToConstantNode() });
        }

        static internal FNode ToFactTypeFunctionNode(this IFact fact)
        {
            // The parameter is the fact's text in its "fl" format, wrapped as the argument of the
            // LocalizedFactType function.
            return Function.LocalizedFactType.ToFunctionNode(fact.ToString("fl"));
        }

        static internal FNode ToSexFunctionNode(this Sex sex)
        {
            // The "D" format is passed through to the value's ToString, and the resulting text
            // becomes the Sex function argument.
            return Function.Sex.ToFunctionNode(sex.ToString("D"));
        }

        static internal FNode ToSexFunctionNode(this string sex)
        {
            return Function.Sex.ToFunctionNode(sex);
        }

        public static (string title, string description) GetDefaultTitleAndDescription()
        {
            // The same rendered template text is used for both the title and the description.
            string result = "BCHNG".ToTemplateNode().ToString();
            return ValueTuple.Create(result, result);
        }
    }
}
