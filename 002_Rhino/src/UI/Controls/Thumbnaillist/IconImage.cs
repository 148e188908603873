/*
 * Draws a thumbnail bitmap centered in its client area, with optional overlays: a tag badge at the
 * bottom right, colored 'in use' corner triangles and a units caption. The properties only store
 * state that the paint pass reads; none of them call Invalidate, so a repaint must be requested
 * separately before a change shows. The badge and the right-hand triangles appear only in IconList
 * mode. The mouse handlers turn secondary-button presses, drags and releases, plus clicks on the
 * badge, into NoteImageClicked events whose PropertyName is a fixed string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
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
  class IconImage : Drawable
  {
    Bitmap m_image;
    bool m_draw_units;
    bool m_draw_note;
    string m_unit_text;
    Bitmap m_note_image;
    bool m_in_use;
    IRhRdkThumbnailList_Modes m_mode;
    /// <summary>
    /// True after the image constructor or a secondary-button press, and false after a
    /// secondary-button release. Drag events are sent only while it is true.
    /// </summary>
    bool m_allow_drag;
    /// <summary>
    /// Read by index: 0 is top left, 1 top right, 2 bottom right and 3 bottom left. Painting with
    /// InUse set needs entries 0 and 3, and IconList mode needs all four.
    /// </summary>
    List<Rhino.Display.Color4f> m_inusecolors;
    bool m_dragging;

    public event PropertyChangedEventHandler NoteImageClicked;

    public List<Rhino.Display.Color4f> InUseColor
    { 
      get { return m_inusecolors; }
      set { m_inusecolors = value; }
        }
    public bool InUse
    {
      get
      {
        return m_in_use;
      }
      set
      {
        if (value != m_in_use)
        {
          m_in_use = value;
        }
      }
    }
    public string UnitText
    {
      get
      {
        return m_unit_text;
      }
      set
      {
        // string.CompareTo(null) returns a positive value, so the first assignment over a null
        // field goes through. Passing a null value throws here.
        if (value.CompareTo(m_unit_text) != 0)
        {
          m_unit_text = value;
        }
      } 
    }
    public bool DrawNote
    {
      get
      {
        return m_draw_note;
      }
      set
      {
        if (value != m_draw_note)
        {
          m_draw_note = value;
        }
      } 
    }
    public bool DrawUnits
    {
      get { return m_draw_units; }
      set
      {
        if (value != m_draw_units)
        {
          m_draw_units = value;
        }
      }
    }
      public Bitmap Image
      {
        get { return m_image; }
        set
        {
          if (value != m_image)
          {
            m_image = value;
          }
        }
      }
    public IconImage(IRhRdkThumbnailList_Modes mode)
    {
      m_mode = mode;
      InitializeControls();
    }
    public IconImage(Bitmap image, IRhRdkThumbnailList_Modes mode)
    {
      m_image = image;
      m_mode = mode;
      m_allow_drag = true;
      InitializeControls();
    }
    void InitializeControls()
    {
      // The tag icon is scaled to 12 by 12, and that size also sets the clickable badge area
      // checked in OnMouseUp.
      m_note_image = new Bitmap(Bitmap.FromResource("Rhino.UI.Resources.content_tags.ico"),12,12);
    }
    /// <summary>
    /// Saves a System.Drawing image into a new memory stream in the given format, then rewinds to
    /// position 0 so reading starts at the first byte. The caller owns the returned stream.
    /// </summary>
    public static System.IO.Stream ToStream(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat formaw)
    {
      var stream = new System.IO.MemoryStream();
      image.Save(stream, formaw);
      stream.Position = 0;
      return stream;
    }
    Rectangle RectViewport()
    {
      return new Rectangle(ClientSize);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawControl(e.Graphics);
    }
    void DrawControl(Graphics g)
    {
      if (m_image == null)
        return;

      RectangleF rect = new RectangleF(ClientSize);
      // The offsets center the image only when the client area is larger than it; otherwise the
      // image starts at the top-left corner and is clipped. Example: a client 64 wide and an image
      // 48 wide give csx 8.
      int csx = 0;
      int csy = 0;
      if (this.ClientSize.Width > m_image.Width)
        csx = (ClientSize.Width - m_image.Width) / 2;
      if (this.ClientSize.Height > m_image.Height)
        csy = (ClientSize.Height - m_image.Height) / 2;
      g.DrawImage(m_image, csx,csy);
      //Draw note image

      if (DrawNote&&m_mode==IRhRdkThumbnailList_Modes.IconList)
        g.DrawImage(m_note_image, rect.Width - m_note_image.Width, rect.Height - m_note_image.Height);

      //Draw 'In Use' marker
      if (InUse)
      {
        // Non-square images get narrower triangles. Example: a 100 by 80 client gives mod_height
        // 20, with mod_width 25 for a square image or 8 (100/12, truncated) for a non-square one.
        bool non_square_image = false;
        if (m_image.Height != m_image.Width)
          non_square_image = true;
        int widthdivider = 4;
        if (non_square_image)
          widthdivider = 12;
        int mod_width = (int)(rect.Width / widthdivider);
        int mod_height = (int)(rect.Height / 4);

        //Draw the top left triangle
        
        PointF start_point = new PointF(0, 0);
        PointF out_point1 = new PointF(mod_width, 0);
        PointF out_point2 = new PointF(0, mod_height);
        PointF[] points = new PointF[] { start_point, out_point1, out_point2 };
        // Each corner is filled with its Color4f entry, and its inner edge is outlined in black.
        Eto.Drawing.Color c = new Eto.Drawing.Color(InUseColor[0].R, InUseColor[0].G, InUseColor[0].B, InUseColor[0].A);
        g.FillPolygon(c, points);
        g.DrawLine(Colors.Black, out_point1, out_point2);

        //Draw the bottom left triangle
        start_point = new PointF(0, rect.Height);
        out_point1 = new PointF(mod_width, rect.Height);
        out_point2 = new PointF(0, rect.Height - mod_height);
        PointF[] points1 = new PointF[] { start_point, out_point1, out_point2 };
        c = new Eto.Drawing.Color(InUseColor[3].R, InUseColor[3].G, InUseColor[3].B, InUseColor[3].A);
        g.FillPolygon(c, points1);
        g.DrawLine(Colors.Black, out_point1, out_point2);

        //Draw the rest two triangles for square type
        if (m_mode == IRhRdkThumbnailList_Modes.IconList)
        {
          //Draw the top right triangle
          start_point = new PointF(rect.Width, 0);
          out_point1 = new PointF(rect.Width, mod_height);
          out_point2 = new PointF(rect.Width - mod_width, 0);
          PointF[] points2 = new PointF[] { start_point, out_point1, out_point2 };
          c = new Eto.Drawing.Color(InUseColor[1].R, InUseColor[1].G, InUseColor[1].B, InUseColor[1].A);
          g.FillPolygon(c, points2);
          g.DrawLine(Colors.Black, out_point1, out_point2);

          //Draw the bottom right triangle
          start_point = new PointF(rect.Width, rect.Height);
          out_point1 = new PointF(rect.Width - mod_width, rect.Height);
          out_point2 = new PointF(rect.Width, rect.Height - mod_height);
          PointF[] points3 = new PointF[] { start_point, out_point1, out_point2 };
          c = new Eto.Drawing.Color(InUseColor[2].R, InUseColor[2].G, InUseColor[2].B, InUseColor[2].A);
          g.FillPolygon(c, points3);
          g.DrawLine(Colors.Black, out_point1, out_point2);
        }
      }

      //Draw the units label
      if (DrawUnits)
      {
        var f = SystemFonts.Default();
        var text_size = g.MeasureString(f, UnitText);
        // x holds the measured text height and y its width. The white box fits the text flush
        // against the bottom-right corner, and because it is painted after the badge it covers the
        // badge where the two overlap.
        float x = text_size.Height;
        float y = text_size.Width;
        g.FillRectangle(Colors.White, rect.Width - y, rect.Height - x, y, x);
        g.DrawText(f, Colors.Black, rect.Width - y, rect.Height - x, UnitText);
      }
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Each press clears the drag flag. A secondary-button press also reports
      // OnImageAlternateButtonDown and turns drag events back on.
      m_dragging = false;
      if (e.Buttons == MouseButtons.Alternate)
      {
        OnNoteImageCliked("OnImageAlternateButtonDown");
        m_allow_drag = true;
      }
    }
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if (e.Buttons == MouseButtons.Alternate&&m_allow_drag)
        {
          m_dragging = true;
          OnNoteImageCliked("OnImageAlternateButtonDrag");
        }
      }
      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        // A release that ends a drag is flagged as handled.
        if (m_dragging)
        {
          e.Handled = true;
        }
        // The hit test uses the client size, where the badge is painted, and applies only when the
        // badge is drawn.
        if (DrawNote && m_mode == IRhRdkThumbnailList_Modes.IconList && m_image != null)
        {
          if (e.Location.X > ClientSize.Width - m_note_image.Width)
          {
            if (e.Location.Y > ClientSize.Height - m_note_image.Height)
            {
              OnNoteImageCliked("NoteImageClick");
            }
          }
        }
        // The secondary-button release is reported after any badge click. Drag events then stay
        // off until the next secondary-button press.
        if (e.Buttons == MouseButtons.Alternate)
        {
          OnNoteImageCliked("OnImageAlternateButtonUp");
          m_allow_drag = false;
        }
        m_dragging = false;
      }
      /// <summary>
      /// Every caller passes an explicit string, so CallerMemberName never supplies the name.
      /// Nothing is raised when there are no subscribers.
      /// </summary>
      void OnNoteImageCliked([CallerMemberName] string memberName = null)
      {
        if (NoteImageClicked == null)
          return;
        this.NoteImageClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }
}
