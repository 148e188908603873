/*
 * Exposes the global selection-menu settings in ChooseOneObjectSettings as change-notifying
 * properties for an options page, and runs the same settings as command-line options. Every setter
 * writes straight through to the shared settings, so edits take effect at once rather than on
 * apply. SetOriginalValues takes a snapshot of all fifteen settings, and Cancel writes that
 * snapshot back; the snapshot must be taken first for Cancel to restore anything meaningful.
 * RunScript drives a GetOption loop whose choices go through the same setters, and it calls Cancel
 * when the user cancels.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Eto.Forms;
using Eto.Drawing;

using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Holds no setting values of its own: each property getter reads ChooseOneObjectSettings
  /// directly, so values changed elsewhere show up on the next read.
  /// </summary>
  public class SelectionMenuViewModel : ViewModel
  {
    /// <summary>
    /// Stores only the document's runtime serial number, and Document resolves it on every access.
    /// </summary>
    uint m_docsn;

    public SelectionMenuViewModel(uint doc_sn)
    {
      m_docsn = doc_sn;
    }

    public RhinoDoc Document
    {
      // Looks the document up by serial number on each call instead of caching a reference.
      get { return RhinoDoc.FromRuntimeSerialNumber(m_docsn); }
    }

    public int XOffset
    {
      get { return ChooseOneObjectSettings.XOffset; }
      set
      {
        // Returns early on an unchanged value, so no setting is written and no change notification
        // is raised when a binding pushes back the same number; every setter below follows this
        // pattern.
        if (value == XOffset) return;

        ChooseOneObjectSettings.XOffset = value;
        RaisePropertyChanged(nameof(XOffset));
      }
    }

    public int YOffset
    {
      get { return ChooseOneObjectSettings.YOffset; }
      set
      {
        if (value == YOffset) return;

        ChooseOneObjectSettings.YOffset = value;
        RaisePropertyChanged(nameof(YOffset));
      }
    }

    public int MaxAutomaticHeight
    {
      get
      {
        // The view model calls this MaxAutomaticHeight, but the stored setting is
        // MaxAutoResizeItems.
        return ChooseOneObjectSettings.MaxAutoResizeItems;
      }
      set
      {
        if (value == MaxAutomaticHeight) return;

        ChooseOneObjectSettings.MaxAutoResizeItems = value;
        RaisePropertyChanged(nameof(MaxAutomaticHeight));
      }
    }

    public bool AutomaticResize
    {
      get { return ChooseOneObjectSettings.AutomaticResize; }
      set
      {
        if (value == AutomaticResize) return;

        ChooseOneObjectSettings.AutomaticResize = value;
        RaisePropertyChanged(nameof(AutomaticResize));
      }
    }

    public bool ShowTitlebarAndBorder
    {
      get { return ChooseOneObjectSettings.ShowTitlebarAndBorder; }
      set
      {
        if (value == ShowTitlebarAndBorder) return;

        ChooseOneObjectSettings.ShowTitlebarAndBorder = value;
        RaisePropertyChanged(nameof(ShowTitlebarAndBorder));
      }
    }

    public bool ShowObjectName
    {
      get { return ChooseOneObjectSettings.ShowObjectName; }
      set
      {
        if (value == ShowObjectName) return;

        ChooseOneObjectSettings.ShowObjectName = value;
        RaisePropertyChanged(nameof(ShowObjectName));
        // EnableObjectTypeDetails depends on this value, so its notification is raised here too,
        // or bound controls would keep a stale enabled state.
        RaisePropertyChanged(nameof(EnableObjectTypeDetails));
      }
    }

    public bool EnableObjectTypeDetails
    {
      // Derived and read-only: true when either name or type is shown. For example, with name off
      // and type on it is true; turning type off makes it false. Only the ShowObjectName and
      // ShowObjectType setters announce its change.
      get { return ChooseOneObjectSettings.ShowObjectType || ChooseOneObjectSettings.ShowObjectName; }
    }

    public bool ShowObjectType
    {
      get { return ChooseOneObjectSettings.ShowObjectType; }
      set
      {
        if (value == ShowObjectType) return;

        ChooseOneObjectSettings.ShowObjectType= value;
        RaisePropertyChanged(nameof(ShowObjectType));
        // Raised here for the same reason as in ShowObjectName: the derived flag reads this
        // setting too.
        RaisePropertyChanged(nameof(EnableObjectTypeDetails));
      }
    }

    public bool ShowObjectLayer
    {
      get { return ChooseOneObjectSettings.ShowObjectLayer; }
      set
      {
        if (value == ShowObjectLayer) return;

        ChooseOneObjectSettings.ShowObjectLayer = value;
        RaisePropertyChanged(nameof(ShowObjectLayer));
      }
    }

    public bool ShowObjectColor
    {
      get { return ChooseOneObjectSettings.ShowObjectColor; }
      set
      {
        if (value == ShowObjectColor) return;

        ChooseOneObjectSettings.ShowObjectColor = value;
        RaisePropertyChanged(nameof(ShowObjectColor));
      }
    }

    public bool ShowObjectTypeDetails
    {
      get { return ChooseOneObjectSettings.ShowObjectTypeDetails; }
      set
      {
        if (value == ShowObjectTypeDetails) return;

        ChooseOneObjectSettings.ShowObjectTypeDetails = value;
        RaisePropertyChanged(nameof(ShowObjectTypeDetails));
      }
    }

    public bool ShowAllOption
    {
      get { return ChooseOneObjectSettings.ShowAllOption; }
      set
      {
        if (value == ShowAllOption) return;

        ChooseOneObjectSettings.ShowAllOption = value;
        RaisePropertyChanged(nameof(ShowAllOption));
      }
    }

    public bool DynamicHighlight
    {
      get { return ChooseOneObjectSettings.DynamicHighlight; }
      set
      {
        if (value == DynamicHighlight) return;

        ChooseOneObjectSettings.DynamicHighlight = value;
        RaisePropertyChanged(nameof(DynamicHighlight));
      }
    }

    public bool UseCustomColor
    {
      get { return ChooseOneObjectSettings.UseCustomColor; }
      set
      {
        if (value == UseCustomColor) return;

        ChooseOneObjectSettings.UseCustomColor = value;
        RaisePropertyChanged(nameof(UseCustomColor));
      }
    }

    public Color HighlightColor
    {
      // The setting is stored as a System.Drawing color and converted to an Eto color on every
      // read.
      get { return ChooseOneObjectSettings.HighlightColor.ToEto(); }
      set
      {
        // The comparison is done on Eto colors, so an equal converted value skips both the write
        // and the notification.
        if (value == HighlightColor) return;

        // Converted back to a System.Drawing color before it is stored.
        ChooseOneObjectSettings.HighlightColor = value.ToSystemDrawing();
        RaisePropertyChanged(nameof(HighlightColor));
      }
    }

    public bool FollowCursor
    {
      get { return ChooseOneObjectSettings.FollowCursor; }
      set
      {
        if (value == FollowCursor) return;

        ChooseOneObjectSettings.FollowCursor = value;
        RaisePropertyChanged(nameof(FollowCursor));
      }
    }

    /// <summary>
    /// Snapshot fields filled by SetOriginalValues and read only by Cancel. Until SetOriginalValues
    /// runs they hold the language defaults of zero, false and a default Color.
    /// </summary>
    int _origXOffset;
    int _origYOffset;
    int _origMaxAutomaticHeight;
    bool _origAutomaticResize;
    bool _origShowTitlebarAndBorder;
    bool _origShowObjectName;
    bool _origShowObjectType;
    bool _origShowObjectLayer;
    bool _origShowObjectColor;
    bool _origShowObjectTypeDetails;
    bool _origShowAllOption;
    bool _origDynamicHighlight;
    bool _origUseCustomColor;
    Eto.Drawing.Color _origHighlightColor;
    bool _origFollowCursor;

    /// <summary>
    /// Should be called when editing begins, so Cancel has the values to return to. Calling it
    /// again replaces the earlier snapshot.
    /// </summary>
    public void SetOriginalValues()
    {
      _origXOffset = ChooseOneObjectSettings.XOffset;
      _origYOffset = ChooseOneObjectSettings.YOffset;
      _origMaxAutomaticHeight = ChooseOneObjectSettings.MaxAutoResizeItems;
      _origAutomaticResize = ChooseOneObjectSettings.AutomaticResize;
      _origShowTitlebarAndBorder = ChooseOneObjectSettings.ShowTitlebarAndBorder;
      _origShowObjectName = ChooseOneObjectSettings.ShowObjectName;
      _origShowObjectType = ChooseOneObjectSettings.ShowObjectType;
      _origShowObjectLayer = ChooseOneObjectSettings.ShowObjectLayer;
      _origShowObjectColor = ChooseOneObjectSettings.ShowObjectColor;
      _origShowObjectTypeDetails = ChooseOneObjectSettings.ShowObjectTypeDetails;
      _origShowAllOption = ChooseOneObjectSettings.ShowAllOption;
      _origDynamicHighlight = ChooseOneObjectSettings.DynamicHighlight;
      _origUseCustomColor = ChooseOneObjectSettings.UseCustomColor;
      // The color is kept in Eto form here and converted back in Cancel.
      _origHighlightColor = ChooseOneObjectSettings.HighlightColor.ToEto();
      _origFollowCursor = ChooseOneObjectSettings.FollowCursor;
    }

    /// <summary>
    /// Writes directly to ChooseOneObjectSettings rather than through the properties, so no
    /// property-changed notifications are raised for the restored values.
    /// </summary>
    public void Cancel()
    {
      ChooseOneObjectSettings.XOffset = _origXOffset;
      ChooseOneObjectSettings.YOffset = _origYOffset;
      ChooseOneObjectSettings.MaxAutoResizeItems = _origMaxAutomaticHeight;
      ChooseOneObjectSettings.AutomaticResize = _origAutomaticResize;
      ChooseOneObjectSettings.ShowTitlebarAndBorder = _origShowTitlebarAndBorder;
      ChooseOneObjectSettings.ShowObjectName = _origShowObjectName;
      ChooseOneObjectSettings.ShowObjectType = _origShowObjectType;
      ChooseOneObjectSettings.ShowObjectLayer = _origShowObjectLayer;
      ChooseOneObjectSettings.ShowObjectColor = _origShowObjectColor;
      ChooseOneObjectSettings.ShowObjectTypeDetails = _origShowObjectTypeDetails;
      ChooseOneObjectSettings.ShowAllOption = _origShowAllOption;
      ChooseOneObjectSettings.DynamicHighlight = _origDynamicHighlight;
      ChooseOneObjectSettings.UseCustomColor = _origUseCustomColor;
      ChooseOneObjectSettings.HighlightColor = _origHighlightColor.ToSystemDrawing();
      ChooseOneObjectSettings.FollowCursor = _origFollowCursor;
    }

    /// <summary>
    /// Replaces all settings at once with the state returned by GetDefaultState. Like Cancel, it
    /// bypasses the property setters and raises no change notifications.
    /// </summary>
    public void Defaults()
    {
      ChooseOneObjectSettings.UpdateFromState(ChooseOneObjectSettings.GetDefaultState());
    }

    /// <summary>
    /// Shows every setting as a command-line option, seeded from the current property values.
    /// Pressing Enter ends with Success and keeps all changes. Cancelling restores the snapshot
    /// through Cancel and returns Result.Cancel. Any other Get result prints a message and falls
    /// out of the loop with Result.Failure.
    /// </summary>
    public Result RunScript(RhinoDoc doc)
    {
      // Localizable strings for pages toggle options
      var localizedNo = Localization.LocalizeCommandOptionValue("No", 1545);
      // The same localized No/Yes pair labels every toggle option below.
      var localizedYes = Localization.LocalizeCommandOptionValue("Yes", 1546);

      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose selection property", 3051));
      // Accepting nothing lets a bare Enter return GetResult.Nothing, which is the normal way to
      // finish. Typed strings are refused.
      go.AcceptNothing(true);
      go.AcceptString(false);

      // create options

      var followCursorToggle = new OptionToggle(FollowCursor, localizedNo, localizedYes);
      // Each option object is passed by ref so GetOption can update its CurrentValue when the user
      // picks it. The returned index is kept to tell options apart in the loop.
      var followCursor_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("FollowCursor",3056), ref followCursorToggle);

      var xOffsetOption = new OptionInteger(XOffset);
      var xOffset_index = go.AddOptionInteger(Localization.LocalizeCommandOptionName("XOffset", 3057), ref xOffsetOption, Localization.LocalizeString("X offset", 3052));

      var yOffsetOption = new OptionInteger(YOffset);
      var yOffset_index = go.AddOptionInteger(Localization.LocalizeCommandOptionName("YOffset", 3058), ref yOffsetOption, Localization.LocalizeString("Y offset", 3053));

      var automaticHeightToggle = new OptionToggle(AutomaticResize, localizedNo, localizedYes);
      var automaticHeight_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("AutomaticHeight", 3059), ref automaticHeightToggle);

      var maxAutomaticHeightOption = new OptionInteger(MaxAutomaticHeight);
      var maxAutomaticHeight_index = go.AddOptionInteger(Localization.LocalizeCommandOptionName("MaxAutomaticHeight", 3060), ref maxAutomaticHeightOption, Localization.LocalizeString("Max automatic height", 3054));

      var showTitlebarAndBorderToggle = new OptionToggle(ShowTitlebarAndBorder, localizedNo, localizedYes);
      var showTitlebarAndBorder_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowTitlebarAndBorder", 3061), ref showTitlebarAndBorderToggle);

      var showObjectNameToggle = new OptionToggle(ShowObjectName, localizedNo, localizedYes);
      var showObjectName_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowObjectName", 3062), ref showObjectNameToggle);

      var showObjectTypeToggle = new OptionToggle(ShowObjectType, localizedNo, localizedYes);
      var showObjectType_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowObjectType", 3063), ref showObjectTypeToggle);

      var showObjectLayerToggle = new OptionToggle(ShowObjectLayer, localizedNo, localizedYes);
      var showObjectLayer_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowObjectLayer", 3064), ref showObjectLayerToggle);

      var showObjectColorToggle = new OptionToggle(ShowObjectColor, localizedNo, localizedYes);
      var showObjectColor_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowObjectColor", 3065), ref showObjectColorToggle);

      var showObjectTypeDetailsToggle = new OptionToggle(ShowObjectTypeDetails, localizedNo, localizedYes);
      var showObjectTypeDetails_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowObjectTypeDetails", 3066), ref showObjectTypeDetailsToggle);

      var showAllOptionToggle = new OptionToggle(ShowAllOption, localizedNo, localizedYes);
      var showAllOption_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowAllOption", 3067), ref showAllOptionToggle);

      var dynamicHighlightToggle = new OptionToggle(DynamicHighlight, localizedNo, localizedYes);
      var dynamicHighlight_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("DynamicHighlight", 3068), ref dynamicHighlightToggle);

      var useCustomColorToggle = new OptionToggle(UseCustomColor, localizedNo, localizedYes);
      var useCustomColor_index = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseCustomColor", 3069), ref useCustomColorToggle);

      // The option works with System.Drawing colors, so the Eto value from the property is
      // converted first.
      var highlightColorOption = new OptionColor(HighlightColor.ToSystemDrawing());
      var highlightColor_index = go.AddOptionColor(Localization.LocalizeCommandOptionName("HighlightColor", 3070), ref highlightColorOption, Localization.LocalizeString("Highlight Color", 3055));

      // Starts as Option so the loop runs at least once; it keeps going only while Get reports an
      // option choice.
      GetResult res = GetResult.Option;
      while (res == GetResult.Option)
      {
        res = go.Get();

        switch (res)
        {
          case GetResult.Cancel:
            // Restores the values saved by SetOriginalValues, which the caller must have run
            // beforehand.
            Cancel();
            return Result.Cancel;
          case GetResult.Nothing: // finished
            return Result.Success;
          case GetResult.Option:
            // The chosen option is matched by comparing its Index with each index recorded when
            // the options were added.
            CommandLineOption cmdOption = go.Option();
            
            if (cmdOption == null)
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Command option error", 1523));
            }
            else if (followCursor_index == cmdOption.Index)
            {
              // Copying CurrentValue through the property setter stores the setting and raises
              // change notifications, so the options page stays in step with the command line.
              FollowCursor = followCursorToggle.CurrentValue;
            }
            else if (xOffset_index == cmdOption.Index)
            {
              XOffset = xOffsetOption.CurrentValue;
            }
            else if (yOffset_index == cmdOption.Index)
            {
              YOffset = yOffsetOption.CurrentValue;
            }
            else if (automaticHeight_index == cmdOption.Index)
            {
              AutomaticResize = automaticHeightToggle.CurrentValue;
            }
            else if (maxAutomaticHeight_index == cmdOption.Index)
            {
              MaxAutomaticHeight = maxAutomaticHeightOption.CurrentValue;
            }
            else if (showTitlebarAndBorder_index == cmdOption.Index)
            {
              ShowTitlebarAndBorder = showTitlebarAndBorderToggle.CurrentValue;
            }
            else if (showObjectName_index == cmdOption.Index)
            {
              ShowObjectName = showObjectNameToggle.CurrentValue;
            }
            else if (showObjectType_index == cmdOption.Index)
            {
              ShowObjectType = showObjectTypeToggle.CurrentValue;
            }
            else if (showObjectLayer_index == cmdOption.Index)
            {
              ShowObjectLayer = showObjectLayerToggle.CurrentValue;
            }
            else if (showObjectColor_index == cmdOption.Index)
            {
              ShowObjectColor = showObjectColorToggle.CurrentValue;
            }
            else if (showObjectTypeDetails_index == cmdOption.Index)
            {
              ShowObjectTypeDetails = showObjectTypeDetailsToggle.CurrentValue;
            }
            else if (showAllOption_index == cmdOption.Index)
            {
              ShowAllOption = showAllOptionToggle.CurrentValue;
            }
            else if (dynamicHighlight_index == cmdOption.Index)
            {
              DynamicHighlight = dynamicHighlightToggle.CurrentValue;
            }
            else if (useCustomColor_index == cmdOption.Index)
            {
              UseCustomColor = useCustomColorToggle.CurrentValue;
            }
            else if (highlightColor_index == cmdOption.Index)
            {
              // The option returns a System.Drawing color, which is converted to Eto for the
              // property.
              HighlightColor = highlightColorOption.CurrentValue.ToEto();
            }
              // Ends the switch only; res is still Option, so the loop prompts again.
              break;
          default:
            // After this message res is not Option, so the loop ends and the method returns
            // Result.Failure.
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid command option type", 1522));
            break;
        }
      }

      return Result.Failure;
    }
  }
}
