using System.Diagnostics.CodeAnalysis;
using static Rhino.UI.Controls.RhinoLayout;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A <see cref="StackLayout"/> with initialized padding, spacing, and orientation to
  /// containing a group of buttons.
  /// </summary>
  public class RhinoButtonStackLayout : StackLayout
  {
    /// <summary>
    /// Returns a <see cref="RhinoButtonStackLayout"/> with the specified <see cref="Orientation"/> and <see
    /// cref="RhinoLayout.SpacingType"/>.
    /// </summary>
    public RhinoButtonStackLayout(Orientation orientation, SpacingType spacingType)
    {
      // No items are added; callers fill Items afterwards.
      InitButtonStackLayout(orientation, spacingType);
    }

    /// <summary>
    /// Returns a <see cref="RhinoButtonStackLayout"/> with the specified <see cref="Orientation"/> and <see
    /// cref="RhinoLayout.SpacingType"/>, populated with the specified list of <paramref name="buttons"/>.
    /// </summary>
    public RhinoButtonStackLayout(Orientation orientation, SpacingType spacingType, params Button[] buttons)
    {
      InitButtonStackLayout(orientation, spacingType);
      // A null buttons array throws here, unlike the vertical branch of RhinoButtonTableLayout.
      foreach (Button button in buttons)
        Items.Add(button);
    }

    private void InitButtonStackLayout(Orientation orientation, SpacingType spacingType)
    {
      Padding = Eto.Drawing.Padding.Empty;
      Orientation = orientation;
      // Only the component along the stacking axis applies, e.g. ButtonRow gives 0 either way.
      Spacing = (orientation == Orientation.Horizontal) ? RhinoLayout.Spacing(spacingType).Width : RhinoLayout.Spacing(spacingType).Height;
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> designed to be used within a panel or other container where
  /// there would normally be no padding needed around its outside edge.
  /// </summary>
  public class RhinoNestedTableLayout : TableLayout
  {
    /// <summary>
    /// Returns a new <see cref="RhinoNestedTableLayout"/> with the specified
    /// <see cref="RhinoLayout.SpacingType"/>.
    /// </summary>
    public RhinoNestedTableLayout(SpacingType spacingType)
    {
      Spacing = RhinoLayout.Spacing(spacingType);
      Padding = Eto.Drawing.Padding.Empty;
    }

    /// <summary>
    /// Returns a new <see cref="RhinoNestedTableLayout"/> with the specified
    /// <see cref="RhinoLayout.SpacingType"/> and initial rows.
    /// </summary>
    public RhinoNestedTableLayout(SpacingType spacingType, params TableRow[] rows)
    {
      Spacing = RhinoLayout.Spacing(spacingType);
      Padding = Eto.Drawing.Padding.Empty;
      // A null rows array is tolerated and simply leaves the table empty.
      if (rows != null)
      {
        foreach (TableRow row in rows)
          Rows.Add(row);
      }
    }
  }

  /// <summary>
  /// A stacked layout with padding <see cref="PaddingType.RhinoPanel">standard to Rhino
  /// panels</see> and spacing based on <see cref="SpacingType.Panel"/>..
  /// </summary>
  /// <remarks>
  /// A StackLayout is a relatively high-overhead container. When a StackLayout contains a
  /// single child, a <see cref="RhinoNestedStackLayout"/> may prove more space-efficient.
  /// </remarks>
  public class RhinoPanelStackLayout : StackLayout
  {
    /// <summary>
    /// Creates a new <see cref="RhinoPanelStackLayout"/> (standard
    /// <see cref="PaddingType"/>/<see cref="SpacingType"/> for Rhino panels).
    /// </summary>
    /// <param name="orientation">
    /// The <see cref="Orientation"/> of the stack layout; <see cref="Orientation.Vertical"/> by
    /// default.
    /// </param>
    public RhinoPanelStackLayout(Orientation orientation = Orientation.Vertical)
    {
      Padding = RhinoLayout.Padding(PaddingType.RhinoPanel);
      Orientation = orientation;
      Size spacingType = RhinoLayout.Spacing(SpacingType.Panel);
      // Only the spacing along the stack's orientation is used; the other component is discarded.
      Spacing = orientation == Orientation.Horizontal ? spacingType.Width : spacingType.Height;
    }
  }

  /// <summary>
  /// A stacked layout with zero minimum padding and generally used as a group-content
  /// subcontainer (e.g., within a fieldset or a <see cref="TableLayoutCell"/>).
  /// </summary>
  /// <remarks>
  /// A StackLayout is a relatively high-overhead container. When a StackLayout contains a
  /// single child, a <see cref="RhinoNestedStackLayout"/> will be more space-efficient.
  /// </remarks>
  public class RhinoNestedStackLayout : StackLayout
  {
    /// <summary>
    /// Creates a new <see cref="RhinoNestedStackLayout"/>.
    /// </summary>
    public RhinoNestedStackLayout(Orientation orientation, SpacingType spacingType)
    {
      Orientation = orientation;
      Size spacing = RhinoLayout.Spacing(spacingType);
      Spacing = orientation == Orientation.Horizontal ? spacing.Width : spacing.Height;
      Padding = Eto.Drawing.Padding.Empty;
    }

    /// <summary>
    /// Creates a new <see cref="RhinoNestedStackLayout"/> that will stack top-to-bottom.
    /// </summary>
    public RhinoNestedStackLayout(SpacingType spacingType)
    {
      // Orientation is not set, so this relies on StackLayout's default being vertical to match
      // the Height component used.
      Spacing = RhinoLayout.Spacing(spacingType).Height;
      Padding = Eto.Drawing.Padding.Empty;
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> with initialized padding, spacing, and orientation to
  /// containing a group of buttons.
  /// </summary>
  public class RhinoButtonTableLayout : TableLayout
  {
    /// <summary>
    /// Returns a new <see cref="RhinoButtonTableLayout"/> with the specified
    /// <see cref="RhinoLayout.SpacingType"/>.
    /// </summary>
    public RhinoButtonTableLayout(SpacingType spacingType)
    {
      InitButtonTableLayout(spacingType);
    }

    /// <summary>
    /// Returns a new <see cref="RhinoButtonTableLayout"/> with the specified
    /// <see cref="RhinoLayout.SpacingType"/> and specified buttons.
    /// </summary>
    public RhinoButtonTableLayout(Orientation orientation, SpacingType spacingType, params Button[] buttons)
    {
      InitButtonTableLayout(spacingType);
      // Vertical puts each button in its own row; horizontal puts all buttons in one row.
      if (orientation == Orientation.Vertical)
      {
        if (buttons != null)
        {
          foreach (Button button in buttons)
            Rows.Add(button);
        }
      }
      else
      {
        TableRow row = new TableRow();
        // Unlike the vertical branch, a null buttons array throws here.
        foreach (Button button in buttons)
          row.Cells.Add(button);
        Rows.Add(row);
      }
    }

    private void InitButtonTableLayout (SpacingType spacingType)
    {
      Padding = Eto.Drawing.Padding.Empty;
      Size spacing = RhinoLayout.Spacing(spacingType);
      Spacing = spacing;
    }
  }
}
