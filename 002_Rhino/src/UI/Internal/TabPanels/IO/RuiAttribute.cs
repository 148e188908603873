/*
 * Attribute naming a member and flagging whether it is an attribute, true by default; RuiDict
 * always passes true.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO;

internal class RuiAttribute : Attribute
{
    public bool IsAttribute { get; set; }

    public string Name { get; }

    public RuiAttribute(string name, bool isAttribute = true)
    {
        Name = name;
        IsAttribute = isAttribute;
    }

    public RuiAttribute(string name, Type[] usableTypes, bool isAttribute = true)
        : this(name, isAttribute)
    {
    }
}

internal class RuiDict : RuiAttribute
{
    public RuiDict(string name)
        : base(name, true)
    {
    }
}
