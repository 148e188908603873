/*
 * Shows one piece of document or system information at a time in a status-bar pane, rotating
 * through the modes whose bits are set in a native appearance setting, and lets the user toggle
 * those bits from a context menu. A UI timer ticks every 0.3 s: each tick reads the mode mask,
 * advances the current single-bit mode when its dwell runs out or it is no longer enabled, and
 * sets Text from InfoPanelText. Selection-based text is cached and marked stale by document
 * selection events, which are subscribed only while the pane is loaded. While a progress meter is
 * shown, the timer is stopped and the pane's content is swapped for a progress bar, then restored
 * when the meter is hidden.
 */
using System;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Point = Eto.Drawing.Point;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Load and unload drive the timer and event subscriptions, and the progress meter temporarily
  /// replaces Content, so these must be paired to leave the pane in its normal state.
  /// </summary>
  class StatusBarInfoPane : StatusBarPane
  {
    /// <summary>
    /// Created lazily by StartTimer and set to null by StopTimer, so null means no rotation is
    /// running.
    /// </summary>
    UITimer _timer;
    /// <summary>
    /// Either 0 (nothing chosen yet) or a single bit of the mode mask; AdvanceToNextEnabledMode
    /// moves it by shifting left and wrapping back to 1.
    /// </summary>
    int _currentMode;

    // Selection-derived text (object count / selected layer) is cached so it is
    // not rebuilt every tick; each mode stays visible for a minimum number of ticks.
    const double RefreshIntervalSeconds = 0.3;
    const int ModeDwellTicks = 10;
    /// <summary>
    /// Counts down once per tick; when it reaches 0 the next enabled mode is chosen. With 10 ticks
    /// at 0.3 s each, a mode stays visible for about 3 seconds.
    /// </summary>
    int _ticksUntilModeChange;
    string _selectionText;
    /// <summary>
    /// -1 matches no mode, so the first SelectionModeText call always builds fresh text.
    /// </summary>
    int _selectionTextMode = -1;
    /// <summary>
    /// Runtime serial number of the document the cached text was built for (0 when there was no
    /// document), so switching documents forces a rebuild.
    /// </summary>
    uint _selectionTextDoc;
    /// <summary>
    /// Counts SelectionModeText calls rather than timer ticks, so context-menu refreshes also age
    /// the cache.
    /// </summary>
    int _ticksSinceSelectionRead;
    bool _selectionDirty = true;

    // Progress meter
    ProgressPane _progressBar;
    /// <summary>
    /// Holds the pane's normal content while the progress layout replaces it; HideProgressMeter
    /// puts it back.
    /// </summary>
    Eto.Forms.Control _contentBeforeProgress;

    /// <summary>
    /// The menu on macOS leaves out the CPU-use and available-memory items, but
    /// OnContextMenuOpening still refreshes them.
    /// </summary>
    public StatusBarInfoPane(StatusBar statusBar)
      : base(statusBar, " ", FitAvailableSpace, null)
    {
      IsToggleButton = false;
      TextAlignment = TextAlignment.Left;

      if (RunningOnOSX)
      {
        InfoOptionsMenu = new ContextMenu
        {
          Items =
          {
            SelectedObjectCount,
            SelectedObjectLayer,
            RelativeCoordinates,
            ParameterValue,
            new SeparatorMenuItem {},
            DimensionStyle,
            Notes,
            AbsoluteTolerance,
            AngleTolerance,
            new SeparatorMenuItem {},
            CurrentLayer,
            CurrentLinetype,
            OffLayerCount,
            CurrentFont,
            new SeparatorMenuItem {},
            CPlaneName,
            CPlaneUPlane,
            LensLengthViewSize,
            new SeparatorMenuItem {},
            MinutesFromSave,
            MemoryUse,
          },
        };
      }
      else
      {
        InfoOptionsMenu = new ContextMenu
        {
          Items =
          {
            SelectedObjectCount,
            SelectedObjectLayer,
            RelativeCoordinates,
            ParameterValue,
            new SeparatorMenuItem {},
            DimensionStyle,
            Notes,
            AbsoluteTolerance,
            AngleTolerance,
            new SeparatorMenuItem {},
            CurrentLayer,
            CurrentLinetype,
            OffLayerCount,
            CurrentFont,
            new SeparatorMenuItem {},
            CPlaneName,
            CPlaneUPlane,
            LensLengthViewSize,
            new SeparatorMenuItem {},
            MinutesFromSave,
            CpuUse,
            MemoryUse,
            AvailableMemory,
          },
        };
      }
      // The menu is refreshed each time it opens, so item captions show the current value of each
      // mode and check marks show the saved mask.
      InfoOptionsMenu.Opening += OnContextMenuOpening;
      ContextMenu = InfoOptionsMenu;
    }

    public int CurrentMode => _currentMode;

    ContextMenu InfoOptionsMenu { get; }

    InfoMenuItem SelectedObjectCount { get; } = new InfoMenuItem(StatusBarInfoPaneMode.selected_object_count);
    InfoMenuItem SelectedObjectLayer { get; } = new InfoMenuItem(StatusBarInfoPaneMode.selected_object_layer);
    InfoMenuItem RelativeCoordinates { get; } = new InfoMenuItem(StatusBarInfoPaneMode.relative_coordinates);
    InfoMenuItem ParameterValue { get; } = new InfoMenuItem(StatusBarInfoPaneMode.parameter_value);
    InfoMenuItem DimensionStyle { get; } = new InfoMenuItem(StatusBarInfoPaneMode.dimension_style);
    InfoMenuItem Notes { get; } = new InfoMenuItem(StatusBarInfoPaneMode.notes);
    InfoMenuItem AbsoluteTolerance { get; } = new InfoMenuItem(StatusBarInfoPaneMode.absolute_tolerance);
    InfoMenuItem AngleTolerance { get; } = new InfoMenuItem(StatusBarInfoPaneMode.angle_tolerance);
    InfoMenuItem CurrentLayer { get; } = new InfoMenuItem(StatusBarInfoPaneMode.current_layer);
    InfoMenuItem CurrentLinetype { get; } = new InfoMenuItem(StatusBarInfoPaneMode.current_linetype);
    InfoMenuItem OffLayerCount { get; } = new InfoMenuItem(StatusBarInfoPaneMode.off_layer_count);
    InfoMenuItem CurrentFont { get; } = new InfoMenuItem(StatusBarInfoPaneMode.current_font);
    InfoMenuItem CPlaneName { get; } = new InfoMenuItem(StatusBarInfoPaneMode.cplane_name);
    InfoMenuItem CPlaneUPlane { get; } = new InfoMenuItem(StatusBarInfoPaneMode.cplane_uplane);
    InfoMenuItem LensLengthViewSize { get; } = new InfoMenuItem(StatusBarInfoPaneMode.lens_length_view_size);
    InfoMenuItem MinutesFromSave { get; } = new InfoMenuItem(StatusBarInfoPaneMode.minutes_from_save);
    InfoMenuItem CpuUse { get; } = new InfoMenuItem(StatusBarInfoPaneMode.cpu_use);
    InfoMenuItem MemoryUse { get; } = new InfoMenuItem(StatusBarInfoPaneMode.memory_use);
    InfoMenuItem AvailableMemory { get; } = new InfoMenuItem(StatusBarInfoPaneMode.available_memory);

    #region Selection watching

    // Any event that could change the selection marks the cached selection-derived
    // text stale.
    void OnSelectionMayHaveChanged(object sender, EventArgs e) => _selectionDirty = true;

    /// <summary>
    /// Sets the dirty flag after subscribing so the first read after loading rebuilds text that
    /// could have gone stale while nothing was watching.
    /// </summary>
    void StartWatchingSelection()
    {
      RhinoDoc.SelectObjects += OnSelectionMayHaveChanged;
      RhinoDoc.DeselectObjects += OnSelectionMayHaveChanged;
      RhinoDoc.DeselectAllObjects += OnSelectionMayHaveChanged;
      RhinoDoc.ReplaceRhinoObject += OnSelectionMayHaveChanged;
      RhinoDoc.ModifyObjectAttributes += OnSelectionMayHaveChanged;
      RhinoDoc.DeleteRhinoObject += OnSelectionMayHaveChanged;
      _selectionDirty = true;
    }

    void StopWatchingSelection()
    {
      RhinoDoc.SelectObjects -= OnSelectionMayHaveChanged;
      RhinoDoc.DeselectObjects -= OnSelectionMayHaveChanged;
      RhinoDoc.DeselectAllObjects -= OnSelectionMayHaveChanged;
      RhinoDoc.ReplaceRhinoObject -= OnSelectionMayHaveChanged;
      RhinoDoc.ModifyObjectAttributes -= OnSelectionMayHaveChanged;
      RhinoDoc.DeleteRhinoObject -= OnSelectionMayHaveChanged;
    }

    #endregion

    /// <summary>
    /// Reads the mask once and passes it to every item, so all check marks reflect the same saved
    /// value.
    /// </summary>
    void OnContextMenuOpening(object sender, EventArgs e)
    {
      int statusbarInfoPaneModes = UnsafeNativeMethods.CRhinoAppAppearanceSettings_GetInt((int)AppearanceIntSetting.StatusBarInfoPaneMode, IntPtr.Zero);

      SelectedObjectCount.UpdateInfo(this, statusbarInfoPaneModes);
      SelectedObjectLayer.UpdateInfo(this, statusbarInfoPaneModes);
      RelativeCoordinates.UpdateInfo(this, statusbarInfoPaneModes);
      ParameterValue.UpdateInfo(this, statusbarInfoPaneModes);
      DimensionStyle.UpdateInfo(this, statusbarInfoPaneModes);
      Notes.UpdateInfo(this, statusbarInfoPaneModes);
      AbsoluteTolerance.UpdateInfo(this, statusbarInfoPaneModes);
      AngleTolerance.UpdateInfo(this, statusbarInfoPaneModes);
      CurrentLayer.UpdateInfo(this, statusbarInfoPaneModes);
      CurrentLinetype.UpdateInfo(this, statusbarInfoPaneModes);
      OffLayerCount.UpdateInfo(this, statusbarInfoPaneModes);
      CurrentFont.UpdateInfo(this, statusbarInfoPaneModes);
      CPlaneName.UpdateInfo(this, statusbarInfoPaneModes);
      CPlaneUPlane.UpdateInfo(this, statusbarInfoPaneModes);
      LensLengthViewSize.UpdateInfo(this, statusbarInfoPaneModes);
      MinutesFromSave.UpdateInfo(this, statusbarInfoPaneModes);
      CpuUse.UpdateInfo(this, statusbarInfoPaneModes);
      MemoryUse.UpdateInfo(this, statusbarInfoPaneModes);
      AvailableMemory.UpdateInfo(this, statusbarInfoPaneModes);
    }

    /// <summary>
    /// Rotation and selection watching run only while the pane is loaded, and OnUnLoad undoes both.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      StartTimer();
      StartWatchingSelection();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      StopTimer();
      StopWatchingSelection();
    }

    /// <summary>
    /// Safe to call repeatedly: the timer is created once and started only if it is not already
    /// running.
    /// </summary>
    void StartTimer()
    {
      if (_timer == null)
      {
        _timer = new UITimer(OnTimerTick) { Interval = RefreshIntervalSeconds };
      }

      if (!_timer.Started)
      {
        _timer.Start();
      }
    }

    /// <summary>
    /// Besides stopping the timer, this clears Text, so the pane is blank while a progress meter is
    /// up or after unload.
    /// </summary>
    void StopTimer()
    {
      if (_timer != null)
      {
        _timer.Stop();

        if (!_timer.IsDisposed)
        {
          _timer.Dispose();
        }
      }

      _timer = null;
      Text = null;
    }

    /// <summary>
    /// StopTimer runs after base disposal so a timer still alive at that point is also stopped and
    /// released.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      StopTimer();
    }

    /// <summary>
    /// Any exception raised during a tick is swallowed here, leaving the previous Text in place.
    /// </summary>
    void OnTimerTick(object sender, EventArgs e)
    {
      try
      {
        // A tick can still arrive after disposal, and the timer shuts itself down then.
        if (IsDisposed)
        {
          StopTimer();
          return;
        }

        int enabledModes = UnsafeNativeMethods.CRhinoAppAppearanceSettings_GetInt((int)AppearanceIntSetting.StatusBarInfoPaneMode, IntPtr.Zero);
        // Bitmask of modes skipped when running on macOS; it is checked both here and in
        // AdvanceToNextEnabledMode.
        int modesUnavailableOnMac = 1536;

        // Single-pane mode or a mask below 1 leaves the text and the current mode as they are.
        if (StatusBar.InSinglePaneMode || enabledModes < 1)
          return;

        // The current mode counts as showing only if it is nonzero, still enabled in the mask and,
        // on macOS, not in the skipped set.
        bool modeShowing = _currentMode != 0 && (enabledModes & _currentMode) != 0 && (!RunningOnOSX || (modesUnavailableOnMac & _currentMode) == 0);
        _ticksUntilModeChange--;

        // Disabling the shown mode from the menu switches the pane at the next tick without
        // waiting for the dwell to expire.
        if (!modeShowing || _ticksUntilModeChange <= 0)
        {
          AdvanceToNextEnabledMode(enabledModes, modesUnavailableOnMac);
          _ticksUntilModeChange = ModeDwellTicks;
        }

        Text = InfoPanelText(_currentMode);
      }
      catch { }
    }

    /// <summary>
    /// Searches first upward from the current bit, then from bit 1. For example, with mask 10 (bits
    /// 2 and 8) and current mode 8, shifting gives 16, which is above the mask, so the wrap pass
    /// checks 1 (off), then 2, and returns 2.
    /// </summary>
    void AdvanceToNextEnabledMode(int statusbar_info_pane_mode, int modes_unavailable_on_mac)
    {
      // find next (to right) mode that is enabled
      while (_currentMode != 0 && _currentMode < statusbar_info_pane_mode)
      {
        _currentMode <<= 1;
        if ((!RunningOnOSX || (modes_unavailable_on_mac & _currentMode) == 0) && (statusbar_info_pane_mode & _currentMode) != 0)
          break;
      }

      // wrap back to left most mode, find first enabled mode
      if (_currentMode == 0 || _currentMode > statusbar_info_pane_mode)
      {
        // This pass also handles a current mode of 0 and the case where the upward pass shifted
        // past the highest bit in the mask.
        _currentMode = 1;
        while (_currentMode <= statusbar_info_pane_mode)
        {
          if ((!RunningOnOSX || (modes_unavailable_on_mac & _currentMode) == 0) && (statusbar_info_pane_mode & _currentMode) != 0)
            break;
          _currentMode <<= 1;
        }
      }
    }

    string InfoPanelText(StatusBarInfoPaneMode mode) => InfoPanelText((int)mode);

    /// <summary>
    /// Returns an empty string when a mode cannot produce text, for example when there is no
    /// document, so the caller always gets a string to display.
    /// </summary>
    string InfoPanelText(int mode)
    {
      var statusString = string.Empty;

      try
      {
        switch (mode)
        {
          case (int)StatusBarInfoPaneMode.dimension_style:
            {
              if (Document is RhinoDoc doc)
                return string.Format(Localization.LocalizeString("Annotation style: {0}", this, 1882), doc.DimStyles.Current.Name);
            }
            break;
          case (int)StatusBarInfoPaneMode.cplane_uplane:
            {
              // Does not need a document, because the value comes from an application-wide
              // model-aid setting.
              return string.Format(Localization.LocalizeString("CPlane/UPlane: {0}", this, 1883), ApplicationSettings.ModelAidSettings.UniversalConstructionPlaneMode ? Localization.LocalizeString("UPlane", this, 1884) : Localization.LocalizeString("CPlane", this, 1885));
            }
          case (int)StatusBarInfoPaneMode.cplane_name:
            {
              RhinoView view = Document?.Views.ActiveView;
              if (view != null)
              {
                var name = view.ActiveViewport.GetConstructionPlane().Name;

                if (string.IsNullOrEmpty(name))
                  name = Localization.LocalizeString("None", this, 1886);

                return string.Format(Localization.LocalizeString("CPlane name: {0}", this, 1887), name);
              }
            }
            break;
          case (int)StatusBarInfoPaneMode.absolute_tolerance:
            {
              if (Document is RhinoDoc doc)
                return string.Format(CultureInfo.InvariantCulture, Localization.LocalizeString("Absolute tolerance: {0}", this, 1888), doc.ModelAbsoluteTolerance);
            }
            break;
          case (int)StatusBarInfoPaneMode.angle_tolerance:
            {
              if (Document is RhinoDoc doc)
                return string.Format(CultureInfo.InvariantCulture, Localization.LocalizeString("Angle tolerance: {0}", this, 1889), doc.ModelAngleToleranceDegrees);
            }
            break;
          case (int)StatusBarInfoPaneMode.minutes_from_save:
            // A zero value produces empty text.
            uint unmodified_seed = UnsafeNativeMethods.RHC_StatusBarSaveTime();

            if (unmodified_seed > 0)
              return string.Format(Localization.LocalizeString("Minutes from last save: {0}", this, 1890), (uint)(Environment.TickCount - (int)unmodified_seed) / 1000U / 60U);

            break;
          case (int)StatusBarInfoPaneMode.current_linetype:
            {
              if (Document is RhinoDoc doc)
                return string.Format(Localization.LocalizeString("Current layer linetype: {0}", this, 1891), doc.Linetypes.FindIndex(doc.Layers.CurrentLayer.LinetypeIndex)?.Name ?? string.Empty);
            }
            break;
          case (int)StatusBarInfoPaneMode.current_font:
            {
              if (Document is RhinoDoc doc)
                return string.Format(Localization.LocalizeString("Current text font: {0}", this, 1892), doc.DimStyles.Current?.Font?.Description ?? string.Empty);
            }
            break;
          case (int)StatusBarInfoPaneMode.cpu_use:
            return RHC_GetStatusBarMessageString(SystemIformationMessageType.CpuUse);

          case (int)StatusBarInfoPaneMode.memory_use:
            return RHC_GetStatusBarMessageString(SystemIformationMessageType.MemoryUse);

          case (int)StatusBarInfoPaneMode.available_memory:
            return RHC_GetStatusBarMessageString(SystemIformationMessageType.AvailableMemory);
          case (int)StatusBarInfoPaneMode.lens_length_view_size:
            {
              RhinoDoc doc = Document;
              RhinoViewport viewport = doc?.Views.ActiveView?.ActiveViewport;
              if (viewport != null)
              {
                if (!viewport.IsParallelProjection)
                {
                  // The number of decimals follows the document's distance display precision; with
                  // precision 2, a 50 mm lens shows as "50.00".
                  return string.Format(Localization.LocalizeString("Perspective view lens length: {0} mm", this, 1893), viewport.Camera35mmLensLength.ToString($"F{doc.ModelDistanceDisplayPrecision}", CultureInfo.InvariantCulture));
                }
                else
                {
                  using (ViewportInfo info = new ViewportInfo(viewport))
                  {
                    // The document formats the parallel view size in model units, but if the
                    // result is longer than 25 characters the raw value in general numeric format
                    // is used instead.
                    string value = doc.FormatNumber(info.FrustumMinimumDiameter, true, true);
                    const int MAX_NUMBER_STRING = 25;
                    if (value != null && value.Length > MAX_NUMBER_STRING)
                      value = $"{info.FrustumMinimumDiameter:g}";

                    return string.Format(Localization.LocalizeString("Parallel view size: {0}", this, 1894), value);
                  }
                }
              }
            }
            break;
          case (int)StatusBarInfoPaneMode.notes:
            {
              if (Document is RhinoDoc doc)
              {
                // Leading whitespace is trimmed so the 25-character preview starts at the first
                // visible character.
                string notes = doc.Notes?.TrimStart();
                if (!string.IsNullOrWhiteSpace(notes))
                {
                  // displayed notes are limited to 25 chars.
                  const int stringLengthLimit = 25;
                  if (notes.Length > stringLengthLimit)
                    return string.Format(Localization.LocalizeString("Notes: {0}...", this, 1895), notes.Substring(0, stringLengthLimit));
                  else
                    return string.Format(Localization.LocalizeString("Notes: {0}", this, 1896), notes);
                }
                else
                {
                  return string.Format(Localization.LocalizeString("Notes: No", this, 1897));
                }
              }
              break;
            }
          case (int)StatusBarInfoPaneMode.selected_object_count:
          case (int)StatusBarInfoPaneMode.selected_object_layer:
            // statusString is non-null here, so UpdateObjectPropertiesInfo writes into it instead
            // of setting Text directly.
            statusString = string.Empty;
            UpdateObjectPropertiesInfo(mode, ref statusString);
            break;
          case (int)StatusBarInfoPaneMode.off_layer_count:
            {
              if (Document is RhinoDoc doc)
              {
                // Deleted layers are excluded, so only existing layers that are turned off are
                // counted.
                var cnt = doc.Layers.Count(l => !l.IsDeleted && !l.IsVisible);
                return string.Format(Localization.LocalizeString("Number of off layers: {0}", this, 1898), cnt);
              }
            }
            break;
          case (int)StatusBarInfoPaneMode.relative_coordinates:
          case (int)StatusBarInfoPaneMode.parameter_value:
            statusString = string.Empty;
            // Point3d.Unset is passed because this path has no picked point; the coordinates pane
            // fills statusString for the relative-coordinate and parameter modes.
            StatusBar.Coordinates.UpdateCoordinatesInfo(Point3d.Unset, null, mode, ref statusString);
            break;
          case (int)StatusBarInfoPaneMode.current_layer:
            {
              if (Document is RhinoDoc doc)
              {
                var currentLayer = doc.Layers.CurrentLayer?.FullPath;
                if (!string.IsNullOrEmpty(currentLayer))
                {
                  // Unlike most cases here, this one assigns statusString and falls through to the
                  // shared return, so a missing layer path gives empty text.
                  statusString = string.Format(Localization.LocalizeString("Current layer: {0}", this, 1899), currentLayer);
                }
              }
            }
            break;
          // Any mode without a built-in case, including bits for custom modes, is passed to the
          // host through a named callback scoped to this status bar's window.
          default:
            // Attempt to ask the host for a custom mode.
            using (NamedParametersEventArgs e = new NamedParametersEventArgs())
            {
              e.SetWindowRuntimeSerialNumber(StatusBar.WindowControllerRuntimeSerialNumber);
              HostUtils.ExecuteNamedCallback("CRhinoStatusBar::CustomModeInfoPaneText", e);
              e.TryGetString("value", out statusString);
            }
            break;
        }
      }
      catch (Exception ex)
      {
        // The exception is logged and whatever statusString held at that point is returned.
        TabPanelUtilities.DumpException(ex);
      }

      return statusString;
    }

    /// <summary>
    /// The native call writes into the wrapper's buffer, and the text is copied out before the
    /// using block releases the wrapper.
    /// </summary>
    string RHC_GetStatusBarMessageString(SystemIformationMessageType messageType)
    {
      using (StringWrapper sw = new StringWrapper())
      {
        UnsafeNativeMethods.RHC_GetStatusBarMessageString((int)messageType, sw.NonConstPointer);
        return sw.ToString();
      }
    }

    #region Selection/selected-layer mode text (cached)

    /// <summary>
    /// Rebuilds when no text is cached, a selection event marked it dirty, the mode or document
    /// changed, or more than 10 calls have passed since the last build. A clean cache is therefore
    /// rebuilt on the eleventh call at the latest.
    /// </summary>
    string SelectionModeText(int mode)
    {
      var docSerialNumber = Document?.RuntimeSerialNumber ?? 0u;
      _ticksSinceSelectionRead++;

      if (_selectionText == null || _selectionDirty || mode != _selectionTextMode || docSerialNumber != _selectionTextDoc
          || _ticksSinceSelectionRead > ModeDwellTicks)
      {
        _selectionDirty = false;
        _ticksSinceSelectionRead = 0;
        _selectionTextMode = mode;
        _selectionTextDoc = docSerialNumber;
        _selectionText = BuildSelectionModeText(mode);
      }

      return _selectionText;
    }

    /// <summary>
    /// A null modeIn means the current mode is used. A null output sends the text straight to Text,
    /// while a non-null output receives it instead. Empty text changes neither.
    /// </summary>
    void UpdateObjectPropertiesInfo(int? modeIn, ref string output)
    {
      int mode = !modeIn.HasValue ? _currentMode : modeIn.Value;
      string displayString = string.Empty;

      if (mode == (int)StatusBarInfoPaneMode.selected_object_count || mode == (int)StatusBarInfoPaneMode.selected_object_layer)
      {
        displayString = SelectionModeText(mode);
      }

      if (string.IsNullOrEmpty(displayString))
        return;

      if (output == null)
        Text = displayString;
      else
        output = displayString;
    }

    /// <summary>
    /// Called only when SelectionModeText decides the cache is stale, because reading the selection
    /// can be expensive.
    /// </summary>
    string BuildSelectionModeText(int mode)
    {
      var statusString = string.Empty;

      try
      {
        switch (mode)
        {
          case (int)StatusBarInfoPaneMode.selected_object_count:
            {
              string formatString = Localization.LocalizeString("Selected object count: {0}", this, 1900);
              var info = SelectionInfo.Read(Document);

              // When SelectionInfo reports a specific object type, the generic format is replaced
              // by a type-specific one. The doubled braces keep a {0} placeholder for the count;
              // for example, with type "curve" and closed curves, the first Format gives "Selected
              // closed curve count: {0}" and the count 3 then gives "Selected closed curve count:
              // 3".
              if (info.Count > 0 && info.ObjectType != ObjectType.AnyObject && info.ObjectType != ObjectType.None)
              {
                if (info.Closed == SelectedObjectClosedOption.Closed)
                  formatString = string.Format(Localization.LocalizeString("Selected closed {0} count: {{0}}", this, 1901), info.TypeDescription);
                else if (info.Closed == SelectedObjectClosedOption.Open)
                  formatString = string.Format(Localization.LocalizeString("Selected open {0} count: {{0}}", this, 1902), info.TypeDescription);
                else
                  formatString = string.Format(Localization.LocalizeString("Selected {0} count: {{0}}", this, 1903), info.TypeDescription);
              }

              statusString = string.Format(formatString, info.Count);
            }
            break;
          case (int)StatusBarInfoPaneMode.selected_object_layer:
            {
              var layerName = string.Empty;
              var doc = Document;
              if (doc is not null)
              {
                int layer_index = UnsafeNativeMethods.CRhinoDoc_SelectedObjectLayerIndex(doc.RuntimeSerialNumber);
                // Raises any index below -2 to -2. Then -1 shows "Varies", a non-negative index
                // shows that layer's full path, and -2 leaves the layer name empty.
                layer_index = RhinoMath.Clamp(layer_index, -2, layer_index);

                if (layer_index == -1)
                  layerName = Localization.LocalizeString("Varies", this, 1904);
                else if (layer_index >= 0)
                  layerName = doc.Layers[layer_index]?.FullPath ?? string.Empty;
              }

              statusString = string.Format(Localization.LocalizeString("Selected object layer: {0}", this, 1905), layerName);
            }
            break;
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
      return statusString;
    }
    #endregion

    #region Progress meter
    /// <summary>
    /// Evaluated once, when the type is first used.
    /// </summary>
    public static bool RunningOnWindows { get; } = Rhino.Runtime.HostUtils.RunningOnWindows;
    public static bool RunningOnOSX { get; } = Rhino.Runtime.HostUtils.RunningOnOSX;

    /// <summary>
    /// Returns -1 without changing anything if a meter is already showing, and 1 after replacing
    /// the pane's content. The timer is stopped first so tick updates do not compete with the meter
    /// for the pane.
    /// </summary>
    public int ShowProgressMeter(int lowerLimit, int upperLimit, string label, bool embedLabel, bool showPercentComplete)
    {
      if (_progressBar != null)
        return -1;

      StopTimer();

      _progressBar = new ProgressPane(lowerLimit, upperLimit, label, embedLabel, showPercentComplete);

      var layout = new TableLayout();
      layout.Padding = 0;
      layout.Spacing = Size.Empty;
      layout.Rows.Add(new TableRow(new TableCell(_progressBar, true)) { ScaleHeight = true });

      // The previous content is saved so HideProgressMeter can restore exactly what was there.
      _contentBeforeProgress = base.Content;
      base.Content = layout;
      return 1;
    }

    public int UpdateProgressMeter(int position, bool absolute)
    {
      // Runs on the UI thread through Application.Instance.Invoke so it can be called from other
      // threads, and returns 0 when no meter is showing.
      return Application.Instance.Invoke<int>(() => _progressBar?.SetPos(position, absolute) ?? 0);
    }

    public int UpdateProgressMeterLabel(string label, int position, bool absolute)
    {
      return Application.Instance.Invoke<int>(() => _progressBar?.SetPos(label, position, absolute) ?? 0);
    }

    /// <summary>
    /// Restores the original content and restarts rotation; it does nothing if no meter is showing.
    /// </summary>
    public void HideProgressMeter()
    {
      if (_progressBar != null)
      {
        StartTimer();

        base.Content = _contentBeforeProgress;
        _contentBeforeProgress = null;

        _progressBar.Dispose();
        _progressBar = null;
      }
    }

    public bool ProgressMeterVisible()
    {
      return _progressBar != null;
    }

    /// <summary>
    /// The bar and the optional label are both placed at the origin and kept at the pane's full
    /// size, so the label is drawn over the bar.
    /// </summary>
    class ProgressPane : PixelLayout
    {
      public ProgressPane(int min, int max, string text, bool showText, bool showPercentComplete)
      {
        Progress = new ProgressBar
        {
          MinValue = min,
          MaxValue = max,
          Value = min,
        };

        Text = text;
        ShowText = showText;
        ShowPercentComplete = showPercentComplete;

        Add(Progress, Point.Empty);

        if (showText || showPercentComplete)
        {
          TextLabel = new StaticAlignedLabel()
          {
            BackgroundColor = Colors.Transparent,
            TextColor = SystemColors.ControlText,
            TextAlignment = TextAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
            Text = text,
          };

          Add(TextLabel, Point.Empty);
        }

        // Initial size; OnSizeChanged keeps the children at whatever size the layout later gives
        // the pane.
        Size = new Size(100, 20);
      }

      int m_lastValue;
      bool m_lastAbsolute;

      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);

        if (Progress.Size != Size)
        {
          Progress.Size = Size;
        }

        if (TextLabel != null && TextLabel.Size != Size)
        {
          TextLabel.Size = Size;
        }
      }

      /// <summary>
      /// A relative call adds value to the current position, and the result is clamped to the bar's
      /// range. The percentage is Value divided by (Max - Min); with range 0 to 200 and value 50,
      /// the label reads 25%.
      /// </summary>
      public int SetPos(int value, bool absolute)
      {
        // The unmodified arguments are kept so a label-only update can re-apply them later.
        m_lastValue = value;
        m_lastAbsolute = absolute;

        if (!absolute)
        {
          value = Progress.Value + value;
        }

        Progress.Value = Math.Max(Progress.MinValue, Math.Min(Progress.MaxValue, value));

        if (ShowPercentComplete && TextLabel != null)
        {
          float percent = (float)Progress.Value / (Progress.MaxValue - Progress.MinValue) * 100.0f;
          if (string.IsNullOrEmpty(Text))
            TextLabel.Text = $"{(int)percent}%";
          else
            TextLabel.Text = $"{Text} {(int)percent}%";
        }
        else if (TextLabel != null)
        {
          TextLabel.Text = Text;
        }

        return Progress.Value;
      }

      public int SetPos(string text, int value, bool absolute)
      {
        Text = text;
        // Passing the sentinel 0x80000001 changes only the label and re-applies the last position
        // and absolute flag.
        return value == unchecked((int)0x80000001) ? SetPos(m_lastValue, m_lastAbsolute) : SetPos(value, absolute);
      }

      public string Text { get; set; }
      public StaticAlignedLabel TextLabel { get; }
      public ProgressBar Progress { get; }
      public bool ShowText { get; }
      public bool ShowPercentComplete { get; }
    }

    #endregion

    /// <summary>
    /// Each item mirrors one bit of the saved mode mask, and clicking it writes the mask back.
    /// </summary>
    class InfoMenuItem : CheckMenuItem
    {
      public InfoMenuItem(StatusBarInfoPaneMode mode)
      {
        Mode = mode;
      }

      public StatusBarInfoPaneMode Mode { get; }

      public void UpdateInfo(StatusBarInfoPane infoPane, int modes)
      {
        // The caption is the live text for this mode, so the menu shows a preview of every mode's
        // value.
        base.Text = infoPane.InfoPanelText(Mode);
        Checked = ((int)Mode & modes) != 0;
      }

      /// <summary>
      /// The mask is read before base.OnClick and Checked is tested after it, so the saved bit
      /// follows the item's state after the click. The timer picks up the change on its next tick.
      /// </summary>
      protected override void OnClick(EventArgs e)
      {
        int statusbarInfoPaneModes = UnsafeNativeMethods.CRhinoAppAppearanceSettings_GetInt((int)AppearanceIntSetting.StatusBarInfoPaneMode, IntPtr.Zero);

        base.OnClick(e);

        if (Checked)
        {
          statusbarInfoPaneModes |= (int)Mode;
        }
        else
        {
          statusbarInfoPaneModes &= ~(int)Mode;
        }

        UnsafeNativeMethods.CRhinoAppAppearanceSettings_SetInt((int)AppearanceIntSetting.StatusBarInfoPaneMode, statusbarInfoPaneModes);
      }
    }
  }
}
