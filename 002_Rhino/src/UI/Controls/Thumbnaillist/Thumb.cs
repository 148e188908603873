/*
 * Small drawable that requests a 20 by 20 size, paints a bitmap centered in it, and reports
 * secondary-button gestures through ThumbDrag, whose PropertyName is one of four fixed strings.
 * The press, move and release handlers share m_allow_drag and m_dragging. A secondary-button press
 * turns drag reports on, moves with that button held send drag reports, and a secondary-button
 * release turns them off again. Every release, whatever the button, also sends OnImageButtonUp.
 */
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
  //used for thumbnail display in the label viewer
  class Thumb : Drawable
  {
    public event PropertyChangedEventHandler ThumbDrag;

      Bitmap m_image;
      bool m_allow_drag;
      bool m_dragging;
      public Bitmap Image
      {
        get
        {
          return m_image;
        }
        set
        {
          if (value != m_image)
          {
            m_image = value;
          }
        }
      }
      public Thumb()
      {
        Size = new Size(20,20);

      }
      /// <summary>
      /// Thumbs built with an image allow dragging from the start. The parameterless constructor
      /// leaves dragging off until the first secondary-button press.
      /// </summary>
      public Thumb(Bitmap image):this()
      {
        m_image = image;
        m_allow_drag = true;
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
        int csx = 0;
        // Centering uses the control's Width and Height rather than ClientSize. An image larger
        // than the control is drawn from its top-left corner.
        if (m_image.Width < Width)
          csx = (Width - m_image.Width) / 2;
        int csy = 0;
        if (m_image.Height < Height)
          csy = (Height - m_image.Height) / 2;
        g.DrawImage(m_image,csx,csy);

      }
      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        m_dragging = false;
        if (e.Buttons == MouseButtons.Alternate)
        {
          OnThumbDrag("OnImageAlternateButtonDown");
          m_allow_drag = true;
        }
      }
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if (e.Buttons == MouseButtons.Alternate&&m_allow_drag)
        {
          m_dragging = true;
          OnThumbDrag("OnImageAlternateButtonDrag");
        }
      }
      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if (m_dragging)
        {
          e.Handled = true;
        }
        if (e.Buttons == MouseButtons.Alternate)
        {
          OnThumbDrag("OnImageAlternateButtonUp");
          m_allow_drag = false;
        }
        OnThumbDrag("OnImageButtonUp");
        m_dragging = false;
      }
      /// <summary>
      /// Nothing is raised when there are no subscribers.
      /// </summary>
      void OnThumbDrag([CallerMemberName] string memberName = null)
      {
        if (ThumbDrag == null)
          return;
        this.ThumbDrag(this, new PropertyChangedEventArgs(memberName));
      }
  }
}
