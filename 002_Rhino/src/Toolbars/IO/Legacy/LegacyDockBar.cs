using System;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// A dock bar read from a legacy layout, together with its tab, placement and source file
/// references.
/// </summary>
internal class LegacyDockBar : ILegacyToolbarElement
{
    public Guid Id { get; set; }

    public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

    /// <summary>
    /// Holds a single tab object, despite the plural name. It is created once and never replaced.
    /// </summary>
    public LegacyDockBarTab Tabs { get; } = new();

    /// <summary>
    /// Defines the locations in which this DockBar is rendered.
    /// </summary>
    public LegacyDockBarPlacement Placement { get; set; } = LegacyDockBarPlacement.Default;

    /// <summary>
    /// Whether this dockbar is marked as modified.
    /// </summary>
    public bool Modified { get; set; }
    /// <summary>
    /// The originating RUI file that declares this dockbar.
    /// </summary>
    public Guid SourceGuid { get; set; }

    public Guid SourceGroup { get; set; }

    /// <summary>
    /// Starts as None until the group's file is resolved.
    /// </summary>
    public LegacyRefResource<LegacyRuiFile> SourceGroupFile { get; set; } = LegacyRefResource<LegacyRuiFile>.None;

    /// <summary>
    /// Describes whether this DockBar with the given <see cref="Id"/> and document name,
    /// is a 'core' dockbar that's integrated with Rhino.
    /// </summary>
    public bool Unmanaged { get; set; } = false;

    public LegacyDockStyle DockStyle { get; set; } = LegacyDockStyle.None;
}
