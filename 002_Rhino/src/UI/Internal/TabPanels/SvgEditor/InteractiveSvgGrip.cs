using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    /// <summary>
    /// A drag handle tied to a host element. Its Modify delegate, which may be null, applies the
    /// drag to the host.
    /// </summary>
    internal class InteractiveSvgGrip : IEquatable<InteractiveSvgGrip>
    {
        /// <summary>
        /// The size of the grip in pixels
        /// </summary>
        internal const float GripSize = 0.8f;

        /// <summary>
        /// Indicates if this grip is currently selected, or the grip's selection state
        /// </summary>
        internal SvgGripSelectState Selected { get; set; }

        /// <summary>
        /// The current position of the grip
        /// </summary>
        internal PointF CurrentLocation { get; set; }

        /// <summary>
        /// The original position of the grip
        /// </summary>
        internal PointF Origin { get; }

        /// <summary>
        /// The Grip's Host, or the object that the grip controls
        /// </summary>
        internal InteractiveSvgElement Host { get; }

        /// <summary>
        /// A delegate function that provides translation logic for moving the grip
        /// </summary>
        internal ModifyViaGrip Modify { get; }

        /// <summary>
        /// Create a new <see cref="InteractiveSvgGrip"/>
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="host"></param>
        /// <param name="modify"></param>
        /// <param name="selected"></param>
        internal InteractiveSvgGrip(PointF origin, InteractiveSvgElement host, ModifyViaGrip modify = null, SvgGripSelectState selected = SvgGripSelectState.UnSelected)
        {
            Origin = origin;
            CurrentLocation = origin;
            Host = host;
            Modify = modify;
            Selected = selected;
        }

        /// <summary>
        /// Copy this grip onto a new set of grips.
        /// </summary>
        /// <returns><see cref="InteractiveSvgGrip"/></returns>
        internal InteractiveSvgGrip Copy(InteractiveSvgElement newHost)
        {
            // Starts the copy at the current location, which becomes its Origin.
            return new InteractiveSvgGrip(CurrentLocation, newHost, Modify)
            {
                Selected = this.Selected
            };
        }

        /// <summary>
        /// Get the bounding box of the grip.
        /// </summary>
        internal RectangleF GetGripBounds()
        {
            PointF center = CurrentLocation;
            float size = GripSize;
            return new RectangleF(center.X - size / 2f , center.Y - size / 2f, size, size);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as InteractiveSvgGrip);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public bool Equals(InteractiveSvgGrip? other)
        {
            if(other == null)
            {
                return false;
            }

            if (!this.Selected.Equals(other.Selected)){ return false; }
            if (!this.CurrentLocation.Equals(other.CurrentLocation)){ return false; }
            if (!this.Origin.Equals(other.Origin)) { return false; }
            // Returns false when this grip has no host.
            if(!this.Host?.UniqueId.Equals(other.Host?.UniqueId) ?? true) { return false; }

            return true;
        }
    }

    /// <summary>
    /// Treats grips as equal when they are within GripSize on each axis. The hash uses the exact
    /// location, so nearby grips usually hash differently and hash-based collections will not
    /// reliably merge them.
    /// </summary>
    internal class HashGripByLocation : IEqualityComparer<InteractiveSvgGrip>
    {
        /// <inheritdoc />
        public bool Equals(InteractiveSvgGrip? one, InteractiveSvgGrip? two)
        {
            if(one == null || two == null) { return false; }

            var xDiff = one.CurrentLocation.X - two.CurrentLocation.X;
            var yDiff = one.CurrentLocation.Y - two.CurrentLocation.Y;
            if(Math.Abs(xDiff) > InteractiveSvgGrip.GripSize) { return false; }
            if(Math.Abs(yDiff) > InteractiveSvgGrip.GripSize) { return false; }
            return true;
        }

        /// <inheritdoc />
        public int GetHashCode(InteractiveSvgGrip obj)
        {
            return obj.CurrentLocation.GetHashCode();
        }
    }
}
