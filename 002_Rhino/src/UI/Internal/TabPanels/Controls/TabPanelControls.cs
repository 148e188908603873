/*
 * Builds the small controls used by the tab panel UI: image buttons sized to their icon, labels,
 * hyperlinks and preview thumbnails that take their text or image from the DataContext, and enum
 * pickers whose captions come from two localized lookup tables. It also runs a macro's script
 * through either the menu path or the native toolbar-click path. It reads Control and Shift state,
 * with the Command key standing in for Control on macOS.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  static class TabPanelControls
  {
    public static ImageButton CreateImageButton(string resouceIdString, string toolTip, EventHandler<EventArgs> click)
    {
      // The button takes the icon's own size, so a larger icon gives a larger button.
      var icon = Drawing.LoadImageButtonIcon(resouceIdString);

      var btn = new ImageButton
      {
        ToolTip = toolTip,
        Image = icon,
        Size = icon.Size
      };
      btn.Click += click;
      return btn;
    }

    public static Control CreateBoundStaticText(string toolTip, IndirectBinding<string> textBinding)
    {
      var label = new StaticAlignedLabel { ToolTip = toolTip };

      // Text is not set directly; it follows the DataContext through the binding and updates when
      // that context changes.
      label.BindDataContext(c => c.Text, textBinding);

      return label;
    }

    internal static HyperLink CreateHyperlink(string toolTip, IndirectBinding<string> textBinding, EventHandler clicked)
    {
      // Reuses the text overload with empty text, since the binding below supplies the shown text.
      var linkButton = CreateHyperlink("", clicked);
      // An empty or null tooltip is left unset rather than assigned.
      if (!string.IsNullOrEmpty(toolTip))
        linkButton.ToolTip = toolTip;
      linkButton.BindDataContext(c => c.Text, textBinding);
      return linkButton;
    }

    internal static HyperLink CreateHyperlink(string text, EventHandler clicked)
    {
      var linkButton = new HyperLink
      {
        Text = text,
        TextColor = SystemColors.LinkText,
        BackColor = SystemColors.Control
      };
      linkButton.Clicked += clicked;
      return linkButton;
    }

    /// <summary>
    /// A null macro does nothing. Any exception from focusing, substitution or running is reported
    /// rather than thrown back into the calling UI event.
    /// </summary>
    public static void RunScript(Control control, MacroController macro, bool fromMenu)
    {
      try
      {
        if (macro != null)
        {
          // Focus moves to the main window before the script runs, so the script runs against it
          // rather than the panel.
          RhinoApp.SetFocusToMainWindow();
          string script = macro.Script;
          // Each %RUIFILE% is replaced by the quoted source path of the macro's file. For example,
          // a source of x.rui turns %RUIFILE% into "x.rui". This is skipped when the script is
          // empty or the macro has no file.
          if (!string.IsNullOrEmpty(script) && macro.File != null)
          {
              script = script.Replace("%RUIFILE%", "\"" + macro.File.Source + "\"");
          }

          if (fromMenu)
          { 
            RhinoApp.RunMenuScript(script);
          }
          else
          {
            // The native call gets empty strings in place of a null script or tooltip.
            UnsafeNativeMethods.CRhinoUiToolBarManager_OnToolBarButtonClicked(script ?? "", macro.ToolTip ?? "");
          }

        }
      }
      catch(Exception e)
      {
        HostUtils.ExceptionReport(e);
      }
      

    }

    public static PreviewImageControl CreatePreviewImageControl(
      IndirectBinding<Icon> imageBinding,
      string toolTip,
      EventHandler click)
    {
      var control = new PreviewImageControl(Drawing.PreviewImageSize.Width)
      {
        DarkMode = Drawing.PreviewImageIsDarkMode
      };

      if (!string.IsNullOrWhiteSpace(toolTip))
        control.ToolTip += Environment.NewLine + toolTip;

      control.BindDataContext(c => c.Image, imageBinding);
      // A null handler is simply not attached, so the thumbnail stays passive.
      if (null != click)
        control.Click += click;

      return control;
    }

    /// <summary>
    /// On macOS the Command key (Keys.Application) plays the Control role, so both overloads below
    /// test this mask instead of Keys.Control.
    /// </summary>
    internal static Keys ControlKeyMap => HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;

    /// <summary>
    /// Reads modifiers recorded with the mouse event. The overload below reads the keyboard state
    /// at the moment of the call.
    /// </summary>
    public static void GetModifierKeys(MouseEventArgs e, out bool control, out bool shift)
    {
      control = (ControlKeyMap & e.Modifiers) != 0;
      shift = (Keys.Shift & e.Modifiers) != 0;
    }

    public static void GetModifierKeys(out bool control, out bool shift)
    {
      control = (ControlKeyMap & Keyboard.Modifiers) != 0;
      shift = (Keys.Shift & Keyboard.Modifiers) != 0;
    }

    public static EnumDropDown<TabControlDisplayStyle> CreateDisplayStyleDropDown()
    {
      // GetText indexes DisplayStyles directly, so an enum value missing from the dictionary
      // throws KeyNotFoundException when its caption is needed.
      return new EnumDropDown<TabControlDisplayStyle>() { GetText = v => DisplayStyles[v] };
    }

    public static EnumRadioButtonList<TabControlDisplayStyle> CreateDisplayStyleRadioList()
    {
      return new EnumRadioButtonList<TabControlDisplayStyle>()
      {
        GetText = v => DisplayStyles[v],
        Orientation = Orientation.Vertical,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog)
      };
    }

    public static EnumRadioButtonList<ItemDisplayStyle> CreateItemDisplayStyleRadioList()
    {
      return new EnumRadioButtonList<ItemDisplayStyle>()
      {
        GetText = v => ItemDisplayStyles[v],
        Orientation = Orientation.Vertical,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog)
      };
    }

    /// <summary>
    /// Each caption is localized under its own numeric id. ItemDisplayStyles below uses different
    /// ids for the same English texts.
    /// </summary>
    public static Dictionary<TabControlDisplayStyle, string> DisplayStyles { get; } = new Dictionary<TabControlDisplayStyle, string>()
    {
      { TabControlDisplayStyle.Bitmap, Localization.LocalizeString("Image only", TabPanelUtilities.Assembly, 2006) },
      { TabControlDisplayStyle.Text, Localization.LocalizeString("Text only", TabPanelUtilities.Assembly, 2007) },
      { TabControlDisplayStyle.BitmapAndText, Localization.LocalizeString("Both image and text", TabPanelUtilities.Assembly, 2008) },
    };

    public static Dictionary<ItemDisplayStyle, string> ItemDisplayStyles { get; } = new Dictionary<ItemDisplayStyle, string>()
    {
      { ItemDisplayStyle.Bitmap, Localization.LocalizeString("Image only", TabPanelUtilities.Assembly, 2009) },
      { ItemDisplayStyle.Text, Localization.LocalizeString("Text only", TabPanelUtilities.Assembly, 2010) },
      { ItemDisplayStyle.BitmapAndText, Localization.LocalizeString("Both image and text", TabPanelUtilities.Assembly, 2011) },
    };
  }
}
