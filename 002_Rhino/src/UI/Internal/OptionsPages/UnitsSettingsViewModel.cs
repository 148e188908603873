/*
 * Backs a units options page for either the model or the layout (page) space of one document,
 * found again on each use by its runtime serial number. Initialize copies the document's unit
 * system, display mode, precision, tolerances and custom-unit data into working fields, and also
 * into "original" copies. The bound UI or the command-line RunScript then edits only the working
 * fields through the properties. OnApply asks whether to scale geometry when the units change,
 * then writes every working value back through AdjustUnitSystemHelper, while OnCancel restores the
 * originals. On macOS a unit change is applied at once and the fields are re-read, and a mixed
 * metric/imperial warning is shown at most once per process.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Annotations;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  public class UnitsSettingsViewModel : ViewModel
  {
    /// <summary>
    /// Static, so it is shared by every instance; the first ChangeUnits call that gets past the
    /// persistent opt-out sets it false, and no later instance in the process shows the mixed-units
    /// warning again.
    /// </summary>
    static bool ShowMixedUnitsWarningOnce = true;

    #region fields

    /// <summary>
    /// Runtime serial number of the document; the Document property resolves it on every access
    /// instead of keeping a RhinoDoc reference.
    /// </summary>
    private uint m_docsn;

    private UnitsSettingsTabPage _tabpage;

    /// <summary>
    /// Localized labels that UnitsTypeString and OtherTypeString choose between, depending on
    /// IsPageSettings.
    /// </summary>
    private string model_str = Localization.LocalizeString("Model", 2227);
    private string layout_str = Localization.LocalizeString("Layout", 1521);

    /// <summary>
    /// Set by Initialize when the document's tolerance was below the minimum and got clamped; read
    /// by the two Display...Messagebox methods.
    /// </summary>
    private bool _tooSmallAbsoluteToleranceDetected = false;
    private bool _tooSmallAngleToleranceDetected = false;
    /// <summary>
    /// Re-entrancy guard: it makes a nested OnApply return at once and stops OnShowPage from
    /// re-reading the document during an apply.
    /// </summary>
    private bool m_InOnApply = false;

    /// <summary>
    /// Assigned by AdjustUnitSystemHelper from its boxed extra argument.
    /// </summary>
    private bool _scale = false;
    /// <summary>
    /// _units is the working value, _originalUnits is the snapshot used for cancel and change
    /// detection, and _previousUnits is the value before the last accepted change, used in the
    /// warning text.
    /// </summary>
    private UnitSystem _units;
    private UnitSystem _originalUnits;
    private UnitSystem _previousUnits;
    private int _displayPrecision;
    private int _originalDisplayPrecision;
    /// <summary>
    /// Holds a DistanceDisplayMode as an int; RunScript also uses it directly as the index into its
    /// Decimal, Fractional, FeetInches option list and stores the chosen index back into it.
    /// </summary>
    private int _displayMode;
    private int _originalDisplayMode;

    /// <summary>
    /// Placeholder default only; Initialize always overwrites it with the document's value.
    /// </summary>
    double _absoluteTolerance = 0.001;
    double _originalAbsoluteTolerance = 0.001;

    double _angleToleranceInDegrees;
    double _originalAngleToleranceInDegrees;

    /// <summary>
    /// Custom unit name as three values: the working value, the value before the most recent edit,
    /// and the snapshot taken by Initialize.
    /// </summary>
    string _customUnitsString;
    string _lastCustomUnitsString;
    string _originalCustomUnitsString;

    /// <summary>
    /// Custom unit length in meters, in the same working, last and original roles as the name
    /// fields above.
    /// </summary>
    double _customMetersPerCustomUnit = 1.0;
    double _lastMetersPerCustomUnit = 1.0;
    double _originalMetersPerCustomUnit = 1.0;

    #endregion

    #region constructor

    /// <summary>
    /// IsPageSettings and m_docsn are assigned before Initialize runs, because Initialize reads the
    /// document through both of them.
    /// </summary>
    public UnitsSettingsViewModel(OptionsPageHost host, UnitsSettingsTabPage tabpage, uint doc_sn, bool isPageSettings)
    {
      _tabpage = tabpage;
      Host = host;
      m_docsn = doc_sn;
      IsPageSettings = isPageSettings;

      Initialize();
    }

    public UnitsSettingsTabPage TabPage
    {
      get { return _tabpage; }
    }

    #endregion

    #region properties

    OptionsPageHost Host { get; }

    #endregion

    #region methods

    /// <summary>
    /// Takes the snapshot that OnApply compares against and OnCancel restores. Each value is stored
    /// in both the working and the original field, so a freshly initialized page counts as
    /// unchanged.
    /// </summary>
    private void Initialize()
    {
      _originalDisplayMode = _displayMode = (int)(IsPageSettings ? Document.PageDistanceDisplayMode : Document.ModelDistanceDisplayMode);
      _originalUnits = _units = _previousUnits = IsPageSettings ? Document.PageUnitSystem : Document.ModelUnitSystem;
      _originalDisplayPrecision = _displayPrecision = IsPageSettings ? Document.PageDistanceDisplayPrecision : Document.ModelDistanceDisplayPrecision;

      _originalAbsoluteTolerance = _absoluteTolerance = IsPageSettings ? Document.PageAbsoluteTolerance : Document.ModelAbsoluteTolerance;
      // Example: a stored tolerance of 1e-9 becomes 0.001 and sets the flag. The clamped value
      // goes into the original as well and is written to the document at once, so a later cancel
      // cannot bring the tiny value back.
      if (1e-07 > _absoluteTolerance)
      {
        _tooSmallAbsoluteToleranceDetected = true;
        _originalAbsoluteTolerance = _absoluteTolerance = 0.001;

        if (IsPageSettings)
          Document.PageAbsoluteTolerance = _absoluteTolerance;
        else
          Document.ModelAbsoluteTolerance = _absoluteTolerance;
      }

      _originalAngleToleranceInDegrees = _angleToleranceInDegrees = IsPageSettings ? Document.PageAngleToleranceDegrees : Document.ModelAngleToleranceDegrees;
      // Same clamping for angles: for example, 0.001 degrees becomes 0.01, and the document is
      // updated immediately.
      if (0.01 > _angleToleranceInDegrees)
      {
        _tooSmallAngleToleranceDetected = true;
        _originalAngleToleranceInDegrees = _angleToleranceInDegrees = 0.01;

        if (IsPageSettings)
          Document.PageAngleToleranceDegrees = _angleToleranceInDegrees;
        else
          Document.ModelAngleToleranceDegrees = _angleToleranceInDegrees;
      }

      // Custom name and ratio are read only when the current unit system is custom; otherwise they
      // keep their earlier values, or the defaults of null and 1.0.
      if (CustomEnabled)
      {
        Document.GetCustomUnitSystem(!IsPageSettings, out _customUnitsString, out _customMetersPerCustomUnit);
        // Reads through the CustomUnitsString getter, so an empty or null document name is stored
        // as the localized "Custom units" label rather than as empty.
        _originalCustomUnitsString = _lastCustomUnitsString = CustomUnitsString;
        _originalMetersPerCustomUnit = _lastMetersPerCustomUnit = _customMetersPerCustomUnit;
      }
    }

    public void DisplayAbsoluteToleranceMessagebox()
    {
      // Shows a message only when Initialize clamped the tolerance; UnitsTypeString names the
      // space as Model or Layout.
      if (_tooSmallAbsoluteToleranceDetected)
        MessageBox.Show(string.Format(Localization.LocalizeString("{0} absolute tolerance was less than 1e-7.  Resetting to 0.001.", 2327), UnitsTypeString), MessageBoxType.Information);
    }

    public void DisplayAngleToleranceMessagebox()
    {
      if (_tooSmallAngleToleranceDetected)
        MessageBox.Show(string.Format(Localization.LocalizeString("{0} angle tolerance was less than 0.01.  Resetting to 0.01.", 2328), UnitsTypeString), MessageBoxType.Information);
    }

    public void OnShowPage()
    {
      // On macOS the page re-reads the document each time it is shown, except while an apply is
      // running, when Initialize would overwrite values that are being written.
      if (HostUtils.RunningOnOSX && !m_InOnApply)
        Initialize();
    }

    private string UnitName(UnitSystem us)
    {
      return Localization.UnitSystemName(us, true, false, false);
    }

    public string CurrentUnitName()
    {
      return Localization.UnitSystemName(_units, true, false, false);
    }

    public string PreviousUnitName()
    {
      return Localization.UnitSystemName(_previousUnits, true, false, false);
    }

    /// <summary>
    /// Callback with the signature RunProxyCommand needs; OnApply also calls it directly. It
    /// converts the working unit system to a LengthUnit, with custom units expressed in meters, and
    /// adjusts the document's length units, scaling geometry if extra is true. It then writes
    /// precision, tolerances and display mode to the space chosen by IsPageSettings. These are
    /// written after the unit adjustment, so the page's values are the final ones.
    /// </summary>
    Rhino.Commands.Result AdjustUnitSystemHelper(RhinoDoc doc, Rhino.Commands.RunMode mode, object extra)
    {
      if (doc == null)
        return Rhino.Commands.Result.Failure;

      var unit_system = Rhino.LengthUnit.FromKnownUnitSystem(_units);
      if (CustomEnabled)
        unit_system = Rhino.LengthUnit.FromCustomUnitSystem(_customUnitsString ?? "", _customMetersPerCustomUnit, UnitSystem.Meters);

      // Any extra that is not a boxed bool counts as "do not scale".
      _scale = (extra is bool) && (bool)extra;
      doc.AdjustLengthUnits(!IsPageSettings, unit_system, _scale);

      if (IsPageSettings)
      {
        doc.PageDistanceDisplayPrecision = _displayPrecision;
        doc.PageAbsoluteTolerance = _absoluteTolerance;
        doc.PageAngleToleranceDegrees = _angleToleranceInDegrees;
      }
      else
      {
        doc.ModelDistanceDisplayPrecision = _displayPrecision;
        doc.ModelAbsoluteTolerance = _absoluteTolerance;
        doc.ModelAngleToleranceDegrees = _angleToleranceInDegrees;
      }

      if (IsPageSettings)
        doc.PageDistanceDisplayMode = (DistanceDisplayMode)_displayMode;
      else
        doc.ModelDistanceDisplayMode = (DistanceDisplayMode)_displayMode;

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Works in three steps: ask about scaling if needed, then push all working values to the
    /// document, then clear the re-entrancy guard. bScripted selects the command-line prompt
    /// instead of the dialog.
    /// </summary>
    public void OnApply(bool bScripted = false)
    {
      if (m_InOnApply) return;
      m_InOnApply = true;

      bool bScale = false;
      // A prompt is needed when the unit system changed, or when both old and new are custom but
      // the meters-per-unit differs. Example: custom with 0.3 m per unit changed to custom with
      // 0.5 m per unit still prompts.
      if ((_originalUnits != _units) || (UnitSystem.CustomUnits == _originalUnits && UnitSystem.CustomUnits == _units && _originalMetersPerCustomUnit != _customMetersPerCustomUnit))
      {
        var result = PromptToScaleGeometry(_originalUnits, (UnitSystem.CustomUnits == _originalUnits) ? _originalCustomUnitsString : UnitName(_originalUnits), _units, (UnitSystem.CustomUnits == _units) ? _customUnitsString : UnitName(_units), ref bScale, bScripted);
        if (DialogResult.Cancel == result)
        {
          // Cancelling the scale prompt undoes the whole page, restoring the document to the
          // snapshot, and writes nothing.
          OnCancel();
          m_InOnApply = false;
          return;
        }
      }

      // Outside a running command the helper is run inside a proxy command; inside one it is
      // called directly, with bScale boxed as the extra argument.
      if (!Rhino.Commands.Command.InCommand())
        Rhino.Commands.Command.RunProxyCommand(AdjustUnitSystemHelper, Document, bScale);
      else
        AdjustUnitSystemHelper(Document, bScripted ? RunMode.Scripted : RunMode.Interactive, bScale);

      m_InOnApply = false;
    }

    /// <summary>
    /// Writes the snapshot values back to the document. The working fields are left unchanged. A
    /// custom original is restored with SetCustomUnitSystem, whose first argument is true for model
    /// and false for page, and any other original is restored through the unit-system property.
    /// </summary>
    public void OnCancel()
    {
      if (IsPageSettings)
      {
        Document.PageDistanceDisplayMode = (DistanceDisplayMode)_originalDisplayMode;
        if (UnitSystem.CustomUnits == _originalUnits)
          Document.SetCustomUnitSystem(false, _originalCustomUnitsString, _originalMetersPerCustomUnit, false);
        else
          Document.PageUnitSystem = _originalUnits;
        Document.PageDistanceDisplayPrecision = _originalDisplayPrecision;
        Document.PageAbsoluteTolerance = _originalAbsoluteTolerance;
        Document.PageAngleToleranceDegrees = _originalAngleToleranceInDegrees;
      }
      else
      {
        Document.ModelDistanceDisplayMode = (DistanceDisplayMode)_originalDisplayMode;
        if (UnitSystem.CustomUnits == _originalUnits)
          Document.SetCustomUnitSystem(true, _originalCustomUnitsString, _originalMetersPerCustomUnit, false);
        else
          Document.ModelUnitSystem = _originalUnits;
        Document.ModelDistanceDisplayPrecision = _originalDisplayPrecision;
        Document.ModelAbsoluteTolerance = _originalAbsoluteTolerance;
        Document.ModelAngleToleranceDegrees = _originalAngleToleranceInDegrees;
      }
    }

    /// <summary>
    /// Builds a dropdown whose items come from CreateLayoutsUnitSystemDataStore instead of the full
    /// enum.
    /// </summary>
    public EnumDropDown<UnitSystem> LayoutsDropDown()
    {
      var enumddown = new EnumDropDown<UnitSystem>();
      enumddown.DataStore = CreateLayoutsUnitSystemDataStore(enumddown);
      return enumddown;
    }

    /// <summary>
    /// Lists only the document's current page unit system, millimeters and inches. Each item's key
    /// is the enum's integer value written with the invariant culture, and its text uses the
    /// dropdown's GetText when one is set.
    /// </summary>
    IEnumerable<object> CreateLayoutsUnitSystemDataStore(EnumDropDown<UnitSystem> dd)
    {
      var list = new ListItemCollection();
      foreach (var item in new UnitSystemNamesDict(false, false, null))
      {
        AddValueEventArgs<UnitSystem> e = new AddValueEventArgs<UnitSystem>(item.Key, true);
        if (e.ShouldAdd)
        {
          if (e.Value == Document.PageUnitSystem || e.Value == UnitSystem.Millimeters || e.Value == UnitSystem.Inches)
          {
            var li = new ListItem
            {
              Text = dd.GetText != null ? dd.GetText(item.Key) : item.Value,
              Key = Convert.ToString(Convert.ToInt32(item.Key, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
            };
            list.Add(li);
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Set this value to true if the page settings command is running
    /// </summary>
    public bool IsPageSettings { get; }

    /// <summary>
    /// Set as the user selects units.
    /// Get to see the current state of the units.
    /// </summary>
    public UnitSystem Units
    {
      get
      {
        return _units;
      }
      set
      {
        // Setting the same value does nothing. A new value first goes through ChangeUnits, which
        // may show the mixed-units warning and return false if the user declines.
        if (_units != value)
        {
          if (ChangeUnits(value))
          {
            _previousUnits = this._units;
            this.SetProperty(value, ref _units);
            // Feet-and-inches display is allowed only for feet or inches, so leaving those units
            // while in that mode switches the display to decimal.
            if (!AllowFeetAndInches && DisplayFeetAndInches)
            {
              this.DisplayDecimal = true;
              RaisePropertyChanged(nameof(DisplayDecimal));
            }

            // On macOS a unit change is applied immediately, and Initialize then makes the applied
            // values the new originals.
            if (HostUtils.RunningOnOSX)
            {
              OnApply();
              Initialize();
              RaisePropertyChanged(nameof(Units));
            }

            // Both properties are computed from _units, so bound controls must be told they may
            // have changed.
            RaisePropertyChanged(nameof(CustomEnabled));
            RaisePropertyChanged(nameof(AllowFeetAndInches));
          }
          else
          {
            _units = _previousUnits;
            // When the warning is declined, the change notification is posted asynchronously so
            // the bound control re-reads Units after the current selection event has finished.
            Eto.Forms.Application.Instance.InvokeAsync(() =>
            {
              RaisePropertyChanged(nameof(Units));
            });
          }
        }

      }
    }

    /// <summary>
    /// Only the listed imperial and printer units return false. Nautical miles, astronomical units,
    /// light years and parsecs count as metric, and None, CustomUnits, Unset and any other value
    /// fall through to true.
    /// </summary>
    private bool IsMeasuringSystemMetric(UnitSystem unitSystem)
    {
      bool isMetric = true;

      switch (unitSystem)
      {
        case UnitSystem.Angstroms:
        case UnitSystem.Nanometers:
        case UnitSystem.Microns:
        case UnitSystem.Millimeters:
        case UnitSystem.Centimeters:
        case UnitSystem.Decimeters:
        case UnitSystem.Meters:
        case UnitSystem.Dekameters:
        case UnitSystem.Hectometers:
        case UnitSystem.Kilometers:
        case UnitSystem.Megameters:
        case UnitSystem.Gigameters:
        case UnitSystem.NauticalMiles:
        case UnitSystem.AstronomicalUnits:
        case UnitSystem.LightYears:
        case UnitSystem.Parsecs:
          isMetric = true;
          break;

        case UnitSystem.None:
          break;

        case UnitSystem.Microinches:
        case UnitSystem.Mils:
        case UnitSystem.Inches:
        case UnitSystem.Feet:
        case UnitSystem.Yards:
        case UnitSystem.Miles:
        case UnitSystem.PrinterPoints:
        case UnitSystem.PrinterPicas:
          isMetric = false;
          break;

        case UnitSystem.CustomUnits:
        case UnitSystem.Unset:
        default:
          break;
      }

      return isMetric;
    }

    /// <summary>
    /// Persisted application setting rather than an instance value; the "do not show again"
    /// checkbox in ChangeUnits binds to it two-way.
    /// </summary>
    bool DontShowMixedUnitsWarning
    {
      get
      {
        return Rhino.PersistentSettings.RhinoAppSettings.GetBool("DontShowMixedUnitsWarning", false);
      }
      set
      {
        Rhino.PersistentSettings.RhinoAppSettings.SetBool("DontShowMixedUnitsWarning", value);
      }
    }

    /// <summary>
    /// Returns true without asking when the user has opted out or the warning was already used this
    /// session. The static flag is cleared before the metric check, so even a change within the
    /// same measuring system uses up the one warning. The new units are compared with the other
    /// space: a layout change to inches while the model is in millimeters shows the dialog. It
    /// returns false only when the dialog is cancelled.
    /// </summary>
    private bool ChangeUnits(UnitSystem newunits)
    {
      if (DontShowMixedUnitsWarning || !ShowMixedUnitsWarningOnce)
        return true;
      ShowMixedUnitsWarningOnce = false;

      var otherunits = IsPageSettings ? DocModelUnitSystem : DocPageUnitSystem;
      string otherunits_string = Localization.UnitSystemName(otherunits, true, false, false);
      string newunits_string = Localization.UnitSystemName(newunits, true, false, false);

      var dialogTitle = Localization.LocalizeString("Mixed units warning", 3012);
      var yesButtonText = Localization.LocalizeString("Yes", 3234);
      var noButtonText = Localization.LocalizeString("No", 3239);

      var dontShowAgain = new CheckBox() { Text = Localization.LocalizeString("Do not show this dialog again.", 4393) };
      // Binds through the DataContext, which is set to this view model on the dialog below.
      dontShowAgain.CheckedBinding.BindDataContext(nameof(DontShowMixedUnitsWarning), DualBindingMode.TwoWay);

      if (IsMeasuringSystemMetric(newunits) != IsMeasuringSystemMetric(otherunits))
      {
        var layout = new RhinoDialogTableLayout(false);
        layout.Rows.Add(string.Format(Localization.LocalizeString("{0} units change from {1} to {2}.", 3240), UnitsTypeString, PreviousUnitName(), newunits_string));
        layout.Rows.Add(string.Format(Localization.LocalizeString("{0} units are in {1}.", 3241), OtherTypeString, otherunits_string));
        layout.Rows.Add(Localization.LocalizeString("Mixing Imperial and Metric systems for model and page units can cause annotation scaling issues.", 3242));
        layout.Rows.Add(string.Format(Localization.LocalizeString("Do you really want to change your {0} units to {1}?", 3243), PreviousUnitName(), newunits_string));
        layout.Rows.Add(new Label() { Text = "" });
        layout.Rows.Add(dontShowAgain);

        var dlg = new CommandDialog()
        {
          DataContext = this,
          Title = dialogTitle,
          Content = layout,
        };
        dlg.DefaultButton.Text = yesButtonText;
        dlg.AbortButton.Text = noButtonText;

        dlg.HelpURL = "DocumentProperties/Units.htm";

        // Shown semi-modally, with the document and the tab page as parent; only a Cancel result
        // blocks the change.
        var result = dlg.ShowSemiModal(Document, TabPage);
        if (Rhino.Commands.Result.Cancel == result)
        {
          return false;
        }
      }

      return true;
    }

    public bool AllowFeetAndInches
    {
      // True only for feet or inches; the Units setter and RunScript use it to decide whether the
      // feet-and-inches display mode is offered.
      get { return UnitSystem.Feet == _units || UnitSystem.Inches == _units; }
    }

    /// <summary>
    /// Set this as the user selects how precise the displayed values can be.
    /// Get to see the current state of the display precision.
    /// </summary>
    public int DisplayPrecision
    {
      get { return _displayPrecision; }
      set
      {
        // Negative values are ignored silently; there is no upper limit here, though RunScript
        // limits input to 0 through 7.
        if (value < 0)
          return;
        SetProperty(value, ref _displayPrecision);
      }
    }

    /// <summary>
    /// Set this to true if the user selects decimal units.
    /// Get to see the current state of the units.
    /// </summary>
    public bool DisplayDecimal
    {
      // Only a true value changes the mode. The precision list depends on the mode, so both it and
      // the precision are re-announced.
      get { return _displayMode == (int)DistanceDisplayMode.Decimal; }
      set
      {
        if (value)
        {
          _displayMode = (int)DistanceDisplayMode.Decimal;
          RaisePropertyChanged(nameof(DisplayPrecisionList));
          RaisePropertyChanged(nameof(DisplayPrecision));
        }
      }
    }

    /// <summary>
    /// Set this to true if the user selects fractional units.
    /// Get to see the current state of the units.
    /// </summary>
    public bool DisplayFractional
    {
      get { return (int)DistanceDisplayMode.Fractional == _displayMode; }
      set
      {
        if (value)
        {
          _displayMode = (int)DistanceDisplayMode.Fractional;
          RaisePropertyChanged(nameof(DisplayPrecisionList));
          RaisePropertyChanged(nameof(DisplayPrecision));
        }
      }
    }

    /// <summary>
    /// Set this to true if the user selects feet and inches.
    /// Get to see the current state of the units.
    /// </summary>
    public bool DisplayFeetAndInches
    {
      get { return (int)DistanceDisplayMode.FeetInches == _displayMode; }
      set
      {
        if (value)
        {
          _displayMode = (int)DistanceDisplayMode.FeetInches;
          RaisePropertyChanged(nameof(DisplayPrecisionList));
          RaisePropertyChanged(nameof(DisplayPrecision));
        }
      }
    }

    /// <summary>
    /// Looked up from the serial number on every access, so each read gets the document as it
    /// currently is.
    /// </summary>
    public RhinoDoc Document { get { return RhinoDoc.FromRuntimeSerialNumber(m_docsn); } }

    /// <summary>
    /// Casts the int mode to DimensionStyle.LengthDisplay, so the integer values of the two enums
    /// are assumed to line up.
    /// </summary>
    public List<string> DisplayPrecisionList { get { return Rhino.UI.Annotations.Names.GetLinearResolutions((DimensionStyle.LengthDisplay)_displayMode).ToList(); } }

    /// <summary>
    /// Names this page's space; OtherTypeString names the opposite one, which is used in the
    /// mixed-units warning.
    /// </summary>
    public string UnitsTypeString { get { return IsPageSettings ? layout_str : model_str; } }

    public string OtherTypeString { get { return IsPageSettings ? model_str : layout_str; } }

    /// <summary>
    /// Reads the document directly, not the working fields; ChangeUnits uses these for the space
    /// this page is not editing.
    /// </summary>
    private UnitSystem DocPageUnitSystem { get { return Document.PageUnitSystem; } }
    private UnitSystem DocModelUnitSystem { get { return Document.ModelUnitSystem; } }


    /// <summary>
    /// The absolute tolerance used to determine if two actual 3D points are the same.
    /// </summary>
    public double AbsoluteTolerance
    {
      get { return _absoluteTolerance; }
      set
      {
        // Zero, negative and NaN values are ignored, because NaN fails the comparison.
        if (0.0 < value)
          SetProperty(value, ref _absoluteTolerance);
      }
    }

    public double AngleToleranceInDegrees
    {
      get
      {
        return _angleToleranceInDegrees;
      }
      set
      {
        // No range check here; RunScript's option sets a lower limit of 0.0.
        SetProperty(value, ref _angleToleranceInDegrees);
      }
    }

    public string UnitsString
    {
      get
      {
        // Comes from the document, not from the working _units, so it shows the applied unit
        // system until OnApply runs.
        return Document.GetUnitSystemName(!IsPageSettings, false, true, false);
      }
    }

    public string CustomUnitsString
    {
      get
      {
        // A null or empty name reads as the localized "Custom units" label.
        if (null != _customUnitsString && 0 < _customUnitsString.Length)
          return _customUnitsString;
        return Localization.LocalizeString("Custom units", 2016);
      }

      set
      {
        // The value before the edit goes into _lastCustomUnitsString only when SetProperty reports
        // an actual change.
        string tmp = _customUnitsString;
        if (SetProperty(value, ref _customUnitsString))
          _lastCustomUnitsString = tmp;
      }
    }

    public double MetersPerCustomUnit
    {
      get
      {
        return _customMetersPerCustomUnit;
      }
      set
      {
        // The previous ratio is kept. Note that a second edit before applying overwrites it.
        double tmp = _customMetersPerCustomUnit;
        if (SetProperty(value, ref _customMetersPerCustomUnit))
          _lastMetersPerCustomUnit = tmp;
      }
    }

    /// <summary>
    /// Controls whether the custom name and ratio are used: Initialize, AdjustUnitSystemHelper and
    /// RunScript all check it.
    /// </summary>
    public bool CustomEnabled { get { return _units == UnitSystem.CustomUnits; } }


    #endregion

    #region PostUpgradeDialog.cpp

    /// <summary>
    /// Check whether the document contains any editable geometry.
    /// </summary>
    /// <param name="bModelUnits">
    /// True for the model, False for the Page
    /// </param>
    /// <returns>
    /// True if the document contains editable geometry and False otherwise.
    /// </returns>
    bool DocContainsEditableGeometry(bool bModelUnits)
    {
      // Native query by document serial number; the argument selects model (true) or page (false)
      // geometry.
      return global::UnsafeNativeMethods.CRhinoDoc_ContainsEditableGeometry(m_docsn, bModelUnits);
    }

    /// <summary>
    /// Ask the user to verify that they want to modify the current Model or Page unit system
    /// to a new unit system and whether to scale the geometry.  This function does NOT set
    /// the new unit system in the document.
    /// </summary>
    /// <param name="ut_from"></param>
    /// <param name="str_from"></param>
    /// <param name="ut_to"></param>
    /// <param name="str_to"></param>
    /// <param name="bScaleGeometry"></param>
    /// <param name="bScripted"></param>
    /// <returns></returns>
    DialogResult PromptToScaleGeometry(UnitSystem ut_from, string str_from, UnitSystem ut_to, string str_to, ref bool bScaleGeometry, bool bScripted = false)
    {
      // Reset first, so every return path other than an explicit yes leaves it false.
      bScaleGeometry = false;

      // find out unit system names
      string sFrom = (UnitSystem.CustomUnits == ut_from) ? str_from : Localization.UnitSystemName(ut_from, true, false, false);
      string sTo = (UnitSystem.CustomUnits == ut_to) ? str_to : Localization.UnitSystemName(ut_to, true, false, false);

      // Ratio of the two unit lengths, using _originalMetersPerCustomUnit for a custom source and
      // the current meters-per-unit for a custom target. For example, millimeters to meters gives
      // 0.001. A zero or 1.0 result means there is nothing to scale, so no prompt is shown.
      double scale = Rhino.RhinoMath.UnitScale(ut_from, _originalMetersPerCustomUnit, ut_to, _customMetersPerCustomUnit);

      if (0.0 == scale || 1.0 == scale)
        return DialogResult.Ok;

      // Scripted path: a command-line Yes/No prompt. Pressing Enter means Yes, choosing an option
      // sets the flag from its index, and any other result, such as a cancel, returns Cancel.
      if (bScripted)
      {
        string str_scale = Rhino.UI.Localization.FormatNumber(scale);

        string msg;
        if (false == IsPageSettings)
          msg = string.Format(Localization.LocalizeString("Model units change from {0} to {1}, scale model by {2}?", 3271), sFrom, sTo, str_scale);
        else
          msg = string.Format(Localization.LocalizeString("Layout units change from {0} to {1}, scale model by {2}?", 3272), sFrom, sTo, str_scale);

        LocalizeStringPair sYes = Rhino.UI.Localization.LocalizeCommandOptionName("Yes", 2234);
        LocalizeStringPair sNo = Rhino.UI.Localization.LocalizeCommandOptionName("No", 2235);

        // present options to the user
        GetOption go = new GetOption();
        go.SetCommandPrompt(msg);
        go.AcceptNothing(true);
        go.AcceptString(false);
        go.SetCommandPromptDefault((string)sYes);

        int optYes = go.AddOption(sYes);
        int optNo = go.AddOption(sNo);

        Rhino.Input.GetResult gr = go.Get();
        if (Rhino.Input.GetResult.Nothing == gr)
        {
          bScaleGeometry = true;
          return DialogResult.Ok; // press enter
        }
        else if (Rhino.Input.GetResult.Option == gr)
        {
          if (optYes == go.OptionIndex())
            bScaleGeometry = true;
          else if (optNo == go.OptionIndex())
            bScaleGeometry = false;

          return DialogResult.Ok;
        }

        return DialogResult.Cancel;
      }
      else
      {
        // Interactive path: the dialog appears only when the affected space has editable geometry;
        // otherwise the method falls through to Ok with no scaling.
        if (DocContainsEditableGeometry(!IsPageSettings))
        {
          // The dialog's owner is the main window on macOS and the host page control elsewhere.
          Eto.Forms.Control c = HostUtils.RunningOnOSX ? RhinoEtoApp.MainWindow : Host.PageControl as Control;
          var scale_dlg = new ScaleGeometryDialog(ut_from, str_from, ut_to, str_to, scale, IsPageSettings ? ScaleGeometryDialog.UnitMode.Layout : ScaleGeometryDialog.UnitMode.Model);
          if (Rhino.Commands.Result.Success == scale_dlg.ShowModal(c))
          {
            bScaleGeometry = scale_dlg.ScaleGeometry;
            return DialogResult.Ok;
          }
          else
            return DialogResult.Cancel;
        }
      }

      return DialogResult.Ok;

    }

    #endregion

    /// <summary>
    /// Command-line version of the page, which edits the working fields until the user presses
    /// Enter or cancels. GetOption is rebuilt on every pass, so the custom-unit options and the
    /// feet-and-inches mode appear only when the current units allow them. RunScript writes nothing
    /// to the document itself.
    /// </summary>
    public Rhino.Commands.Result RunScript()
    {
      Dictionary<int, UnitSystem> unit_indices = new Dictionary<int, UnitSystem>();
      List<string> unitNamesComplete = new List<string>();
      // Stays -1 when the current units are missing from NamesComplete; the list index doubles as
      // the key of unit_indices.
      int indexOfCurrentUnitsInList = -1;
      int min = 0;
      foreach (var item in Rhino.UI.UnitSystemNamesDict.NamesComplete)
      {
        if (Units == item.Key)
          indexOfCurrentUnitsInList = min;
        string str = item.Value;
        unit_indices.Add(min++, item.Key);
        unitNamesComplete.Add(RhinoGet.StringToCommandOptionName(str, str).Local);
      }

      var rc = Rhino.Input.GetResult.Option;
      while (Rhino.Input.GetResult.Option == rc)
      {
        using (GetOption go = new GetOption())
        {
          if (!IsPageSettings)
            go.SetCommandPrompt(string.Format(Localization.LocalizeString("Choose model units and tolerances property", 3273)));
          else
            go.SetCommandPrompt(string.Format(Localization.LocalizeString("Choose layout units and tolerances property", 3274)));
          go.AcceptNothing(true);

          int unitNameIndex = -1;
          int unitScaleIndex = -1;

          // Add a list of unit systems the user may select from.
          var units_index = go.AddOptionList((string)Localization.LocalizeCommandOptionName("UnitSystem", 2222), unitNamesComplete, indexOfCurrentUnitsInList);

          // Created even when the units are not custom, so the variable exists for the
          // unitScaleIndex branch below.
          var doubleOption = new OptionDouble(MetersPerCustomUnit);
          if (CustomEnabled)
          {
            unitNameIndex = go.AddOption((string)Localization.LocalizeCommandOptionName("UnitName", 3166), CustomUnitsString);
            unitScaleIndex = go.AddOptionDouble(Localization.LocalizeString("MetersPerUnit", 992), ref doubleOption);
          }

          // Tolerance options set a lower limit of 0.0; the AbsoluteTolerance setter still rejects
          // exactly zero.
          var double_option = new OptionDouble(AbsoluteTolerance, true, 0.0);
          var abs_tol_enum_num = go.AddOptionDouble(Localization.LocalizeCommandOptionName("AbsoluteTolerance", 2223), ref double_option, Localization.LocalizeString("Absolute tolerance", 2095));
          var angle_option = new OptionDouble(AngleToleranceInDegrees, true, 0.0);
          var angtol_enum_num = go.AddOptionDouble(Localization.LocalizeCommandOptionName("AngleTolerance", 2224), ref angle_option, Localization.LocalizeString("Angle tolerance", 2096));

          List<string> dist_disp_modes = new List<string>();
          dist_disp_modes.Add(Localization.LocalizeString("Decimal", 2109));
          dist_disp_modes.Add(Localization.LocalizeString("Fractional", 2110));
          if (AllowFeetAndInches)
            dist_disp_modes.Add(Localization.LocalizeString("FeetInches", 2111));
          int distance_disp_mode_index = go.AddOptionList((string)Localization.LocalizeCommandOptionName("DistanceDisplay", 2225), dist_disp_modes, _displayMode);

          // Precision is limited to 0 through 7 on the command line.
          var int_option = new OptionInteger(_displayPrecision, 0, 7);
          int distance_disp_precision_index = go.AddOptionInteger(Localization.LocalizeCommandOptionName("DisplayPrecision", 2226), ref int_option);

          rc = go.Get();
          // Any result other than Option, such as Nothing from Enter or Cancel, ends the loop; rc
          // decides the returned result.
          if (Rhino.Input.GetResult.Option != rc)
            break;

          CommandLineOption option = go.Option();
          if (option == null)
            return Rhino.Commands.Result.Failure;

          if (option.Index == units_index)
          {
            indexOfCurrentUnitsInList = option.CurrentListOptionIndex;
            if (unit_indices.TryGetValue(indexOfCurrentUnitsInList, out var newSystem))
              Units = newSystem;
          }
          else if (option.Index == abs_tol_enum_num)
          {
            AbsoluteTolerance = double_option.CurrentValue;
          }
          else if (option.Index == angtol_enum_num)
          {
            AngleToleranceInDegrees = angle_option.CurrentValue;
          }
          else if (option.Index == distance_disp_mode_index)
          {
            // Writes the field directly, so no property-changed notification is raised and the
            // feet-and-inches fallback in DisplayDecimal is skipped.
            _displayMode = option.CurrentListOptionIndex;
          }
          else if (option.Index == distance_disp_precision_index)
          {
            _displayPrecision = int_option.CurrentValue;
          }
          else if (option.Index == unitNameIndex)
          {
            GetString unit_str_gs = new GetString();
            unit_str_gs.SetCommandPrompt(Localization.LocalizeString("Enter unit name", 3165));
            unit_str_gs.SetDefaultString(CustomUnitsString);
            Rhino.Input.GetResult gr = unit_str_gs.Get();
            // Only a typed string updates the name; any other result keeps it unchanged.
            if (gr == Rhino.Input.GetResult.String)
              CustomUnitsString = unit_str_gs.StringResult();
          }
          else if (option.Index == unitScaleIndex)
          {
            MetersPerCustomUnit = doubleOption.CurrentValue;
          }

        } // using go

      }

      // Only Cancel maps to Cancel; Enter and every other non-option result end with Success.
      if (Rhino.Input.GetResult.Cancel == rc)
        return Rhino.Commands.Result.Cancel;
      return Rhino.Commands.Result.Success;

    }
  }
}
