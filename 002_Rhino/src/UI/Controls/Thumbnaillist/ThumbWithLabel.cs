/*
 * Panel that stacks a Thumb above a single-line, centered label and republishes mouse activity as
 * OnThumbEvent calls carrying a ThumbEvent value. The panel's own presses and releases become
 * MouseDown and MouseUp, and the thumb's ThumbDrag strings are translated into three drag values.
 * Content is assigned only by InitializeLayout, which only the two-argument constructor calls, so
 * a panel made with the parameterless constructor shows nothing until InitializeLayout is called.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class ThumbWithLabel : Panel
  {
    public delegate void ThumbEventHandler(object sender, ThumbEventArgs e);
    public event ThumbEventHandler OnThumbEvent;

    Thumb m_thumb;
    Label m_label;
    Guid m_uuid;
    public Guid Id
    {
      get
      {
        return m_uuid;
      }
      set
      {
        m_uuid = value;
      }
    }
    public string Title
    {
      get { return m_label.Text; }
      set { m_label.Text = value; }
    }
    public Bitmap Image
    {
      get { return m_thumb.Image; }
      set { m_thumb.Image = value; }
    }
    public ThumbWithLabel()
    {
      m_uuid = Guid.Empty;
      m_thumb = new Thumb();
      m_label = new Label { TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Top, Wrap = WrapMode.None };
      m_thumb.ThumbDrag += OnItemClick;
    }
    public ThumbWithLabel(Bitmap image, string text)
      : this()
    {
      m_thumb.Image = image;
      m_label.Text = text;
      InitializeLayout();

    }
    public void InitializeLayout()
    {
      var table = new TableLayout();
      var thumb_row = new TableRow();
      // The thumb row takes any extra height, while the label row keeps its natural size.
      thumb_row.ScaleHeight = true;
      thumb_row.Cells.Add(m_thumb);
      var label_row = new TableRow();
      label_row.ScaleHeight = false;
      label_row.Cells.Add(m_label);
      table.Rows.Add(thumb_row);
      table.Rows.Add(label_row);
      Content = table;
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      OnThumbEventOccured(ThumbEvent.MouseDown);

    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      OnThumbEventOccured(ThumbEvent.MouseUp);
    }
    //helper function for events;
    void OnItemClick(object sender, PropertyChangedEventArgs e)
    {
      // Matching is by exact string. OnImageButtonUp, which Thumb sends on every release, matches
      // none of these and is dropped.
      if (e.PropertyName.CompareTo("OnImageAlternateButtonDown") == 0)
      {
        OnThumbEventOccured(ThumbEvent.DragMouseDown);
      }
      if (e.PropertyName.CompareTo("OnImageAlternateButtonUp") == 0)
      {
        OnThumbEventOccured(ThumbEvent.DragMouseUp);
      }
      if (e.PropertyName.CompareTo("OnImageAlternateButtonDrag") == 0)
      {
        OnThumbEventOccured(ThumbEvent.DragMouseDrag);
      }
    }
    void OnThumbEventOccured(ThumbEvent thumb_event_value)
    {
      if (OnThumbEvent == null)
        return;
      // Each event gets a new args object, and nothing is raised when there are no subscribers.
      ThumbEventArgs e = new ThumbEventArgs();
      e.EventValue = thumb_event_value;
      this.OnThumbEvent(this, e);
    }
  }
}
