/*
 * Stacks an expander header above a content panel whose visibility is the expanded state. A click
 * on the header raises its ExpandedChanged event, which sets Expanded here; that shows or hides
 * the panel, copies the state back to the header and raises this control's own event. Equality
 * checks on both sides stop this round trip from looping.
 */
using System;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Eto.Forms;
using Rhino;
using Rhino.Display;
using Rhino.ApplicationSettings;
using Rhino.Render;
using Rhino.UI.Controls;
using Eto.Drawing;
using Color = Eto.Drawing.Color;
using PointF = Eto.Drawing.PointF;
using RectangleF = Eto.Drawing.RectangleF;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// new expander header control that allows us to keep all state independent of content panel
  /// </summary>
  internal class ExpanderHeaderOwnerDraw : StackLayout
  {
    public Panel ContentPanel { get; }
    public ExpanderHeaderDrawable HeaderDrawable { get; }

    public ExpanderHeaderOwnerDraw()
    {
      HeaderDrawable = new ExpanderHeaderDrawable();
      HeaderDrawable.ExpandedChanged += (sender, args) => Expanded = HeaderDrawable.Expanded;
      ContentPanel = new Panel
      {
        Visible = false,
        Padding = new Padding(HeaderDrawable.TextLeft, 0, 0, 0)
      };
      HorizontalContentAlignment = HorizontalAlignment.Stretch;
      Spacing = 0;
      Padding = new Padding(0);
      Items.Add(HeaderDrawable);
      // The content item expands to take the remaining height of the stack.
      Items.Add(new StackLayoutItem(ContentPanel, true));
    }

    public bool Expanded
    {
      get => ContentPanel.Visible;
      set
      {
        if (ContentPanel.Visible == value)
          return;

        ContentPanel.Visible = value;
        HeaderDrawable.Expanded = value;
        ExpandedChanged?.Invoke(this, EventArgs.Empty);
      }
    }
    public event EventHandler ExpandedChanged;
  }
}
