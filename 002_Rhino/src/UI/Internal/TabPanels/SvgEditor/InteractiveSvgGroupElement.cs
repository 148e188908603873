using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Wraps a <see cref="SGroup"/> for use in the interactive editor.
  /// </summary>
  internal class InteractiveSvgGroupElement : InteractiveSvgElement, ISvgNestable
  {
    /// <summary>
    /// SVG group backing this interactive group.
    /// </summary>
    private SGroup Group => (SGroup)InternalObject;

    /// <summary>
    /// Creates a copy of this group.
    /// </summary>
    /// <param name="newGuid">When true, assigns a new unique id to the copy.</param>
    internal InteractiveSvgGroupElement Copy(bool newGuid = false)
    {
      // Group reads the wrapped SGroup, so any id set below is set on the object this wrapper
      // holds before it is wrapped again.
      var group = Group;
      if (newGuid)
      {
        // The id is assigned before constructing the copy, so the copy reports the new id from the
        // start.
        group.UniqueId = SvgElementIds.NewId();
      }

      // The copy wraps the same group obtained above. Grips, selection and visibility start at
      // their defaults rather than being carried over.
      var copy = new InteractiveSvgGroupElement(group: group);
      return copy;
    }

    /// <summary>
    /// Creates an empty interactive group with a new <see cref="SGroup"/>.
    /// </summary>
    internal InteractiveSvgGroupElement() : base(new SGroup())
    {
    }

    /// <summary>
    /// Wraps an existing <see cref="SGroup"/> in an interactive group.
    /// </summary>
    internal InteractiveSvgGroupElement(SGroup group) : base(group)
    {
    }

    /// <inheritdoc />
    public override string ToString() => "InteractiveGroup";

    /// <summary>
    /// Groups do not currently generate grips.
    /// </summary>
    internal override List<InteractiveSvgGrip> GenerateGrips() => new List<InteractiveSvgGrip>();

    /// <summary>
    /// Groups do not render directly.
    /// </summary>
    internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
    {
    }

    /// <summary>
    /// Groups do not render overlays directly.
    /// </summary>
    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
    {
    }

    /// <summary>
    /// Returns an empty rectangle for the group itself.
    /// </summary>
    internal override RectangleF GetBoundingBox() => Rectangle.Empty;

    /// <summary>
    /// Groups are not translated directly.
    /// </summary>
    internal override void Translate(PointF from, PointF to)
    {
    }

    /// <summary>
    /// Groups are not scaled directly.
    /// </summary>
    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
    }
  }
}
