/*
 * Declares the band fill option, the contract for positioned containers that hold band rows in a
 * percentage container, and a recall node tree interface.
 */
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using System.Collections.Generic;
using Eto.ExtendedRichTextArea;
using System;

namespace Rhino.Toolbars.IO.Structures
{
    /// <summary>
    /// How to determine empty space in individual containers
    /// </summary>
    internal enum BandFillOption : byte {
        None = 0,
        Fill = 100,
        /// <summary>
        /// The values are spaced by 100. DivideEvenly is TryAdd's default fill.
        /// </summary>
        DivideEvenly = 200 // the default
    }

    internal interface IOrientatedContainerData : IToolbarNode
    {
        bool AutoHide { get; set; }

        RhinoWorkspacePosition Position { get; }

        PercentageContainer<BandRow> Bands { get; }

        /// <summary>
        /// Inserts a row at the given index with a fill option and reports success as a bool.
        /// </summary>
        bool TryAdd(BandRow row, int index, BandFillOption fill = BandFillOption.DivideEvenly);
    }
}

namespace Rhino.Toolbars.IO.Structures.Recall
{
    internal interface IRecallNode
    {
        Guid Id { get; }

        IRecallNode Parent { get; }

        List<IRecallNode> Children { get; }

    }
}
