using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CA1822 // Mark members as static

namespace Rhino.UI.Internal.TabPanels.Controls
{
    internal class ToolBarButton : Drawable
    {
        Image _image;
        object _imageLock = new object();
        ToolTipControl _toolTipControl;

        public ToolBarButton(ToolBarItemController item, int imageSize, Padding imagePadding, bool gridFitText)
        {
            Controller = item;
            SetSize(imageSize, imagePadding, gridFitText);
        }


        public override string ToolTip
        {
            get => base.ToolTip;
            set => base.ToolTip = value;
        }

        public ToolBarItemController Controller { get; }

        public int ImageSize { get; set; }

        public Padding ImagePadding { get; set; }

        public Size ButtonSize => CalculateButtonSize(ImageSize, ImagePadding);

        public static Size CalculateButtonSize(int imageSize, Padding imagePadding) =>
          new Size(imageSize + imagePadding.Left + imagePadding.Right, imageSize + imagePadding.Top + imagePadding.Bottom);

        public virtual void SetSize(int imageSize, Padding imagePadding, bool gridFitText)
        {
            ImageSize = imageSize;
            ImagePadding = imagePadding;

            Font font = Rhino.Resources.EtoFonts.NormalFont;

            Size s0 = CalculateButtonSize(ImageSize, ImagePadding);
            Size s = s0;

            if (WillDisplayText)
            {
                string txtString = ButtonTextString;
                if (!string.IsNullOrWhiteSpace(txtString))
                {
                    var txtSize = font.TextSize(txtString);
                    txtSize.Width += 4;       // Account for left and right padding.
                    if (DisplayStyle == ItemDisplayStyle.BitmapAndText)
                    {
                        s.Width += (int)Math.Round(txtSize.Width + 2);
                    }
                    else
                    {
                        if (txtSize.Width > s.Width)
                            s.Width = (int)Math.Round(txtSize.Width);
                    }

                    if (gridFitText)
                    {
                        // gridfit width to a multiple of ButtonSize.Width
                        int mod = s.Width % s0.Width;

                        if (mod < 3)
                            s.Width -= mod;
                        else
                            s.Width = s.Width + (ButtonSize.Width - mod);
                    }

                    if (ButtonSize.Width > s.Width)
                        s.Width = ButtonSize.Width;
                }
            }

            this.Size = s;
        }
        public RuiText ButtonText => Controller?.ButtonText;

        public string ButtonTextString
        {
            get
            {
                string txt = ButtonText == null ? string.Empty : ButtonText.Text;
                if (string.IsNullOrEmpty(txt))
                {
                    var macroHelper = LeftMacro;
                    if (macroHelper != null)
                        txt = macroHelper.ButtonText;
                    if (string.IsNullOrEmpty(txt))
                    {
                        macroHelper = RightMacro;
                        if (macroHelper != null)
                            txt = macroHelper.ButtonText;
                    }
                }
                return txt;
            }
        }

        public string ToolTipString(MacroController macro)
        {
            string tip = macro?.ToolTip;
            if (string.IsNullOrEmpty(tip))
                tip = ButtonText?.Text ?? macro?.ButtonText;
            return tip;
        }

        public bool WillDisplayText
        {
            get
            {
                ItemDisplayStyle displayStyle = DisplayStyle;
                return !Controller.IsSeparator && (displayStyle == ItemDisplayStyle.BitmapAndText || displayStyle == ItemDisplayStyle.Text);
            }
        }
       
        public ItemDisplayStyle DisplayStyle => Controller.DisplayModeFromParent 
                                                    ? Controller.ToolBar.ItemDisplayStyle 
                                                    : Controller.DisplayStyle;

        public MacroController LeftMacro => Controller?.LeftMacro.Macro;

        public MacroController RightMacro => Controller?.RightMacro.Macro;

        public Image Icon
        {
            get
            {
                lock (_imageLock)
                {
                    if (_image == null)
                    {
                        var macro = LeftMacro ?? RightMacro;

                        if (macro != null)
                        {
                            var icon = macro.FileController?.Icons.GetItem(macro.BitmapId);
                            if (icon == null)
                                _image = ImageResources.CreateEtoIcon(macro.BitmapId, ImageSize, ImageSize, HostUtils.RunningInDarkMode);

                            if (_image == null && macro != null)
                            {
                                PreviewImage previewImage = new PreviewImage(macro);
                                _image = previewImage.CreateImage(ToolBarFileController.FromFileId(macro.FileId), ImageSize, ImageSize, HostUtils.RunningInDarkMode);
                            }
                        }
                    }
                    if (_image == null && !Controller.IsSeparator)
                        _image = CreateErrorImage();
                    return _image;
                }
            }
        }

        Image CreateErrorImage() => CreateErrorImage(ImageSize);

        internal static Image CreateErrorImage(int imageSize)
        {
            try
            {
                var frames = new List<IconFrame>();

                var frameSize = new SizeF(imageSize, imageSize);
                for (float scale = 1.0f; scale < 4.0f; scale++)
                {
                    var size = frameSize * scale;
                    var bitmap = new Bitmap(size.ToEtoSize(), PixelFormat.Format32bppRgba);
                    using (var graphics = new Graphics(bitmap))
                    {
                        using (var errorPen = new Pen(HostUtils.RunningInDarkMode ? Color.FromArgb(0, 0, 0, 35) : Color.FromArgb(255, 255, 255, 35), 2))
                        {

                            var bkgError = HostUtils.RunningInDarkMode ? Color.FromArgb(255, 255, 255, 35) : Color.FromArgb(0, 0, 0, 35);
                            graphics.DrawEllipse(bkgError, 0, 0, size.Width - 1, size.Height - 1);
                            graphics.FillEllipse(bkgError, 0, 0, size.Width - 1, size.Height - 1);
                            float barw = size.Width * .3f;
                            float right = size.Width - (barw) - 1;
                            float left = barw;
                            float bottom = bitmap.Height - barw - 1;
                            graphics.DrawLine(errorPen, barw, left, right, bottom);
                            graphics.DrawLine(errorPen, right, left, barw, bottom);
                            frames.Add(new IconFrame(scale, bitmap));
                        }
                    }
                }
                return new Icon(frames.ToArray());
            }
            catch (Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
                return null;
            }
        }

        internal bool ClearIconCache()
        {
            lock (_imageLock)
            {
                bool rc = _image != null;

                var image = _image;
                _image = null;
                image?.Dispose();

                return rc;
            }
        }

        public bool IsHot { get; private set; }
        public bool IsFlyoutTriangleHot { get; private set; }

        public Guid LinkedToolBarId => Controller?.LinkedToolBar.Id ?? Guid.Empty;
        public ToolBarController LinkedToolBar => Controller?.LinkedToolBar.ToolBar;

        protected void MouseOver(MouseEventArgs e)
        {
            bool init_hot = IsHot;
            bool init_hotflyout = IsFlyoutTriangleHot;
            Color init_color = BackgroundColor;

            IsHot = true;

            if (LinkedToolBarId.IsEmpty())
            {
                IsFlyoutTriangleHot = false;
                init_color = TabPanelColors.HotBackgroundColor;
            }
            else
            {
                IsFlyoutTriangleHot = PointOverFlyoutTriangle(e);
                init_color = IsFlyoutTriangleHot ? Parent.BackgroundColor : TabPanelColors.HotBackgroundColor;
            }

            if (init_hot != IsHot || init_hotflyout != IsFlyoutTriangleHot || init_color != BackgroundColor)
            {
                Invalidate();
            }
        }

        protected bool PointOverFlyoutTriangle(MouseEventArgs e)
        {
            using (GraphicsPath path = MakeGraphicsPath(Height / 2))
            {
                return path.FillContains(e.Location);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            e.Handled = true;
            MouseOver(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            e.Handled = true;
            IsHot = IsFlyoutTriangleHot = false;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            e.Handled = true;
            MouseOver(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsHot && !IsFlyoutTriangleHot)
                e.Graphics.Clear(ThemeSettings.Content.Button.EnabledHover.Background);

            var padding = ImagePadding;
            var init_antialias = e.Graphics.AntiAlias;
            var init_imageinterpolation = e.Graphics.ImageInterpolation;
            e.Graphics.AntiAlias = true;
            e.Graphics.ImageInterpolation = ImageInterpolation.High;

            if (Controller.IsSeparator)
            {
                PointF center = new PointF(Width * .5f, Height * .5f);
                if (Width > Height)
                    e.Graphics.DrawLine(TabPanelColors.EdgeColor, 0, center.Y, Width, center.Y);
                else
                    e.Graphics.DrawLine(TabPanelColors.EdgeColor, center.X, 0, center.X, Height);
            }

            PointF anchor = new PointF(padding.Left, padding.Top);
            if (DisplayStyle != ItemDisplayStyle.Text && !Controller.IsSeparator && Icon != null)
            {
                e.Graphics.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, Icon, anchor);
                anchor.X += Icon.Width + padding.Right;
            }
            if (WillDisplayText)
            {
                string text = ButtonTextString;
                if (!string.IsNullOrEmpty(text))
                {
                    float textHeight = Rhino.Resources.EtoFonts.NormalFont.TextHeight(text);
                    using (var textBrush = new SolidBrush(TabPanelColors.TextColor(true)))
                    {
                        e.Graphics.DrawText(Rhino.Resources.EtoFonts.NormalFont, textBrush,
                          RectangleF.FromSides(anchor.X, (Height - textHeight) / 2, Width, Height),
                          text, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
                    }
                }
            }
            if (!LinkedToolBarId.IsEmpty())
            {
                if (IsHot)
                {
                    if (IsFlyoutTriangleHot)
                    {
                        using (GraphicsPath path = MakeGraphicsPath(Height / 2))
                        {
                            e.Graphics.FillPath(TabPanelColors.HotBackgroundColor, path);
                            e.Graphics.DrawPath(ThemeSettings.Content.Button.EnabledHover.Border, path);
                        }
                    }
                }
                else
                {
                    using (GraphicsPath path = MakeGraphicsPath(Height / 5))
                    {
                        Color c = new Color(ThemeSettings.Content.Button.Enabled.Text, TabPanelSettings.CascadeTriangleAlpha);
                        e.Graphics.FillPath(c, path);
                        e.Graphics.DrawPath(c, path);
                    }
                }
            }


            e.Graphics.AntiAlias = init_antialias;
            e.Graphics.ImageInterpolation = init_imageinterpolation;
        }

        protected GraphicsPath MakeGraphicsPath(int size)
        {
            int r = Width - 1;
            int l = r - size;
            int b = Height - 1;
            int t = b - size;

            GraphicsPath path = new GraphicsPath();
            path.AddLines(
              new PointF[] 
              { 
                new PointF(r, t), 
                new PointF(r, b), 
                new PointF(l, b),
                new PointF(r, t),
              }
              );
            return path;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_toolTipControl == null)
                _toolTipControl = new ToolTipControl(this, () => ToolTipString(LeftMacro), () => ToolTipString(RightMacro));
            base.OnLoad(e);
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);

            ClearIconCache();
            CleanUpToolTip();
        }

        protected override void Dispose(bool disposing)
        {
            CleanUpToolTip();
            base.Dispose(disposing);
        }

        private void CleanUpToolTip()
        {
            _toolTipControl?.Dispose();
            _toolTipControl = null;
        }
    }

}
