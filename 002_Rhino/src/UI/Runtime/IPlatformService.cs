using System;
using System.Drawing;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Bitmap = Eto.Drawing.Bitmap;
using Control = Eto.Forms.Control;
using Font = Eto.Drawing.Font;
using Icon = Eto.Drawing.Icon;
using Image = Eto.Drawing.Image;
using Point = System.Drawing.Point;
using PointF = Eto.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = Eto.Drawing.RectangleF;
using Size = Eto.Drawing.Size;
using SystemDrawingBitmap = System.Drawing.Bitmap;
using SystemDrawingIcon = System.Drawing.Icon;
using Window = Eto.Forms.Window;

namespace Rhino.UI.Runtime;

/// <summary>
/// Service providing functionality that is platform (and Eto platform) dependent
/// </summary>
public interface IPlatformService
{
  /// <summary>
  /// Sets the window position to the rectangle on the screen that window is located
  /// </summary>
  /// <param name="window">Form we want to adjust</param>
  /// <param name="rectangle">Rectangle to use for new window position</param>
  /// <param name="move">Move window if true</param>
  /// <param name="resize">Resize window if true</param>
  bool SetWindowPos(Window window, RectangleF rectangle, bool move, bool resize);

  /// <summary>
  /// Checks if we need to invoke stuff on control
  /// </summary>
  /// <param name="control">Control to check</param>
  /// <returns>True if invoke is required</returns>
  bool InvokeRequired(Control control);

  /// <summary>
  /// Sets image to template mode - templates should be single color images where black is color you want to change
  /// and alpha is used for transparency
  /// </summary>
  void SetImageTemplateProperty(Image image, bool value);

  /// <summary>
  /// Retrieves image from icon
  /// </summary>
  /// <param name="icon">Icon to use for image</param>
  /// <param name="scaledSize">Scaled size</param>
  /// <returns>Image from icon</returns>
  Image SelectedImageFromIcon(Icon icon, Size scaledSize);

  /// <summary>
  /// Show dialog as semi modal - i.e. changes would be applied during live drag
  /// </summary>
  /// <param name="dialog">Dialog to show as semi modal</param>
  /// <param name="doc">Document related to dialog - can be null</param>
  /// <param name="parent">Parent control - can be null</param>
  void ShowSemiModal(Dialog dialog, RhinoDoc doc, Control parent);

  /// <summary>
  /// Pushes the window's default button (usually marked with thick outline)
  /// </summary>
  /// <param name="window">Eto wrapper window</param>
  /// <param name="pickFunction">Function to run</param>
  void PushPickButton(Window window, EventHandler<EventArgs> pickFunction);

  /// <summary>
  /// Converts <see cref="SystemDrawingBitmap"/> to <see cref="Bitmap"/>
  /// </summary>
  Bitmap ToEto(SystemDrawingBitmap bmp);

  /// <summary>
  /// Converts <see cref="SystemDrawingBitmap"/> to <see cref="Bitmap"/>
  /// </summary>
  /// <remarks>changes transparent pixels to the provided background color</remarks>
  Bitmap ToEto(SystemDrawingBitmap bmp, System.Drawing.Color background_color);

  /// <summary>
  /// Converts <see cref="SystemDrawingIcon"/> to <see cref="Icon"/>
  /// </summary>
  Icon ToEto(SystemDrawingIcon icon);

  /// <summary>
  /// Retrieves main Window that Rhino uses to draw itself
  /// </summary>
  Window MainRhinoWindow { get; }

  /// <summary>
  /// Retrieves document window with specific serial number (or default window if doc serial number is 0)
  /// </summary>
  /// <param name="docRuntimeSerialNumber">Rhino Document's serial number</param>
  /// <returns>Requested document window</returns>
  Window GetRhinoDocumentWindow(uint docRuntimeSerialNumber);

  /// <summary>
  /// Retrieves window for Rhino's document properties panel.
  /// </summary>
  /// <param name="page">The dialog page to locate. - None defaults to "General"</param>
  Window GetRhinoDocumentPropertiesWindow(OptionsDialogPage page);

  /// <summary>
  /// Retrieves window for Rhino's preferences panel.
  /// </summary>
  /// <param name="page">The dialog page to locate. - None defaults to "General"</param>
  Window GetRhinoPreferencesWindow(OptionsDialogPage page);

  /// <summary>
  /// Retrieves Eto Window wrapper of Windows Form window specified by it's Handle (HWND) reference
  /// </summary>
  /// <param name="handle">HWND reference</param>
  Window GetEtoWindow(IntPtr handle);

  /// <summary>
  /// Retrieves scroll width of a NumericUpDown control
  /// </summary>
  /// <param name="control">NumericUpDown</param>
  /// <returns>Scroll width</returns>
  int GetNumericUpDownScrollWidth(NumericStepper control);

  /// <summary>
  /// Adjusts text box
  /// </summary>
  /// <param name="control">Control to adjust</param>
  /// <param name="alignment">Text alignment horizontal</param>
  void TextBoxHorizontalContentAlignment(TextBox control, Eto.Forms.TextAlignment alignment);

  /// <summary>
  /// Retrieves control's padding
  /// </summary>
  /// <param name="control">Control to retrieve padding for</param>
  /// <param name="left">left padding</param>
  /// <param name="top">top padding</param>
  /// <param name="right">right padding</param>
  /// <param name="bottom">bottom padding</param>
  void ControlPadding(Control control, out double left, out double top, out double right, out double bottom);

  /// <summary>
  /// Sets controls padding
  /// </summary>
  /// <param name="control">Control to update</param>
  /// <param name="left">left padding</param>
  /// <param name="top">top padding</param>
  /// <param name="right">right padding</param>
  /// <param name="bottom">bottom padding</param>
  void SetControlPadding(Control control, double left, double top, double right, double bottom);

  /// <summary>
  /// Brings Rhino application to forefront.
  /// MacOS - Does nothing.
  /// </summary>
  void BringCurrentProcessToForeground();

  /// <summary>
  /// Converts native control into its Eto parent
  /// </summary>
  /// <param name="nativeControlHandle">Control handle to convert</param>
  /// <returns>Eto control parent</returns>
  Control ToEtoControl(IntPtr nativeControlHandle);

  /// <summary>
  /// Converts native control into its Eto parent
  /// </summary>
  /// <param name="nativePage">ObjectPage to convert</param>
  /// <returns>Eto control parent</returns>
  Control ToEtoControl(object nativePage);

  /// <summary>
  /// Converts Rhino's native font to Eto Forms Font
  /// </summary>
  /// <param name="font">Rhino font to convert</param>
  /// <param name="size">Font size</param>
  /// <param name="decoration">Font decoration</param>
  /// <returns>Eto Forms font representation</returns>
  Font ToEtoFont(DocObjects.Font font, float size, FontDecoration decoration);

  /// <summary>
  /// Converts Rhino's native font to Eto Forms FontTypeface
  /// </summary>
  /// <param name="font">Rhino font to convert</param>
  /// <returns>Eto Forms font typeface representation</returns>
  FontTypeface ToEtoFontTypeface(DocObjects.Font font);

  /// <summary>
  /// Converts .NET System Font to Eto Font
  /// </summary>
  /// <param name="sysFont">System font to convert</param>
  /// <returns>Eto font from system representation</returns>
  Font ToEtoFont(System.Drawing.Font sysFont);

  /// <summary>
  /// Converts native image pointer to Eto icon
  /// </summary>
  /// <param name="nativeImagePointer">Native pointer to icon</param>
  /// <returns>Icon from native image pointer</returns>
  Icon ToEtoIcon(IntPtr nativeImagePointer);

  /// <summary>
  /// Converts a native image pointer to an EtoBitmap
  /// </summary>
  /// <param name="nativeImagePointer">Native pointer of a static or animated image</param>
  /// <returns>Eto bitmap from a static or animated image</returns>
  Bitmap ToEtoBitmap(IntPtr nativeImagePointer);

  /// <summary>
  /// Plays sound file (in most cases - wav) in OS specific way
  /// </summary>
  /// <param name="fileName">Filename to play</param>
  void PlaySoundFile(string fileName);

  /// <summary>
  /// Retrieves Eto font from system Window wrapper configured for Rhino's needs
  /// </summary>
  /// <param name="style">Requested style</param>
  /// <param name="size">Requested size</param>
  /// <returns>Eto font</returns>
  Font GetEtoUiFont(Fonts.Style style, Fonts.Size size);

  /// <summary>
  /// Converts Point to Eto Screen (=point on screen)
  /// </summary>
  /// <param name="point">Point to convert</param>
  /// <param name="screen">Screen to retrieve point from</param>
  /// <returns>Point on screen</returns>
  PointF ToEtoScreen(Point point, Screen screen = null);

  /// <summary>
  /// Converts Rectangle to Eto Screen (=rectangle on screen)
  /// </summary>
  /// <param name="rect">Rectangle to convert</param>
  /// <param name="screen">Screen to retrieve point from</param>
  /// <returns>Rectangle on screen</returns>
  RectangleF ToEtoScreen(Rectangle rect, Screen screen = null);

  /// <summary>
  /// Converts Eto PointF screen point to Point
  /// </summary>
  /// <param name="point">Screen point</param>
  /// <param name="screen">desired screen</param>
  /// <returns>Point with Bitmap offset</returns>
  System.Drawing.Point ToSystemDrawingScreen(PointF point, Screen screen = null);

  /// <summary>
  /// Converts Eto RectangleF screen rectangle to Rectangle
  /// </summary>
  /// <param name="rect">Screen rectangle</param>
  /// <param name="screen">desired screen</param>
  /// <returns>Rectangle with Bitmap offset</returns>
  System.Drawing.Rectangle ToSystemDrawingScreen(RectangleF rect, Screen screen = null);
}
