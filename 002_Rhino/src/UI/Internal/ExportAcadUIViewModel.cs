/*
 * Keeps the table of DWG/DXF export schemes behind the export dialog and the scripted export
 * prompts, and binds the current scheme's settings to dropdowns and toggles. The constructor seeds
 * built-in schemes, overlays user schemes saved in the plug-in's persistent settings and restores
 * the saved current one; WriteToSettings writes back entries not flagged IsDefault. Entries are
 * never removed: deleting sets a flag, and ResetUIContent builds the visible list from the rest.
 * OptionIndex indexes the full table, UIOptionIndex the visible list, and CurrentOption caches the
 * selected entry that bound properties edit in place.
 */
using Rhino.Commands;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Eto.Forms;


namespace Rhino.UI.Internal
{
  /// <summary>
  /// Entry 0 of the table acts as the fixed default throughout: DeleteOption refuses it, AddOption
  /// refuses its name, DeleteEnabled is false while it is current, and the console commands refuse
  /// to delete, rename or edit a scheme named with the localized default name.
  /// </summary>
  class ExportAcadUIViewModel : ViewModel
  {
    /// <summary>
    /// Localized caption used for every warning box raised by AddOption, ModifyOption and
    /// DeleteOption.
    /// </summary>
    private string DwgOptionsTableName = Localization.LocalizeString("DwgOptionsTable", 7);
    /// <summary>
    /// Full table, deleted entries included. An entry's position equals its Index field, which
    /// AddOption sets and ModifyOption carries over; since entries are only added or overwritten,
    /// never removed, positions stay stable for the life of the object.
    /// </summary>
    ObservableCollection<FileDwgWriteOptionsEx> m_DwgOptionsTable;
    /// <summary>
    /// Visible subset holding the non-deleted entries of the full table in table order;
    /// ResetUIContent replaces it with a new collection each time.
    /// </summary>
    ObservableCollection<FileDwgWriteOptionsEx> m_DwgUIOptionsTable;
    /// <summary>
    /// Backing field for Settings, created on first use.
    /// </summary>
    private PersistentSettings _settings;
    /// <summary>
    /// Position of the current scheme inside the visible list, which differs from its table
    /// position once any earlier entry is deleted.
    /// </summary>
    int m_n_uicurrent;
    /// <summary>
    /// Position of the current scheme inside the full table; 0 selects the first built-in.
    /// </summary>
    int m_n_current;
    /// <summary>
    /// Cached reference to the table entry at m_n_current. The bound dropdown and toggle properties
    /// edit this object in place, so their edits land directly in the table entry.
    /// </summary>
    FileDwgWriteOptionsEx m_current_options;

    /// <summary>
    /// Built on first read if still null, although the constructor has already built it.
    /// </summary>
    public ObservableCollection<FileDwgWriteOptionsEx> UIDwgOptionsTable
    {
      get
      {
        if (m_DwgUIOptionsTable == null)
        {
          ResetUIContent();
        }
        return m_DwgUIOptionsTable;
      }
    }

    /// <summary>
    /// Rebuilds the visible list and recomputes m_n_uicurrent by matching each entry's Index
    /// against the current option. For example, with entries 0 to 4 and entry 2 deleted, the list
    /// holds entries 0, 1, 3 and 4, and a current Index of 3 gives visible position 2. If the
    /// current entry is not in the list, m_n_uicurrent keeps its old value. An empty table leaves
    /// the list empty without touching CurrentOption.
    /// </summary>
    private void ResetUIContent()
    {
      ObservableCollection<FileDwgWriteOptionsEx> temp = new ObservableCollection<FileDwgWriteOptionsEx>();
      foreach (FileDwgWriteOptionsEx opts in m_DwgOptionsTable)
      {
        if (false == opts.Deleted)
        {
          temp.Add(opts);
          // Matched by Index, the table position, because visible positions shift down after every
          // deleted entry.
          if (CurrentOption.Index == opts.Index)
          {
            m_n_uicurrent = temp.Count - 1;
          }
        }
      }
      // A new collection replaces the old one instead of being edited, so bound controls pick it
      // up through the change notice that follows.
      m_DwgUIOptionsTable = temp;
      // The flags raised after the list all read the current option, which the caller may have
      // changed together with the list.
      RaisePropertyChanged(nameof(UIDwgOptionsTable));
      RaisePropertyChanged(nameof(UIOptionIndex));
      RaisePropertyChanged(nameof(DeleteEnabled));
      RaisePropertyChanged(nameof(ThickCurvesEnabled));
      RaisePropertyChanged(nameof(EntitiesOnly));
      RaisePropertyChanged(nameof(EntitiesOnlyEnabled));
    }

    /// <summary>
    /// One text box reused as the content of the scheme-name dialog; GetShemeName clears or fills
    /// it before each showing.
    /// </summary>
    TextBox m_fileName = new TextBox();

    /// <summary>
    /// Order matters here: Args must be set first because Settings derives its key from PluginID,
    /// which reads Args; the table must exist before ReadFromSettings adds to it; and
    /// ResetUIContent needs the current option that ReadFromSettings selects.
    /// </summary>
    public ExportAcadUIViewModel(NamedParametersEventArgs args)
    {
      Args = args;
      m_DwgOptionsTable = new ObservableCollection<FileDwgWriteOptionsEx>();
      // Seeds the built-ins, overlays the saved schemes and restores the saved current scheme.
      ReadFromSettings(Settings);
      ResetUIContent();
    }

    /// <summary>
    /// Created lazily from PluginID on first use and then cached, so later changes to Args don't
    /// switch to another settings root.
    /// </summary>
    public PersistentSettings Settings => _settings ?? (_settings = PersistentSettings.FromPlugInId(PluginID));

    /// <summary>
    /// Looked up from the runtime serial number in Args on every read rather than cached.
    /// </summary>
    public RhinoDoc Document
    {
      get
      {
        Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out var number);
        return RhinoDoc.FromRuntimeSerialNumber(number);
      }
    }

    public string HelpURL => "fileio/autocad_dwg_dxf_import_export.htm";

    private int OptionCount()
    {
      return m_DwgOptionsTable.Count;
    }

    /// <summary>
    /// Entry 0 is the first built-in that CreateDefaultOptionList adds; null is returned only while
    /// the table is empty.
    /// </summary>
    public FileDwgWriteOptionsEx DefaultOption()
    {
      if (0 < OptionCount())
      {
        return m_DwgOptionsTable[0];
      }
      return null;
    }

    /// <summary>
    /// Tolerant accessor: an out-of-range index yields entry 0 instead of throwing, and only an
    /// empty table yields null. For example, with 5 entries both OptionAt(-1) and OptionAt(5)
    /// return entry 0, so callers that pass a failed search result get the default rather than an
    /// exception.
    /// </summary>
    public FileDwgWriteOptionsEx OptionAt(int idx)
    {
      if (0 < OptionCount())
      {
        if (0 > idx || OptionCount() <= idx)
        {
          return m_DwgOptionsTable[0];
        }

        return m_DwgOptionsTable[idx];
      }
      return null;
    }

    /// <summary>
    /// Selection in the visible list, the one the dialog's list control binds to. Setting it
    /// translates the visible position into a table position through the entry's Index and hands
    /// that to OptionIndex, which in turn replaces CurrentOption and refreshes every dropdown
    /// index.
    /// </summary>
    public int UIOptionIndex
    {
      get => m_n_uicurrent;
      set
      {
        if (value != m_n_uicurrent)
        {
          // An out-of-range value is ignored and the previous position kept, so the following
          // check only has to repair a previous value that went stale.
          if (0 <= value && m_DwgUIOptionsTable.Count > value)
          {
            m_n_uicurrent = value;
          }
          // Covers a previous position left outside a list that has since shrunk; it falls back to
          // the first visible entry.
          if (0 > m_n_uicurrent || m_DwgUIOptionsTable.Count <= m_n_uicurrent)
          {
            m_n_uicurrent = 0;
          }

          // Example: visible list of table entries 0, 1, 3, 4 and a value of 2 selects table entry
          // 3.
          OptionIndex = m_DwgUIOptionsTable[m_n_uicurrent].Index;

          // The flags depending on the current option are refreshed here as well as in
          // ResetUIContent, since selecting another scheme changes all of them.
          RaisePropertyChanged(nameof(UIOptionIndex));
          RaisePropertyChanged(nameof(DeleteEnabled));
          RaisePropertyChanged(nameof(ThickCurvesEnabled));
          RaisePropertyChanged(nameof(EntitiesOnly));
          RaisePropertyChanged(nameof(EntitiesOnlyEnabled));
        }
      }
    }

    /// <summary>
    /// Selection in the full table. Any out-of-range value, such as -1 from a failed FindOption or
    /// a refused AddOption, selects entry 0. The early equality test compares the raw value, so
    /// setting -1 while 0 is current still runs and settles on 0.
    /// </summary>
    public int OptionIndex
    {
      get => m_n_current;
      set
      {
        if (value != m_n_current)
        {
          if (0 > value || OptionCount() <= value)
          {
            m_n_current = 0;
          }
          else
          {
            m_n_current = value;
          }

          // Always points the cache at the table entry; the CurrentOption setter then refreshes
          // the dropdown indexes only when the reference actually changed.
          CurrentOption = m_DwgOptionsTable[m_n_current];
          RaisePropertyChanged(nameof(OptionIndex));
          RaisePropertyChanged(nameof(CurrentOption));
        }
      }
    }

    /// <summary>
    /// The getter fills the cache lazily from m_n_current and returns null only when nothing is
    /// cached and the table is empty or the index is invalid. Many members dereference it without a
    /// null check, which relies on the built-ins being loaded by the constructor.
    /// </summary>
    public FileDwgWriteOptionsEx CurrentOption
    {
      get
      {
        if (null == m_current_options && 0 < OptionCount())
        {
          if (0 > m_n_current || OptionCount() <= m_n_current)
          {
            return null;
          }

          m_current_options = m_DwgOptionsTable[m_n_current];
        }
        return m_current_options;
      }
      // Private so the selection only changes through OptionIndex or ModifyOption. SetProperty
      // reports whether the reference changed; only then are the bound dropdown indexes refreshed,
      // because each of them reads its value from the new object.
      private set
      {
        if (SetProperty(value, ref m_current_options))
        {
          RaisePropertyChanged(nameof(AcadVersionDropdownIndex));
          RaisePropertyChanged(nameof(ExportSurfaceModeDropdownIndex));
          RaisePropertyChanged(nameof(ExportMeshModeDropdownIndex));
          RaisePropertyChanged(nameof(FlattenModeDropdownIndex));
          RaisePropertyChanged(nameof(FullLayerPathIndex));
          RaisePropertyChanged(nameof(ColorMethodIndex));
          RaisePropertyChanged(nameof(ColorUseMethodIndex));
          RaisePropertyChanged(nameof(PreserveArcNormalsIndex));
          RaisePropertyChanged(nameof(ExportLineModeDropdownIndex));
          RaisePropertyChanged(nameof(ExportArcModeDropdownIndex));
          RaisePropertyChanged(nameof(ExportPolylineModeDropdownIndex));
          RaisePropertyChanged(nameof(ExportSplineModeDropdownIndex));
          RaisePropertyChanged(nameof(ExportPolycurveModeDropdownIndex));
        }
      }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name that returns the first matching table position
    /// or -1. Deleted entries are skipped unless includeDeleted is true, which AddOption and
    /// Unnamed pass so that a name held by a deleted entry is still found. Null or empty names
    /// return -1 at once.
    /// </summary>
    public int FindOption(string optionName, bool includeDeleted = false)
    {
      if (string.IsNullOrEmpty(optionName))
        return -1;

      int count = OptionCount();
      for (int i = 0; count > i; i++)
      {
        if (false == m_DwgOptionsTable[i].Deleted || includeDeleted)
        {
          if (optionName == m_DwgOptionsTable[i].Name)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Same search keyed on ID instead of name. ReadFlavorFromFile and ReadFromSettings use it to
    /// decide between replacing an existing entry and appending a new one; an empty Guid returns -1
    /// without searching.
    /// </summary>
    public int FindOption(Guid id, bool includeDeleted = false)
    {
      if (Guid.Empty == id)
        return -1;

      int count = OptionCount();
      for (int i = 0; count > i; i++)
      {
        if (false == m_DwgOptionsTable[i].Deleted || includeDeleted)
        {
          if (id == m_DwgOptionsTable[i].ID)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Produces the first name made of the localized Unnamed prefix, a hyphen and a counter that no
    /// entry uses, deleted ones included. If the names ending in -0 and -1 are taken, the result
    /// ends in -2. The loop has no upper bound but ends because the table is finite.
    /// </summary>
    public void Unnamed(out string str)
    {
      for (int i = 0; ; i++)
      {
        str = $"{Localization.LocalizeString("Unnamed", 20)}-{i}";
        if (FindOption(str, true) < 0)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Seeds the table with 21 built-in schemes in a fixed order, the plain default first so it
    /// lands at index 0 of the empty table. Each gets a fixed ID, which lets ReadFromSettings match
    /// saved copies back to these slots, and IsDefault true, which keeps WriteToSettings from
    /// saving them while unchanged. AddOption runs quietly, so a name clash drops that scheme
    /// without a message.
    /// </summary>
    void CreateDefaultOptionList()
    {
      // Only a name and IsDefault are set on this one; every other setting keeps the
      // FileDwgWriteOptionsEx constructor's default.
      FileDwgWriteOptionsEx opts = new FileDwgWriteOptionsEx(new Guid("B6E93167-0C85-47CB-8D6D-22F90F75A0C3"));
      opts.Name = Localization.LocalizeString("Default", 3538);
      opts.IsDefault = true;
      AddOption(opts, true);

      // The Lines, Polylines, Natural and Solids groups repeat for each release below and differ
      // only in name and VersionEx.
      opts = new FileDwgWriteOptionsEx(new Guid("6AA62D51-11F5-43BE-92C6-9C7BC1FC6FF4"));
      opts.Name = Localization.LocalizeString("2018 Lines", 3539);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2018;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Lines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("7F95D6BC-80F2-4D05-842D-CA35A2C13004"));
      opts.Name = Localization.LocalizeString("2018 Polylines", 3540);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2018;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Polylines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polylines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polylines;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("142C92EE-17C5-4BE7-8E2E-EA7EF65CFD8C"));
      opts.Name = Localization.LocalizeString("2018 Natural", 3541);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2018;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.SplitPolycurves = false;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("7D1186C2-A630-476E-BB63-F7F45F106E03"));
      // The Solids variants also export surfaces as solids and set tessellation limits: a 2 degree
      // maximum angle, a 0.005 chord height and a 0.01 simplify tolerance.
      opts.Name = Localization.LocalizeString("2018 Solids", 3542);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2018;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Solids;
      opts.SplitPolycurves = false;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.005;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.01;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);


      opts = new FileDwgWriteOptionsEx(new Guid("BBA4CD2E-5E20-4324-ADF2-634F59692AEA"));
      opts.Name = Localization.LocalizeString("2013 Lines", 3543);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2013;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Lines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("4E30AD5C-A2CA-44C7-A622-0ADB8BB9E96D"));
      opts.Name = Localization.LocalizeString("2013 Polylines", 3544);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2013;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Polylines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polylines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polylines;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("9054CD58-AC7D-415F-B619-F2EF636AA7ED"));
      opts.Name = Localization.LocalizeString("2013 Natural", 3545);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2013;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.SplitPolycurves = false;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("6CD83FD4-F328-42F0-AB83-51DAD28BA9F0"));
      opts.Name = Localization.LocalizeString("2013 Solids", 3546);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2013;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Solids;
      opts.SplitPolycurves = false;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.005;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.01;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);


      opts = new FileDwgWriteOptionsEx(new Guid("F1C5A108-DD14-441F-8738-6AB62D001B48"));
      opts.Name = Localization.LocalizeString("2010 Lines", 3547);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2010;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Lines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("A9BA8A57-29DC-488D-A12F-36AF060D45DE"));
      opts.Name = Localization.LocalizeString("2010 Polylines", 3548);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2010;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Polylines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polylines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polylines;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("247DC816-357F-40D9-88FE-4231E041236D"));
      opts.Name = Localization.LocalizeString("2010 Natural", 3549);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2010;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.SplitPolycurves = false;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("067053C0-B42C-46B4-AC4C-9D0040EE0208"));
      opts.Name = Localization.LocalizeString("2010 Solids", 3550);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2010;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Solids;
      opts.SplitPolycurves = false;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.005;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.01;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);


      opts = new FileDwgWriteOptionsEx(new Guid("956FF59A-657F-4294-BC2A-D6851921933B"));
      opts.Name = Localization.LocalizeString("2007 Lines", 1378);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2007;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Lines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("7F5A6882-4562-4CDB-9AD9-020B5577DEDD"));
      opts.Name = Localization.LocalizeString("2007 Polylines", 1379);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2007;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Polylines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polylines;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polylines;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("8D038DB0-2693-40BA-8E5F-BA07B07F75AC"));
      opts.Name = Localization.LocalizeString("2007 Natural", 1380);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2007;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.SplitPolycurves = false;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("676F23AA-9F07-4292-A9BE-232E5EF194FB"));
      opts.Name = Localization.LocalizeString("2007 Solids", 1381);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R2007;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Solids;
      opts.SplitPolycurves = false;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.005;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.01;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);


      opts = new FileDwgWriteOptionsEx(new Guid("26933AE0-98C8-4683-A48A-3001B9F089AE"));
      // Both R12 presets also switch ColorMethod to ACI.
      opts.Name = Localization.LocalizeString("R12 Lines & Arcs", 1382);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R12;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
      opts.Simplify = true;
      opts.ColorMethod = FileDwgWriteOptions.ColorMethodType.ACI;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      opts = new FileDwgWriteOptionsEx(new Guid("2DAED6E8-F725-472B-BABF-E331DD113E29"));
      opts.Name = Localization.LocalizeString("R12 Natural", 1383);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R12;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.SplitPolycurves = false;
      opts.Simplify = true;
      opts.IsDefault = true;
      opts.ColorMethod = FileDwgWriteOptions.ColorMethodType.ACI;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);

      // CAM presets target R14, export surfaces as curves and split polycurves; the Imperial one
      // below differs only in its name and in chord height and simplify tolerance, each one tenth
      // of the Metric values (0.001 against 0.01, 0.005 against 0.05).
      opts = new FileDwgWriteOptionsEx(new Guid("AA5D0D03-2C4C-4944-A8AF-9A1858023548"));
      opts.Name = Localization.LocalizeString("CAM Metric", 1384);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R14;
      opts.ExportMeshesAs = FileDwgWriteOptions.ExportMeshMode.Mesh;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Curves;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.01;
      opts.CurveUseSegmentLength = false;
      opts.SplitSplines = false;
      opts.SplitPolycurves = true;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.05;
      opts.Flatten = FileDwgWriteOptions.FlattenMode.None;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);


      // Same settings as CAM Metric except the tighter tolerances.
      opts = new FileDwgWriteOptionsEx(new Guid("F7155673-804B-4BF8-A6F3-0FF04AA0B836"));
      opts.Name = Localization.LocalizeString("CAM Imperial", 1388);
      opts.VersionEx = FileDwgWriteOptions.AutocadVersion.R14;
      opts.ExportMeshesAs = FileDwgWriteOptions.ExportMeshMode.Mesh;
      opts.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Curves;
      opts.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
      opts.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
      opts.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
      opts.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
      opts.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
      opts.CurveUseMaxAngle = true;
      opts.CurveMaxAngleDegrees = 2.0;
      opts.CurveUseChordHeight = true;
      opts.CurveChordHeight = 0.001;
      opts.CurveUseSegmentLength = false;
      opts.SplitSplines = false;
      opts.SplitPolycurves = true;
      opts.Simplify = true;
      opts.SimplifyTolerance = 0.005;
      opts.Flatten = FileDwgWriteOptions.FlattenMode.None;
      opts.IsDefault = true;
      opts.PreserveArcNormals = true;
      opts.UseLWPolylines = false;
      AddOption(opts, true);
    }


    /// <summary>
    /// Parses an ini-style scheme file into new options without touching the table. A line starting
    /// with [ opens a new option named by the text up to the last ], with a random ID that a later
    /// ID line may replace; each key=value line after it sets one field, the key matched by
    /// case-insensitive prefix within the branch for its first letter. Unknown keys are ignored.
    /// Returns true only when the file parsed without an exception and held at least one section.
    /// </summary>
    public bool ReadFromFile(out List<FileDwgWriteOptionsEx> optarray, string path)
    {
      optarray = new List<FileDwgWriteOptionsEx>();
      // Opened before the try block, so an exception from opening the path, such as a missing
      // file, reaches the caller instead of producing false.
      StreamReader sr = new StreamReader(path);
      if (null == sr) { return false; }

      // Option being filled; it stays null until the first header, so a key line before any header
      // throws and the read returns false.
      FileDwgWriteOptionsEx owo = null;
      try
      {
        for (var s = sr.ReadLine(); s != null; s = sr.ReadLine())
        {
          // Blank lines would fail the first-character lookup below, so they are skipped.
          if (0 >= s.Length) { continue; }

          switch (s[0])
          {
            // A new header is what completes the previous option; the final option is added after
            // the loop.
            case '[':
              if (null != owo)
              {
                optarray.Add(owo);
              }
              owo = new FileDwgWriteOptionsEx(Guid.NewGuid());
              // For "[My scheme]" the last ] is at 10, giving Substring(1, 9), which is "My
              // scheme". A header with no ] gives a negative length, which throws and fails the
              // whole read.
              owo.Name = s.Substring(1, s.LastIndexOf(']') - 1);
              break;
            case 'A':
            case 'a':
              if (s.StartsWith("AutocadVersion", StringComparison.OrdinalIgnoreCase))
              {
                // The value starts after the last =, so "AutocadVersion=7" yields "7". A line
                // ending in = leaves nothing to parse and breaks out of the switch, skipping that
                // line; a line with no = gives index 0, so the whole line is parsed, which throws
                // and fails the read.
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                // The stored integer is cast to the enum as it stands, mirroring WriteToFile,
                // which writes enums as integers.
                owo.VersionEx = (FileDwgWriteOptions.AutocadVersion)valAsInt;
              }
              break;
            case 'C':
            case 'c':
              if (s.StartsWith("CurrentOption", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                // Booleans are true only for y or Y; any other text, n included, reads as false.
                owo.Current = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("ChordHeight", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                // Doubles are parsed with the invariant culture so 0.005 reads the same under any
                // user locale, matching how WriteToFile formats them.
                owo.CurveChordHeight = Double.Parse(s.Substring(index, s.Length - index), NumberFormatInfo.InvariantInfo);
              }
              else if (s.StartsWith("UseColor", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.UseColor = (FileDwgWriteOptions.UseColorType)valAsInt;
              }
              else if (s.StartsWith("ColorMethod", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ColorMethod = (FileDwgWriteOptions.ColorMethodType)valAsInt;
              }
              break;
            case 'E':
            case 'e':
              // All E keys share one branch; no key here is a prefix of another, so their order
              // does not matter.
              if (s.StartsWith("ExportArcsAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportArcsAs = (FileDwgWriteOptions.ExportArcMode)valAsInt;
              }
              else if (s.StartsWith("ExportLinesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportLinesAs = (FileDwgWriteOptions.ExportLineMode)valAsInt;
              }
              else if (s.StartsWith("ExportMeshesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportMeshesAs = (FileDwgWriteOptions.ExportMeshMode)valAsInt;
              }
              else if (s.StartsWith("ExplodeHatches", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.ExplodeHatches = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("SavePreviewImage", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.SavePreviewImage = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("ExportPolycurvesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportPolycurvesAs = (FileDwgWriteOptions.ExportPolycurveMode)valAsInt;
              }
              else if (s.StartsWith("ExportPolylinesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportPolylinesAs = (FileDwgWriteOptions.ExportPolylineMode)valAsInt;
              }
              else if (s.StartsWith("ExportSplinesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportSplinesAs = (FileDwgWriteOptions.ExportSplineMode)valAsInt;
              }
              else if (s.StartsWith("ExportSurfacesAs", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.ExportSurfacesAs = (FileDwgWriteOptions.ExportSurfaceMode)valAsInt;
              }
              break;
            case 'F':
            case 'f':
              if (s.StartsWith("Flatten", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.Flatten = (FileDwgWriteOptions.FlattenMode)valAsInt;
              }
              else if (s.StartsWith("FullLayerPath", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.FullLayerPath = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
            case 'I':
            case 'i':
              // A file ID replaces the random one given at the header, which lets
              // ReadFlavorFromFile match a file scheme to an existing table entry; malformed text
              // throws and fails the read. IsDefault and IsDELETED are not caught here because
              // their second letter is s, not D.
              if (s.StartsWith("ID", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.ID = Guid.Parse(s.Substring(index, s.Length - index));
              }
              else if (s.StartsWith("IsDefault", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.IsDefault = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("IsDELETED", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                // Deleted schemes keep their flag through a round trip to file and back.
                owo.Deleted = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
            case 'M':
            case 'm':
              // Angles and distances below use the same invariant-culture parsing as the C branch.
              if (s.StartsWith("MaxAngle", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.CurveMaxAngleDegrees = Double.Parse(s.Substring(index, s.Length - index), NumberFormatInfo.InvariantInfo);
              }
              else if (s.StartsWith("MinPointDistance", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.MinPointDistance = Double.Parse(s.Substring(index, s.Length - index), NumberFormatInfo.InvariantInfo);
              }
              break;
            case 'N':
            case 'n':
              if (s.StartsWith("NoDxfHeader", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.NoDxfHeader = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
            case 'P':
            case 'p':
              if (s.StartsWith("PreserveArcNormals", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.PreserveArcNormals = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
            case 'S':
            case 's':
              // SimplifyTol must be tested before Simplify, because every SimplifyTol line also
              // starts with Simplify and would otherwise be read as a y/n flag, leaving the
              // tolerance unset.
              if (s.StartsWith("SimplifyTol", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.SimplifyTolerance = Double.Parse(s.Substring(index, s.Length - index), NumberFormatInfo.InvariantInfo);
              }
              else if (s.StartsWith("Simplify", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.Simplify = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("SegmentLength", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.CurveSegmentLength = Double.Parse(s.Substring(index, s.Length - index), NumberFormatInfo.InvariantInfo);
              }
              else if (s.StartsWith("SplitPolycurves", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.SplitPolycurves = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("SplitSplines", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.SplitSplines = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
            case 'U':
            case 'u':
              // U keys start with Use followed by distinct words, so none shadows another.
              if (s.StartsWith("UseChordHeight", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.CurveUseChordHeight = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("UseMaxAngle", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.CurveUseMaxAngle = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("UseSegmentLength", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.CurveUseSegmentLength = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("UseLwPolylines", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.UseLWPolylines = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              else if (s.StartsWith("UseColor", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }

                int valAsInt = Int32.Parse(s.Substring(index, s.Length - index));
                owo.UseColor = (FileDwgWriteOptions.UseColorType)valAsInt;
              }
              break;
            case 'W':
            case 'w':
              if (s.StartsWith("WriteThickCurves", StringComparison.OrdinalIgnoreCase))
              {
                int index = s.LastIndexOf('=') + 1;
                if (0 > index || s.Length <= index) { break; }
                owo.WriteThickCurves = s.Substring(index, s.Length - index).Equals("y", StringComparison.OrdinalIgnoreCase);
              }
              break;
          }
        }
        // Adds the final section, which has no following header to trigger it.
        if (null != owo)
        {
          optarray.Add(owo);
        }
      }
      catch (Exception ex)
      {
        // Any parse or read error ends the read with false and discards every option parsed so
        // far; the message is only held in a local.
        string message_crash = ex.Message;
        return false;
      }
      finally
      {
        // Closes the file on every path, including the early return from the catch.
        sr.Dispose();
      }
      // A file with no header line returns false even though nothing failed.
      return 0 < optarray.Count;
    }

    /// <summary>
    /// Imports schemes from a file into the table, asking for a file with an open dialog unless
    /// input names an existing one. Each imported scheme whose ID matches a live entry replaces it
    /// through ModifyOption; any other is added quietly. Every processed scheme becomes current in
    /// turn, so the last one in the file ends up selected, and the visible list is rebuilt once at
    /// the end.
    /// </summary>
    public bool ReadFlavorFromFile(Eto.Forms.Window parent, string input = null)
    {
      string path = null;

      // A null, empty or missing input path falls back to asking the user.
      if (string.IsNullOrEmpty(input) || false == new FileInfo(input).Exists)
      {
        FileFilter ftImportSchemes = new FileFilter(Localization.LocalizeString("AcadExportScheme File", 3551), "ini");
        OpenFileDialog export_dlg = new OpenFileDialog
        {
          Title = Localization.LocalizeString("Import acad scheme", 3552)
        };
        export_dlg.Filters.Add(ftImportSchemes);
        export_dlg.CurrentFilter = ftImportSchemes;
        // A missing input path still prefills the dialog's file name.
        export_dlg.FileName = input ?? "";

        var rc = export_dlg.ShowDialog(parent);
        if (DialogResult.Ok != rc)
        {
          return false;
        }
        path = export_dlg.FileName;
      }
      else
      {
        path = input;
      }
      // Checked again because the dialog can return an empty or missing path.
      if (string.IsNullOrEmpty(path)) { return false; }
      if (false == new FileInfo(path).Exists) { return false; }

      if (ReadFromFile(out var optarray, path))
      {
        foreach (FileDwgWriteOptionsEx opts in optarray)
        {
          int optlocation = FindOption(opts.ID);
          if (-1 != optlocation)
          {
            // Not quiet, so if the imported name is taken by a different live entry a warning
            // appears and the existing entry stays as it was, though it still becomes current.
            ModifyOption(opts, optlocation);
            OptionIndex = optlocation;
          }
          else
          {
            // A quiet AddOption returns -1 when the name belongs to entry 0 or to another live
            // entry; OptionIndex then falls back to 0.
            OptionIndex = AddOption(opts, true);
          }
        }
        // Rebuilt once after all imports rather than per scheme.
        ResetUIContent();
        return true;
      }
      return false;
    }


    /// <summary>
    /// Builds one option from a child settings node. The ID key is required: without it the method
    /// returns false and opt is a placeholder. Every other key is optional; a missing one leaves
    /// the constructor's default. The scheme's name is not read here; ReadFromSettings takes it
    /// from the node's key.
    /// </summary>
    public bool ReadFlavorFromSettings(PersistentSettings settings, out FileDwgWriteOptionsEx opt)
    {
      // Assigned before any early return because opt is an out parameter.
      opt = new FileDwgWriteOptionsEx(Guid.Empty);
      if (null == settings) { return false; }

      if (false == settings.TryGetString("ID", out var id))
      {
        return false;
      }
      // Malformed ID text makes Guid.Parse throw to the caller.
      opt = new FileDwgWriteOptionsEx(Guid.Parse(id));

      if (settings.TryGetBool("IsDELETED", out var b))
        opt.Deleted = b;

      if (settings.TryGetBool("CurrentOption", out b))
        opt.Current = b;

      // Enums are stored as integers; WriteFlavorToSettings writes them from the same properties,
      // with Version standing in for VersionEx.
      if (settings.TryGetInteger("AcadVersion", out var i))
        opt.VersionEx = (FileDwgWriteOptions.AutocadVersion)i;

      if (settings.TryGetDouble("SimplifyTol", out var d))
        opt.SimplifyTolerance = d;

      if (settings.TryGetDouble("MinPointDistance", out d))
        opt.MinPointDistance = d;

      if (settings.TryGetBool("UseMaxAngle", out b))
        opt.CurveUseMaxAngle = b;
      if (settings.TryGetBool("UseChordHeight", out b))
        opt.CurveUseChordHeight = b;
      if (settings.TryGetBool("UseSegmentLength", out b))
        opt.CurveUseSegmentLength = b;
      if (settings.TryGetDouble("MaxAngle", out d))
        opt.CurveMaxAngleDegrees = d;
      if (settings.TryGetDouble("ChordHeight", out d))
        opt.CurveChordHeight = d;
      if (settings.TryGetDouble("SegmentLength", out d))
        opt.CurveSegmentLength = d;

      if (settings.TryGetInteger("ExportMeshesAs", out  i))
        opt.ExportMeshesAs = (FileDwgWriteOptions.ExportMeshMode)i;

      if (settings.TryGetInteger("ExportSurfacesAs", out  i))
        opt.ExportSurfacesAs = (FileDwgWriteOptions.ExportSurfaceMode)i;

      if (settings.TryGetInteger("ExportLinesAs", out i))
        opt.ExportLinesAs = (FileDwgWriteOptions.ExportLineMode)i;

      if (settings.TryGetInteger("ExportArcsAs", out i))
        opt.ExportArcsAs = (FileDwgWriteOptions.ExportArcMode)i;

      if (settings.TryGetInteger("ExportSplinesAs", out i))
        opt.ExportSplinesAs = (FileDwgWriteOptions.ExportSplineMode)i;

      if (settings.TryGetInteger("ExportPolylinesAs", out i))
        opt.ExportPolylinesAs = (FileDwgWriteOptions.ExportPolylineMode)i;

      if (settings.TryGetInteger("ExportPolycurvesAs", out i))
        opt.ExportPolycurvesAs = (FileDwgWriteOptions.ExportPolycurveMode)i;

      if (settings.TryGetInteger("Flatten", out i))
        opt.Flatten = (FileDwgWriteOptions.FlattenMode)i;

      if (settings.TryGetBool("SplitPolycurves", out b))
        opt.SplitPolycurves = b;
      if (settings.TryGetBool("SplitSplines", out b))
        opt.SplitSplines = b;
      if (settings.TryGetBool("Simplify", out b))
        opt.Simplify = b;
      if (settings.TryGetBool("NoDxfHeader", out b))
        opt.NoDxfHeader = b;
      if (settings.TryGetBool("IsDefault", out b))
        opt.IsDefault = b;
      if (settings.TryGetBool("FullLayerPath", out b))
        opt.FullLayerPath = b;

      if (settings.TryGetInteger("ColorMethod", out i))
        opt.ColorMethod = (FileDwgWriteOptions.ColorMethodType)i;

      if (settings.TryGetInteger("UseColor", out i))
        opt.UseColor = (FileDwgWriteOptions.UseColorType)i;

      if (settings.TryGetBool("PreserveArcNormals", out b))
        opt.PreserveArcNormals = b;
      if (settings.TryGetBool("UseLWPolylines", out b))
        opt.UseLWPolylines = b;
      if (settings.TryGetBool("WriteThickCurves", out b))
        opt.WriteThickCurves = b;
      if (settings.TryGetBool("ExplodeHatches", out b))
        opt.ExplodeHatches = b;
      if (settings.TryGetBool("SavePreviewImage", out b))
        opt.SavePreviewImage = b;

      return true;
    }

    /// <summary>
    /// Fills the table with the built-ins and then with saved schemes, one per child node keyed by
    /// scheme name. A saved scheme whose ID matches a live entry overwrites that slot, which is how
    /// edits to a built-in, or its deletion, survive a restart; other IDs are appended. The saved
    /// current name is then looked up, and an unknown one leaves entry 0 current.
    /// </summary>
    public bool ReadFromSettings(PersistentSettings settings)
    {
      // Returns before any built-in is added, so a null settings object leaves the table empty.
      if (null == settings) { return false; }
      // Built-ins go in first so that saved schemes carrying their IDs can find and replace them.
      CreateDefaultOptionList();

      if (0 < settings.ChildKeys.Count)
      {
        foreach (string entry in settings.ChildKeys)
        {
          if (settings.TryGetChild(entry, out var child_settings))
          {
            if (null != child_settings)
            {
              if (ReadFlavorFromSettings(child_settings, out var child_option))
              {
                // The node's key is the scheme name, matching how WriteToSettings names its child
                // nodes.
                child_option.Name = entry;
                // Only live entries are searched, so a saved scheme whose ID matches an entry
                // deleted earlier in this load is appended instead.
                int optlocation = FindOption(child_option.ID);
                if (-1 != optlocation)
                {
                  // The quiet flag is false here, so a refused replacement, such as a name taken
                  // by another live entry, shows a warning during loading.
                  ModifyOption(child_option, optlocation, false);
                }
                else
                {
                  // Quiet, so a saved scheme whose name collides with entry 0 or a live entry is
                  // dropped without a message.
                  AddOption(child_option, true);
                }
              }
            }
          }
        }
      }

      // The success flag is not needed: a missing key leaves optname empty and the selection
      // unchanged.
      settings.TryGetString("CurrentOptionName", out var optname);
      if (!string.IsNullOrEmpty(optname))
      {
        // FindOption returns -1 for an unknown or deleted name, which OptionIndex turns into 0.
        OptionIndex = FindOption(optname);
      }
      return true;
    }

    /// <summary>
    /// Appends one scheme section to the file, creating the file if needed, in the key=value form
    /// ReadFromFile parses: y/n for flags, integers for enums and invariant-culture numbers.
    /// Because the writer appends, exporting into an existing file adds a section after those
    /// already there, and ReadFromFile then returns them all. Returns false if a write throws.
    /// </summary>
    public bool WriteToFile(string path, FileDwgWriteOptionsEx opt)
    {
      // Opened outside the try block, so an exception from opening the path reaches the caller
      // instead of producing false.
      StreamWriter sw = new StreamWriter(path, true);
      if (null == sw) { return false; }

      try
      {
        sw.WriteLine("[" + opt.Name + "]");
        sw.WriteLine("ID=" + opt.ID.ToString());
        sw.WriteLine($"IsDELETED={(opt.Deleted ? 'y' : 'n')}");
        sw.WriteLine($"CurrentOption={(opt.Current ? 'y' : 'n')}");

        // Writes the Version property; the readers assign the value back to VersionEx.
        sw.WriteLine($"AcadVersion={(int)opt.Version}");
        // Invariant formatting so ReadFromFile parses the number back the same way under any
        // locale.
        sw.WriteLine($"SimplifyTol={opt.SimplifyTolerance.ToString(NumberFormatInfo.InvariantInfo)}");
        sw.WriteLine($"MinPointDistance={opt.MinPointDistance.ToString(NumberFormatInfo.InvariantInfo)}");
        sw.WriteLine($"UseMaxAngle={(opt.CurveUseMaxAngle ? 'y' : 'n')}");
        sw.WriteLine($"UseChordHeight={(opt.CurveUseChordHeight ? 'y' : 'n')}");
        sw.WriteLine($"UseSegmentLength={(opt.CurveUseSegmentLength ? 'y' : 'n')}");
        sw.WriteLine($"MaxAngle={opt.CurveMaxAngleDegrees.ToString(NumberFormatInfo.InvariantInfo)}");
        sw.WriteLine($"ChordHeight={opt.CurveChordHeight.ToString(NumberFormatInfo.InvariantInfo)}");
        sw.WriteLine($"SegmentLength={opt.CurveSegmentLength.ToString(NumberFormatInfo.InvariantInfo)}");
        sw.WriteLine($"ExportMeshesAs={(int)opt.ExportMeshesAs}");
        sw.WriteLine($"ExportSurfacesAs={(int)opt.ExportSurfacesAs}");
        sw.WriteLine($"ExportLinesAs={(int)opt.ExportLinesAs}");
        sw.WriteLine($"ExportArcsAs={(int)opt.ExportArcsAs}");
        sw.WriteLine($"ExportSplinesAs={(int)opt.ExportSplinesAs}");
        sw.WriteLine($"ExportPolylinesAs={(int)opt.ExportPolylinesAs}");
        sw.WriteLine($"ExportPolycurvesAs={(int)opt.ExportPolycurvesAs}");
        sw.WriteLine($"Flatten={(int)opt.Flatten}");
        sw.WriteLine($"SplitPolycurves={(opt.SplitPolycurves ? 'y' : 'n')}");
        sw.WriteLine($"SplitSplines={(opt.SplitSplines ? 'y' : 'n')}");
        sw.WriteLine($"Simplify={(opt.Simplify ? 'y' : 'n')}");
        sw.WriteLine($"NoDxfHeader={(opt.NoDxfHeader ? 'y' : 'n')}");
        sw.WriteLine($"IsDefault={(opt.IsDefault ? 'y' : 'n')}");
        sw.WriteLine($"FullLayerPath={(opt.FullLayerPath ? 'y' : 'n')}");
        sw.WriteLine($"ColorMethod={(int)opt.ColorMethod}");
        sw.WriteLine($"UseColor={(int)opt.UseColor}");
        sw.WriteLine($"PreserveArcNormals={(opt.PreserveArcNormals ? 'y' : 'n')}");
        sw.WriteLine($"UseLWPolylines={(opt.UseLWPolylines ? 'y' : 'n')}");
        sw.WriteLine($"WriteThickCurves={(opt.WriteThickCurves ? 'y' : 'n')}");
        sw.WriteLine($"ExplodeHatches={(opt.ExplodeHatches ? 'y' : 'n')}");
        sw.WriteLine($"SavePreviewImage={(opt.SavePreviewImage ? 'y' : 'n')}");

        sw.Flush();
      }
      catch (System.Exception ex)
      {
        string message = ex.Message;
        return false;
      }
      finally
      {
        // Disposal also runs when the catch returns false.
        sw.Dispose();
      }
      return true;
    }

    /// <summary>
    /// Asks for a target with a save dialog and appends the given scheme, or the current scheme
    /// when none is given, through WriteToFile.
    /// </summary>
    public bool WriteFlavorToFile(ExportAcadEditSchemesDialog parent, FileDwgWriteOptionsEx options = null)
    {
      FileFilter ftExportSchemes = new FileFilter(Localization.LocalizeString("AcadExportScheme File", 3553), "ini");
      SaveFileDialog export_dlg = new SaveFileDialog
      {
        Title = Localization.LocalizeString("Export acad scheme", 3554)
      };
      export_dlg.Filters.Add(ftExportSchemes);
      export_dlg.CurrentFilter = ftExportSchemes;

      var rc = export_dlg.ShowDialog(parent);
      if (DialogResult.Ok != rc)
      {
        return false;
      }
      string path = export_dlg.FileName;
      if (String.IsNullOrEmpty(path)) { return false; }

      FileInfo fi = new FileInfo(path);
      // A name typed without an extension gets .ini added, so my_scheme becomes my_scheme.ini; any
      // other extension is kept as typed.
      if (0 == fi.Extension.Length)
      {
        path += ".ini";
      }

      if (null == options)
      {
        options = CurrentOption;
      }
      return WriteToFile(path, options);
    }

    /// <summary>
    /// Writes one option into a settings node under the keys ReadFlavorFromSettings reads. The name
    /// is not written because the node's key carries it, and which scheme is current is recorded
    /// separately by WriteToSettings as CurrentOptionName.
    /// </summary>
    public bool WriteFlavorToSettings(PersistentSettings settings, FileDwgWriteOptionsEx opt)
    {
      if (null == settings || null == opt) { return false; }
      settings.SetString("ID", opt.ID.ToString());
      settings.SetBool("IsDELETED", opt.Deleted);
      settings.SetInteger("AcadVersion", (int)opt.Version);
      settings.SetDouble("SimplifyTol", opt.SimplifyTolerance);
      settings.SetDouble("MinPointDistance", opt.MinPointDistance);
      settings.SetBool("UseMaxAngle", opt.CurveUseMaxAngle);
      settings.SetBool("UseChordHeight", opt.CurveUseChordHeight);
      settings.SetBool("UseSegmentLength", opt.CurveUseSegmentLength);
      settings.SetDouble("MaxAngle", opt.CurveMaxAngleDegrees);
      settings.SetDouble("ChordHeight", opt.CurveChordHeight);
      settings.SetDouble("SegmentLength", opt.CurveSegmentLength);
      settings.SetInteger("ExportMeshesAs", (int)opt.ExportMeshesAs);
      settings.SetInteger("ExportSurfacesAs", (int)opt.ExportSurfacesAs);
      settings.SetInteger("ExportLinesAs", (int)opt.ExportLinesAs);
      settings.SetInteger("ExportArcsAs", (int)opt.ExportArcsAs);
      settings.SetInteger("ExportSplinesAs", (int)opt.ExportSplinesAs);
      settings.SetInteger("ExportSplinesAs", (int)opt.ExportSplinesAs);
      settings.SetInteger("ExportPolylinesAs", (int)opt.ExportPolylinesAs);
      settings.SetInteger("ExportPolycurvesAs", (int)opt.ExportPolycurvesAs);
      settings.SetInteger("Flatten", (int)opt.Flatten);
      settings.SetBool("SplitPolycurves", opt.SplitPolycurves);
      settings.SetBool("SplitSplines", opt.SplitSplines);
      settings.SetBool("Simplify", opt.Simplify);
      settings.SetBool("NoDxfHeader", opt.NoDxfHeader);
      settings.SetBool("IsDefault", opt.IsDefault);
      settings.SetBool("FullLayerPath", opt.FullLayerPath);
      settings.SetInteger("ColorMethod", (int)opt.ColorMethod);
      settings.SetInteger("UseColor", (int)opt.UseColor);
      settings.SetBool("PreserveArcNormals", opt.PreserveArcNormals);
      settings.SetBool("UseLWPolylines", opt.UseLWPolylines);
      settings.SetBool("WriteThickCurves", opt.WriteThickCurves);
      settings.SetBool("ExplodeHatches", opt.ExplodeHatches);
      settings.SetBool("SavePreviewImage", opt.SavePreviewImage);

      return true;
    }

    /// <summary>
    /// Localized name that the console commands compare against to refuse deleting, renaming or
    /// editing the default scheme.
    /// </summary>
    public static string LocalizedDefaultName()
    {
      return Localization.LocalizeString("Default", 1377);
    }

    /// <summary>
    /// Saves into the plug-in's own settings root.
    /// </summary>
    public bool WriteToSettings()
    {
      return WriteToSettings(Settings);
    }

    /// <summary>
    /// Writes one child node per entry not flagged IsDefault, named after the entry, then records
    /// the current scheme's name. Untouched built-ins are left out because CreateDefaultOptionList
    /// recreates them on every load; a built-in that was edited through the bound properties or
    /// deleted has IsDefault cleared and is therefore saved.
    /// </summary>
    public bool WriteToSettings(PersistentSettings settings)
    {
      if (null == settings) { return false; }

      int count = m_DwgOptionsTable.Count;
      for (int i = 0; count > i; i++)
      {
        // Deleted entries are written too, with their IsDELETED flag, so a deleted built-in stays
        // deleted after reload.
        if (false == m_DwgOptionsTable[i].IsDefault)
        {
          var child_settings = settings.AddChild(m_DwgOptionsTable[i].Name);
          WriteFlavorToSettings(child_settings, m_DwgOptionsTable[i]);
        }
      }
      // Read back by ReadFromSettings through FindOption, which ignores deleted entries.
      settings.SetString("CurrentOptionName", CurrentOption.Name);

      return true;
    }

    /// <summary>
    /// Places option in the table and returns its position, or -1 when refused. An empty name
    /// becomes the next free Unnamed name. A name used by entry 0 or by a live entry is refused,
    /// with a warning unless bQuiet; a name held by a deleted entry lets the new option take over
    /// that slot. Otherwise the option is appended.
    /// </summary>
    public int AddOption(FileDwgWriteOptionsEx option, bool bQuiet = false)
    {
      // Null input returns -1 without a message.
      if (null == option) { return -1; }
      string name = option.Name;
      // option.Name must not be null; only its length is checked.
      if (name.Length == 0) { Unnamed(out name); }

      // Deleted entries are included so their slots can be reused instead of creating a second
      // entry with the same name.
      int location = FindOption(name, true);
      if (location >= 0)
      {
        // Entry 0's name is reserved whatever state the entry is in, since entry 0 can't be
        // deleted.
        if (location == 0)
        {
          if (bQuiet == false) { Dialogs.ShowMessage(Localization.LocalizeString("Add DWG option error.\nCan't use default option name.", 2), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning); }
          return -1;
        }
        // A deleted entry with this name falls through, and its slot is overwritten below.
        if (OptionAt(location).Deleted == false)
        {
          if (bQuiet == false) { Dialogs.ShowMessage(string.Format(Localization.LocalizeString("Add DWG option error.\nName, \"{0}\", already included.", 4), name), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning); }
          return -1;
        }
      }
      else
      {
        location = m_DwgOptionsTable.Count;
        // The placeholder only grows the collection so that the assignment below can set by index
        // for both the append and reuse paths.
        m_DwgOptionsTable.Add(new FileDwgWriteOptionsEx(Guid.Empty));
      }
      // Stores the caller's object itself, not a copy, so later changes the caller makes to it
      // show up in the table.
      m_DwgOptionsTable[location] = option;
      m_DwgOptionsTable[location].Name = name;
      // Index records the table position; ResetUIContent and UIOptionIndex rely on it to map
      // between the visible list and the table.
      m_DwgOptionsTable[location].Index = location;
      return location;
    }

    /// <summary>
    /// Shows a modal dialog with the shared text box and returns the typed name, or an empty string
    /// on cancel, which every caller treats as abort. The box starts with a fresh Unnamed name when
    /// a new scheme is wanted or when entry 0 is current, and with the current name otherwise.
    /// </summary>
    private string GetShemeName(ExportAcadEditSchemesDialog parent, bool bNew = false)
    {
      m_fileName.Text = string.Empty;
      // Entry 0 gets a fresh name so a rename or save-as from the default does not start from the
      // reserved name.
      if (bNew || 0 == OptionIndex)
      {
        Unnamed(out var unnamed);
        m_fileName.Text = unnamed;
      }
      else
      {
        m_fileName.Text = CurrentOption.Name;
      }

      var dlg = new CommandDialog { Title = Localization.LocalizeString("Scheme Name", 3555), ShowHelpButton = false, Content = m_fileName};
      if (dlg.ShowModal(parent) != Result.Success)
      {
        return string.Empty;
      }
      return m_fileName.Text;
    }

    /// <summary>
    /// Console prompt that makes a named live scheme current. The loop tests before incrementing,
    /// so i is 0 through 9 at the test and at most 10 attempts run. A non-string result, such as
    /// Escape, stops at once; an unknown name prints a notice and asks again.
    /// </summary>
    void SetCurrent()
    {
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(false);
        gs.SetCommandPrompt(Localization.LocalizeString("New current scheme", 3556));
        // The current scheme's name is offered as the default answer.
        gs.SetDefaultString(CurrentOption.Name);
        var rcm = gs.Get();
        if (GetResult.String != rcm)
        {
          break;
        }

        string name = gs.StringResult();

        // Live entries only, so a deleted scheme's name is reported as not found.
        int offset = FindOption(name);

        if (offset >= 0)
        {
          OptionIndex = offset;
          RhinoApp.WriteLine(Localization.LocalizeString("Current scheme set to {0}.\n", 3557), name);
          break;
        }
        RhinoApp.WriteLine(Localization.LocalizeString("Scheme name not found: {0}.\n", 3558), name);
      }
    }

    /// <summary>
    /// Console prompt that adds a scheme under a typed name with a new random ID and the
    /// constructor's default settings, asking again up to 10 times in all while the name is taken
    /// by a live entry.
    /// </summary>
    void NewScheme()
    {
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(false);
        gs.SetCommandPrompt(Localization.LocalizeString("New scheme name", 3559));
        var rcm = gs.Get();
        if (GetResult.String != rcm)
        {
          break;
        }

        string name = gs.StringResult();
        if (FindOption(name) >= 0)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Scheme {0} already exists.\n", 3560), name);
        }
        else
        {
          FileDwgWriteOptionsEx option = new FileDwgWriteOptionsEx(Guid.NewGuid());
          option.Name = name;
          // FindOption just ruled out live names, so AddOption here either appends or takes over a
          // deleted entry of the same name.
          AddOption(option);
          RhinoApp.WriteLine(Localization.LocalizeString("Scheme {0} added.\n", 3561), name);
          break;
        }
      }
    }

    /// <summary>
    /// Console prompt that soft-deletes a live scheme by name, for up to 10 attempts. The localized
    /// default name is refused outright, and the found position must be above 0, so entry 0 can't
    /// be deleted even when it goes by another name.
    /// </summary>
    void DeleteScheme()
    {
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(false);
        gs.SetCommandPrompt(Localization.LocalizeString("Scheme to delete", 3562));
        var rcm = gs.Get();
        if (GetResult.String != rcm)
        {
          break;
        }

        string name = gs.StringResult();
        if (string.Compare(name, LocalizedDefaultName()) == 0)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Can't delete \"{0}\" scheme.\n", 3563), LocalizedDefaultName());
        }
        else
        {
          int offset = FindOption(name, false);

          // Position 0 and -1 both end up in the not-found message below.
          if (offset > 0)
          {
            DeleteOption(offset);
            RhinoApp.WriteLine(Localization.LocalizeString("Scheme {0} deleted.\n", 3564), name);
            break;
          }
          RhinoApp.WriteLine(Localization.LocalizeString("Scheme name not found: {0}.\n", 3565), name);
        }
      }
    }

    /// <summary>
    /// Console prompt that renames a live scheme other than entry 0. Once the old name is found, up
    /// to 10 new names are tried; each is applied to a copy of the entry through ModifyOption,
    /// which warns about blank or taken names, and any non-string answer to the new-name prompt
    /// ends the whole command.
    /// </summary>
    void RenameScheme()
    {
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(false);
        gs.SetCommandPrompt(Localization.LocalizeString("Scheme to rename", 3566));
        var rcm = gs.Get();
        if (GetResult.String != rcm)
        {
          break;
        }

        string name = gs.StringResult();
        if (string.Compare(name, LocalizedDefaultName()) == 0)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Can't rename \"{0}\" scheme.\n", 3567), LocalizedDefaultName());
        }
        else
        {
          int offset = FindOption(name);

          // Above 0 keeps entry 0 from being renamed under any name.
          if (offset > 0)
          {
            int j = 0;
            // Also 10 attempts: j is 0 through 9 at the test.
            while (j++ < 10)
            {
              // Reuses the same GetString object with a new prompt.
              gs.SetCommandPrompt(Localization.LocalizeString("New name", 3568));
              rcm = gs.Get();
              if (GetResult.String != rcm)
              {
                return;
              }

              string newname = gs.StringResult();
              if (string.Compare(newname, LocalizedDefaultName()) == 0)
              {
                RhinoApp.WriteLine(Localization.LocalizeString("Can't rename scheme to \"{0}\".\n", 3569), LocalizedDefaultName());
              }
              else
              {
                // Working on a copy leaves the table entry unchanged when ModifyOption refuses the
                // new name.
                FileDwgWriteOptionsEx option = new FileDwgWriteOptionsEx(OptionAt(offset));
                option.Name = newname;
                if (ModifyOption(option, offset))
                {
                  RhinoApp.WriteLine(Localization.LocalizeString("Scheme {0} renamed to {1}.\n", 3570), name, newname);
                  return;
                }
                RhinoApp.WriteLine(Localization.LocalizeString("Rename failed {0} to {1}.\n", 3571), name, newname);
              }
            }
          }
          else
          {
            RhinoApp.WriteLine(Localization.LocalizeString("Scheme name not found: {0}.\n", 3572), name);
          }
        }
      }
    }

    /// <summary>
    /// Console prompt that reads a scheme file and adds every section with AddOption, which warns
    /// about and skips names already in use. Unlike ReadFlavorFromFile it matches nothing by ID and
    /// leaves the current scheme alone. The count printed and returned is the number of sections
    /// read, not the number added, and 0 when no file was read.
    /// </summary>
    int ImportScheme()
    {
      int rc = 0;
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(false);
        gs.SetCommandPrompt(Localization.LocalizeString("Filename to import", 3573));
        var rcm = gs.Get();

        if (GetResult.String != rcm)
        {
          break;
        }

        string path = gs.StringResult();
        if (false == new FileInfo(path).Exists)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("File not found: {0}.\n", 3574), path);
        }
        else
        {
          if (ReadFromFile(out var optarray, path))
          {
            // Counted before AddOption may refuse some of the sections.
            rc = optarray.Count;
            foreach (FileDwgWriteOptionsEx opt in optarray)
            {
              AddOption(opt);
            }
            break;
          }

          RhinoApp.WriteLine(Localization.LocalizeString("Unable to read from {0}.\n", 3575), path);
        }
      }
      RhinoApp.WriteLine(Localization.LocalizeString("Options read: {0}.\n", 3576), rc);
      return rc;
    }

    /// <summary>
    /// Console prompt that picks a live scheme, by default the current one, and appends it to a
    /// typed file through WriteToFile. After one write attempt, successful or not, the command
    /// ends; an unknown name prints a notice and asks again, and a non-string answer to the file
    /// prompt also returns to the scheme prompt.
    /// </summary>
    void ExportScheme()
    {
      for (int i = 0; 10 > i++;)
      {
        GetString gs = new GetString();
        gs.AcceptNothing(true);
        gs.SetCommandPrompt(Localization.LocalizeString("Scheme to export", 3577));
        // The current scheme's name is offered as the default answer.
        gs.SetDefaultString(CurrentOption.Name);
        var rcm = gs.Get();
        if (GetResult.String != rcm)
        {
          break;
        }

        string name = gs.StringResult();
        int offset = FindOption(name, false);
        if (offset >= 0)
        {
          // The same GetString is reused for the file name, now with no default and without
          // accepting an empty answer.
          gs.AcceptNothing(false);
          gs.SetDefaultString("");
          gs.SetCommandPrompt(Localization.LocalizeString("Filename to export", 3578));
          rcm = gs.Get();
          if (GetResult.String == rcm)
          {
            string path = gs.StringResult();
            // Appends, so exporting twice to one file leaves two sections there.
            if (WriteToFile(path, OptionAt(offset)))
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Wrote scheme, \"{0}\", to file named {1}.\n", 3579), name, path);
            }
            else
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Error writing scheme, \"{0}\", to file named {1}.\n", 3580), name, path);
            }
            return;
          }
        }
        else
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Can't find scheme: {0}\n", 3581), name);
        }
      }
    }

    /// <summary>
    /// Console option editor that changes input directly, one option per round, for at most 10
    /// rounds. Each round builds a new GetOption from the local values; picking an option writes
    /// the new value into input and sets the result to true. Enter ends with the current result,
    /// while Escape returns false even though earlier rounds already changed input, which is why
    /// the caller passes a copy and only stores it when true comes back.
    /// </summary>
    bool EditScheme(ref FileDwgWriteOptionsEx input)
    {
      var rc = false;
      LocalizeStringPair optCurves = Localization.LocalizeCommandOptionValue("Curves", 3623);
      LocalizeStringPair optMeshes = Localization.LocalizeCommandOptionValue("Meshes", 3624);
      LocalizeStringPair optSolids = Localization.LocalizeCommandOptionValue("Solids", 3625);
      LocalizeStringPair optThreeDFaces = Localization.LocalizeCommandOptionValue("3dFaces", 3626);
      LocalizeStringPair optLines = Localization.LocalizeCommandOptionValue("Lines", 3627);
      LocalizeStringPair optPolylines = Localization.LocalizeCommandOptionValue("Polylines", 3628);
      LocalizeStringPair optThreeDPolylines = Localization.LocalizeCommandOptionValue("3dPolylines", 3629);
      LocalizeStringPair optSplines = Localization.LocalizeCommandOptionValue("Splines", 3630);
      LocalizeStringPair optPolybulges = Localization.LocalizeCommandOptionValue("Polybulges", 3631);
      LocalizeStringPair optArcs = Localization.LocalizeCommandOptionValue("Arcs", 3632);
      LocalizeStringPair optNone = Localization.LocalizeCommandOptionValue("None", 3633);
      LocalizeStringPair optCPlane = Localization.LocalizeCommandOptionValue("CPlane", 3634);
      LocalizeStringPair optView = Localization.LocalizeCommandOptionValue("View", 3635);
      LocalizeStringPair optNo = Localization.LocalizeCommandOptionValue("No", 3636);
      LocalizeStringPair optYes = Localization.LocalizeCommandOptionValue("Yes", 3637);

      // Positions 0 to 7 of this list are the acadVersion values used below; R13 has no entry
      // here.
      LocalizeStringPair[] list_acadVersion = new[]{
        Localization.LocalizeCommandOptionValue("Release12", 3638),
        Localization.LocalizeCommandOptionValue("Release14", 3639),
        Localization.LocalizeCommandOptionValue("Acad2000", 3640),
        Localization.LocalizeCommandOptionValue("Acad2004", 3641),
        Localization.LocalizeCommandOptionValue("Acad2007", 3642),
        Localization.LocalizeCommandOptionValue("Acad2010", 3643),
        Localization.LocalizeCommandOptionValue("Acad2013", 3644),
        Localization.LocalizeCommandOptionValue("Acad2018", 3645) };

      // Maps the version to its list position, for example R2010 to 5; R2018 and any version not
      // listed map to 7, the last entry.
      int acadVersion = (input.Version) switch
      {
        (FileDwgWriteOptions.AutocadVersion.R12) => 0,
        (FileDwgWriteOptions.AutocadVersion.R14) => 1,
        (FileDwgWriteOptions.AutocadVersion.R2000) => 2,
        (FileDwgWriteOptions.AutocadVersion.R2004) => 3,
        (FileDwgWriteOptions.AutocadVersion.R2007) => 4,
        (FileDwgWriteOptions.AutocadVersion.R2010) => 5,
        (FileDwgWriteOptions.AutocadVersion.R2013) => 6,
        _ => 7,
      };

      // With R12 selected (position 0), these lists leave out Solids for surfaces and Splines for
      // curve types; both sit at the end of their lists, so the positions of the remaining choices
      // stay the same.
      LocalizeStringPair[] list_export_surfaces_as = (acadVersion != 0) ? new[] { optCurves, optMeshes, optSolids } : new[] { optCurves, optMeshes };
      LocalizeStringPair[] list_export_meshes_as = new[] { optMeshes, optThreeDFaces };
      LocalizeStringPair[] list_project = new[] { optNone, optCPlane, optView };
      LocalizeStringPair[] list_export_lines_as = (acadVersion != 0) ? new[] { optLines, optPolylines, optThreeDPolylines, optSplines } : new[] { optLines, optPolylines, optThreeDPolylines };
      LocalizeStringPair[] list_export_arcs_as = (acadVersion != 0) ? new[] { optLines, optArcs, optPolylines, optPolybulges, optThreeDPolylines, optSplines } : new[] { optLines, optArcs, optPolylines, optPolybulges, optThreeDPolylines };
      LocalizeStringPair[] list_export_splines_as = (acadVersion != 0) ? new[] { optLines, optPolylines, optThreeDPolylines, optSplines } : new[] { optLines, optPolylines, optThreeDPolylines };
      LocalizeStringPair[] list_export_polylines_as = (acadVersion != 0) ? new[] { optLines, optPolylines, optThreeDPolylines, optSplines } : new[] { optLines, optPolylines, optThreeDPolylines };
      LocalizeStringPair[] list_export_polycurves_as = (acadVersion != 0) ? new[] { optLines, optPolylines, optPolybulges, optThreeDPolylines, optSplines } : new[] { optLines, optPolylines, optPolybulges, optThreeDPolylines };

      // Each index below is the position of the current value in its list above, with 0 for any
      // value not listed; for example ExportArcMode.Polybulges is position 3 in the arcs list.
      int indexSurfaces = input.ExportSurfacesAs switch
      {
        (FileDwgWriteOptions.ExportSurfaceMode.Curves) => 0,
        (FileDwgWriteOptions.ExportSurfaceMode.Mesh) => 1,
        (FileDwgWriteOptions.ExportSurfaceMode.Solids) => 2,
        _ => 0,
      };
      int indexMeshes = input.ExportMeshesAs switch
      {
        (FileDwgWriteOptions.ExportMeshMode.Mesh) => 0,
        (FileDwgWriteOptions.ExportMeshMode.ThreedFace) => 1,
        _ => 0,
      };
      int indexProject = input.Flatten switch
      {
        (FileDwgWriteOptions.FlattenMode.None) => 0,
        (FileDwgWriteOptions.FlattenMode.CPlane) => 1,
        (FileDwgWriteOptions.FlattenMode.View) => 2,
        _ => 0,
      };
      int indexLines = input.ExportLinesAs switch
      {
        (FileDwgWriteOptions.ExportLineMode.Lines) => 0,
        (FileDwgWriteOptions.ExportLineMode.Polylines) => 1,
        (FileDwgWriteOptions.ExportLineMode.ThreedPolylines) => 2,
        (FileDwgWriteOptions.ExportLineMode.Splines) => 3,
        _ => 0,
      };
      int indexArcs = input.ExportArcsAs switch
      {
        (FileDwgWriteOptions.ExportArcMode.Lines) => 0,
        (FileDwgWriteOptions.ExportArcMode.Arcs) => 1,
        (FileDwgWriteOptions.ExportArcMode.Polylines) => 2,
        (FileDwgWriteOptions.ExportArcMode.Polybulges) => 3,
        (FileDwgWriteOptions.ExportArcMode.ThreedPolylines) => 4,
        (FileDwgWriteOptions.ExportArcMode.Splines) => 5,
        _ => 0,
      };
      int indexPolylines = input.ExportPolylinesAs switch
      {
        (FileDwgWriteOptions.ExportPolylineMode.Lines) => 0,
        (FileDwgWriteOptions.ExportPolylineMode.Polylines) => 1,
        (FileDwgWriteOptions.ExportPolylineMode.ThreedPolylines) => 2,
        (FileDwgWriteOptions.ExportPolylineMode.Splines) => 3,
        _ => 0,
      };
      int indexSplines = input.ExportSplinesAs switch
      {
        (FileDwgWriteOptions.ExportSplineMode.Lines) => 0,
        (FileDwgWriteOptions.ExportSplineMode.Polylines) => 1,
        (FileDwgWriteOptions.ExportSplineMode.ThreedPolylines) => 2,
        (FileDwgWriteOptions.ExportSplineMode.Splines) => 3,
        _ => 0,
      };
      int indexPolycurves = input.ExportPolycurvesAs switch
      {
        (FileDwgWriteOptions.ExportPolycurveMode.Curves) => 0,
        (FileDwgWriteOptions.ExportPolycurveMode.Polylines) => 1,
        (FileDwgWriteOptions.ExportPolycurveMode.Polybulges) => 2,
        (FileDwgWriteOptions.ExportPolycurveMode.ThreedPolylines) => 3,
        (FileDwgWriteOptions.ExportPolycurveMode.Splines) => 4,
        _ => 0,
      };

      bool fullLpsBool = input.FullLayerPath;
      // Two-way settings become booleans for the toggles: RGB colour and Print use map to true,
      // ACI and Display to false.
      bool colorMethodBool = (input.ColorMethod == FileDwgWriteOptions.ColorMethodType.RGB);
      bool colorUseMethodBool = (input.UseColor == FileDwgWriteOptions.UseColorType.Print);
      bool useArcNormalsBool = input.PreserveArcNormals;
      bool useLWPolylinesBool = input.UseLWPolylines;
      bool curveUseMaxAngleBool = input.CurveUseMaxAngle;
      double curveMaxAngleDouble = input.CurveMaxAngleDegrees;
      bool curveUseChordHeightBool = input.CurveUseChordHeight;
      double curvechordHeightDouble = input.CurveChordHeight;
      bool curveUseSegmentLengthBool = input.CurveUseSegmentLength;
      double curveSegmentLengthDouble = input.CurveSegmentLength;
      bool writeThickCurvesBool = input.WriteThickCurves;
      bool explodeHatchesBool = input.ExplodeHatches;
      bool savePreviewImageBool = input.SavePreviewImage;
      bool splitPolycurvesBool = input.SplitPolycurves;
      bool splitSplinesBool = input.SplitSplines;
      bool simplifyBool = input.Simplify;
      double simplifyToleranceDouble = input.SimplifyTolerance;

      GetResult rcm = GetResult.NoResult;
      // i is 0 through 9 at the test, so at most 10 options can be changed before the editor
      // returns.
      for (int i = 0; 10 > i++;)
      {
        var go = new GetOption();
        go.AcceptNothing(true);
        go.SetCommandPrompt(string.Format(Localization.LocalizeString("Scheme: {0}", 3582), input.Name));

        int opt_acadVersion = go.AddOptionList(Localization.LocalizeCommandOptionName("AutoCAD_version", 3588), list_acadVersion, acadVersion);
        int opt_surfacesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("SurfacesAs", 3589), list_export_surfaces_as, indexSurfaces);
        int opt_meshesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("MeshesAs", 3590), list_export_meshes_as, indexMeshes);
        int opt_project = go.AddOptionList(Localization.LocalizeCommandOptionName("Project", 3591), list_project, indexProject);
        // OptionToggle shows its first label for false and its second for true, so No/Yes here
        // follows the boolean.
        OptionToggle fullLPs = new OptionToggle(fullLpsBool, optNo, optYes);
        int opt_fullLayerPaths = go.AddOptionToggle(Localization.LocalizeCommandOptionName("FullLayerPaths", 3592), ref fullLPs);
        OptionToggle colorMethod = new OptionToggle(colorMethodBool, Localization.LocalizeCommandOptionValue("ACI", 3646), Localization.LocalizeCommandOptionValue("RGB", 3647));
        int opt_colorMethod = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ColorMethod", 3593), ref colorMethod);
        OptionToggle colorUseMethod = new OptionToggle(colorUseMethodBool, Localization.LocalizeCommandOptionValue("Display", 3648), Localization.LocalizeCommandOptionValue("Print", 3649));
        int opt_colorUse = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseColor", 3594), ref colorUseMethod);
        OptionToggle useArcNormals = new OptionToggle(useArcNormalsBool, Localization.LocalizeCommandOptionValue("Flip", 3650), Localization.LocalizeCommandOptionValue("Preserve", 3651));
        int opt_useArcNormals = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ArcNormals", 3595), ref useArcNormals);
        OptionToggle useLWPolys = new OptionToggle(useLWPolylinesBool, optNo, optYes);
        int opt_useLWPolys = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseLwPolys", 3596), ref useLWPolys);
        OptionToggle writeThickCurves = new OptionToggle(writeThickCurvesBool, optNo, optYes);
        int opt_writeThickCurves = go.AddOptionToggle(Localization.LocalizeCommandOptionName("WriteThickCurves", 3597), ref writeThickCurves);
        OptionToggle explodeHatches = new OptionToggle(explodeHatchesBool, optNo, optYes);
        int opt_explodeHatches = go.AddOptionToggle("ExplodeHatches", ref explodeHatches);
        OptionToggle savePreviewImage = new OptionToggle(savePreviewImageBool, optNo, optYes);
        int opt_savePreviewImage = go.AddOptionToggle("SavePreviewImage", ref savePreviewImage);
        int opt_linesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("LinesAs", 3598), list_export_lines_as, indexLines);
        int opt_arcsAs = go.AddOptionList(Localization.LocalizeCommandOptionName("ArcsAs", 3599), list_export_arcs_as, indexArcs);
        int opt_polylinesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("PolylinesAs", 3600), list_export_polylines_as, indexPolylines);
        int opt_splinesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("SplinesAs", 3601), list_export_splines_as, indexSplines);
        int opt_polycurvesAs = go.AddOptionList(Localization.LocalizeCommandOptionName("PolycurvesAs", 3602), list_export_polycurves_as, indexPolycurves);
        OptionToggle curveUseMaxAngle = new OptionToggle(curveUseMaxAngleBool, optNo, optYes);
        int opt_curveUseMaxAngle = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseMaxAngle", 3603), ref curveUseMaxAngle);
        // The maximum angle can only be entered between 0 and 90 degrees.
        OptionDouble curveMaxAngle = new OptionDouble(curveMaxAngleDouble, 0.0, 90.0);
        int opt_curveMaxAngle = go.AddOptionDouble(Localization.LocalizeCommandOptionName("MaxAngle", 3604), ref curveMaxAngle);
        OptionToggle curveUseChordHeight = new OptionToggle(curveUseChordHeightBool, optNo, optYes);
        int opt_curveUseChordHeight = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseChordHeight", 3605), ref curveUseChordHeight);
        // The true, 0.0 form sets only a lower limit of 0, with no upper limit.
        OptionDouble curveChordHeight = new OptionDouble(curvechordHeightDouble, true, 0.0);
        int opt_curveChordHeight = go.AddOptionDouble(Localization.LocalizeCommandOptionName("ChordHeight", 3606), ref curveChordHeight);
        OptionToggle curveUseSegmentLength = new OptionToggle(curveUseSegmentLengthBool, optNo, optYes);
        int opt_curveUseSegLength = go.AddOptionToggle(Localization.LocalizeCommandOptionName("UseSegLength", 3607), ref curveUseSegmentLength);
        OptionDouble curveSegmentLength = new OptionDouble(curveSegmentLengthDouble, true, 0.0);
        int opt_curveSegLength = go.AddOptionDouble(Localization.LocalizeCommandOptionName("SegLength", 3608), ref curveSegmentLength);
        OptionToggle splitPolycurves = new OptionToggle(splitPolycurvesBool, optNo, optYes);
        int opt_explodePolycurves = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ExplodePolycurves", 3609), ref splitPolycurves);
        OptionToggle splitSplines = new OptionToggle(splitSplinesBool, optNo, optYes);
        int opt_splitAtKinks = go.AddOptionToggle(Localization.LocalizeCommandOptionName("SplitAtKinks", 3610), ref splitSplines);
        OptionToggle simplify = new OptionToggle(simplifyBool, optNo, optYes);
        int opt_simplify = go.AddOptionToggle(Localization.LocalizeCommandOptionName("Simplify", 3611), ref simplify);
        OptionDouble simplifyTolerance = new OptionDouble(simplifyToleranceDouble, true, 0.0);
        int opt_simplifyTolerance = go.AddOptionDouble(Localization.LocalizeCommandOptionName("SimplifyTol", 3612), ref simplifyTolerance);

        // Option is returned when an option was clicked, Nothing when Enter was pressed with
        // nothing typed, and Cancel on Escape.
        rcm = go.Get();
        if (GetResult.Option == rcm)
        {
          int opt_selected = go.OptionIndex();
          if (opt_selected == opt_acadVersion)
          {
            // CurrentListOptionIndex is the position picked in list_acadVersion; the chain below
            // turns it back into the enum, the reverse of the mapping above.
            acadVersion = go.Option().CurrentListOptionIndex;
            if (acadVersion == 0)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R12;
            else if (acadVersion == 1)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R14;
            else if (acadVersion == 2)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2000;
            else if (acadVersion == 3)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2004;
            else if (acadVersion == 4)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2007;
            else if (acadVersion == 5)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2010;
            else if (acadVersion == 6)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2013;
            else if (acadVersion == 7)
              input.VersionEx = FileDwgWriteOptions.AutocadVersion.R2018;
          }
          else if (opt_selected == opt_surfacesAs)
          {
            // Position 2 can only be picked when Solids is offered, that is for versions other
            // than R12.
            indexSurfaces = go.Option().CurrentListOptionIndex;
            if (indexSurfaces == 0)
              input.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Curves;
            else if (indexSurfaces == 1)
              input.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Mesh;
            else if (indexSurfaces == 2)
              input.ExportSurfacesAs = FileDwgWriteOptions.ExportSurfaceMode.Solids;
          }
          else if (opt_selected == opt_meshesAs)
          {
            indexMeshes = go.Option().CurrentListOptionIndex;
            if (indexMeshes == 0)
              input.ExportMeshesAs = FileDwgWriteOptions.ExportMeshMode.Mesh;
            else if (indexMeshes == 1)
              input.ExportMeshesAs = FileDwgWriteOptions.ExportMeshMode.ThreedFace;
          }
          else if (opt_selected == opt_project)
          {
            indexProject = go.Option().CurrentListOptionIndex;
            if (indexProject == 0)
              input.Flatten = FileDwgWriteOptions.FlattenMode.None;
            else if (indexProject == 1)
              input.Flatten = FileDwgWriteOptions.FlattenMode.CPlane;
            else if (indexProject == 2)
              input.Flatten = FileDwgWriteOptions.FlattenMode.View;
          }

          else if (opt_selected == opt_fullLayerPaths)
          {
            // Each toggle reports its new state in CurrentValue after the user clicks it.
            input.FullLayerPath = fullLPs.CurrentValue;
          }
          else if (opt_selected == opt_colorMethod)
          {
            if (colorMethod.CurrentValue)
              input.ColorMethod = FileDwgWriteOptions.ColorMethodType.RGB;
            else
              input.ColorMethod = FileDwgWriteOptions.ColorMethodType.ACI;
          }
          else if (opt_selected == opt_colorUse)
          {
            if (colorUseMethod.CurrentValue)
              input.UseColor = FileDwgWriteOptions.UseColorType.Print;
            else
              input.UseColor = FileDwgWriteOptions.UseColorType.Display;
          }
          else if (opt_selected == opt_useArcNormals)
          {
            input.PreserveArcNormals = useArcNormals.CurrentValue;
          }
          else if (opt_selected == opt_useLWPolys)
          {
            input.UseLWPolylines = useLWPolys.CurrentValue;
          }
          else if (opt_selected == opt_linesAs)
          {
            indexLines = go.Option().CurrentListOptionIndex;
            if (indexLines == 0)
              input.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Lines;
            else if (indexLines == 1)
              input.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Polylines;
            else if (indexLines == 2)
              input.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.ThreedPolylines;
            else if (indexLines == 3)
              input.ExportLinesAs = FileDwgWriteOptions.ExportLineMode.Splines;
          }
          else if (opt_selected == opt_arcsAs)
          {
            indexArcs = go.Option().CurrentListOptionIndex;
            if (indexArcs == 0)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Lines;
            else if (indexArcs == 1)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Arcs;
            else if (indexArcs == 2)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polylines;
            else if (indexArcs == 3)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Polybulges;
            else if (indexArcs == 4)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.ThreedPolylines;
            else if (indexArcs == 5)
              input.ExportArcsAs = FileDwgWriteOptions.ExportArcMode.Splines;
          }
          else if (opt_selected == opt_polylinesAs)
          {
            indexPolylines = go.Option().CurrentListOptionIndex;
            if (indexPolylines == 0)
              input.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Lines;
            else if (indexPolylines == 1)
              input.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Polylines;
            else if (indexPolylines == 2)
              input.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.ThreedPolylines;
            else if (indexPolylines == 3)
              input.ExportPolylinesAs = FileDwgWriteOptions.ExportPolylineMode.Splines;
          }
          else if (opt_selected == opt_splinesAs)
          {
            indexSplines = go.Option().CurrentListOptionIndex;
            if (indexSplines == 0)
              input.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Lines;
            else if (indexSplines == 1)
              input.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Polylines;
            else if (indexSplines == 2)
              input.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.ThreedPolylines;
            else if (indexSplines == 3)
              input.ExportSplinesAs = FileDwgWriteOptions.ExportSplineMode.Splines;
          }
          else if (opt_selected == opt_polycurvesAs)
          {
            indexPolycurves = go.Option().CurrentListOptionIndex;
            if (indexPolycurves == 0)
              input.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Curves;
            else if (indexPolycurves == 1)
              input.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polylines;
            else if (indexPolycurves == 2)
              input.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Polybulges;
            else if (indexPolycurves == 3)
              input.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.ThreedPolylines;
            else if (indexPolycurves == 4)
              input.ExportPolycurvesAs = FileDwgWriteOptions.ExportPolycurveMode.Splines;
          }
          else if (opt_selected == opt_curveUseMaxAngle)
          {
            input.CurveUseMaxAngle = curveUseMaxAngle.CurrentValue;
          }
          else if (opt_selected == opt_curveMaxAngle)
          {
            input.CurveMaxAngleDegrees = curveMaxAngle.CurrentValue;
          }
          else if (opt_selected == opt_curveUseChordHeight)
          {
            input.CurveUseChordHeight = curveUseChordHeight.CurrentValue;
          }
          else if (opt_selected == opt_curveChordHeight)
          {
            input.CurveChordHeight = curveChordHeight.CurrentValue;
          }
          else if (opt_selected == opt_curveUseSegLength)
          {
            input.CurveUseSegmentLength = curveUseSegmentLength.CurrentValue;
          }
          else if (opt_selected == opt_curveSegLength)
          {
            input.CurveSegmentLength = curveSegmentLength.CurrentValue;
          }
          else if (opt_selected == opt_writeThickCurves)
          {
            input.WriteThickCurves = writeThickCurves.CurrentValue;
          }
          else if (opt_selected == opt_explodeHatches)
          {
            input.ExplodeHatches = explodeHatches.CurrentValue;
          }
          else if (opt_selected == opt_savePreviewImage)
          {
            input.SavePreviewImage = savePreviewImage.CurrentValue;
          }
          else if (opt_selected == opt_explodePolycurves)
          {
            input.SplitPolycurves = splitPolycurves.CurrentValue;
          }
          else if (opt_selected == opt_splitAtKinks)
          {
            input.SplitSplines = splitSplines.CurrentValue;
          }
          else if (opt_selected == opt_simplify)
          {
            input.Simplify = simplify.CurrentValue;
          }
          else if (opt_selected == opt_simplifyTolerance)
          {
            input.SimplifyTolerance = simplifyTolerance.CurrentValue;
          }
          // Any handled option counts as a change, even when the value picked equals the old one.
          rc = true;
        }
        else
        {
          if (GetResult.Cancel == rcm)
          {
            rc = false;
            break;
          }
          // Enter keeps rc, so the editor returns true if anything was picked in an earlier round.
          if (GetResult.Nothing == rcm)
            break;
        }
      }
      return rc;
    }

    /// <summary>
    /// Console menu for managing schemes that repeats until Enter, which returns Success, or
    /// Escape, which returns Cancel. Each round builds a new option list and runs the chosen
    /// sub-command, which prompts on its own. The built-in selection is not refreshed in the
    /// visible list here, since the dialog is not involved.
    /// </summary>
    public Rhino.Commands.Result ScriptEditAcadSchemes()
    {
      GetResult rcm = GetResult.NoResult;
      while (GetResult.Nothing != rcm)
      {
        GetOption go = new GetOption();
        go.AcceptNothing(true);
        go.AcceptString(false);
        go.SetCommandPrompt(Localization.LocalizeString("AcadSchemes", 3583));
        int optCurrent = go.AddOption(Localization.LocalizeCommandOptionName("Current", 3613));
        int optNew = go.AddOption(Localization.LocalizeCommandOptionName("New", 3614));
        int optDelete = go.AddOption(Localization.LocalizeCommandOptionName("Delete", 3615));
        int optRename = go.AddOption(Localization.LocalizeCommandOptionName("Rename", 3616));
        int optEdit = go.AddOption(Localization.LocalizeCommandOptionName("Edit", 3617));
        int optImport = go.AddOption(Localization.LocalizeCommandOptionName("Import", 3618));
        int optExport = go.AddOption(Localization.LocalizeCommandOptionName("Export", 3619));
        rcm = go.Get();
        if (GetResult.Cancel == rcm)
          return Result.Cancel;
        if (GetResult.Nothing == rcm)
          return Result.Success;
        if (GetResult.Option == rcm)
        {
          int option = go.OptionIndex();
          if (optCurrent == option)
          {
            SetCurrent();
          }
          else if (optNew == option)
          {
            NewScheme();
          }
          else if (optDelete == option)
          {
            DeleteScheme();
          }
          else if (optRename == option)
          {
            RenameScheme();
          }
          else if (optEdit == option)
          {
            // A scheme named like the localized default can't be edited from the console.
            if (string.Compare(CurrentOption.Name, LocalizedDefaultName()) == 0)
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Can't edit \"{0}\" scheme\n", 3584), LocalizedDefaultName());
            }
            else
            {
              // The copy keeps a cancelled EditScheme from touching the table entry; only a true
              // result is stored through ModifyOption.
              FileDwgWriteOptionsEx curoption = new FileDwgWriteOptionsEx(CurrentOption);
              if (EditScheme(ref curoption))
              {
                ModifyOption(curoption, OptionIndex);
              }
            }
          }
          else if (optImport == option)
          {
            ImportScheme();
          }
          else if (optExport == option)
          {
            ExportScheme();
          }
        }


      }
      return Rhino.Commands.Result.Failure;
    }

    /// <summary>
    /// Console prompt used when exporting from a script: the user types a scheme name, picks Scheme
    /// to be asked for one, or picks FromIni to load schemes from a file, and a found name becomes
    /// current. Up to 10 rounds run; Enter at any prompt returns Success, Escape returns Cancel,
    /// and running out of rounds returns Failure.
    /// </summary>
    public Rhino.Commands.Result SimpleScriptedMode()
    {
      // Same 10-round pattern as the console sub-commands.
      for (int i = 0; 10 > i++;)
      {
        string name = "";
        GetOption go = new GetOption();
        // The Scheme option's index is not kept, since any option other than FromIni is handled as
        // Scheme.
        go.AddOption(Localization.LocalizeCommandOptionName("Scheme", 3620));
        int optFromIni = go.AddOption(Localization.LocalizeCommandOptionName("FromIni", 3621));
        go.SetCommandPrompt(string.Format(Localization.LocalizeString("Write file using scheme \"{0}\"", 3585), CurrentOption.Name));
        go.AcceptNothing(true);
        GetResult rcm = go.Get();
        if (GetResult.Nothing == rcm)
        {
          return Result.Success;
        }
        if (GetResult.Option == rcm)
        {
          // "FromIni"
          if (optFromIni == go.OptionIndex())
          {
            string path = null;
            GetString gs = new GetString();
            gs.SetCommandPrompt(Localization.LocalizeString("Enter path to scheme .ini file", 3586));
            // Choosing Browse returns an Option result, which leaves path null and makes
            // ReadFlavorFromFile open a file dialog.
            gs.AddOption(Localization.LocalizeCommandOptionName("Browse", 3622));
            gs.AcceptNothing(true);
            rcm = gs.Get();
            if (GetResult.Nothing == rcm)
            {
              return Result.Success;
            }

            if (GetResult.Cancel == rcm)
            {
              return Result.Cancel;
            }

            if (GetResult.String == rcm)
            {
              path = gs.StringResult();
            }
            // Imported schemes are added or replace live entries and the last one becomes current;
            // name stays empty, so no further selection happens this round.
            ReadFlavorFromFile(RhinoEtoApp.MainWindow, path);
          }
          else // Scheme
          {
            GetString gs = new GetString();
            gs.SetCommandPrompt(Localization.LocalizeString("Scheme \"{0}\"", CurrentOption.Name, 3587));
            gs.AcceptNothing(true);
            rcm = gs.Get();
            if (GetResult.Nothing == rcm)
            {
              return Result.Success;
            }

            if (GetResult.Cancel == rcm)
            {
              return Result.Cancel;
            }

            if (GetResult.String == rcm)
            {
              name = gs.StringResult();
            }
          }
        }
        else if (GetResult.String == rcm)
        {
          name = go.StringResult();
        }
        else
        {
          return Result.Cancel;
        }

        // An unknown or deleted name is ignored and the current scheme is kept.
        if (false == string.IsNullOrEmpty(name))
        {
          int offset = FindOption(name);
          if (-1 != offset)
          {
            OptionIndex = offset;
          }
        }

      }
      return Result.Failure;
    }

    /// <summary>
    /// Dialog command that clones the current scheme under a name typed by the user. AddOption
    /// warns and returns -1 on a name clash, and OptionIndex then falls back to entry 0; on success
    /// the clone becomes current and the visible list is rebuilt.
    /// </summary>
    public void NewOption(ExportAcadEditSchemesDialog parent)
    {
      string name = GetShemeName(parent, true);
      if (false == string.IsNullOrEmpty(name))
      {
        FileDwgWriteOptionsEx option = new FileDwgWriteOptionsEx(CurrentOption);
        // A fresh ID keeps ID lookups, such as those in ReadFlavorFromFile and ReadFromSettings,
        // from matching the clone to its source.
        option.ID = Guid.NewGuid();
        option.Name = name;
        OptionIndex = AddOption(option);
        ResetUIContent();
      }
    }

    /// <summary>
    /// Renames the current scheme by storing a renamed copy through ModifyOption, which warns about
    /// a blank name, a name taken by another live entry or a deleted slot; entry 0 can be renamed
    /// this way, since only the console command refuses it.
    /// </summary>
    public void RenameOption(ExportAcadEditSchemesDialog parent)
    {
      string name = GetShemeName(parent, false);
      if (false == string.IsNullOrEmpty(name))
      {
        FileDwgWriteOptionsEx option = new FileDwgWriteOptionsEx(CurrentOption);
        option.Name = name;
        ModifyOption(option, OptionIndex);
        ResetUIContent();
      }
    }

    /// <summary>
    /// Like NewOption, except the copy keeps the current scheme's ID, so the two entries share one
    /// ID and FindOption by ID returns the earlier of them.
    /// </summary>
    public void SaveAsOption(ExportAcadEditSchemesDialog parent)
    {
      string name = GetShemeName(parent, false);
      if (false == string.IsNullOrEmpty(name))
      {
        FileDwgWriteOptionsEx option = new FileDwgWriteOptionsEx(CurrentOption);
        option.Name = name;
        OptionIndex = AddOption(option);
        ResetUIContent();
      }
    }

    /// <summary>
    /// Stores a copy of the current option back into its own slot. Because that slot is current,
    /// ModifyOption then makes the copy the cached current option, so later bound edits go to the
    /// new object.
    /// </summary>
    public void SaveOption()
    {
      ModifyOption(CurrentOption, OptionIndex);
      ResetUIContent();
    }

    /// <summary>
    /// False while entry 0 is current, matching DeleteOption's refusal of index 0.
    /// </summary>
    public bool DeleteEnabled => 0 != OptionIndex;

    /// <summary>
    /// True only when the current option allows leaving out the header and the export is DXF.
    /// </summary>
    public bool EntitiesOnlyEnabled => CurrentOption.EnableNoDxfHeader && this.IsDXF;

    /// <summary>
    /// Edits the current option in place; unlike the dropdown setters it leaves IsDefault as it is.
    /// </summary>
    public bool EntitiesOnly
    {
      get => CurrentOption.NoDxfHeader;
      set => CurrentOption.NoDxfHeader = value;
    }

    /// <summary>
    /// Refreshed by ResetUIContent, UIOptionIndex and AcadVersionDropdownIndex whenever the current
    /// option or its version changes.
    /// </summary>
    public bool ThickCurvesEnabled => CurrentOption.EnableWriteThickCurves;
    

    /// <summary>
    /// Soft-deletes the current scheme, which moves the selection to the nearest earlier live
    /// entry, then rebuilds the visible list.
    /// </summary>
    public void DeleteOption()
    {
      DeleteOption(OptionIndex);
      ResetUIContent();
    }

    /// <summary>
    /// Replaces the entry at index with a copy of option after checking, in order, that index is in
    /// range, the slot is not deleted, the name is not blank and no other live entry has the name;
    /// each failure warns unless bQuiet and returns false. Keeping the slot's own name passes,
    /// because FindOption then finds index itself.
    /// </summary>
    public bool ModifyOption(FileDwgWriteOptionsEx option, int index, bool bQuiet = false)
    {
      if (0 > index || m_DwgOptionsTable.Count <= index)
      {
        if (false == bQuiet)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Modify option error, invalid index.", 6), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning);
        }
        return false;
      }
      if (OptionAt(index).Deleted)
      {
        if (false == bQuiet)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Modify option error, deleted option.", 8), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning);
        }
        return false;
      }
      if (0 == option.Name.Length)
      {
        if (false == bQuiet)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Name can't be blank.", 10), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning);
        }
        return false;
      }
      // Live entries only, so taking a deleted entry's name is allowed.
      int location = FindOption(option.Name);
      if (-1 != location && location != index)
      {
        if (false == bQuiet)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Name already in use.", 12), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning);
        }
        return false;
      }
      // An option whose Index is -1 inherits the slot's Index so the mapping between visible list
      // and table keeps working.
      if (-1 == option.Index && -1 != m_DwgOptionsTable[index].Index)
      {
        option.Index = m_DwgOptionsTable[index].Index;
      }
      // Stores a copy, so later changes to the caller's object don't reach the table.
      m_DwgOptionsTable[index] = new FileDwgWriteOptionsEx(option);

      // The cache still points at the replaced object, so it is refreshed when this slot is
      // current, which also refreshes the bound dropdowns.
      if (index == OptionIndex)
        CurrentOption = m_DwgOptionsTable[index];
      return true;
    }

    /// <summary>
    /// Marks the entry deleted instead of removing it, so every other entry keeps its table
    /// position and Index. Index 0 is refused silently, and deleting an entry that is already
    /// deleted reports success without changing anything.
    /// </summary>
    public bool DeleteOption(int index, bool bQuiet = false)
    {
      if (0 == index)
      {
        return false;
      }

      if (0 > index || m_DwgOptionsTable.Count <= index)
      {
        if (false == bQuiet)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Delete option error, invalid index.", 14), DwgOptionsTableName, ShowMessageButton.OK, ShowMessageIcon.Warning);
        }
        return false;
      }
      // An already deleted slot is left as it is and still counts as success.
      if (OptionAt(index).Deleted)
      {
        return true;
      }

      if (index == OptionIndex)
      {
        // Walks back to the nearest live entry; the walk ends at entry 0 at the latest, since
        // entry 0 is never deleted. For example, with entries 5 and 6 deleted, deleting current
        // entry 7 selects entry 4.
        int i = index - 1;
        for (; m_DwgOptionsTable[i].Deleted; i--) {}
        OptionIndex = i;
      }

      // Deleted keeps the entry out of the visible list and most searches; clearing IsDefault
      // makes WriteToSettings save it, so a deleted built-in stays deleted after reload.
      OptionAt(index).Deleted = true;
      OptionAt(index).IsDefault = false;

      return true;
    }

    /// <summary>
    /// Named parameters handed in by the caller; PluginID, UiType, IsDXF and Document all read from
    /// them.
    /// </summary>
    public NamedParametersEventArgs Args { get; }

    /// <summary>
    /// Falls back to Guid.Empty when the plugin_id parameter is missing.
    /// </summary>
    public Guid PluginID => Args.TryGetGuid("plugin_id", out var guid) ? guid : Guid.Empty;

    /// <summary>
    /// -1 when the ui_type parameter is missing.
    /// </summary>
    public int UiType => Args.TryGetInt("ui_type", out var ui) ? ui : -1;

    /// <summary>
    /// False when the dxf parameter is missing or false.
    /// </summary>
    public bool IsDXF => Args.TryGetBool("dxf", out var b) && b;


    /// <summary>
    /// Stores a flag in Settings under the calling property's name, supplied by CallerMemberName,
    /// and raises a change notice only when the key was absent or the value differs.
    /// </summary>
    private void SetBoolProperty(bool value, [CallerMemberName] string propertyName = null)
    {
      if (!Settings.TryGetBool(propertyName, out var oldValue) || oldValue != value)
      {
        Settings.SetBool(propertyName, value);
        RaisePropertyChanged(propertyName);
      }
    }
    /// <summary>
    /// A missing key reads as false.
    /// </summary>
    private bool GetBoolProperty([CallerMemberName] string propertyName = null)
    {
      return Settings.TryGetBool(propertyName, out var val) && val;
    }
    /// <summary>
    /// Persisted in Settings under the key DontShowDialog through the caller-name helpers.
    /// </summary>
    public bool DontShowDialog
    {
      get => GetBoolProperty();
      set => SetBoolProperty(value);
    }

    /// <summary>
    /// Persisted in Settings under the key ShowSkipped.
    /// </summary>
    public bool ShowSkipped
    {
      get => GetBoolProperty();
      set => SetBoolProperty(value);
    }

    /// <summary>
    /// This order defines AcadVersionDropdownIndex: position 0 is R12 and position 8 is R2018. It
    /// includes R13, which the console editor's list lacks.
    /// </summary>
    public static List<FileDwgWriteOptions.AutocadVersion> VersionsList()
    {
      return new List<FileDwgWriteOptions.AutocadVersion>()
      {
        FileDwgWriteOptions.AutocadVersion.R12,
        FileDwgWriteOptions.AutocadVersion.R13,
        FileDwgWriteOptions.AutocadVersion.R14,
        FileDwgWriteOptions.AutocadVersion.R2000,
        FileDwgWriteOptions.AutocadVersion.R2004,
        FileDwgWriteOptions.AutocadVersion.R2007,
        FileDwgWriteOptions.AutocadVersion.R2010,
        FileDwgWriteOptions.AutocadVersion.R2013,
        FileDwgWriteOptions.AutocadVersion.R2018
      };
    }

    /// <summary>
    /// The default branch sits before the last three cases, but C# does not evaluate switch cases
    /// in order, so it only covers R2007 and any value not listed.
    /// </summary>
    public static string VersionUIName(FileDwgWriteOptions.AutocadVersion input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.AutocadVersion.R12:
          return Localization.LocalizeString("Release 12", 1354);
        case FileDwgWriteOptions.AutocadVersion.R13:
          return Localization.LocalizeString("Release 13", 1355);
        case FileDwgWriteOptions.AutocadVersion.R14:
          return Localization.LocalizeString("Release 14", 1356);
        case FileDwgWriteOptions.AutocadVersion.R2000:
          return Localization.LocalizeString("Acad 2000", 1357);
        case FileDwgWriteOptions.AutocadVersion.R2004:
          return Localization.LocalizeString("Acad 2004", 1358);
        default:
          return Localization.LocalizeString("Acad 2007", 1359);
        case FileDwgWriteOptions.AutocadVersion.R2010:
          return Localization.LocalizeString("Acad 2010", 1360);
        case FileDwgWriteOptions.AutocadVersion.R2013:
          return Localization.LocalizeString("Acad 2013", 1361);
        case FileDwgWriteOptions.AutocadVersion.R2018:
          return Localization.LocalizeString("Acad 2018", 1362);
      }
    }

    /// <summary>
    /// Maps the current version to its position in VersionsList, 0 when not listed; for example
    /// R2004 gives 4.
    /// </summary>
    public int AcadVersionDropdownIndex
    {
      get
      {
        var curVersion = CurrentOption.Version;
        var options = VersionsList();
        for (int i = 0; options.Count > i; i++)
        {
          if (curVersion == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      // Edits the current option in place and clears IsDefault so a changed built-in is saved by
      // WriteToSettings. value must be a position in VersionsList, otherwise the list indexer
      // throws.
      set
      {
        var options = VersionsList();
        CurrentOption.VersionEx = options[value];
        CurrentOption.IsDefault = false;
        // These flags read the current option and are refreshed after its version changes.
        RaisePropertyChanged(nameof(ThickCurvesEnabled));
        RaisePropertyChanged(nameof(EntitiesOnly));
        RaisePropertyChanged(nameof(EntitiesOnlyEnabled));
      }
    }

    /// <summary>
    /// Dropdown order is 0 Solids, 1 Curves, 2 Mesh, which differs from the console editor's
    /// Curves, Meshes, Solids order.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportSurfaceMode> ExportSurfaceModeAsList()
    {
      return new List<FileDwgWriteOptions.ExportSurfaceMode>()
      {
        FileDwgWriteOptions.ExportSurfaceMode.Solids,
        FileDwgWriteOptions.ExportSurfaceMode.Curves,
        FileDwgWriteOptions.ExportSurfaceMode.Mesh
      };
    }

    /// <summary>
    /// For example, a current value of Curves gives 1.
    /// </summary>
    public int ExportSurfaceModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportSurfacesAs;
        var options = ExportSurfaceModeAsList();
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      // Clears IsDefault so the change is saved by WriteToSettings; value must be 0 to 2.
      set
      {
        var options = ExportSurfaceModeAsList();
        CurrentOption.ExportSurfacesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// Localized labels shared by the mode name methods below.
    /// </summary>
    public static string LinesStr() { return Localization.LocalizeString("Lines", 1363); }
    public static string ArcsStr() { return Localization.LocalizeString("Arcs", 1364); }
    public static string PolybulgesStr() { return Localization.LocalizeString("Polylines w/bulge arcs", 1366); }
    public static string PolylinesStr() { return Localization.LocalizeString("Polylines", 1367); }
    public static string SplinesStr() { return Localization.LocalizeString("Splines", 1368); }
    public static string CurvesStr() { return Localization.LocalizeString("Curves", 1369); }
    public static string MeshesStr() { return Localization.LocalizeString("Meshes", 1370); }
    public static string ThreeDFacesStr() { return Localization.LocalizeString("3dFaces", 1371); }
    public static string SolidsStr() { return Localization.LocalizeString("Solids", 1372); }
    public static string ThreeDPolylinesStr() { return Localization.LocalizeString("3D Polylines", 1373); }

    /// <summary>
    /// Any value other than Curves or Mesh is labelled Solids.
    /// </summary>
    public static string ExportSurfaceModeUIName(FileDwgWriteOptions.ExportSurfaceMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportSurfaceMode.Curves:
          return CurvesStr();
        case FileDwgWriteOptions.ExportSurfaceMode.Mesh:
          return MeshesStr();
        default:
          return SolidsStr();
      }
    }

    /// <summary>
    /// Dropdown order is 0 Mesh, 1 ThreedFace.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportMeshMode> ExportMeshModeAsList()
    {
      return new List<FileDwgWriteOptions.ExportMeshMode>
      {
        FileDwgWriteOptions.ExportMeshMode.Mesh,
        FileDwgWriteOptions.ExportMeshMode.ThreedFace
      };
    }

    /// <summary>
    /// A value not in the list, for instance from a hand-edited file, shows as position 0.
    /// </summary>
    public int ExportMeshModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportMeshesAs;
        var options = ExportMeshModeAsList();
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      set
      {
        var options = ExportMeshModeAsList();
        CurrentOption.ExportMeshesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// Values not listed fall back to the meshes label.
    /// </summary>
    public static string ExportMeshModeUIName(FileDwgWriteOptions.ExportMeshMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportMeshMode.Mesh:
          return MeshesStr();
        case FileDwgWriteOptions.ExportMeshMode.ThreedFace:
          return ThreeDFacesStr();
      }
      return MeshesStr();
    }

    /// <summary>
    /// Values not listed fall back to the Do not project label.
    /// </summary>
    public static string FlattenModeUIName(FileDwgWriteOptions.FlattenMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.FlattenMode.None:
          return Localization.LocalizeString("Do not project", 1374);
        case FileDwgWriteOptions.FlattenMode.CPlane:
          return Localization.LocalizeString("CPlane", 1375);
        case FileDwgWriteOptions.FlattenMode.View:
          return Localization.LocalizeString("View", 1376);
      }
      return Localization.LocalizeString("Do not project", 1374);
    }

    /// <summary>
    /// Dropdown order is 0 None, 1 CPlane, 2 View.
    /// </summary>
    public static List<FileDwgWriteOptions.FlattenMode> FlattenModeAsList()
    {
      return new List<FileDwgWriteOptions.FlattenMode>
      {
        FileDwgWriteOptions.FlattenMode.None,
        FileDwgWriteOptions.FlattenMode.CPlane,
        FileDwgWriteOptions.FlattenMode.View
      };
    }
    /// <summary>
    /// Flattening mode of the current option as a dropdown position, with 0 for values not listed.
    /// </summary>
    public int FlattenModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.Flatten;
        var options = FlattenModeAsList();
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      set
      {
        var options = FlattenModeAsList();
        CurrentOption.Flatten = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// Position 0 means full layer paths are on, so the boolean maps in reverse: true gives 0 and
    /// false gives 1.
    /// </summary>
    public int FullLayerPathIndex
    {
      get => CurrentOption.FullLayerPath ? 0 : 1;
      set
      {
        CurrentOption.FullLayerPath = value == 0;
        CurrentOption.IsDefault = false;
      }
    }
    /// <summary>
    /// Uses the enum's integer directly, so the control's choices must follow the enum's numeric
    /// order.
    /// </summary>
    public int ColorMethodIndex
    {
      get => (int)CurrentOption.ColorMethod;
      set
      {
        CurrentOption.ColorMethod = (FileDwgWriteOptions.ColorMethodType)value;
        CurrentOption.IsDefault = false;
      }
    }
    /// <summary>
    /// Same direct integer mapping as ColorMethodIndex, here for the display or print colour
    /// choice.
    /// </summary>
    public int ColorUseMethodIndex
    {
      get => (int)CurrentOption.UseColor;
      set
      {
        CurrentOption.UseColor = (FileDwgWriteOptions.UseColorType)value;
        CurrentOption.IsDefault = false;
      }
    }
    /// <summary>
    /// Position 0 means preserve and 1 means flip, so true gives 0.
    /// </summary>
    public int PreserveArcNormalsIndex
    {
      get => CurrentOption.PreserveArcNormals ? 0 : 1;
      set
      {
        CurrentOption.PreserveArcNormals = value == 0;
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// Splines is appended only for versions whose integer is above R12's, giving 3 entries for R12
    /// and 4 otherwise; being last, it leaves the other positions unchanged.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportLineMode> ExportLineModeAsList(FileDwgWriteOptions.AutocadVersion ver)
    {
      var rc = new List<FileDwgWriteOptions.ExportLineMode>();
      rc.Add(FileDwgWriteOptions.ExportLineMode.Lines);
      rc.Add(FileDwgWriteOptions.ExportLineMode.Polylines);
      rc.Add(FileDwgWriteOptions.ExportLineMode.ThreedPolylines);
      if ((int)FileDwgWriteOptions.AutocadVersion.R12 < (int)ver)
        rc.Add(FileDwgWriteOptions.ExportLineMode.Splines);
      return rc;
    }

    public static string ExportLineModeUIName(FileDwgWriteOptions.ExportLineMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportLineMode.Lines:
          return LinesStr();
        case FileDwgWriteOptions.ExportLineMode.Polylines:
          return PolylinesStr();
        case FileDwgWriteOptions.ExportLineMode.Splines:
          return SplinesStr();
        case FileDwgWriteOptions.ExportLineMode.ThreedPolylines:
          return ThreeDPolylinesStr();
      }
      return LinesStr();
    }

    /// <summary>
    /// Positions depend on the current version: with R12, Splines is missing from the list, so a
    /// stored Splines value shows as 0.
    /// </summary>
    public int ExportLineModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportLinesAs;
        var options = ExportLineModeAsList(CurrentOption.Version);
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      // The list is built for the current version, so with R12 a value of 3 is out of range and
      // the indexer throws.
      set
      {
        var options = ExportLineModeAsList(CurrentOption.Version);
        CurrentOption.ExportLinesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// 5 entries for R12, 6 with Splines for later versions.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportArcMode> ExportArcModeAsList(FileDwgWriteOptions.AutocadVersion ver)
    {
      var rc = new List<FileDwgWriteOptions.ExportArcMode>();
      rc.Add(FileDwgWriteOptions.ExportArcMode.Lines);
      rc.Add(FileDwgWriteOptions.ExportArcMode.Arcs);
      rc.Add(FileDwgWriteOptions.ExportArcMode.Polylines);
      rc.Add(FileDwgWriteOptions.ExportArcMode.Polybulges);
      rc.Add(FileDwgWriteOptions.ExportArcMode.ThreedPolylines);
      if ((int)FileDwgWriteOptions.AutocadVersion.R12 < (int)ver)
        rc.Add(FileDwgWriteOptions.ExportArcMode.Splines);
      return rc;
    }

    public static string ExportArcModeUIName(FileDwgWriteOptions.ExportArcMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportArcMode.Lines:
          return LinesStr();
        case FileDwgWriteOptions.ExportArcMode.Arcs:
          return ArcsStr();
        case FileDwgWriteOptions.ExportArcMode.Polybulges:
          return PolybulgesStr();
        case FileDwgWriteOptions.ExportArcMode.Polylines:
          return PolylinesStr();
        case FileDwgWriteOptions.ExportArcMode.Splines:
          return SplinesStr();
        case FileDwgWriteOptions.ExportArcMode.ThreedPolylines:
          return ThreeDPolylinesStr();
      }
      return LinesStr();
    }

    /// <summary>
    /// Example: Polybulges gives 3 under any version, since only the last entry depends on the
    /// version.
    /// </summary>
    public int ExportArcModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportArcsAs;
        var options = ExportArcModeAsList(CurrentOption.Version);
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      // Clears IsDefault so the change is saved; value must fit the list for the current version.
      set
      {
        var options = ExportArcModeAsList(CurrentOption.Version);
        CurrentOption.ExportArcsAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// 3 entries for R12, 4 with Splines for later versions.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportPolylineMode> ExportPolylineModeAsList(FileDwgWriteOptions.AutocadVersion ver)
    {
      var rc = new List<FileDwgWriteOptions.ExportPolylineMode>();
      rc.Add(FileDwgWriteOptions.ExportPolylineMode.Lines);
      rc.Add(FileDwgWriteOptions.ExportPolylineMode.Polylines);
      rc.Add(FileDwgWriteOptions.ExportPolylineMode.ThreedPolylines);
      if ((int)FileDwgWriteOptions.AutocadVersion.R12 < (int)ver)
        rc.Add(FileDwgWriteOptions.ExportPolylineMode.Splines);
      return rc;
    }

    public static string ExportPolylineModeUIName(FileDwgWriteOptions.ExportPolylineMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportPolylineMode.Lines:
          return LinesStr();
        case FileDwgWriteOptions.ExportPolylineMode.Polylines:
          return PolylinesStr();
        case FileDwgWriteOptions.ExportPolylineMode.Splines:
          return SplinesStr();
        case FileDwgWriteOptions.ExportPolylineMode.ThreedPolylines:
          return ThreeDPolylinesStr();
      }
      return LinesStr();
    }

    /// <summary>
    /// Same lookup as the other mode dropdowns, with 0 for a value missing from the version's list.
    /// </summary>
    public int ExportPolylineModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportPolylinesAs;
        var options = ExportPolylineModeAsList(CurrentOption.Version);
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      set
      {
        var options = ExportPolylineModeAsList(CurrentOption.Version);
        CurrentOption.ExportPolylinesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// 3 entries for R12, 4 with Splines for later versions.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportSplineMode> ExportSplineModeAsList(FileDwgWriteOptions.AutocadVersion ver)
    {
      var rc = new List<FileDwgWriteOptions.ExportSplineMode>();
      rc.Add(FileDwgWriteOptions.ExportSplineMode.Lines);
      rc.Add(FileDwgWriteOptions.ExportSplineMode.Polylines);
      rc.Add(FileDwgWriteOptions.ExportSplineMode.ThreedPolylines);
      if ((int)FileDwgWriteOptions.AutocadVersion.R12 < (int)ver)
        rc.Add(FileDwgWriteOptions.ExportSplineMode.Splines);
      return rc;
    }

    public static string ExportSplineModeUIName(FileDwgWriteOptions.ExportSplineMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportSplineMode.Lines:
          return LinesStr();
        case FileDwgWriteOptions.ExportSplineMode.Polylines:
          return PolylinesStr();
        case FileDwgWriteOptions.ExportSplineMode.Splines:
          return SplinesStr();
        case FileDwgWriteOptions.ExportSplineMode.ThreedPolylines:
          return ThreeDPolylinesStr();
      }
      return LinesStr();
    }

    /// <summary>
    /// A stored Splines value shows as 0 under R12, where the list has no Splines entry.
    /// </summary>
    public int ExportSplineModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportSplinesAs;
        var options = ExportSplineModeAsList(CurrentOption.Version);
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      set
      {
        var options = ExportSplineModeAsList(CurrentOption.Version);
        CurrentOption.ExportSplinesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }

    /// <summary>
    /// 4 entries for R12, 5 with Splines for later versions.
    /// </summary>
    public static List<FileDwgWriteOptions.ExportPolycurveMode> ExportPolycurveModeAsList(FileDwgWriteOptions.AutocadVersion ver)
    {
      var rc = new List<FileDwgWriteOptions.ExportPolycurveMode>();
      rc.Add(FileDwgWriteOptions.ExportPolycurveMode.Curves);
      rc.Add(FileDwgWriteOptions.ExportPolycurveMode.Polylines);
      rc.Add(FileDwgWriteOptions.ExportPolycurveMode.Polybulges);
      rc.Add(FileDwgWriteOptions.ExportPolycurveMode.ThreedPolylines);
      if ((int)FileDwgWriteOptions.AutocadVersion.R12 < (int)ver)
        rc.Add(FileDwgWriteOptions.ExportPolycurveMode.Splines);
      return rc;
    }

    /// <summary>
    /// Curves and any value not listed are shown with the Lines label.
    /// </summary>
    public static string ExportPolycurveModeUIName(FileDwgWriteOptions.ExportPolycurveMode input)
    {
      switch (input)
      {
        case FileDwgWriteOptions.ExportPolycurveMode.Curves:
          return LinesStr();
        case FileDwgWriteOptions.ExportPolycurveMode.Polybulges:
          return PolybulgesStr();
        case FileDwgWriteOptions.ExportPolycurveMode.Polylines:
          return PolylinesStr();
        case FileDwgWriteOptions.ExportPolycurveMode.Splines:
          return SplinesStr();
        case FileDwgWriteOptions.ExportPolycurveMode.ThreedPolylines:
          return ThreeDPolylinesStr();
      }
      return LinesStr();
    }

    /// <summary>
    /// For example Polybulges gives 2 under any version.
    /// </summary>
    public int ExportPolycurveModeDropdownIndex
    {
      get
      {
        var curValue = CurrentOption.ExportPolycurvesAs;
        var options = ExportPolycurveModeAsList(CurrentOption.Version);
        for (int i = 0; options.Count > i; i++)
        {
          if (curValue == options[i])
          {
            return i;
          }
        }
        return 0;
      }
      // Clears IsDefault so the change is saved; value must fit the list for the current version.
      set
      {
        var options = ExportPolycurveModeAsList(CurrentOption.Version);
        CurrentOption.ExportPolycurvesAs = options[value];
        CurrentOption.IsDefault = false;
      }
    }
  }
}
