/*
 * A single command entry in a RUI menu, holding its type, its platforms and a macro. New items get
 * a random id and an empty macro. Copy and equality both read the macro.
 */
using System;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class RhinoMenuItem : RhinoMenuElement, IEquatable<RhinoMenuItem>
{
    public bool Enabled { get; set; } = true;

    public RhinoToolbarMenuItemType ItemType { get; set; }

    public ToolbarMacro? Macro { get; set; }
    public FilePlatform Platforms { get; set; }

    public bool Checked { get; set; }
    public bool DemandLoadUpatePlugIn { get; set; }

    public RhinoMenuItem() : this(Guid.NewGuid())
    {

    }

    public RhinoMenuItem(Guid id)
    {
        Id = id;
        // Macro starts non-null; if it is later set to null, ReturnCopy and Equals throw
        // NullReferenceException.
        Macro = new ToolbarMacro(Guid.Empty);
    }

    /// <summary>
    /// The macro is copied in depth and cast back to ToolbarMacro, and it keeps its id only when
    /// maintainIds is true.
    /// </summary>
    public RhinoMenuItem ReturnCopy(bool maintainIds)
    {
        var result = new RhinoMenuItem
        {
            Name = Name.ReturnCopy(),
            Id = maintainIds ? Id : Guid.NewGuid(),
            Modified = Modified,
            SourceGuid = SourceGuid,
            ExtendRhinoMenu = ExtendRhinoMenu,
            Platforms = Platforms,
            ItemType = ItemType,
            Macro = (ToolbarMacro)Macro!.ReturnCopy(true, maintainIds),
        };
        return result;
    }


    public override bool Equals(object? other) =>
        other is RhinoMenuItem item && Equals(item);

    /// <summary>
    /// Fields are compared one by one, and the first difference returns false.
    /// </summary>
    public bool Equals(RhinoMenuItem? item)
    {
        if (ReferenceEquals(this, item)) return true;
        if (item is null) return false;

        if (!Name.Equals(item.Name)) return false;
        if (!Id.Equals(item.Id)) return false;
        if (!Modified.Equals(item.Modified)) return false;
        if (!SourceGuid.Equals(item.SourceGuid)) return false;
        if (!string.Equals(ExtendRhinoMenu, item.ExtendRhinoMenu)) return false;
        if (!Platforms.Equals(item.Platforms)) return false;
        if (!ItemType.Equals(item.ItemType)) return false;
        if (!Macro!.Equals(item.Macro)) return false;
        if (!Platforms.Equals(item.Platforms)) return false;

        return true;
    }

    /// <summary>
    /// Only Id is hashed; this agrees with Equals, which needs equal ids.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();

    public override string ToString() => string.Format(Localization.LocalizeString("Menu : {0}", 2206), Name);
}
