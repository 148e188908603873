/*
 * Shows a semi-modal Eto dialog for a SubD loft command and keeps its checkboxes and number fields
 * in sync with a named-parameter bag that it shares with the host command. The host calls
 * ShowCommandDialogHook with that bag. The hook wraps the bag in ArgsSubDLoft, makes it the
 * dialog's data context, and writes the dialog result back into the same bag. Each ArgsSubDLoft
 * property reads and writes the bag under its own name. Each real change raises a property-change
 * notification and calls the host's update callback.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Rhino.UI.DialogPanels
{
  class PageNumberUndoRecord : Dictionary<uint, int>
  {
  }

  /// <summary>
  /// All controls bind to ArgsSubDLoft through DataContext, so edited values go straight into the
  /// host's parameter bag rather than being kept on the dialog.
  /// </summary>
  internal sealed class SubDLoftCommandDialog : CommandDialog
  {
    public NumericUpDownWithUnitParsing edit_shapesegs;

    /// <summary>
    /// When no document matches the serial number, the dialog is not shown and "result" is written
    /// as Result.Failure. Otherwise "result" holds whatever ShowSemiModal returned.
    /// </summary>
    public static void ShowCommandDialogHook(object sender, NamedParametersEventArgs args)
    {
      args.TryGetUnsignedInt("docSerialNumber", out uint serialNumber);
      var doc = RhinoDoc.FromRuntimeSerialNumber(serialNumber);
      Result rc = Rhino.Commands.Result.Failure;
      if (doc is not null)
      {
        var loftArgs = new ArgsSubDLoft(args);
        var dlg = new SubDLoftCommandDialog(doc, loftArgs)
        { Owner = RhinoEtoApp.MainWindow };
        rc = dlg.ShowSemiModal(doc, RhinoEtoApp.MainWindow);
      }
      args.Set("result", (int)rc);
    }

    private ArgsSubDLoft Args { get; }

    private SubDLoftCommandDialog(RhinoDoc doc, ArgsSubDLoft args)
    {
      Args = args;
      // Setting DataContext here lets every BindDataContext call below resolve against this
      // ArgsSubDLoft once the controls are placed in Content.
      DataContext = Args;
      this.SetPositionType(this.GetType());

      Title = Localization.LocalizeString ("SubD Loft", 719);

      // Once the dialog is visible, the host update callback runs with the current parameters, so
      // the command state matches the values the controls start with.
      this.Shown += (sender, dlgargs) =>
      {
        Args.CallUpdateCommand();
      };

      var subDCorners = new CheckBox {
              Text = Localization.LocalizeString ("Corners", 720)
          };
      subDCorners.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.SubDCorners );

      var closedLoft = new CheckBox {
              Text = Localization.LocalizeString ("Closed", 721)
          };
      closedLoft.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.ClosedLoft );

      var subDCreases = new CheckBox {
              Text = Localization.LocalizeString ("Creases", 728)
          };
      subDCreases.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.SubDCreases );

      var shapeSegsLabel = new Label {
              Text = Localization.LocalizeString ("Natural shape segments: ", 722)
          };

      // Starts with the "(varies)" text, then follows ShapeNaturalCountString.
      var natural_counts = new Label
      {
        Text = Args.varies_string,
      };
      natural_counts.BindDataContext(c => c.Text, (ArgsSubDLoft m) => m.ShapeNaturalCountString);

      var shapeAdjustHeader = new CheckBox {
              Text = Localization.LocalizeString ("Adjust shape segments", 727)
          };
      shapeAdjustHeader.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.AdjustPointCount );

      var adjustedSegsLabel = new Label {
              Text = Localization.LocalizeString ("Adjusted shape segments: ", 723)
          };
      // The minimum is 0 here, while divisions between shapes below have a minimum of 1. The field
      // is enabled only while AdjustPointCount is true.
      edit_shapesegs = new NumericUpDownWithUnitParsing(true) {
              Increment = 1,
              Width = 20,
              DecimalPlaces = 0,
              MinValue = 0
          };
      edit_shapesegs.ValueBinding.BindDataContext((ArgsSubDLoft m)=>m.ShapeSegments);
      edit_shapesegs.BindDataContext(c=>c.Enabled, (ArgsSubDLoft m)=>m.AdjustPointCount );

      var spanDivisionsLabel = new Label {
              Text = Localization.LocalizeString("Divisions between shapes: ", 729)
          };

      var loftSpanDivisions = new NumericUpDownWithUnitParsing(true) {
              Increment = 1,
              Width = 20,
              DecimalPlaces = 0,
              MinValue = 1
          };
      loftSpanDivisions.ValueBinding.BindDataContext((ArgsSubDLoft m)=>m.LoftSpanDivisions);

      var joinLoft = new CheckBox {
              Text = Localization.LocalizeString ("Join", 724)
          };
      joinLoft.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.JoinLoft );
      joinLoft.BindDataContext(c => c.Enabled, (ArgsSubDLoft m) => m.EnableJoinLoft);

      var smoothJoin = new CheckBox {
              Text = Localization.LocalizeString ("Smooth", 725)
          };
      smoothJoin.BindDataContext(c=>c.Checked, (ArgsSubDLoft m)=>m.SmoothJoin );
      // Smooth is enabled only when joining is possible and Join is checked.
      smoothJoin.BindDataContext(c => c.Enabled, (ArgsSubDLoft m) => m.EnableSmoothJoin);

      Content = new RhinoDialogTableLayout(false)
      {
        Rows =
        {
          subDCorners,
          subDCreases,
          closedLoft,
          new TableRow { Cells = { shapeSegsLabel, natural_counts, null } },

  // setting ShapeSegments is only valid when "Adjust shape segments" selected.
          shapeAdjustHeader,
          new TableRow { Cells = { adjustedSegsLabel, edit_shapesegs, null } },

          new TableRow { Cells = { spanDivisionsLabel, loftSpanDivisions, null } },

          new TableRow { Cells = { joinLoft, smoothJoin, null } },
          null, //using this as the ok button is in a column with all the rows.
        },
      };
    }

  }

  /// <summary>
  /// Stores every bound value in the host's NamedParametersEventArgs, keyed by the property name
  /// that CallerMemberName passes to the private Get and Set helpers.
  /// </summary>
  internal sealed class ArgsSubDLoft : ViewModel
  {
    public string varies_string = Localization.LocalizeString("(varies)", 726);

    public ArgsSubDLoft(NamedParametersEventArgs args)
    {
      this.Args = args;
    }

    public NamedParametersEventArgs Args { get; }

    public string ShapeNaturalCountString
    {
      get
      {
        // Zero means there is no single count. For example, 0 shows the localized "(varies)" and 6
        // shows "6".
        uint snscount = ShapeNaturalSegCount;
        if (snscount == 0)
          return varies_string;
        else
          return snscount.ToString();
      }
    }

    public bool ClosedLoft
    {
      get => Get(false)!;
      set => Set(value);
    }

    public bool SubDCorners
    {
      get => Get(false)!;
      set => Set(value);
    }

    public bool SubDCreases
    {
      get => Get(false)!;
      set {
        // Returning early on an unchanged value avoids clearing AdjustPointCount and calling the
        // host for a no-op.
        if (value == Get(false))
          return;

        // Creases and adjusted segment counts exclude each other. Turning creases on clears
        // AdjustPointCount without a host call, so the Set below makes the only update call.
        if (value == true)
        {
          Set(false, "AdjustPointCount", false);
        }

        Set(value);
      }
    }
    public bool AdjustPointCount
    {
      get => Get(false)!;
      set {
        if (value == Get(false))
          return;

        // Mirrors SubDCreases: enabling this option silently clears SubDCreases before storing the
        // new value.
        if (value == true)
        {
          Set(false, "SubDCreases", false);
        }

        Set(value);
      }
    }

    public uint ShapeSegments
    {
      get => Get(0U);
      set
      {
        // Set returns true only when the stored value changed. The extra notification goes through
        // AsyncInvoke, so bound controls re-read the value after the current UI event finishes.
        if (Set(value))
        {
          Eto.Forms.Application.Instance.AsyncInvoke(() => RaisePropertyChanged(nameof(ShapeSegments)));
        }
      }
    }

    public uint ShapeNaturalSegCount
    {
      get => Get(0U);
      set => Set(value);
    }

    public uint LoftSpanDivisions
    {
      get => Get(0U);
      set => Set(value);
    }

    /// <summary>
    /// Every read calls the host's CanJoinLoft callback, which also raises change notifications for
    /// this property and EnableSmoothJoin. The result additionally requires the stored CanJoinLoft.
    /// </summary>
    public bool EnableJoinLoft
    {
      get
      {
        //keep these percolating to the UI in real-time
        return CallCanJoinLoft() && CanJoinLoft;
      }
    }

    public bool EnableSmoothJoin
    {
      get => CanJoinLoft && JoinLoft;
    }

    /// <summary>
    /// There is no setter, so the value comes only from the bag, and a missing entry counts as
    /// true.
    /// </summary>
    public bool CanJoinLoft
    {
      get => Get(true)!;
    }

    public bool JoinLoft
    {
      get => Get(true)!;
      set
      {
        Set(value);
        // This is raised even when Set found no change, because Smooth's enabled state depends on
        // JoinLoft.
        this.RaisePropertyChanged(nameof(EnableSmoothJoin));
      }
    }

    public bool SmoothJoin
    {
      get => Get(true)!;
      set => Set(value);
    }

    /// <summary>
    /// Writes only when the value differs from the stored bool; a missing entry always counts as
    /// different. It then notifies bindings and, unless bCallUpdate is false, calls the host
    /// update.
    /// </summary>
    private void Set(bool value, [CallerMemberName] string? propertyName = null, bool bCallUpdate = true)
    {
      Debug.Assert(propertyName is not null);

      if (Args.TryGetBool(propertyName, out bool currentValue))
      {
        if (currentValue == value) return;
      }

      Args.Set(propertyName, value);
      RaisePropertyChanged(propertyName);
      if (bCallUpdate)
        CallUpdateCommand();
    }
    /// <summary>
    /// Returns defaultValue when the bag has no bool under this name, so each property's own
    /// default applies until a value is stored.
    /// </summary>
    private bool Get(bool defaultValue, [CallerMemberName] string? propertyName = null)
    {
      Debug.Assert(propertyName is not null);
      if (!Args.TryGetBool(propertyName, out bool currentValue))
        return defaultValue;
      return currentValue;
    }

    /// <summary>
    /// Same as the bool overload, but it reports whether a value was written, which ShapeSegments
    /// uses.
    /// </summary>
    private bool Set(uint value, [CallerMemberName] string? propertyName = null, bool bCallUpdate = true)
    {
      Debug.Assert(propertyName is not null);

      if (Args.TryGetUnsignedInt(propertyName, out uint currentValue))
      {
        if (currentValue == value) return false;
      }

      Args.Set(propertyName, value);
      RaisePropertyChanged(propertyName);
      if (bCallUpdate)
        CallUpdateCommand();

      return true;
    }

    private uint Get(uint defaultValue, [CallerMemberName] string? propertyName = null)
    {
      Debug.Assert(propertyName is not null);
      if (!Args.TryGetUnsignedInt(propertyName, out uint currentValue))
        return defaultValue;
      return currentValue;
    }

    internal void CallUpdateCommand()
    {
      // The callback's return value is discarded; only its effect on the host command matters
      // here.
      _ = HostUtils.ExecuteNamedCallback("CCommandSDLoft::UpdateHook", Args);
    }

    /// <summary>
    /// The host decides whether joining is possible. Both enable flags are announced so that Join
    /// and Smooth refresh after each query.
    /// </summary>
    internal bool CallCanJoinLoft()
    {
      var result = HostUtils.ExecuteNamedCallback("CCommandSDLoft::CanJoinLoft", Args);

      RaisePropertyChanged(nameof(EnableJoinLoft));
      RaisePropertyChanged(nameof(EnableSmoothJoin));

      return result;
    }

  }
}
