/*
 * Holds the docking and floating layout of a panel container as plain settable properties, with a
 * field-by-field copy and value equality. ReturnCopy builds a new instance by assigning every
 * property. Equals compares all sixteen properties in turn and stops at the first one that
 * differs. GetHashCode uses only Id, so two instances that compare equal share a hash code, while
 * instances with the same Id but a different layout share one too.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class DockingInfo : IEquatable<DockingInfo>
{
    /// <summary>
    /// A freshly constructed instance docks on the right; every other property starts at its type's
    /// default.
    /// </summary>
    public ContainerDockLocation DockLocation { get; set; } = ContainerDockLocation.Right;
    public Guid Id { get; set; }
    public Guid SourceGuid { get; set; }

    public int DpiScale { get; set; }
    public bool DockBar { get; set; }
    public bool Docking { get; set; }
    public bool Horizontal { get; set; }
    public bool Visible { get; set; }
    public bool Floating { get; set; }

    public ContainerFloatStyle MruFloatStyle { get; set; }
    public int BarId { get; set; }
    public int MruWidth { get; set; }

    public PointF PointPosition { get; set; }

    public PointF FloatPoint { get; set; }
    public RectangleF MruDockBounds { get; set; }
    public SizeF FloatSize { get; set; }

    /// <summary>
    /// Assigns each of the sixteen properties to a new instance. The Guid, int, bool and
    /// Eto.Drawing point, rectangle and size values are copied by value, so changing the copy's
    /// positions or sizes leaves this instance unchanged.
    /// </summary>
    public DockingInfo ReturnCopy()
    {
        return new DockingInfo
        {
            Id = Id,
            SourceGuid = SourceGuid,
            DpiScale = DpiScale,
            DockBar = DockBar,
            Docking = Docking,
            Horizontal = Horizontal,
            Visible = Visible,
            Floating = Floating,
            MruFloatStyle = MruFloatStyle,
            BarId = BarId,
            MruWidth = MruWidth,
            PointPosition = PointPosition,
            FloatPoint = FloatPoint,
            MruDockBounds = MruDockBounds,
            DockLocation = DockLocation,
            FloatSize = FloatSize
        };
    }

    /// <summary>
    /// Checks reference identity and null first. It then compares ids, flags, MRU settings,
    /// positions, bounds, location and float size in order, returning false at the first mismatch.
    /// Two distinct instances are equal only when all sixteen properties match.
    /// </summary>
    public bool Equals(DockingInfo? info)
    {
        if (ReferenceEquals(this, info))
        {
            return true;
        }

        if (info is null)
        {
            return false;
        }

        if (!Id.Equals(info.Id))
        {
            return false;
        }

        if (!SourceGuid.Equals(info.SourceGuid))
        {
            return false;
        }

        if (!DpiScale.Equals(info.DpiScale))
        {
            return false;
        }

        if (!DockBar.Equals(info.DockBar))
        {
            return false;
        }

        if (!Docking.Equals(info.Docking))
        {
            return false;
        }

        if (!Horizontal.Equals(info.Horizontal))
        {
            return false;
        }

        if (!Visible.Equals(info.Visible))
        {
            return false;
        }

        if (!Floating.Equals(info.Floating))
        {
            return false;
        }

        if (!MruFloatStyle.Equals(info.MruFloatStyle))
        {
            return false;
        }

        if (!BarId.Equals(info.BarId))
        {
            return false;
        }

        if (!MruWidth.Equals(info.MruWidth))
        {
            return false;
        }

        if (!PointPosition.Equals(info.PointPosition))
        {
            return false;
        }

        if (!FloatPoint.Equals(info.FloatPoint))
        {
            return false;
        }

        if (!MruDockBounds.Equals(info.MruDockBounds))
        {
            return false;
        }

        if (!DockLocation.Equals(info.DockLocation))
        {
            return false;
        }

        if (!FloatSize.Equals(info.FloatSize))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Anything that is not a DockingInfo, including null, is unequal.
    /// </summary>
    public override bool Equals(object? other)
        => other is DockingInfo info && Equals(info);

    /// <summary>
    /// Only Id feeds the hash. This stays consistent with Equals, because equal instances must have
    /// equal Ids.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            return Id.GetHashCode();
        }
    }
}
