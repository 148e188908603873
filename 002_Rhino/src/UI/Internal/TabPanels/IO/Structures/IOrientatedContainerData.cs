using System;
using Rhino.UI.Internal.TabPanels.IO.Collections;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// A docked container whose rows of bands share its space by percentage, placed at a fixed
/// workspace position.
/// </summary>
internal interface IOrientatedContainerData
: IToolbarNode
, IEquatable<IToolbarNode>
{
    /// <summary>
    /// The mode of the container, whether it should auto-hide or not.
    /// </summary>
    public bool AutoHide { get; set; }
    
    /// <summary>
    /// The position the current workspace container can be populated in.
    /// </summary>
    public RhinoWorkspacePosition Position { get; }

    /// <summary>
    /// The store of the bands placed into the workspace container.
    /// </summary>
    public PercentageContainer<BandRow> Bands { get; }

    /// <summary>
    /// Adds a new band to the workspace container.
    /// </summary>
    /// <param name="row">The definition of the band to add.</param>
    /// <param name="index">The index to populate the band in.</param>
    /// <param name="fill">The <see cref="fill"/> type to use when placed in the container.</param>
    public bool TryAdd(BandRow row, int index, BandFillOption fill = BandFillOption.DivideEvenly);
}
