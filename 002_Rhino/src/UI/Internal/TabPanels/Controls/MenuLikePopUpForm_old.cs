/*
 * Makes a menu-style borderless popup from a PixelLayout that holds a Canvas, which draws a
 * rounded theme-colored border, and a transparent Panel inset by a 1-pixel margin. The Content and
 * Padding properties hide the base members and are routed to the inner panel. Setting Content
 * resizes the form to the content's preferred size plus margins. OnSizeChanged then keeps the
 * border matching the form and the panel two pixels smaller.
 */
using System;
using Rhino.UI;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class MenuLikePopUpForm_old : BorderlessPopUpForm_old
    {
        protected MenuLikePopUpForm_old()
            : base(true)
        {
            // The layout is assigned to base.Content because Content in this class now refers to
            // the inner panel.
            PixelLayout = new BasePixelLayout(false);
            Border = new MenuLikePopUpForm_old.Canvas();
            ContentControl = new Panel()
            {
                Padding = 0,
                BackgroundColor = Colors.Transparent
            };
            PixelLayout.Add(Border, 0, 0);
            PixelLayout.Add(ContentControl, Margin, Margin);
            // This assignment goes through the hiding Padding property and therefore sets the
            // inner panel's padding.
            Padding = 0;
            base.Content = PixelLayout;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Children are resized only once the form has a positive size.
            if(Width > 0 && Height > 1)
            {
                Border.Size = Size;
                ContentControl.Width = Width - Margins;
                ContentControl.Height = Height - Margins;
            }
        }

        public Control Content {
            get => ContentControl.Content;
            set
            {
                if(ContentControl.Content != value)
                {
                    if(value != null)
                    {
                        var size = value.GetPreferredSize();

                        // Example: a preferred size of 200 x 100.4 gives a form of 202 x 103; a
                        // preferred dimension of 1 or less leaves the form size unchanged.
                        if(size.Width > 1 && size.Height > 1)
                        {
                            Width = (int)Math.Ceiling(size.Width + Margins);
                            Height = (int)Math.Ceiling(size.Height + Margins);
                        }

                        // The content's background is set to transparent before it is placed in
                        // the panel.
                        value.BackgroundColor = Colors.Transparent;
                    }

                    ContentControl.Content = value;
                }
            }
        }

        public Padding Padding { get => ContentControl.Padding; set => ContentControl.Padding = value; }

        private Panel ContentControl { get; }

        private PixelLayout PixelLayout { get; }

        private class Canvas : Drawable
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // The path is inset to Width-1 and Height-1 so the right and bottom strokes stay
                // inside the control; Radius is 10 on macOS and 5 elsewhere.
                using(var rectPath = GraphicsPath.GetRoundRect(RectangleF.FromSides(0, 0, Width - 1, Height - 1), Radius))
                using(var pen = new Pen(ThemeSettings.Frame.Edge))
                    e.Graphics.DrawPath(pen, rectPath);
            }
        }

        private MenuLikePopUpForm_old.Canvas Border { get; }

        private static int Radius { get => HostUtils.RunningOnOSX ? 10 : 5; }

        private int Margin { get => 1; }
        private int Margins { get => Margin * 2; }
    }
}
