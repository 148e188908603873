/*
 * Shared base for the options cell types. It keeps the item type a cell serves and shows the cell
 * only for rows whose type value equals that exact type.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  abstract class OptionsTreeGridPropertyCellType : PropertyCellType
  {
    protected OptionsTreeGridPropertyCellType(Type itemType)
    {
      ItemType = itemType;
    }

    protected Type ItemType { get; }

    /// <summary>
    /// Each subclass's full name becomes a distinct identifier.
    /// </summary>
    public override string Identifier => GetType().FullName;

    public override bool CanDisplay(object itemType)
    {
      // Exact Type equality, so rows of a subclass of ItemType do not match.
      return Equals(itemType, ItemType);
    }

    /// <summary>
    /// Left empty, so nothing is custom-painted.
    /// </summary>
    public override void OnPaint(CellPaintEventArgs args)
    {
    }

    public override void OnConfigure(CellEventArgs args, Control control)
    {
      base.OnConfigure(args, control);
    }
  }
}
