/*
 * Holds the state behind a color picker panel: one current color kept in four synchronized forms
 * (RGB, HSL, HSB, CMYK), plus sizes that decide which sub-panels appear. Setting any color form
 * recomputes the others and raises change notifications. Each notification for Color also
 * schedules a throttled DelayedColorChanged event on a UI timer, whose interval grows when
 * listeners are slow. The same view model builds the list of selectable panes and persists the
 * chosen pane, swatches and decimal mode in settings. A hue/saturation/brightness spectrum control
 * and a base class for square color wheels draw into cached bitmaps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Eto.Forms;
using Eto.Drawing;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Rhino.UI.Forms;
using System.Diagnostics;
using Eto;

#pragma warning disable 1591

namespace Rhino.UI.Controls
{
  partial class RhinoColorPanel : Panel
  {
    partial class RgbSliders : DynamicLayout
    {
      /// <summary>
      /// Missing bindings default to the view model's Color and UseDecimals, so the item works when
      /// its data context is a RhinoColorPanelViewModel.
      /// </summary>
      internal static AdditionalPanelItem CreatePanelItem(ValueLocation location, IndirectBinding<Color> colorBinding = null, IndirectBinding<bool> useDecimalsBinding = null)
      {
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, Color>(m => m.Color);
        useDecimalsBinding = useDecimalsBinding ?? Binding.Property<RhinoColorPanelViewModel, bool>(m => m.UseDecimals);
        // The default ValueLocation means no value text, so the paint callback is null and the
        // item shows only the sliders.
        Action<AdditionalPanelPaintEventArgs> paint = location != default(ValueLocation) ? new Action<AdditionalPanelPaintEventArgs>(e =>
        {
          var color = colorBinding.GetValue(e.DataContext);
          var isDecimal = useDecimalsBinding.GetValue(e.DataContext);
          // Each component is formatted with a 255 scale in the current decimal mode, so it shows
          // either a whole number or a decimal.
          var values = new[]
          {
            $"R: {FormatComponent(color.R, 3, true, 255, isDecimal)}",
            $"G: {FormatComponent(color.G, 3, true, 255, isDecimal)}",
            $"B: {FormatComponent(color.B, 3, true, 255, isDecimal)}"
          };
          // The last argument is a sample label chosen to match the current decimal mode.
          DrawValues(values, e.Graphics, e.Area, location, isDecimal, isDecimal ? "X: 9.999" : "X: 999");
        }) : null;
        return new AdditionalPanelItem(new RgbSliders(colorBinding, false), paint: paint);
      }
      internal static AdditionalPanelItem CreateHexInputPanelItem(IndirectBinding<Color> colorBinding = null)
      {
        // The hex input goes in the second cell of a single row, after an empty null cell.
        var layout = new TableLayout(new TableRow
        {
          Cells =
          {
            null,
            CreateHexInput(colorBinding)
          }
        });
        return new AdditionalPanelItem(layout);
      }
    }

    /// <summary>
    /// Also raises DelayedColorChanged after color changes, throttled by a timer, and must be
    /// disposed so a pending event is flushed.
    /// </summary>
    private class RhinoColorPanelViewModel : ViewModel, IDisposable
    {
      #region Properties

      public float SplitPosition { get; set; } = 0.3f;
      /// <summary>
      /// These four fields describe the same color; every color setter rewrites all four so they
      /// stay consistent.
      /// </summary>
      Color _color;
      ColorHSL _colorHsl;
      ColorHSB _colorHsb;
      ColorCMYK _colorCmyk;
      Color _originalColor;
      ColorList _colorList;
      /// <summary>
      /// Maps an opaque ARGB value to its list entry; when two entries share a color, the later one
      /// wins.
      /// </summary>
      Dictionary<int, ColorListEntry> _colorListLookup;
      Size _panelSize;
      Size _previewSpaceSize;
      Size _paneSize;
      bool _allowAlpha = true;
      bool _useDecimals;

      /// <summary>
      /// The timer interval starts at MinColorChangeInterval and only grows, to a quarter of the
      /// average handler time, capped at MaxColorChangeInterval. If handlers take longer than
      /// MaxColorChangeDurationForLiveUpdates on average, Start is called on every change.
      /// </summary>
      UITimer _colorChangedTimer;
      Stopwatch _colorChangedStopwatch = new Stopwatch();
      double _colorChangedTotal;
      int _colorChangedCount;
      bool _isDisposed;
      const double MinColorChangeInterval = 0.1;
      const double MaxColorChangeInterval = 2;
      const double ColorChangeIntervalFactor = 0.25;
      const double MaxColorChangeDurationForLiveUpdates = 0.2;

      public RhinoColorPanelViewModel()
      {
        // The decimal display mode is restored from saved settings.
        _useDecimals = Runtime.Settings.ColorPanelUseDecimals;
      }

      /// <summary>
      /// Gets a <see cref="Orientation"/> based on <see cref="PaneSize"/>.
      /// </summary>
      public Orientation PaneOrientation
      {
        // A square pane counts as vertical.
        get { return PaneSize.Width <= PaneSize.Height ? Orientation.Vertical : Orientation.Horizontal; }
      }

      /// <summary>
      /// Gets a value indicating whether the alternate pane is visible.
      /// </summary>
      /// <value><c>true</c> if alternate pane is visible; otherwise, <c>false</c>.</value>
      public bool AlternatePaneVisible
      {
        get
        {
          // For example, 400x200 gives a ratio of 2 with a width over 200, so the pane is visible.
          // 300x250 gives 1.2, which is below the 1.5 width ratio, and its height is not over 200,
          // so it is hidden.
          return (PaneSize.Width > 200 && PaneSize.Width / (float)PaneSize.Height >= 1.5f) ||
            (PaneSize.Height > 200 && PaneSize.Height / (float)PaneSize.Width >= 1.2f);
        }
      }

      /// <summary>
      /// Gets or sets the size of the pane.
      /// </summary>
      /// <remarks>
      /// This is used for the pane control to fill the space.
      /// </remarks>
      public Size PaneSize
      {
        get { return _paneSize; }
        set
        {
          // Derived values are captured before the assignment so only the ones that actually flip
          // are re-raised.
          var orientation = PaneOrientation;
          var alternateVisible = AlternatePaneVisible;
          if (SetProperty(value, ref _paneSize))
          {
            if (alternateVisible != AlternatePaneVisible)
            {
              RaisePropertyChanged(nameof(AlternatePaneVisible));
              // SplitPosition is re-announced when the alternate pane appears, so bindings re-read
              // the stored split.
              if (AlternatePaneVisible)
                RaisePropertyChanged(nameof(SplitPosition));
            }
            if (orientation != PaneOrientation)
              RaisePropertyChanged(nameof(PaneOrientation));
          }
        }
      }

      /// <summary>
      /// Gets a value indicating if the color list panel can be shown.
      /// </summary>
      /// <value><c>true</c> if show color list; otherwise, <c>false</c>.</value>
      public bool ShowColorList
      {
        get
        {
          // A null list makes the comparison null > 0, which is false, so the list is hidden.
          if (ColorList?.Count > 0)
          {
            // check for min panel width
            if (PanelSize.Width >= 450)
              return SelectedPane.ID != "rhino.colorlist";
          }
          return false;
        }
      }

      /// <summary>
      /// Gets the width of the color list only.
      /// </summary>
      public int ColorListWidth
      {
        // For example, a width of 600 gives 120 and a width of 601 gives 180.
        get { return PanelSize.Width <= 600 ? 120 : 180; }
      }

      public int SliderSize
      {
        get { return 13; }
      }

      /// <summary>
      /// Gets a value indicating if the r,g,b component inputs are shown.
      /// </summary>
      public bool ShowComponentInputs
      {
        get { return PanelSize.Height >= 250; }
      }

      /// <summary>
      /// Gets the size of the full panel.
      /// </summary>
      /// <remarks>
      /// This is the full size of the panel control with all item panels.
      /// </remarks>
      public Size PanelSize
      {
        get { return _panelSize; }
        set
        {
          if (SetProperty(value, ref _panelSize))
          {
            // Every property derived from the panel size is re-raised, including the constant
            // SliderSize.
            RaisePropertyChanged(nameof(ShowColorList));
            RaisePropertyChanged(nameof(ColorListWidth));
            RaisePropertyChanged(nameof(SliderSize));
            RaisePropertyChanged(nameof(ShowComponentInputs));
            RaisePropertyChanged(nameof(PreviewSize));
          }
        }
      }

      /// <summary>
      /// Gets the size of the rgb preview display.
      /// </summary>
      public Size PreviewSize
      {
        // Depends on both PanelSize (through ShowComponentInputs) and PreviewSpaceSize, so both
        // setters raise it.
        get { return ShowComponentInputs && PreviewSpaceSize.Width >= 370 ? new Size(60, 70) : new Size(40, 40); }
      }

      /// <summary>
      /// Gets the available size to the content of the preview.
      /// </summary>
      public Size PreviewSpaceSize
      {
        get { return _previewSpaceSize; }
        set
        {
          if (SetProperty(value, ref _previewSpaceSize))
          {
            RaisePropertyChanged(nameof(PreviewSize));
          }
        }
      }

      /// <summary>
      /// Gets or sets the color list used.
      /// </summary>
      /// <value>The color list.</value>
      public ColorList ColorList
      {
        get { return _colorList; }
        set
        {
          if (SetProperty(value, ref _colorList))
          {
            if (value != null)
            {
              // The lookup is rebuilt from scratch on each new list.
              _colorListLookup = new Dictionary<int, ColorListEntry>();
              foreach (var item in value)
              {
                _colorListLookup[item.Color.ToArgb()] = item;
              }
            }
            else
            {
              _colorListLookup = null;
            }
            RaisePropertyChanged(nameof(SelectedColorListEntry));
            RaisePropertyChanged(nameof(ShowColorList));
            // The pane cache is cleared because GetPanes adds the color list pane only for a
            // non-empty list. The selection is then re-resolved from settings.
            _panes = null;
            RaisePropertyChanged(nameof(Panes));
            _selectedPane = null;
            RaisePropertyChanged(nameof(SelectedPane));
          }
        }
      }

      /// <summary>
      /// Gets or sets the selected color list entry.
      /// </summary>
      public ColorListEntry SelectedColorListEntry
      {
        get 
        {
          ColorListEntry entry;
          // The lookup key forces alpha to 1, so a translucent color still matches its opaque list
          // entry.
          if (_colorListLookup == null || !_colorListLookup.TryGetValue(new Color(Color, 1F).ToArgb(), out entry))
          {
            entry = null;
          }
          return entry;
        }
        set
        {
          if (value != null)
            Color = new Color(value.Color, Alpha);
        }
      }

      /// <summary>
      /// Gets or sets the HSL color.
      /// </summary>
      public ColorHSL Hsl
      {
        get { return _colorHsl; }
        set
        {
          if (_colorHsl != value)
          {
            _colorHsl = value;
            // The assigned HSL is stored as given, not recomputed from RGB; only the other three
            // forms are derived through the RGB color.
            _color = value.ToColor();
            _colorHsb = _color.ToHSB();
            _colorCmyk = _color.ToCMYK();
            // Passes true, so Alpha is always re-raised with the other color properties.
            RaiseColorChanged(true);
          }
        }
      }

      /// <summary>
      /// Gets or sets the HSB color.
      /// </summary>
      public ColorHSB Hsb
      {
        get { return _colorHsb; }
        set
        {
          if (_colorHsb != value)
          {
            _colorHsb = value;
            _color = value.ToColor();
            _colorHsl = _color.ToHSL();
            _colorCmyk = _color.ToCMYK();
            RaiseColorChanged(true);
          }
        }
      }

      /// <summary>
      /// Gets or sets the CMYK color.
      /// </summary>
      public ColorCMYK Cmyk
      {
        get { return _colorCmyk; }
        set
        {
          if (_colorCmyk != value)
          {
            _colorCmyk = value;
            _color = value.ToColor();
            _colorHsb = _color.ToHSB();
            _colorHsl = _color.ToHSL();
            RaiseColorChanged(true);
          }
        }
      }

      /// <summary>
      /// Gets or sets a value indicating whether to use decimals when showing colors.
      /// </summary>
      /// <value><c>true</c> if should use decimals; otherwise, <c>false</c>.</value>
      public bool UseDecimals
      {
        get { return _useDecimals; }
        set
        {
          // make sure to preserve hsb/hsl values for custom display decimals
          var color = Color;
          if (SetProperty(value, ref _useDecimals))
          {
            // Re-derives the HSB, HSL and CMYK forms from the current RGB color before notifying.
            // Displays bound to those properties then refresh in the new decimal mode.
            SetColor(color);
            RaiseColorChanged(true);
          }
        }
      }

      /// <summary>
      /// Gets or sets a value indicating whether to allow the alpha channel to be custom.
      /// </summary>
      /// <value><c>true</c> if allow alpha; otherwise, <c>false</c>.</value>
      public bool AllowAlpha
      {
        get { return _allowAlpha; }
        set { SetProperty(value, ref _allowAlpha); }
      }

      /// <summary>
      /// Gets or sets the alpha component.
      /// </summary>
      public float Alpha
      {
        get { return Color.A; }
        set
        {
          // Only the alpha channel of each form is changed in place; no color conversion runs.
          if (_color.A == value)
            return;
          _color.A = value;
          _colorHsb.A = value;
          _colorHsl.A = value;
          _colorCmyk.A = value;
          RaiseColorChanged(true);
        }
      }

      /// <summary>
      /// Gets or sets the current color.
      /// </summary>
      public Color Color
      {
        get { return _color; }
        set
        {
          if (_color != value)
          {
            // Alpha is re-raised only when the new color's alpha differs.
            var alphaChanged = _color.A != value.A;

            SetColor(value);

            RaiseColorChanged(alphaChanged);
          }
        }
      }

      /// <summary>
      /// Updates all four forms from RGB without raising anything; callers raise the notifications.
      /// </summary>
      void SetColor(Color value)
      {
        _color = value;
        _colorHsb = _color.ToHSB();
        _colorHsl = _color.ToHSL();
        _colorCmyk = _color.ToCMYK();
      }

      /// <summary>
      /// Gets or sets the original color.
      /// </summary>
      public Color OriginalColor
      {
        get { return _originalColor; }
        set { SetProperty(value, ref _originalColor); }
      }

      /// <summary>
      /// Gets or sets the stored swatches.
      /// </summary>
      public Color[] Swatches
      {
        // Swatches live in application settings, so they persist across panels and sessions.
        get { return Runtime.Settings.ColorPanelSwatches; }
        set
        {
          Runtime.Settings.ColorPanelSwatches = value;
          RaisePropertyChanged(nameof(Swatches));
        }
      }

      #endregion

      /// <summary>
      /// Stores the color as opaque and moves it to the front. For example, [A, B, C] plus B gives
      /// [B, A, C]. Only the first equal entry is removed, and the list is not capped here.
      /// </summary>
      public void AddSwatch(Color color)
      {
        var swatches = Swatches.ToList();
        color = new Color(color, 1f);
        var index = swatches.IndexOf(color);
        if (index >= 0)
          swatches.RemoveAt(index);
        swatches.Insert(0, color);
        Swatches = swatches.ToArray();
      }

      public event EventHandler<EventArgs> ColorSelected;

      public void OnColorSelected(EventArgs e)
      {
        ColorSelected?.Invoke(this, e);
      }

      public event EventHandler<EventArgs> DelayedColorChanged;

      protected void OnDelayedColorChanged(EventArgs e)
      {
        DelayedColorChanged?.Invoke(this, e);
      }

      /// <summary>
      /// Raising Color here also goes through the RaisePropertyChanged override, which schedules
      /// the delayed event.
      /// </summary>
      void RaiseColorChanged(bool alphaChanged)
      {
        RaisePropertyChanged(nameof(Color));
        RaisePropertyChanged(nameof(Hsl));
        RaisePropertyChanged(nameof(Hsb));
        RaisePropertyChanged(nameof(Cmyk));
        if (alphaChanged)
          RaisePropertyChanged(nameof(Alpha));
        RaisePropertyChanged(nameof(SelectedColorListEntry));
      }

      /// <summary>
      /// A pending timer tick is delivered right away so listeners see the last change. _isDisposed
      /// then stops any new timer from being created.
      /// </summary>
      public void Dispose()
      {
        _isDisposed = true;
        if (_colorChangedTimer != null)
        {
          if (_colorChangedTimer.Started)
            OnDelayedColorChanged(EventArgs.Empty);

          _colorChangedTimer.Stop();
          _colorChangedTimer.Dispose();
          _colorChangedTimer = null;
        }
      }

      /// <summary>
      /// Before the first tick the count is zero and the result is 0/0, which is NaN. NaN compares
      /// false, so the timer then starts only when it is not already running.
      /// </summary>
      double AverageColorChangeDuration => _colorChangedTotal / _colorChangedCount;

      /// <summary>
      /// Creates the timer lazily. While handlers are fast, a running timer is left alone, so many
      /// changes in one interval collapse into one tick.
      /// </summary>
      void TriggerColorChanged()
      {
        if (_isDisposed)
          return;

        if (_colorChangedTimer == null)
        {
          _colorChangedTimer = new UITimer(ColorChangeElapsed) { Interval = MinColorChangeInterval };
        }
        if (AverageColorChangeDuration > MaxColorChangeDurationForLiveUpdates || !_colorChangedTimer.Started)
        {
          _colorChangedTimer.Start();
        }
      }

      /// <summary>
      /// Stops the timer, runs the DelayedColorChanged handlers while timing them, and folds that
      /// time into the running average.
      /// </summary>
      void ColorChangeElapsed(object sender, EventArgs e)
      {
        // Dispose may already have cleared the timer before a queued tick arrives.
        if (_colorChangedTimer == null)
          return;
        _colorChangedTimer.Stop();

        _colorChangedStopwatch.Restart();
        OnDelayedColorChanged(EventArgs.Empty);
        _colorChangedStopwatch.Stop();

        _colorChangedTotal += _colorChangedStopwatch.Elapsed.TotalSeconds;
        _colorChangedCount++;

        var avgTime = AverageColorChangeDuration;

        // For example, an average of 1.2 s gives 0.3 s, which is above the 0.1 s start, so the
        // interval grows to 0.3 s. An average of 10 s gives 2.5 s, which is capped at 2 s. A
        // smaller result never shrinks the interval.
        var newInterval = Math.Min(MaxColorChangeInterval, avgTime * ColorChangeIntervalFactor);
        // Checked again because a handler run above may have disposed the model and cleared the
        // timer.
        if (_colorChangedTimer != null && newInterval > _colorChangedTimer.Interval)
        {
          _colorChangedTimer.Interval = newInterval;
        }
      }

      /// <summary>
      /// Every path that announces Color, including RaiseColorChanged, passes through here to
      /// schedule the delayed event.
      /// </summary>
      protected override void RaisePropertyChanged(string propertyName)
      {
        base.RaisePropertyChanged(propertyName);
        if (propertyName == nameof(Color))
        {
          TriggerColorChanged();
        }
      }

      /// <summary>
      /// Built once and cached until ColorList changes and clears _panes.
      /// </summary>
      public IList<PaneInfo> Panes => _panes ?? (_panes = GetPanes().ToList());

      /// <summary>
      /// Yields two display options: 0-1 decimals, then either 0-255 or 0-100 depending on use255.
      /// </summary>
      static IEnumerable<MenuItem> CreateStandardOptions(bool use255)
      {
        yield return CreateUseDecimalCheck(Localization.LocalizeString("0-1", 675), true);
        if (use255)
          yield return CreateUseDecimalCheck(Localization.LocalizeString("0-255", 679), false);
        else
          yield return CreateUseDecimalCheck(Localization.LocalizeString("0-100", 676), false);
      }

      /// <summary>
      /// Yields seven fixed panes, three wheels and four slider sets, then a color list pane only
      /// when the list is non-empty. The list pane sets no options.
      /// </summary>
      IEnumerable<PaneInfo> GetPanes()
      {
        yield return new PaneInfo
        {
          ID = "rhino.colorwheel.hsv",
          Name = Localization.LocalizeString("HSV Color Wheel", 672),
          CreateControl = () =>
          {
            var wheel = new HsbColorWheel();
            // The HSV wheel is bound two ways to the view model's Hsb property.
            wheel.BindDataContext(c => c.Hsb, (RhinoColorPanelViewModel m) => m.Hsb);
            return wheel;
          },
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        yield return new PaneInfo
        {
          ID = "rhino.colorwheel.hsl",
          Name = Localization.LocalizeString("HSL Color Wheel", 673),
          CreateControl = () => new HslColorWheel(null),
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        yield return new PaneInfo
        {
          ID = "rhino.colorwheel.cmyk",
          Name = Localization.LocalizeString("CMYK Color Wheel", 674),
          CreateControl = () =>
          {
            var wheel = new CmykColorWheel();
            wheel.BindDataContext(c => c.Cmyk, (RhinoColorPanelViewModel m) => m.Cmyk);
            return wheel;
          },
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        yield return new PaneInfo
        {
          ID = "rhino.slider.rgb",
          Name = Localization.LocalizeString("RGB Sliders", 677),
          CreateControl = () => new RgbSliders(null, true),
          CreateOptions = () => CreateStandardOptions(use255: true),
        };
        yield return new PaneInfo
        {
          ID = "rhino.slider.hsv",
          Name = Localization.LocalizeString("HSV Sliders", 680),
          CreateControl = () => new HsbSliders(null),
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        yield return new PaneInfo
        {
          ID = "rhino.slider.hsl",
          Name = Localization.LocalizeString("HSL Sliders", 683),
          CreateControl = () => new HslSliders(null, false),
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        yield return new PaneInfo
        {
          ID = "rhino.slider.cmyk",
          Name = Localization.LocalizeString("CMYK Sliders", 686),
          CreateControl = () => new CmykSliders(null, true),
          CreateOptions = () => CreateStandardOptions(use255: false),
        };
        if (ColorList?.Count > 0)
        {
          yield return new PaneInfo
          {
            ID = "rhino.colorlist",
            Name = string.Format(Localization.LocalizeString("{0} Color List", 689), ColorList.Name),
            CreateControl = () =>
            {
              var ctl = new ColorListPanel();
              // A selection in the list is forwarded to the view model's ColorSelected event
              // through the control's data context.
              ctl.Selected += (sender, e) =>
              {
                if (ctl.DataContext is RhinoColorPanelViewModel r)
                  r.OnColorSelected(EventArgs.Empty);
              };
              return ctl;
            },
          };
        }
      }

      public bool HasOptions => SelectedPane?.HasOptions == true;

      PaneInfo _selectedPane;

      public PaneInfo SelectedPane
      {
        // Resolved lazily from settings on first read, and again after ColorList resets it.
        get { return _selectedPane ?? (_selectedPane = GetSelectedPane()); }
        set
        {
          // Captured before the change so dependent notifications fire only when their value
          // flips.
          var hasOptions = HasOptions;
          var showColorList = ShowColorList;
          // A null assignment is ignored, so the selection can only change to another pane.
          if (value != null && SetProperty(value, ref _selectedPane))
          {
            // The pane ID is saved so the same pane is restored next time.
            Runtime.Settings.ColorPanelSelectedPane = value.ID;

            if (HasOptions != hasOptions)
              RaisePropertyChanged(nameof(HasOptions));
            if (showColorList != ShowColorList)
              RaisePropertyChanged(nameof(ShowColorList));
          }
        }
      }

      /// <summary>
      /// Matches the saved ID against the current panes. If there is no saved ID or no match, the
      /// first pane is used; this covers a saved color list pane when no list is loaded.
      /// </summary>
      PaneInfo GetSelectedPane()
      {
        var paneName = Runtime.Settings.ColorPanelSelectedPane;
        if (!string.IsNullOrEmpty(paneName))
        {
          foreach (var pane in Panes)
          {
            if (pane.ID == paneName)
              return pane;
          }
        }
        return Panes.FirstOrDefault();
      }

      List<PaneInfo> _panes;
    }

    /// <summary>
    /// Paints hue from top to bottom and, across the width, saturation rising and then brightness
    /// falling. Clicking or dragging picks a color and marks the spot with a blip.
    /// </summary>
    class Spectrum : CachedColorDrawable
    {
      PointF? _blipLocation;
      Color _blipColor;

      /// <summary>
      /// The blip is cleared when the opaque color differs from the last one recorded, so a color
      /// set from elsewhere removes a stale marker. Alpha changes alone keep it.
      /// </summary>
      protected override void OnColorChanged(EventArgs e)
      {
        base.OnColorChanged(e);
        var color = new Color(Color, 1f);
        if (_blipColor != color)
        {
          SetBlipLocation(null);
          _blipColor = color;
        }
      }

      /// <summary>
      /// The spectrum does not depend on the current color, so it is drawn only into a newly
      /// created bitmap.
      /// </summary>
      protected override void DrawBitmap(Bitmap bitmap, bool isNew)
      {
        if (isNew)
        {
          using (var bd = bitmap.Lock())
          {
            DrawSpectrum(bd);
          }
        }
      }

      unsafe void DrawSpectrum(BitmapData bd)
      {
        var size = bd.Image.Size;
        var p = (byte*)bd.Data;
        // Hue steps per row from 0 toward 360 over the height. xa steps per column from 0 toward 2
        // over the width.
        var hueOffset = 1f / size.Height * 360f;
        var alpha = 1f;
        var xaOffset = 1f / size.Width * 2f;
        var yb = 0f;
        for (int y = 0; y < size.Height; y++)
        {
          // Each pixel is written as one 32-bit value. p advances by ScanWidth per row because a
          // row may be wider in memory than its pixels.
          var pPixel = (int*)p;
          var xa = 0f;
          for (int x = 0; x < size.Width; x++)
          {
            // For example, at width 200, x=50 gives xa 0.5, which is saturation 0.5 and brightness
            // 1 (1.5 clamped). x=150 gives xa 1.5, which is saturation 1 and brightness 0.5.
            var saturation = Math.Max(0, Math.Min(1, xa));
            var brightness = Math.Max(0, Math.Min(1, 1f - (xa - 1f)));
            var color = new ColorHSB(yb, saturation, brightness, alpha);
            var rgb = color.ToColor().ToArgb();
            *pPixel++ = bd.TranslateArgbToData(rgb);
            xa += xaOffset;
          }
          p += bd.ScanWidth;
          yb += hueOffset;
        }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        if (_blipLocation != null)
          DrawBlip(e.Graphics, _blipLocation.Value, 5);
      }

      /// <summary>
      /// Applies the same mapping as DrawSpectrum to a point, keeping the current alpha.
      /// </summary>
      Color ColorHitTest(PointF location)
      {
        var size = Size;
        var h = location.Y / size.Height * 360f;
        var xa = location.X / size.Width * 2f;
        var s = Math.Max(0, Math.Min(1, xa));
        var b = Math.Max(0, Math.Min(1, 1f - (xa - 1f)));
        return new ColorHSB(h, s, b, Color.A);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);

        if (e.Buttons == MouseButtons.Primary)
        {
          var color = ColorHitTest(e.Location);
          Color = color;
          SetBlipLocation(e.Location);
          e.Handled = true;
        }
      }

      void SetBlipLocation(PointF? location)
      {
        if (location != _blipLocation)
        {
          _blipLocation = location;
          Invalidate();
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);

        // Dragging with the primary button held keeps picking colors and moving the blip.
        if (e.Buttons == MouseButtons.Primary && IsMouseDown)
        {
          var color = ColorHitTest(e.Location);
          Color = color;
          SetBlipLocation(e.Location);
          e.Handled = true;
        }
      }
    }

    abstract partial class ThreeDimensionColorWheel : CachedColorDrawable
    {
      /// <summary>
      /// The bitmap is square, using the smaller side of the base size.
      /// </summary>
      protected override Size BitmapSize
      {
        get { var size = base.BitmapSize; var max = Math.Min(size.Width, size.Height); return new Size(max, max); }
      }

      public Pen HueBlipPen { get; set; } = new Pen(Colors.Black, HueBlipWidth);

      const double ON_SQRT2 = 1.414213562373095048801688724209698078569671875376948073176679;
      const double RadiansToDegrees = 360.0 / (2.0 * System.Math.PI);
      const double DegreesToRadians = (2.0 * System.Math.PI) / 360.0; // Number of radians per degree
      const double PI2 = 2.0 * Math.PI;
      const double BlurDistance = 1.0;

      const int HueBlipWidth = 2;

      public int ColorBlipSize = 4;

      protected abstract float BorLValue { get; }

      protected abstract float Hue { get; }

      protected abstract float Saturation { get; }

      protected abstract float BrightnessOrLuminosity { get; }

      ThreeDimensionType type;

      public ThreeDimensionColorWheel()
      {
        CanFocus = true;
      }

      /// <summary>
      /// Centers a square in the base rectangle. For example, 300x200 becomes 200x200 with X moved
      /// 50 to the right.
      /// </summary>
      protected override Rectangle GetBitmapRect()
      {
        var r = base.GetBitmapRect();
        var size = Math.Min(r.Width, r.Height);
        if (r.Width > size)
          r.X += (r.Width - size) / 2;
        if (r.Height > size)
          r.Y += (r.Height - size) / 2;
        r.Size = new Size(size, size);
        return r;
      }

      float _lastHue;

      /// <summary>
      /// The wheel is drawn only into a new bitmap, but the inner square is redrawn on every call
      /// for the current hue.
      /// </summary>
      protected override void DrawBitmap(Bitmap bitmap, bool isNew)
      {
        using (var bd = bitmap.Lock())
        {
          if (isNew)
          {
            DrawColorWheel(bd);
          }
          DrawColorSquare(bd, Hue);
        }
      }

      /// <summary>
      /// Subclasses apply a picked hue, saturation and brightness or luminosity in their own color
      /// model.
      /// </summary>
      protected abstract void SetColor(float h, float s, float borl, float alpha);

      protected abstract Color HsbOrHslToRgb(float h, float s, float borl, float alpha);
    }
  }
}
