using Rhino.UI.Controls;
using System;
using System.Drawing;

namespace Rhino.UI.RuiIo.Controls
{
  using Runtime = Rhino.Runtime;
  static class RuiControls
  {
    /// <summary>
    /// An image size of 24 (default) on Windows will be scaled using the dpi settings
    /// </summary>
    public static Eto.Drawing.Size ImageSize
    {
      get
      {
        // 24 by 24 is used off Windows; on Windows the toolbar bitmap size replaces it.
        var size = new Eto.Drawing.Size(24, 24);
        if (Runtime.HostUtils.RunningOnWindows) // current Windows bug when specifying size...l
        {
          var imagesize = Toolbar.BitmapSize;
          size.Width = imagesize.Width;
          size.Height = imagesize.Height;
        }
        return size;
      }
    }

    public static Eto.Drawing.Padding ItemPading { get { return new Eto.Drawing.Padding(2); } }

    /// <summary>
    /// Adds the padding on both sides: with a 24 pixel image and padding 2 the button is 28 by 28.
    /// scaleDpi is not used.
    /// </summary>
    public static Eto.Drawing.Size ToolBarButtonSize(bool scaleDpi)
    {
      var size = ImageSize;
      var padding = ItemPading;
      size.Width += (padding.Left + padding.Right);
      size.Height += (padding.Top + padding.Bottom);
      return size;
    }

    /// <summary>
    /// Retrieve the current display style for partner Rhino images
    /// The two options are icons or images.
    /// </summary>
    public static ItemDisplayStyle ItemDisplayStyle
    {
      get
      {
        return ItemDisplayStyle.Bitmap;
      }
    }

    /// <summary>
    /// Background paint in hot state
    /// </summary>
    public static Eto.Drawing.Color HotBackgroundColor
    {
      get
      {
        // On macOS the system colours are used; elsewhere the application paint settings supply
        // the colour.
        if (Runtime.HostUtils.RunningOnOSX)
          return Eto.Drawing.SystemColors.Highlight;
        return ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.PressedStart).ToEto();
      }
    }

    /// <summary>
    /// Background paint in normal state
    /// </summary>
    public static Eto.Drawing.Color BackgroundColor
    {
      get
      {
        if (Runtime.HostUtils.RunningOnOSX)
          return Eto.Drawing.SystemColors.ControlBackground;
        return ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.PanelBackground).ToEto();
      }
    }

    /// <summary>
    /// Text paint
    /// </summary>
    public static Eto.Drawing.Color TextColor(bool enabled)
    {
      if (Runtime.HostUtils.RunningOnOSX)
      {
        return enabled ? Eto.Drawing.SystemColors.ControlText : Eto.Drawing.SystemColors.DisabledText;
      }
      return ApplicationSettings.AppearanceSettings.GetPaintColor(enabled
        ? (ApplicationSettings.PaintColor.TextEnabled)
        : (ApplicationSettings.PaintColor.TextDisabled)).ToEto();
    }

    public static Eto.Drawing.Color EdgeColor
    {
      get
      {
        return ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.MouseOverControlBorder).ToEto();
      }
    }

    /// <summary>
    /// PopUp Caption bar paint
    /// </summary>
    public static Eto.Drawing.Color PopUpCaptionColor
    {
      get
      {
        if (Runtime.HostUtils.RunningOnOSX)
          return Eto.Drawing.SystemColors.Control;
        return ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.NormalBorder).ToEto();
      }
    }
    /// <summary>
    /// Styles an Eto.Control based on Rhino settings
    /// </summary>
    /// <param name="control"></param>
    /// <returns></returns>
    public static Eto.Forms.Control StyleEtoControls(Eto.Forms.Control control)
    {
      // A null control is returned as is; if there is no style service or it returns no control,
      // the original control is returned.
      return (control == null) ? control
        : Runtime.HostUtils.GetPlatformService<IEtoStylePageService>()?.StyleEtoControls(control) as Eto.Forms.Control
          ?? control;
    }

    /// <summary>
    /// Runs a script from a RuiMacro
    /// </summary>
    /// <param name="control">Cotainer control</param>
    /// <param name="macro">RuiMacro</param>
    /// <param name="fromMenu">(true) from menu or (false) button</param>
    public static void RunScript(Eto.Forms.Control control, RuiMacro macro, bool fromMenu)
    {
      // Any exception from running the script is reported and swallowed so a bad macro does not
      // escape into the UI event handler.
      try
      {
        if (macro != null)
        {
          // Set the focus to our main windows so our accelerators will work 
          RhinoApp.SetFocusToMainWindow();
          string script = macro.Script;
          // Make the RuiFile available to the macro... but this really doesn't work
          // when it is used from a DLL because it uses the current file.
          if (!string.IsNullOrEmpty(script) && macro.Macros.File != null)
            script = script.Replace("%RUIFILE%", $"\"{macro.Macros.File.Source}\"");
          // Scripts from menus never give us modifier keys. Go ahead and send them through
          // the same pipeline as the older command strings for consistnecy. The downside to this 
          // is that menus with accelerators that call a script DON'T FLASH the parent toolbar.
          if (fromMenu)
            RhinoApp.RunMenuScript(script);
          else
          {
            // When run from a button or toolbar, allow the commands to get the modifier key state via
            // CRhinoAppInterface::IsShiftKeyDown() and CRhinoAppInterface::IsControlKeyDown() calls.
            UnsafeNativeMethods.CRhinoUiToolBarManager_OnToolBarButtonClicked(script ?? string.Empty, macro.ToolTipString ?? string.Empty);
          }
        }
      }
      catch (Exception exception)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
      }
    }
    /// <summary>
    /// I believe this was to create a fast distance for a multiple-click response
    /// </summary>
    /// <param name="p1">p1</param>
    /// <param name="p2">p2</param>
    /// <returns></returns>
    public static float Distance(Eto.Drawing.PointF p1, Eto.Drawing.PointF p2)
    {
      // This is the absolute sum of the signed differences, not a true distance; moves that
      // cancel, such as (+3,-3), give zero.
      return Math.Abs((p1.X - p2.X) + (p1.Y - p2.Y));
    }

    /// <summary>
    /// Answers which key on the keyboard is "control" based on the platform
    /// </summary>
    static Eto.Forms.Keys ControlKeyMap { get { return Runtime.HostUtils.RunningOnOSX ? Eto.Forms.Keys.Application : Eto.Forms.Keys.Control; } }

    public static void GetModifierKeys(Eto.Forms.MouseEventArgs e, out bool control, out bool shift)
    {
      // Holding cntrl while clicking expands multiple toolbars in default menu 
      // Didn't realizd there was a difference between e.Buttons and e.Modifiers
      control = ((e.Modifiers & ControlKeyMap) > (Eto.Forms.Keys)0);
      shift = ((e.Modifiers & Eto.Forms.Keys.Shift) > (Eto.Forms.Keys)0);
    }

    /// <summary>
    /// Unlike the overload above, this checks Control on every platform and reads the live keyboard
    /// state, not an event.
    /// </summary>
    public static void GetModifierKeys(out bool control, out bool shift)
    {
      var modifiers = Eto.Forms.Keyboard.Modifiers;
      control = ((modifiers & Eto.Forms.Keys.Control) > (Eto.Forms.Keys)0);
      shift = ((modifiers & Eto.Forms.Keys.Shift) > (Eto.Forms.Keys)0);
    }
  }
}
