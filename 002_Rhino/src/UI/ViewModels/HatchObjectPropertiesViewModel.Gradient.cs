/*
 * Gradient-fill and pattern settings for the selected hatch objects, exposed as bindable
 * properties whose setters turn user changes into document edits. Most edits go through
 * CreateRhinoObjectHatchGradients, or through ReplaceHatchObject inside a RhinoDocUndoRecord run
 * from Host.ModifyPage. A preview conduit is kept in step with the hatch list and color stops, and
 * is switched on or off as gradient mode and command state change. While CommandIsRunning is true,
 * several actions are raised as Panel* events instead of editing the document. SyncFromCommand and
 * SyncOptionsFromCommand push command state back, and _syncing_from_command stops those values
 * from echoing to the command again.
 */
using scg = System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino;
using Rhino.Input.Custom;
using Rhino.UI.ObjectProperties;
using static Rhino.PersistentSettings;
using Rhino.Runtime;
using System.ComponentModel;
using System.Collections.Generic;
using Rhino.UI.Controls;
using Rhino.Input;
using System;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Eto Style View Model for Hatch objects
  /// </summary>
  internal partial class HatchObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Builds six entries: solid, four gradient styles and a varies entry. Only the first and last
    /// show a color swatch instead of an icon. showDiamond affects every entry except solid. The
    /// varies entry leaves GradientType at its default.
    /// </summary>
    FilterCollection<ObjectPropertySourceItem> GetGradientFillStyles(bool showDiamond) =>
      new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem
        {
          // Solid
          UseDiamondSwatch = false,
          Text = m_solid,
          ShowColors = true,
          Color = Eto.Drawing.Colors.Black,
          GradientType = GradientType.None
        },
        new ObjectPropertySourceItem
        {
          // Linear Reflected
          UseDiamondSwatch = showDiamond,
          Text = m_linear_reflected,
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.HatchLinearPng, new Eto.Drawing.Size(17, 17)),
          GradientType = GradientType.Linear
        },
        new ObjectPropertySourceItem
        {
          // Linear Wrapped
          UseDiamondSwatch = showDiamond,
          Text = m_linear_wrapped,
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.HatchLinearReflectPng, new Eto.Drawing.Size(17, 17)),
          GradientType = GradientType.Linear
        },
        new ObjectPropertySourceItem
        {
          // Radial Reflected
          UseDiamondSwatch = showDiamond,
          Text = m_radial_reflected,
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.HatchRadialPng, new Eto.Drawing.Size(17, 17)),
          GradientType = GradientType.Radial
        },
        new ObjectPropertySourceItem
        {
          // Radial Wrapped
          UseDiamondSwatch = showDiamond,
          Text = m_radial_wrapped,
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.HatchRadialWrappedPng, new Eto.Drawing.Size(17, 17)),
          GradientType = GradientType.Radial
        },
        new ObjectPropertySourceItem
        {
          UseDiamondSwatch = showDiamond,
          Text = m_varies,
          ShowColors = true,
          Color = Eto.Drawing.Colors.White
        },
      };

    /// <summary>
    /// Pattern selection is derived from the selection: one shared pattern index picks the matching
    /// HatchCollection row, and anything else shows a varies item. Assigning null stores it and
    /// stops there.
    /// </summary>
    public HatchObject[] SelectedObjects
    {
      get
      {
        return m_selected_objects;
      }
      set
      {
        if (!SetProperty(value, ref m_selected_objects))
          return;

        if (SelectedObjects == null) return;

        RaisePropertyChanged(nameof(BaseLocation));

        // Example: pattern indices [2,2] give one distinct value and select row 2's item; [2,5]
        // gives two and an empty array gives zero, so both fall through to the varies item.
        if (SelectedObjects.Select(c => c.HatchGeometry.PatternIndex).Distinct().Count() == 1)
        {
          var hatchObject = SelectedObjects.FirstOrDefault();
          if (hatchObject == null) return;

          var patternIndex = hatchObject.HatchGeometry.PatternIndex;

          var pattern = Document.HatchPatterns.FindIndex(patternIndex);

          var tmp = HatchCollection.FirstOrDefault(c => c.HatchPattern?.Index == pattern.Index);

          if (tmp == null)
            return;

          SelectedHatchItem = tmp;

          return;
        }

        // This item is built fresh, so the SelectedHatchItem setter finds a row for it only if
        // HatchCollection holds an item with the same name.
        var patternItem = new HatchItem
        {
          Name = m_varies
        };

        SelectedHatchItem = patternItem;
       return;
      }
    }

    public bool ShowGradientStops
    {
      get
      {
        return m_show_gradient_stops;
      }
      set
      {
        // The conduit is updated even when SetProperty reports no change; it may be null before
        // the preview is created.
        SetProperty(value, ref m_show_gradient_stops);

        if (m_preview_conduit is null)
          return;

        m_preview_conduit.ShowGradientStops = m_show_gradient_stops;
      }
    }

    public bool EnableButtons
    {
      get
      {
        return m_enable_buttons;
      }
      set
      {
        SetProperty(value, ref m_enable_buttons);
      }
    }

    public scg.List<ImageListItem> GradientStyles
    {
      get
      {
        return m_gradient_styles;
      }
      set
      {
        SetProperty(value, ref m_gradient_styles);
      }
    }

    /// <summary>
    /// Items are added in a fixed order: 0 solid, 1 linear reflected, 2 linear wrapped, 3 radial
    /// reflected, 4 radial wrapped. SelectedGradientStyleIndex switches on these positions.
    /// </summary>
    scg.List<ImageListItem> GetGradientStyleItems()
    {
      var items = new scg.List<ImageListItem>();
      var assembly = GetType().Assembly;

      var icon = Icon.FromResource("Rhino.UI.Resources.hatch_gradient_solid.png", assembly);
      items.Add(new ImageListItem { Text = Localization.LocalizeString("Solid", 747), Image = icon });

      var linearIcon = Icon.FromResource("Rhino.UI.Resources.hatch_gradient_linear.png", assembly);
      var linearReflectedIcon = Icon.FromResource("Rhino.UI.Resources.hatch_gradient_linear_reflected.png", assembly);
      items.Add(new ImageListItem { Text = Localization.LocalizeString("Linear reflected", 5643), Image = linearIcon });
      items.Add(new ImageListItem { Text = Localization.LocalizeString("Linear wrapped", 5644), Image = linearReflectedIcon });

      var radialIcon = Icon.FromResource("Rhino.UI.Resources.hatch_gradient_radial.png", assembly);
      var radialReflectedIcon = Icon.FromResource("Rhino.UI.Resources.hatch_gradient_radial_reflected.png", assembly);
      items.Add(new ImageListItem { Text = Localization.LocalizeString("Radial reflected", 5645), Image = radialIcon });
      items.Add(new ImageListItem { Text = Localization.LocalizeString("Radial wrapped", 5646), Image = radialReflectedIcon });

      return items;
    }

    public bool StopsEnabled
    {
      get
      {
        return m_stops_enabled;
      }
      set
      {
        if (!SetProperty(value, ref m_stops_enabled))
          return;

        // The varies label text depends on StopsEnabled, so it is refreshed on every change.
        RaisePropertyChanged(nameof(GradientStopStringForVariesLabel));
      }
    }

    public bool? EnableGradientHatch
    {
      get
      {
        return m_enable_gradient_hatch;
      }
      set
      {
        if (!SetProperty(value, ref m_enable_gradient_hatch))
          return;

        // Null (mixed selection) is treated like true: defaults are applied and the gradient
        // controls are shown.
        if (value == null || value == true)
        {
          ApplySingleColorGradientDefaults();
          ShowGradientControls = true;

          // The preview stays off while a command runs, matching the CommandIsRunning setter,
          // which disables it.
          if (!CommandIsRunning)
            m_preview_conduit.Enabled = true;
        }
        else
        {
          DisableGradientHatch();
          ShowGradientControls = false;
          m_preview_conduit.Enabled = false;
        }

        // Raised regardless of whether the assignment above changed ShowGradientControls, so the
        // view is refreshed in either case.
        RaisePropertyChanged(nameof(ShowGradientControls));

      }
    }

    public bool ShowGradientControls
    {
      get
      {
        return m_show_gradient_controls;
      }
      set
      {
        if (!SetProperty(value, ref m_show_gradient_controls))
          return;

        // Varies settings are recomputed only when the controls become visible.
        if (value)
        {
          UpdateGradientControlVariesSettings();
        }
      }
    }

    public int SelectedGradientStyleIndex
    {
      get
      {
        return m_selected_gradient_style_index;
      }
      set
      {
        if (!SetProperty(value, ref m_selected_gradient_style_index))
          return;

        // Setup, system-driven and command-sync assignments only store the index, so only user
        // picks edit the hatches.
        if (m_setup || SystemSet)
          return;

        if (_syncing_from_command)
          return;

        var gradientStyle = m_selected_gradient_style_index;

        // Indices above 4 are not gradient styles and cause no edit. A negative index matches no
        // branch but still reaches the varies update at the end.
        if (gradientStyle > 4) return;

        // Index 0 (solid) turns gradient mode off, which in turn disables the preview and hides
        // the controls.
        if (gradientStyle == 0) 
        {
          EnableGradientHatch = false;
          StopsEnabled = false;
        }

        if (gradientStyle == 1)
        {
          // For each style the gradients are written first, then EnableGradientHatch is set to
          // true. That second step applies the single-color defaults and shows the controls only
          // if gradient mode was previously off.
          CreateRhinoObjectHatchGradients(
            isStartColorChange: false,
            isEndColorChange: false,
            isRepeat: false,
            isGradientTypeLinear: true,
            isWrappedRepeat: false,
            isEnabled: false,
            isEnabledSpecified: false
          );
          EnableGradientHatch = true;
        }
        if (gradientStyle == 2)
        {
          // Index 2 differs from 1 only by isRepeat: true.
          CreateRhinoObjectHatchGradients(
            isStartColorChange: false,
            isEndColorChange: false,
            isRepeat: true,
            isGradientTypeLinear: true,
            isWrappedRepeat: false,
            isEnabled: false,
            isEnabledSpecified: false
          );
          EnableGradientHatch = true;
        }
        if (gradientStyle == 3)
        {
          // Index 3 passes isGradientTypeLinear: false and isWrappedRepeat: true; index 4 adds
          // isRepeat: true.
          CreateRhinoObjectHatchGradients(
            isStartColorChange: false,
            isEndColorChange: false,
            isRepeat: false,
            isGradientTypeLinear: false,
            isWrappedRepeat: true,
            isEnabled: false,
            isEnabledSpecified: false
          );
          EnableGradientHatch = true;
        }
        if (gradientStyle == 4)
        {
          CreateRhinoObjectHatchGradients(
            isStartColorChange: false,
            isEndColorChange: false,
            isRepeat: true,
            isGradientTypeLinear: false,
            isWrappedRepeat: true,
            isEnabled: false,
            isEnabledSpecified: false
          );
          EnableGradientHatch = true;
        }

        UpdateGradientControlVariesSettings();
      }
    }

    public Eto.Drawing.Color StartColor
    {
      get
      {
        return m_start_color;
      }
      set
      {
        if (!SetProperty(value, ref m_start_color))
          return;

        // Only the start-color flag is set, so this change writes just the start color; EndColor
        // mirrors this with the end-color flag.
        CreateRhinoObjectHatchGradients(
          isStartColorChange: true,
          isEndColorChange: false,
          isRepeat: false,
          isGradientTypeLinear: false,
          isWrappedRepeat: false,
          isEnabled: false,
          isEnabledSpecified: false
        );
      }
    }

    public Eto.Drawing.Color EndColor
    {
      get
      {
        return m_end_color;
      }
      set
      {
        if (!SetProperty(value, ref m_end_color))
          return;

        CreateRhinoObjectHatchGradients(
          isStartColorChange: false,
          isEndColorChange: true,
          isRepeat: false,
          isGradientTypeLinear: false,
          isWrappedRepeat: false,
          isEnabled: false,
          isEnabledSpecified: false
        );
      }
    }

    public void ResetGradientBoundary()
    {
      // During a running command the request goes to the command through an event, and the
      // document is not touched here.
      if (CommandIsRunning)
      {
        RaisePanelResetGradientBoundary();
        return;
      }

      // One box is built around all listed hatches, including ones without a gradient fill, so
      // every gradient gets the same boundary.
      var bb = BoundingBox.Unset;
      foreach (var hatch in m_list_hatches)
      {
        bb.Union(hatch.HatchGeometry.GetBoundingBox(accurate: true));
      }

      Host?.ModifyPage(e =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Reset gradient boundaries", 3405)))
        {
          foreach (var hatch in m_list_hatches)
          {
            var g = hatch.HatchGeometry.GetGradientFill();
            if (g != null)
            {
              // Example: a box from (0,0,0) to (10,4,0) gives start (5,2,0) and end (10,4,0).
              g.StartPoint = bb.Center;
              g.EndPoint = bb.Max;
              hatch.HatchGeometry.SetGradientFill(g);
              ReplaceHatchObject(new ObjRef(Document, hatch.Id), hatch.HatchGeometry, false);
            }
          }
        }

        // The conduit is resynced and views redrawn after the undo record closes, so the preview
        // shows the replaced geometry.
        m_preview_conduit.SetHatches(m_list_hatches);
        m_preview_conduit.OnHatchesChanged();
        Document.Views.Redraw();
      });
    }

    /// <summary>
    /// Mirrors the colors while keeping each stop's position. Example: (0,red),(0.3,green),(1,blue)
    /// becomes (0,blue),(0.3,green),(1,red). Uneven spacing is therefore kept, not mirrored.
    /// </summary>
    public void ReverseGradient()
    {
      if (CommandIsRunning)
      {
        RaisePanelReverseGradient();
        return;
      }

      Host?.ModifyPage(e =>
        {
          using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Reverse Gradient", 3406)))
          {
            foreach (var hatch in m_list_hatches)
            {
              // Null or disposed hatches are skipped, and so are hatches without a gradient fill.
              if (hatch != null && hatch.Disposed != true)
              {
                var grad = hatch.HatchGeometry.GetGradientFill();

                if (grad != null)
                {
                  var colorStop = grad.GetColorStops().ToList();
                  var tmp = new List<ColorStop>();
                  tmp.AddRange(colorStop);
                  tmp.Reverse();

                  var list = new List<ColorStop>();

                  // Stop i keeps its own position and takes the color from index i of the reversed
                  // copy.
                  for (var i = 0; i < colorStop.Count(); i++)
                  {
                    var tmpStop = new ColorStop()
                    {
                      Position = colorStop[i].Position,
                      Color = tmp[i].Color
                    };

                    list.Add(tmpStop);
                  }

                  grad.SetColorStops(list);

                  hatch.HatchGeometry.SetGradientFill(grad);
                  ReplaceHatchObject(new ObjRef(Document, hatch.Id), hatch.HatchGeometry, false);                
                }
              }
            }
          }

          m_preview_conduit.SetHatches(m_list_hatches);
          m_preview_conduit.OnHatchesChanged();
          Document.Views.Redraw();

      });
    }

    /// <summary>
    /// Null input, no document or an empty preset does nothing. Otherwise the stops are sorted by
    /// position and the same array is written to every listed hatch that has a gradient. Unlike the
    /// reset and reverse actions, this one does not check CommandIsRunning.
    /// </summary>
    public void ApplyGradientPreset(scg.IEnumerable<ColorStop> stops)
    {
      if (Document == null || stops == null) return;

      ColorStop[] preset_stops = stops.OrderBy(c => c.Position).ToArray();
      if (preset_stops.Length == 0) return;

      Host?.ModifyPage(e =>
	    {
		    using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Stop Change", 3414)))
		    {
			    foreach (var hatch in m_list_hatches)
			    {
				    if (hatch != null && hatch.Disposed != true)
				    {
					    var grad = hatch.HatchGeometry.GetGradientFill();
					    if (grad != null)
					    {
						    grad.SetColorStops(preset_stops);

                  hatch.HatchGeometry.SetGradientFill(grad);
                  ReplaceHatchObject(new ObjRef(Document, hatch.Id), hatch.HatchGeometry, false);
                }
              }
            }
          }

          m_preview_conduit.SetHatches(m_list_hatches);
          m_preview_conduit.OnHatchesChanged();
          Document.Views.Redraw();

      });
    }

    public double Repeat
    {
      get
      {
        return m_repeat;
      }
      set
      {
        if (!SetProperty(value, ref m_repeat))
          return;

        // While the selection shows mixed repeat values, the setter only stores the value and
        // leaves the hatches unchanged.
        if (RepeatVaries)
          return;

        // store wrapped value
        WrappedRepeat = GradientFillItem?.Text == m_linear_wrapped || GradientFillItem?.Text == m_radial_wrapped;

        CreateRhinoObjectHatchGradients(
          isStartColorChange: false,
          isEndColorChange: false,
          isRepeat: WrappedRepeat.Value,
          isGradientTypeLinear: false,
          isWrappedRepeat: false,
          isEnabled: false,
          isEnabledSpecified: false
        );

        // Changes that came from the command are not sent back to it.
        if (CommandIsRunning && !_syncing_from_command)
        {
          RaisePanelRepeatChanged(value);
        }

        Document.Views.Redraw();
      }
    }

    public bool RepeatVaries
    {
      get
      {
        return m_repeat_varies;
      }
      set
      {
        SetProperty(value, ref m_repeat_varies);
      }
    }

    public bool? WrappedRepeat
    {
      get
      {
        return m_wrapped_repeat;
      }
      set
      {
        SetProperty(value, ref m_wrapped_repeat);
      }
    }

    public int SelectedRow
    {
      get
      {
        return m_selected_row;
      }
      set
      {
        if (!SetProperty(value, ref m_selected_row))
          return;

        // Each row change pushes the matching pattern index to the document.
        UpdateDocumentHatchPatternIndex();
      }
    }

    public event PropertyChangedEventHandler SelectedHatchItemChanged;

    public HatchItem SelectedHatchItem
    {
      get
      {
        return m_selected_hatch_item;
      }
      set
      {
        if (!SetProperty(value, ref m_selected_hatch_item))
          return;

        // The event is raised with null arguments before the row lookup.
        this.SelectedHatchItemChanged?.Invoke(this, null);

        // Lookup is by name, so with duplicate names the last match wins. SelectedRow is assigned
        // only when it differs, which avoids a redundant pattern update.
        var item = this.HatchCollection.LastOrDefault(c => c.Name == m_selected_hatch_item.Name);
        if (item == null) return;

        var index = this.HatchCollection.IndexOf(item);

        var foundItem = this.HatchCollection.ElementAtOrDefault(index);

        if (foundItem == null)
          return;

        if (index != SelectedRow)
          SelectedRow = index;
      }
    }

    public double HatchScale
    {
      get
      {
        return m_hatch_scale;
      }
      set
      {
        if (!SetProperty(value, ref m_hatch_scale))
          return;

        // System-driven assignments only store the scale; only user changes reach the selected
        // hatches. HatchRotation below follows the same rule.
        if (SystemSet)
          return;

        UpdateSelectedScaleProperties();
      }
    }

    public double HatchRotation
    {
      get
      {
        return m_hatch_rotation;
      }
      set
      {
        if (!SetProperty(value, ref m_hatch_rotation))
          return;

        if (SystemSet)
          return;

        UpdateSelectedRotationProperties();
      }
    }

    /// <summary>
    /// Does nothing with an empty hatch list. The panel is disabled while the script runs, then the
    /// selection is re-read into SelectedObjects so pattern and base data are refreshed.
    /// </summary>
    public void SetHatchRotationButton()
    {
      if (!m_list_hatches.Any())
        return;

      EnablePanel = false;
      RhinoApp.RunScript("! _SetHatchBaseAndRotation", true);
      EnablePanel = true;

      SelectedObjects = Document?.Objects.GetObjectsByType<HatchObject>(new ObjectEnumeratorSettings { SelectedObjectsFilter = true }).ToArray();
    }

    public bool HatchRotationAndScaleEnabled
    {
      get
      {
        // Missing data or mixed patterns leave the controls enabled.
        if (PatternVaries) return true;
        if (SelectedObjects == null || HatchCollection == null) return true;

        // True when at least one selected hatch's pattern maps to a non-solid item. Patterns with
        // no matching item give null and do not count, so an all-solid selection gives false.
        return SelectedObjects.Select(c => c.HatchGeometry.PatternIndex).ToList().Select(pat => HatchCollection.FirstOrDefault(c => c.HatchPattern.Index == pat)).Any(item => item?.IsSolidHatch == false);
      }
    }

    /// <summary>
    /// RotationVaries, ScaleVaries and PatternVaries are plain auto-properties and raise no change
    /// notification.
    /// </summary>
    public bool RotationVaries { get; set; }

    public bool ScaleVaries { get; set; }

    bool PatternVaries { get; set; }

    /// <summary>
    /// The flag is mirrored into the preview conduit and raises no change notification.
    /// </summary>
    public bool Adding
    {
      get { return m_adding; }
      set
      {
        m_adding = value;
        m_preview_conduit.Adding = value;
      }
    }

    public Rhino.Display.ColorStop[] GetColorStops()
    {
      // During a command, stops cached by SyncFromCommand take priority over the conduit's own
      // stops.
      if (CommandIsRunning && _command_stops_cache != null)
        return _command_stops_cache;

      return m_preview_conduit.GetColorStops().ToArray();
    }

    public void SetColorStops(Rhino.Display.ColorStop[] colorStops)
    {
      // Stops are sorted by position and duplicates are removed before the conduit gets them.
      var newStops = colorStops.OrderBy(c=>c.Position).Distinct().ToArray();
      m_preview_conduit.SetColorStops(newStops);
      Document.Views.Redraw();
    }

    /// <summary>
    /// Relays the conduit's hatch-change notification to GradientChanged listeners.
    /// </summary>
    void PreviewConduitHatchesChanged(object sender, EventArgs e)
    {
      this.GradientChanged.Invoke(this, null);
    }

    /// <summary>
    /// Null gradients or null stop lists are ignored. Otherwise a sorted copy is cached for
    /// GetColorStops and listeners are notified.
    /// </summary>
    internal void SyncFromCommand(Rhino.Display.ColorGradient gradient)
    {
      var stops = gradient?.GetColorStops();
      if (stops == null) return;

      _command_stops_cache = stops.OrderBy(s => s.Position).ToArray();
      GradientChanged.Invoke(this, null);
    }

    internal bool CommandIsRunning
    {
      get => _command_is_running;
      // The preview is disabled for as long as a command runs. Clearing the cache when the command
      // ends makes GetColorStops read from the conduit again.
      set
      {
        _command_is_running = value;
        m_preview_conduit.Enabled = !value;
        if (!value) _command_stops_cache = null;
      }
    }

    /// <summary>
    /// These events carry panel edits to a running command instead of editing the document
    /// directly. The stops event also passes whether a drag is in progress.
    /// </summary>
    internal event EventHandler<(Rhino.Display.ColorStop[] stops, bool isDragging)> PanelStopsChanged;

    internal void RaisePanelStopsChanged(Rhino.Display.ColorStop[] stops, bool isDragging)
    {
      PanelStopsChanged?.Invoke(this, (stops, isDragging));
    }

    internal event EventHandler<int> PanelFillStyleChanged;

    internal void RaisePanelFillStyleChanged(int index)
    {
      PanelFillStyleChanged?.Invoke(this, index);
    }

    internal event EventHandler<double> PanelRepeatChanged;

    internal void RaisePanelRepeatChanged(double repeat)
    {
      PanelRepeatChanged?.Invoke(this, repeat);
    }

    internal event EventHandler PanelReverseGradient;

    internal void RaisePanelReverseGradient()
    {
      PanelReverseGradient?.Invoke(this, EventArgs.Empty);
    }

    internal event EventHandler PanelResetGradientBoundary;

    internal void RaisePanelResetGradientBoundary()
    {
      PanelResetGradientBoundary?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The flag is set for the duration so these assignments do not raise panel events back to the
    /// command.
    /// </summary>
    internal void SyncOptionsFromCommand(int fillStyleIndex, double repeat, bool reflected)
    {
      _syncing_from_command = true;
      GradientFillSelectedIndex = fillStyleIndex;
      Repeat = repeat;
      // WrappedRepeat is assigned after Repeat because the Repeat setter recomputes it from the
      // fill item text; this order lets the command's reflected value stand.
      WrappedRepeat = reflected;
      _syncing_from_command = false;
    }

    public bool EnablePanel
    {
      get
      {
        return m_enable_panel;
      }
      set
      {
        SetProperty(value, ref m_enable_panel);
      }
    }

    /// <summary>
    /// Turns a repeat distance into a Repeat count, dividing the preview line's length by that
    /// distance. Example: a line of length 10 and a distance of 2.5 give Repeat 4. A distance at or
    /// above the length gives 1, except in the option/nothing branch.
    /// </summary>
    public void SetDistanceRepeat()
    {
      GetSelectedHatchColorStops();

      var previewLine = new Line(m_preview_conduit.StartPoint, m_preview_conduit.EndPoint);
      m_preview_conduit.Editing = true;
      SystemSet = false;

      var PreviewLength = previewLine.Length;

      var RepeatDistance = PreviewLength / Repeat;

      // The default comes from the saved setting, with the current distance as fallback. The lower
      // limit is the model's absolute tolerance.
      OptionDouble DistanceOption = new OptionDouble(RhinoAppSettings.GetDouble("Distance", RepeatDistance), Document.ModelAbsoluteTolerance, Double.MaxValue);
      var optionDistance = Localization.LocalizeCommandOptionName("Distance", 2661);

      var gp = new GetPoint();
      gp.AddOptionDouble(optionDistance, ref DistanceOption);
      gp.AcceptNumber(true, false);
      gp.AcceptNothing(true);
      gp.EnableSnapToCurves(true);
      gp.PermitObjectSnap(true);
      gp.PermitOrthoSnap(true);
      gp.FullFrameRedrawDuringGet = true;

      while (true)
      {
        gp.SetCommandPrompt(Localization.LocalizeString("Select first point for repeat distance", 605));
        gp.Get();

        // Choosing the option applies it at once, saves it and prompts again. Every other result
        // leaves the loop.
        if (gp.Result() == GetResult.Option)
        {
          if (DistanceOption.CurrentValue < PreviewLength)
            Repeat = PreviewLength / DistanceOption.CurrentValue;
          else
            Repeat = 1;

          RhinoAppSettings.SetDouble("Distance", DistanceOption.CurrentValue);
          continue;
        }
        break;
      }

      RhinoApp.SetCommandPrompt(string.Empty);

      // Any result other than a point, number, option or nothing (such as a cancel) returns early,
      // after the preview conduit leaves editing mode.
      if (gp.Result() != GetResult.Point && gp.Result() != GetResult.Number && gp.Result() != GetResult.Option && gp.Result() != GetResult.Nothing)
      {
        m_preview_conduit.Editing = false;
        return;
      }

      // A typed number is taken as the distance itself.
      if (gp.Result() == GetResult.Number)
      {
        if (gp.Number() < PreviewLength)
          Repeat = PreviewLength / gp.Number();
        else
          Repeat = 1;
      }
      else if (gp.Result() == GetResult.Option || gp.Result() == GetResult.Nothing)
      {
        // Unlike the other branches, a distance at or above the line length leaves Repeat
        // unchanged here.
        if (DistanceOption.CurrentValue < PreviewLength)
          Repeat = PreviewLength / DistanceOption.CurrentValue;
      }
      else if (gp.Result() == GetResult.Point)
      {
        // The picked point is the first end of the distance. A second pick, drawn with a
        // rubber-band line from it, sets the other end, and any non-point result there ends
        // editing without changing Repeat.
        var second_point = gp.Point();
        var first_point = second_point;
        var gpq = new GetPoint();
        gpq.SetBasePoint(first_point, true);
        gpq.DrawLineFromPoint(first_point, true);
        gpq.EnableSnapToCurves(true);
        gpq.PermitObjectSnap(true);
        gpq.PermitOrthoSnap(true);
        gpq.FullFrameRedrawDuringGet = true;
        gpq.SetCommandPrompt(Localization.LocalizeString("Select second point for repeat distance", 606));
        gpq.Get();
        RhinoApp.WriteLine(string.Empty);

        if (gpq.Result() != GetResult.Point)
        {
          m_preview_conduit.Editing = false;
          return;
        }

        var CustomDistance = first_point.DistanceTo(gpq.Point());

        if (CustomDistance < PreviewLength)
          Repeat = PreviewLength / CustomDistance;
        else
          Repeat = 1;
      }

      // Every path that reaches the end turns editing off, as the early returns do.
      m_preview_conduit.Editing = false;
    }

    public System.Windows.Input.ICommand MatchCommand { get; set; }

    public System.Windows.Input.ICommand SetBaseCommand { get; set; }

    public System.Windows.Input.ICommand SetStartColorCommand { get; set; }

    public System.Windows.Input.ICommand SetEndColorCommand { get; set; }

    public System.Windows.Input.ICommand SetAddStopCommand { get; set; }
  
    public System.Windows.Input.ICommand SetEditStopCommand { get; set; }

    public System.Windows.Input.ICommand SetRemoveStopCommand { get; set; }

    /// <summary>
    /// Disables the panel while the script runs, then re-reads the selection so base-point data is
    /// refreshed.
    /// </summary>
    public void SetBase()
    {
      EnablePanel = false;
      RhinoApp.RunScript("! _HatchBase", true);
      EnablePanel = true;

      SelectedObjects = Document?.Objects.GetObjectsByType<HatchObject>(new ObjectEnumeratorSettings { SelectedObjectsFilter = true }).ToArray();
    }
  }
}
