/*
 * Two helpers for the layer tree grid. DragInfoHelper records a TreeGridViewDragInfo's position,
 * item, parent and child index so that a later drag info can be compared with it.
 * ColumnHeaderPopUpForm shows check boxes in a bordered borderless popup and marks the grid as
 * menuing while it is shown. On unload it clears that flag and updates and saves the grid's column
 * style.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Eto.Drawing;

namespace Rhino.UI.DialogPanels
{
  class DragInfoHelper
  {
    private readonly GridDragPosition m_position;
    private readonly object m_item;
    private readonly object m_parent;
    private readonly int m_childIndex;

    public DragInfoHelper() { }

    public DragInfoHelper(TreeGridViewDragInfo info)
    {
      m_position = info.Position;
      m_item = info.Item;
      m_parent = info.Parent;
      m_childIndex = info.ChildIndex;
    }
    public static implicit operator DragInfoHelper(TreeGridViewDragInfo info) => new DragInfoHelper(info);

    /// <summary>
    /// Returns true only if all four values match. Item and parent are compared by reference, since
    /// the fields are typed object.
    /// </summary>
    public bool CompareTo(TreeGridViewDragInfo info)
    {
      bool compare = m_position == info.Position;
      if (compare) {
        compare = m_item == info.Item;
      }
      if (compare) {
        compare = m_parent == info.Parent;
      }
      if (compare) {
        compare = m_childIndex == info.ChildIndex;
      }
      return compare;
    }
  }

  internal class ColumnHeaderPopUpForm : BorderlessPopUpForm
  {
    private readonly LayerTreeGridView m_grid;

    public ColumnHeaderPopUpForm(LayerTreeGridView grid, IEnumerable<CheckBox> buttons) : base(false)
    {
      this.UseRhinoStyle();
      m_grid = grid;

      var layout = new TableLayout { 
        Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel)
      };
      foreach (var btn in buttons) {
        layout.Rows.Add(btn);
      }
      var panel = new Panel { 
        Content = layout,
        BackgroundColor = TabPanelColors.BackgroundColor,
      };
      // The outer panel's padding of 1 lets its edge color show as a border around the inner
      // panel.
      var border = new Panel { 
        BackgroundColor = TabPanelColors.EdgeColor,
        Content = panel, 
        Padding = 1
      };

      Content = border;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      if (m_grid != null) {
        m_grid.IsMenuing = true;
      }
      this.Focus();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      if (m_grid != null) {
        m_grid.IsMenuing = false;
        m_grid.UpdateCurrentColumnStyle();
        m_grid.SaveCurrentColumnStyle();
      }
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      // The close is queued rather than done inside the focus handler, so it runs after this event
      // returns.
      Application.Instance.AsyncInvoke(()=>Close());
    }
  }
}
