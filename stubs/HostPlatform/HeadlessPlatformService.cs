// Stand-in for the CAD host's platform service (Rhino.UI.Runtime.PlatformServiceProvider.Service), which the
// host's platform layer hands to the library: plain and headless, one hidden main window, no native windows.
using System;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI;
using Rhino.UI.Runtime;
using Fonts = Rhino.UI.Fonts;

namespace Rhino.HostPlatform
{
  public class HeadlessPlatformService : IPlatformService
  {
    private Form m_main_window;

    public bool SetWindowPos(Window window, RectangleF rectangle, bool move, bool resize)
    {
      if (move)
        window.Location = Point.Round(rectangle.Location);
      if (resize)
        window.Size = Size.Round(rectangle.Size);
      return true;
    }

    /// <summary>
    /// Always false in this stub, so callers never marshal to the UI thread; the host's service
    /// reports whether the caller is off the UI thread.
    /// </summary>
    public bool InvokeRequired(Control control) => false;

    public void SetImageTemplateProperty(Image image, bool value)
    {
    }

    public Image SelectedImageFromIcon(Icon icon, Size scaledSize) => icon;

    public void ShowSemiModal(Dialog dialog, RhinoDoc doc, Control parent) => dialog.ShowModal(parent);

    public void PushPickButton(Window window, EventHandler<EventArgs> pickFunction) => pickFunction?.Invoke(window, EventArgs.Empty);

    public Bitmap ToEto(System.Drawing.Bitmap bmp)
    {
      if (bmp == null)
        return null;
      using (var stream = new MemoryStream())
      {
        bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        stream.Position = 0;
        return new Bitmap(stream);
      }
    }

    public Bitmap ToEto(System.Drawing.Bitmap bmp, System.Drawing.Color background_color)
    {
      if (bmp == null)
        return null;
      using (var flat = new System.Drawing.Bitmap(bmp.Width, bmp.Height))
      {
        using (var g = System.Drawing.Graphics.FromImage(flat))
        {
          g.Clear(background_color);
          g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
        }
        return ToEto(flat);
      }
    }

    public Icon ToEto(System.Drawing.Icon icon)
    {
      if (icon == null)
        return null;
      using (var stream = new MemoryStream())
      {
        icon.Save(stream);
        stream.Position = 0;
        return new Icon(stream);
      }
    }

    /// <summary>
    /// Every document, properties and preferences window request resolves to this one hidden form,
    /// made on first use; the host returns its real main window and each document's own window.
    /// </summary>
    public Window MainRhinoWindow => m_main_window ?? (m_main_window = new Form { Visible = false });

    public Window GetRhinoDocumentWindow(uint docRuntimeSerialNumber) => MainRhinoWindow;

    public Window GetRhinoDocumentPropertiesWindow(OptionsDialogPage page) => MainRhinoWindow;

    public Window GetRhinoPreferencesWindow(OptionsDialogPage page) => MainRhinoWindow;

    public Window GetEtoWindow(IntPtr handle) => null;

    public int GetNumericUpDownScrollWidth(NumericStepper control) => 0;

    public void TextBoxHorizontalContentAlignment(TextBox control, TextAlignment alignment) => control.TextAlignment = alignment;

    public void ControlPadding(Control control, out double left, out double top, out double right, out double bottom)
    {
      left = top = right = bottom = 0;
    }

    public void SetControlPadding(Control control, double left, double top, double right, double bottom)
    {
    }

    public void BringCurrentProcessToForeground()
    {
    }

    /// <summary>
    /// Native handles are never converted here: null comes back, as in both image versions below,
    /// where the host wraps the native control or image.
    /// </summary>
    public Control ToEtoControl(IntPtr nativeControlHandle) => null;

    public Control ToEtoControl(object nativePage) => nativePage as Control;

    public Font ToEtoFont(DocObjects.Font font, float size, FontDecoration decoration)
    {
      var style = (font.Bold ? FontStyle.Bold : FontStyle.None) | (font.Italic ? FontStyle.Italic : FontStyle.None);
      return new Font(font.FamilyName, size, style, decoration);
    }

    public FontTypeface ToEtoFontTypeface(DocObjects.Font font) => ToEtoFont(font, SystemFonts.Default().Size, FontDecoration.None).Typeface;

    public Font ToEtoFont(System.Drawing.Font sysFont)
    {
      var style = (sysFont.Bold ? FontStyle.Bold : FontStyle.None) | (sysFont.Italic ? FontStyle.Italic : FontStyle.None);
      var decoration = (sysFont.Underline ? FontDecoration.Underline : FontDecoration.None) | (sysFont.Strikeout ? FontDecoration.Strikethrough : FontDecoration.None);
      return new Font(sysFont.FontFamily.Name, sysFont.SizeInPoints, style, decoration);
    }

    public Icon ToEtoIcon(IntPtr nativeImagePointer) => null;

    public Bitmap ToEtoBitmap(IntPtr nativeImagePointer) => null;

    public void PlaySoundFile(string fileName)
    {
    }

    public Font GetEtoUiFont(Fonts.Style style, Fonts.Size size)
    {
      // one point a step around the default font's size (Medium)
      var points = SystemFonts.Default().Size + (int)size - (int)Fonts.Size.Medium;
      var fontStyle = style == Fonts.Style.Bold ? FontStyle.Bold : style == Fonts.Style.Italic ? FontStyle.Italic : FontStyle.None;
      return new Font(SystemFonts.Default().FamilyName, points, fontStyle);
    }

    public PointF ToEtoScreen(System.Drawing.Point point, Screen screen = null) => new PointF(point.X, point.Y);

    public RectangleF ToEtoScreen(System.Drawing.Rectangle rect, Screen screen = null) => new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

    public System.Drawing.Point ToSystemDrawingScreen(PointF point, Screen screen = null) => new System.Drawing.Point((int)Math.Round(point.X), (int)Math.Round(point.Y));

    public System.Drawing.Rectangle ToSystemDrawingScreen(RectangleF rect, Screen screen = null) =>
      new System.Drawing.Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
  }
}
