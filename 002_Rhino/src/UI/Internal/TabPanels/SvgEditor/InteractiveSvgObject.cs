/*
 * Wraps an ISvgObject so the editor can keep selection, visibility and transform state beside it.
 * Name, unique id and id are forwarded to the wrapped object, with fallbacks when it is null. Two
 * wrappers compare by their wrapped objects.
 */
using System;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal abstract class InteractiveSvgObject : ISvgObject, IEquatable<InteractiveSvgObject>
  {
    internal ISvgObject InternalObject { get; set; }
    public string Name => InternalObject?.Name ?? "Empty";

    public int UniqueId
    {
      // Reads -1 when nothing is wrapped, and a set is then dropped.
      get => InternalObject?.UniqueId ?? -1;
      set
      {
        if (InternalObject != null)
        {
          InternalObject.UniqueId = value;
        }
      }
    }

    public string Id
    {
      get => InternalObject?.Id ?? string.Empty;
      set
      {
        if (InternalObject != null)
        {
          InternalObject.Id = value;
        }
      }
    }

    internal bool Selected { get; set; }

    public bool Visible { get; set; } = true;

    /// <summary>
    /// Use this to determine if this object has an active grip
    /// </summary>
    internal bool IsTransformActive { get; set; }

    internal InteractiveSvgObject(ISvgObject @object)
    {
      InternalObject = @object;
    }

    public override string ToString()
    {
      return InternalObject?.ToString() ?? "SvgObject";
    }

    public bool Equals(InteractiveSvgObject other)
    {
      if (other == null)
      {
        return false;
      }

      // A null wrapped object makes the result false, even when the other wrapper's object is also
      // null.
      return InternalObject?.Equals(other.InternalObject) ?? false;
    }
  }
}
