/*
 * Extension methods that wrap strings, numbers, media and facts into description nodes, then write
 * those nodes into a command's Title and Description. Owner nodes and constant nodes are both
 * plain UNode values. Template nodes pair a key with parameter nodes, and function nodes pair a
 * Function with constant arguments. The setters store only each node's ToString() text, so the
 * command holds strings rather than the node tree.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using System.Globalization;
using FTM.Data.Properties;

namespace FTM.Data.Commands.CommandCreators;

public static class CommandCreatorHelper
{
    #region BaseNode
    internal static BaseNode ToOwnerNode(this string str)
    {
        return new UNode(str);
    }

    internal static BaseNode ToOwnerNode(this IMedia media)
    {
        // The caption is used when it is present. When it is null or empty, the file name without
        // its directory is used instead, so photos/a.jpg gives a.jpg.
        return string.IsNullOrEmpty(media.Caption) ? System.IO.Path.GetFileName(media.Filename).ToOwnerNode() : media.Caption.ToOwnerNode();
    }

    /// <summary>
    /// Builds the same UNode as ToOwnerNode, but typed as UNode so it can serve as a template or
    /// function parameter.
    /// </summary>
    internal static UNode ToConstantNode(this string str)
    {
        return new UNode(str);
    }

    internal static TNode ToTemplateNode(this string str)
    {
        return new TNode(str);
    }

    /// <summary>
    /// String parameters become constant nodes in the order given. BaseNode parameters are embedded
    /// unchanged, so one template or function node can sit inside another.
    /// </summary>
    internal static TNode ToTemplateNode(this string str, string param1)
    {
        return new TNode(str, param1.ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, BaseNode param1)
    {
        return new TNode(str, param1);
    }

    internal static TNode ToTemplateNode(this string str, int param1)
    {
        // Integers are formatted with the invariant culture, so the text does not depend on the
        // current culture.
        return new TNode(str, param1.ToString(CultureInfo.InvariantCulture).ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, string param1, int param2)
    {
        return new TNode(str, param1.ToConstantNode(), param2.ToString(CultureInfo.InvariantCulture).ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, string param1, BaseNode param2)
    {
        return new TNode(str, param1.ToConstantNode(), param2);
    }

    internal static TNode ToTemplateNode(this string str, int param1, BaseNode param2)
    {
        return new TNode(str, param1.ToString(CultureInfo.InvariantCulture).ToConstantNode(), param2);
    }

    internal static TNode ToTemplateNode(this string str, string param1, string param2)
    {
        return new TNode(str, param1.ToConstantNode(), param2.ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, BaseNode param1, string param2, string param3)
    {
        return new TNode(str, param1, param2.ToConstantNode(), param3.ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, BaseNode param1, string param2)
    {
        return new TNode(str, param1, param2.ToConstantNode());
    }

    internal static TNode ToTemplateNode(this string str, BaseNode param1, BaseNode param2)
    {
        return new TNode(str, param1, param2);
    }
    #endregion
    #region CommandBoundary

    internal static void SetDescription(this CommandBoundary cmd, BaseNode description)
    {
        // The description must not be null, because ToString() is called on it directly.
        cmd.Description = description.ToString();
    }

    internal static void SetTitle(this CommandBoundary cmd, string? title)
    {
        // A null title leaves Title null. Otherwise the text is wrapped as an owner node before it
        // is turned into a string.
        cmd.Title = title?.ToOwnerNode().ToString();
    }

    internal static void SetTitle(this CommandBoundary cmd, BaseNode title)
    {
        cmd.Title = title?.ToString();
    }

    internal static void SetTitleAndDescription(this CommandBoundary cmd, string title, BaseNode description)
    {
        SetTitle(cmd, title);
        SetDescription(cmd, description);
    }

    internal static void SetTitleAndDescription(this CommandBoundary cmd, BaseNode title, BaseNode description)
    {
        SetTitle(cmd, title);
        SetDescription(cmd, description);
    }
    #endregion

    #region FNode

    internal static FNode ToFunctionNode(this Function function, string param1)
    {
        return new FNode(function, param1.ToConstantNode());
    }

    internal static FNode ToFunctionNode(this Function function, string param1, string param2)
    {
        return new FNode(function, param1.ToConstantNode(), param2.ToConstantNode());
    }

    internal static FNode ToFactTypeFunctionNode(this IFact fact)
    {
        return Function.LocalizedFactType.ToFunctionNode(fact.ToString("fl"));
    }
    internal static FNode ToSexFunctionNode(this Sex sex)
    {
        return Function.Sex.ToFunctionNode(sex.ToString("D"));
    }

    internal static FNode ToSexFunctionNode(this string sex)
    {
        return Function.Sex.ToFunctionNode(sex);
    }
    #endregion
    public static (string, string) GetDefaultTitleAndDescription()
    {
        // The title and the description both get the same text from one template key.
        var str = "BCHNG".ToTemplateNode().ToString();
        return (str, str);
    }
}
