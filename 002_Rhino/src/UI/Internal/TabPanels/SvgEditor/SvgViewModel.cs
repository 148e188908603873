/*
 * Runs an SVG icon editor: it holds the current interactive document, the active tool, the
 * snapping and preview settings, and lists of style values taken from the current selection that
 * bound controls read through PropertyChanged. Document edits go through WrapDocumentUpdate, which
 * adds an undo snapshot, runs the change, raises OnElementChange and then raises PropertyChanged
 * for a fixed set of property names. Loading turns SVG text, the backup kept in the application
 * settings, or raster images into documents that MergeDocuments adds to the current one. Saving
 * serializes a copy and writes SVG text or a rendered bitmap. A UI timer started in the
 * constructor arms a one-shot handler, so the first element change after each tick writes a
 * backup. Editing commands such as delete, paste, nudge and reorder return early unless
 * PixelTabSize is Svg.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using static Rhino.UI.Internal.TabPanels.SvgEditor.Shapes.SPath;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// A pseudo path rather than a disk file: TryReadFileData reads the stored backup when asked
    /// for this name, and ImportMultipleFiles neither adds it to the recent files nor copies it
    /// into the document's Filename.
    /// </summary>
    public const string BackupName = "(unsaved).svg";
    /// <summary>
    /// Settings key under which SaveBackup stores the serialized document and GetBackupData reads
    /// it back.
    /// </summary>
    const string BackupKey = "Options.TabPanels.SvgEditor.Backup";
    /// <summary>
    /// Static, so every instance of this view model shares one internal clipboard; CopySelected
    /// refills it, and PasteInternal and Cut read it.
    /// </summary>
    public static List<InteractiveSvgElement> CopyPasteData { get; } = new List<InteractiveSvgElement>();

    public AvailableTool ActiveTool { get; set; }
    public float CanvasSize { get; set; }

    /// <summary>
    /// Returns the pixel size used for pixel previews and nudging, capped by the largest non-SVG
    /// preview in Options, whose enum value is used directly as a pixel count. Example: with
    /// PixelTabSize px48 and a largest preview of 32 the result is 32, and with 96 it is 48. px16
    /// returns 16 with no cap. Svg and any other value return the largest preview when it is below
    /// 96, else CanvasSize.
    /// </summary>
    public float GetPixelTabSize()
    {
      var highestPreviewExceptSvg = OptionsUtils.GetHighestPreviewExceptSvg(Options);
      var highestPreviewExceptSvgPixelEquivalent = OptionsUtils.GetPixelEquivalent(highestPreviewExceptSvg);
      var highestPreviewExceptSvgSize = (int)highestPreviewExceptSvgPixelEquivalent;
      switch (PixelTabSize)
      {
        case SvgPixelEquivalent.px16:
          return 16;
        case SvgPixelEquivalent.px24:
          if ((int)highestPreviewExceptSvgPixelEquivalent < 24)
          {
            return highestPreviewExceptSvgSize;
          }
          else
          {
            return 24;
          }
        case SvgPixelEquivalent.px48:
          if ((int)highestPreviewExceptSvgPixelEquivalent < 48)
          {
            return highestPreviewExceptSvgSize;
          }
          else
          {
            return 48;
          }
        default:
          if ((int)highestPreviewExceptSvgPixelEquivalent < 96)
          {
            return highestPreviewExceptSvgSize;
          }
          else
          {
            return CanvasSize;
          }
      }
    }

    public PointF PixelLocation { get; set; }

#pragma warning disable CA1056 // Extern HelpURL String Properties
    public static string HelpURL => "toolbarsandmenus/image_editor.htm";
#pragma warning restore CA1056 // Extern HelpURL String Properties
    public SvgViewOptions Options { get; set; }
    public int MenuBindingUpdate { get; }
    public UndoRedoHandler UndoRedo { get; set; }

    public SvgUserData UserSpecificData { get; set; } = new SvgUserData();
    /// <summary>
    /// Starts at Svg, the only value in which editing commands act; any other value puts the editor
    /// in pixel mode, where they return early.
    /// </summary>
    SvgPixelEquivalent _pixelTabSize = SvgPixelEquivalent.Svg;
    public SvgPixelEquivalent PixelTabSize
    {
      get => _pixelTabSize;
      set
      {
        _pixelTabSize = value;
      }
    }
    /// <summary>
    /// The private setter means only SetSnappingToHalfPixel, SetSnappingToFullPixel and
    /// DisableSnapping change this, and each raises PropertyChanged itself, since
    /// InvalidateProperties does not include SnapSize.
    /// </summary>
    SvgSnappingStatus _snapSize = SvgSnappingStatus.FullPixel;
    public SvgSnappingStatus SnapSize
    {
      get => _snapSize;
      private set
      {
        _snapSize = value;
      }
    }
    /// <summary>
    /// Set by SaveCurrentDocument to the saved file's name without its directory and with the
    /// extension replaced by .svg.
    /// </summary>
    public string CurrentFile { get; set; } = string.Empty;
    double DefaultClockwiseRotation { get; set; }
    /// <summary>
    /// Elements kept outside CurrentDocument. When nothing is selected, SetValues changes them in
    /// place with no undo record, and FlipStrokeAndFill always gives them the swapped colours.
    /// </summary>
    public ObservableCollection<InteractiveSvgElement> TemporaryElements { get; set; } = new ObservableCollection<InteractiveSvgElement>();

    /// <summary>
    /// UpdateStyles refills these lists with one entry per selected element, so two selected shapes
    /// with stroke widths 1 and 2 give SelectedStrokes [1, 2]. With nothing selected, each list
    /// holds the matching default instead. The text lists only get entries from text elements, and
    /// SelectedRotations stays empty while something is selected.
    /// </summary>
    public ObservableCollection<StrokeLineCap> SelectedCaps { get; set; } = new ObservableCollection<StrokeLineCap> { };
    public ObservableCollection<StrokeLineJoin> SelectedJoins { get; set; } = new ObservableCollection<StrokeLineJoin> { };
    public ObservableCollection<double> SelectedStrokes { get; set; } = new ObservableCollection<double> { };
    public ObservableCollection<ISFill> SelectedStrokeColors { get; set; } = new ObservableCollection<ISFill> { };
    public ObservableCollection<ISFill> SelectedFillColors { get; set; } = new ObservableCollection<ISFill> { };
    public ObservableCollection<ISFill> SelectedDarkStrokeColors { get; set; } = new ObservableCollection<ISFill> { };
    public ObservableCollection<ISFill> SelectedDarkFillColors { get; set; } = new ObservableCollection<ISFill> { };
    public ObservableCollection<double> SelectedRotations { get; set; } = new ObservableCollection<double> { };
    public ObservableCollection<double> SelectedTextSizes { get; set; } = new ObservableCollection<double> { };
    public ObservableCollection<string> SelectedTextValues { get; set; } = new ObservableCollection<string> { };
    /// <summary>
    /// It has no initializer, so it stays null until UpdateTextFont sets it, and until then an
    /// empty selection puts a null entry into SelectedFontValues.
    /// </summary>
    public SvgFontFamily DefaultTextFamily { get; set; } // This property is unique because the default value is neither static nor known.
    public ObservableCollection<SvgFontFamily> SelectedFontValues { get; set; } = new ObservableCollection<SvgFontFamily>() { };

    /// <summary>
    /// Values shown when the selection is empty. Each Update method overwrites the matching
    /// default, so the last value chosen still shows after the selection is cleared.
    /// </summary>
    StrokeLineCap DefaultSelectedCap { get; set; } = SvgDefaults.StrokeLineCap;
    StrokeLineJoin DefaultSelectedJoin { get; set; } = SvgDefaults.StrokeLineJoin;
    double DefaultSelectedStroke { get; set; } = (double)SvgDefaults.StrokeWidth;
    ISFill DefaultSelectedStrokeColor { get; set; } = new ColorFill(Colors.Black);
    ISFill DefaultSelectedFillColor { get; set; } = new ColorFill(Colors.Transparent);
    ISFill DefaultSelectedDarkStrokeColor { get; set; } = new ColorFill(Colors.White);
    ISFill DefaultSelectedDarkFillColor { get; set; } = new ColorFill(Colors.Transparent);
    public double DefaultSelectedTextSize { get; set; } = 12;
    public string DefaultTextValue { get; set; } = "Aa";
    public ObservableCollection<SvgFillSet> CurrentSwatchPairs { get; set; } = new ObservableCollection<SvgFillSet>();
    /// <summary>
    /// The timer built here is replaced in the constructor by one whose handler is
    /// RegisterBackupHook.
    /// </summary>
    UITimer Timer { get; } = new UITimer();

    /// <summary>
    /// The order matters: Options must be set before GetCanvasSize is read, the square document is
    /// built from that size, and the backup timer is created before BeginPeriodicBackUp starts it.
    /// </summary>
    public SvgViewModel(SvgViewOptions options)
    {
      UndoRedo = new UndoRedoHandler();
      Options = options;
      CanvasSize = Options.GetCanvasSize();
      CurrentDocument = new InteractiveSvgDocumentElement(CanvasSize, CanvasSize);
      // The Mode setter writes to the shared SvgStyles instance and raises OnElementChange, which
      // has no subscribers yet at this point.
      Mode = Options.OpenInDarkMode ? SvgStyles.CurrentMode.DarkMode : SvgStyles.CurrentMode.LightMode;
      Timer = new UITimer(RegisterBackupHook);
      BeginPeriodicBackUp();
    }

    /// <summary>
    /// Rebuilds every Selected list from scratch. Clearing first keeps stale values from a previous
    /// selection out of the lists, and the ObservableCollections raise their own change events for
    /// each Clear and Add.
    /// </summary>
    public void UpdateStyles()
    {
      SelectedCaps.Clear();
      SelectedJoins.Clear();
      SelectedStrokes.Clear();
      SelectedStrokeColors.Clear();
      SelectedFillColors.Clear();
      SelectedDarkStrokeColors.Clear();
      SelectedDarkFillColors.Clear();
      SelectedRotations.Clear();
      SelectedTextSizes.Clear();
      SelectedTextValues.Clear();
      SelectedFontValues.Clear();

      // The document root is left out so the background never counts as a selected element.
      var selectedNoDocument = GetSelectedWithoutDocuments();

      if (selectedNoDocument.Any())
      {

        foreach (var element in selectedNoDocument)
        {
          // Selected objects that are not InteractiveSvgElement add nothing. If only such objects
          // are selected, the lists stay empty rather than falling back to the defaults.
          var seditable = element as InteractiveSvgElement;
          if (seditable != null)
          {
            SelectedCaps.Add(seditable.StrokeLineCap);
            SelectedJoins.Add(seditable.StrokeLineJoin);
            SelectedStrokes.Add(seditable.StrokeWidth);
            SelectedStrokeColors.Add(seditable.Stroke);
            SelectedFillColors.Add(seditable.Fill);
            SelectedDarkStrokeColors.Add(seditable.StrokeDark);
            SelectedDarkFillColors.Add(seditable.FillDark);

            var text = seditable as InteractiveSvgTextElement;
            if (text != null)
            {
              // Text size is stored in points, which is the unit UpdateTextSize writes back.
              SelectedTextSizes.Add(text.Text.FontSize.GetValueInPoints(1));
              SelectedTextValues.Add(text.Text.Text);
              SelectedFontValues.Add(text.Text.Family);
            }
          }
        }
      }
      else
      {
        SelectedCaps.Add(DefaultSelectedCap);
        SelectedJoins.Add(DefaultSelectedJoin);
        SelectedStrokes.Add(DefaultSelectedStroke);
        SelectedStrokeColors.Add(DefaultSelectedStrokeColor);
        SelectedFillColors.Add(DefaultSelectedFillColor);
        SelectedDarkStrokeColors.Add(DefaultSelectedDarkStrokeColor);
        SelectedDarkFillColors.Add(DefaultSelectedDarkFillColor);
        SelectedRotations.Add(DefaultClockwiseRotation);
        SelectedTextSizes.Add(DefaultSelectedTextSize);
        SelectedTextValues.Add(DefaultTextValue);
        SelectedFontValues.Add(DefaultTextFamily);
      }
      // Temporary elements are not part of the document, so a redraw is requested only when some
      // exist; the property notifications are raised in every case.
      if (TemporaryElements?.Count > 0)
        OnElementChange?.Invoke(this, EventArgs.Empty);
      InvalidateProperties();
    }

    /// <summary>
    /// Returns the colour of a ColorFill and Transparent for any other fill, including null,
    /// because the type test fails on null.
    /// </summary>
    Color GetColor(ISFill fill)
    {
      if (!(fill is ColorFill))
        return Colors.Transparent;
      var colorfill = (ColorFill)fill;
      return colorfill.Color;
    }


    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for each listed name whether or not its value changed, which lets
    /// bound controls re-read everything after any edit.
    /// </summary>
    public void InvalidateProperties()
    {
      RaisePropertyChanged("Mode");
      RaisePropertyChanged("SelectedCaps");
      RaisePropertyChanged("SelectedJoins");
      RaisePropertyChanged("SelectedStrokes");
      RaisePropertyChanged("CurrentSwatchPairs");
      RaisePropertyChanged("SelectedStrokeColors");
      RaisePropertyChanged("SelectedFillColors");
      RaisePropertyChanged("SelectedDarkStrokeColors");
      RaisePropertyChanged("SelectedDarkFillColors");
      RaisePropertyChanged("SelectedRotations");
      RaisePropertyChanged("SelectedTextSizes");
      RaisePropertyChanged("SelectedTextValues");
      RaisePropertyChanged("SelectedFontValues");
      RaisePropertyChanged("CurrentDocument");
      RaisePropertyChanged("UndoRedo");
      RaisePropertyChanged("ActiveTool");
      RaisePropertyChanged("MenuBindingUpdate");
    }
    public void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Applies setter to copies of every selected element, marks each returned copy as selected,
    /// and sends them all to ReplaceElement in one Modify update, so the change is a single undo
    /// step. The setter must return a non-null element, because its Selected flag is set. The
    /// result is true only when something was selected.
    /// </summary>
    public bool SetValues<TValue>(TValue value, Func<InteractiveSvgElement, TValue, InteractiveSvgElement> setter)
    {
      var selectedNoDocument = GetAllSelected<InteractiveSvgElement>().Select((e) => InteractivityHandler.Copy(e, false));

      if (selectedNoDocument.Any())
      {
        var changed = new List<InteractiveSvgElement>();
        foreach (var element in selectedNoDocument)
        {
          var set = setter.Invoke(element, value);
          set.Selected = true;
          changed.Add(set);
        }
        OnDocumentUpdateMany(Modification.Modify, changed);
        return true;
      }
      // With nothing selected, temporary elements are changed in place without an undo record, and
      // the method still returns false.
      if (TemporaryElements?.Count > 0)
      {
        foreach (var element in TemporaryElements)
        {
          setter.Invoke(element, value);
        }
        OnElementChange?.Invoke(this, EventArgs.Empty);
      }
      return false;
    }

    /// <summary>
    /// Sets the join on the selection, or on temporary elements when nothing is selected, and keeps
    /// it as the default for an empty selection.
    /// </summary>
    public void UpdateLineJoin(StrokeLineJoin join)
    {
      SetValues(join, (s, v) =>
      {
        s.StrokeLineJoin = v;
        return s;
      });
      DefaultSelectedJoin = join;
    }
    /// <summary>
    /// Same flow as UpdateLineJoin, for the stroke line cap.
    /// </summary>
    public void UpdateLineCap(StrokeLineCap cap)
    {
      SetValues(cap, (s, v) =>
      {
        s.StrokeLineCap = v;
        return s;
      });
      DefaultSelectedCap = cap;
    }
    /// <summary>
    /// Sets the stroke width through SetValues and keeps it as the width shown when nothing is
    /// selected.
    /// </summary>
    public void UpdateStrokeWidth(double val)
    {
      SetValues(val, (s, v) =>
      {
        s.StrokeWidth = v;
        return s;
      });
      DefaultSelectedStroke = val;
    }

    /// <summary>
    /// After SetValues, the light stroke list is reset to just this value, so the control shows one
    /// colour even when the selection held several. With a selection this happens after
    /// WrapDocumentUpdate has already raised its notifications, and the collection's own events
    /// report the reset.
    /// </summary>
    public void UpdateStrokeColor(ISFill val)
    {
      SetValues(val, (s, v) =>
      {
        s.Stroke = v;
        return s;
      });
      DefaultSelectedStrokeColor = val;
      SelectedStrokeColors.Clear();
      SelectedStrokeColors.Add(val);
    }

    /// <summary>
    /// Same flow as UpdateStrokeColor, for the dark-mode stroke and its list.
    /// </summary>
    public void UpdateDarkStrokeColor(ISFill val)
    {
      SetValues(val, (s, v) =>
      {
        s.StrokeDark = v;
        return s;
      });
      DefaultSelectedDarkStrokeColor = val;
      SelectedDarkStrokeColors.Clear();
      SelectedDarkStrokeColors.Add(val);
    }

    /// <summary>
    /// Same flow as UpdateStrokeColor, for the light fill and its list.
    /// </summary>
    public void UpdateFillColor(ISFill val)
    {
      SetValues(val, (s, v) =>
      {
        s.Fill = v;
        return s;
      });
      DefaultSelectedFillColor = val;
      SelectedFillColors.Clear();
      SelectedFillColors.Add(val);
    }

    /// <summary>
    /// Same flow as UpdateStrokeColor, for the dark-mode fill and its list.
    /// </summary>
    public void UpdateDarkFillColor(ISFill val)
    {
      SetValues(val, (s, v) =>
      {
        s.FillDark = v;
        return s;
      });
      DefaultSelectedDarkFillColor = val;
      SelectedDarkFillColors.Clear();
      SelectedDarkFillColors.Add(val);
    }
    /// <summary>
    /// Sets the cap on the selection through SetValues and stores it as the default cap.
    /// </summary>
    public void UpdateStrokeLineCap(StrokeLineCap cap)
    {
      SetValues(cap, (s, v) =>
      {
        s.StrokeLineCap = v;
        return s;
      });
      DefaultSelectedCap = cap;
    }
    /// <summary>
    /// Sets the join on the selection through SetValues and stores it as the default join.
    /// </summary>
    public void UpdateStrokeLineJoin(StrokeLineJoin join)
    {
      SetValues(join, (s, v) =>
      {
        s.StrokeLineJoin = v;
        return s;
      });
      DefaultSelectedJoin = join;
    }

    public void UpdateRotation(double clockwiseAngleInDegrees)
    {
      SetValues(clockwiseAngleInDegrees, (s, v) =>
      {
        return s;
      });
      DefaultClockwiseRotation = clockwiseAngleInDegrees;
    }

    /// <summary>
    /// The text is read, changed, and written back through Element. Non-text elements in the
    /// selection come back unchanged but still go through the Modify update.
    /// </summary>
    public void UpdateTextSize(double val)
    {
      SetValues(val, (s, v) =>
      {
        if (s is InteractiveSvgTextElement text)
        {
          var element = text.Text;
          element.FontSize = v;
          text.Element = element;

        }
        return s;
      });
      DefaultSelectedTextSize = val;
    }

    /// <summary>
    /// Same read, change and write-back pattern as UpdateTextSize, for the text content.
    /// </summary>
    public void UpdateTextValue(string val)
    {
      SetValues(val, (s, v) =>
      {
        if (s is InteractiveSvgTextElement text)
        {
          var element = text.Text;
          element.Text = v;
          text.Element = element;

        }
        return s;
      });
      DefaultTextValue = val;
    }

    /// <summary>
    /// Same pattern as UpdateTextSize, for the font family; it also sets DefaultTextFamily, which
    /// has no other initial value.
    /// </summary>
    public void UpdateTextFont(SvgFontFamily val)
    {
      SetValues(val, (s, v) =>
      {
        if (s is InteractiveSvgTextElement text)
        {
          var element = text.Text;
          element.Family = v;
          text.Element = element;

        }
        return s;
      });
      DefaultTextFamily = val;
    }

    /// <summary>
    /// Wraps CurrentDocument. WrapDocumentUpdate takes it before a change, and Undo and Redo take
    /// it as the current state they hand to the handler.
    /// </summary>
    UndoRedoHandler.SvgUndoRedoRecord CreateUndoRedoRecord()
    {
      return new UndoRedoHandler.SvgUndoRedoRecord(CurrentDocument);
    }

    public InteractiveSvgDocumentElement CurrentDocument { get; set; }

    /// <summary>
    /// Serializes with dark-mode styles included, passing invertDarkMode through. Any exception is
    /// swallowed, leaving svg empty, so the result is true only when non-empty text came out.
    /// </summary>
    public bool TryGetSvg(out string svg, bool invertDarkMode = false)
    {
      svg = string.Empty;
      try
      {
        var options = new SvgSerializerOptions(IncludeDarkMode: true, invertDarkMode, Options.Flags);
        if (SvgSerializer.Serialize(CurrentDocument.Document, out var xmlData, options))
          svg = xmlData;
      }
      catch
      {

      }
      return !string.IsNullOrEmpty(svg);
    }

    /// <summary>
    /// Adds another document's elements to the current one. A null document or one with no elements
    /// is ignored. An interactive document is used as it is, a plain SvgDocument is wrapped, and
    /// any other ISvgDocument becomes an empty interactive document of the same size. No undo
    /// record is added here; ImportMultipleFiles adds one before merging.
    /// </summary>
    public void MergeDocuments(ISvgDocument svgDocument)
    {
      if (svgDocument is null)
        return;

      if (svgDocument.Tree.GetAllElements().Count == 0)
        return;

      var document = svgDocument switch
      {
        InteractiveSvgDocumentElement element => element,
        SvgDocument s => new InteractiveSvgDocumentElement(s),
        _ => new InteractiveSvgDocumentElement(svgDocument.Width, svgDocument.Height)
      };

      CurrentDocument.AddDocument(document);

      OnElementChange?.Invoke(this, EventArgs.Empty);
      InvalidateProperties();
    }

    /// <summary>
    /// The snapshot is taken before the action runs, so Undo returns to the state before the
    /// change. The events afterwards let the canvas redraw and bound controls refresh.
    /// </summary>
    public void WrapDocumentUpdate(Action action)
    {
      UndoRedo.AddUndoRecord(CreateUndoRedoRecord());
      action.Invoke();
      OnElementChange?.Invoke(this, EventArgs.Empty);
      InvalidateProperties();
    }

    /// <summary>
    /// ToArray evaluates the whole sequence before anything changes. A lazy filter such as
    /// DeleteSelected's Where is therefore read once, before any element is removed. An empty
    /// sequence still adds an undo record.
    /// </summary>
    public void OnDocumentUpdateMany(Modification modification, IEnumerable<InteractiveSvgObject> elements)
    {
      WrapDocumentUpdate(() =>
      {
        foreach (var element in elements.ToArray())
          MutateCurrentDocument(modification, element);
      });
    }

    /// <summary>
    /// Null elements and layer changes are ignored and add no undo record; every other modification
    /// is wrapped as one undo step.
    /// </summary>
    public void OnDocumentUpdate(Modification modification, InteractiveSvgObject element)
    {
      if (element is null)
        return;

      if (modification == Modification.LayerChange)
        return;

      WrapDocumentUpdate(() => MutateCurrentDocument(modification, element));
    }

    /// <summary>
    /// Add appends the element under the document root, Delete removes it, and Modify replaces the
    /// element through ReplaceElement; any other modification value does nothing.
    /// </summary>
    private void MutateCurrentDocument(Modification modification, InteractiveSvgObject element)
    {
      if (element is null)
        return;

      switch (modification)
      {
        case Modification.Add:
          CurrentDocument.AddElement(CurrentDocument, element);
          break;
        case Modification.Delete:
          CurrentDocument.RemoveElement(element);
          break;
        case Modification.Modify:
          CurrentDocument.ReplaceElement(element);
          break;
      }
    }

    /// <summary>
    /// Branches on the lower-cased extension. SVG text, or the stored backup for BackupName, goes
    /// through TryLoadData. The listed raster extensions load as a bitmap through
    /// TryLoadImageAsDummy. Anything else, including a path with no extension, shows a message
    /// listing CompatibleFormats; the result is then whether that box returned Ok, and doc is still
    /// the empty document set at the start.
    /// </summary>
    public bool TryLoadFile(Control parent, string filePath, out ISvgDocument doc)
    {
      doc = new SvgDocument();
      // Check Extension
      // If Extension is SVG, try reading data and putting it in TryLoadData
      // If Extension is PNG, JPEG, check to see if it's image data and try loading data in the viewer

      if (string.IsNullOrEmpty(filePath))
      {
        return false;
      }
      var e = Path.GetExtension(filePath).ToLowerInvariant();
      switch (e)
      {
        case ".svg":
          if (TryReadFileData(filePath, out var data) == SvgLoadResult.Success)
          {
            return TryLoadData(parent, new SvgStringData(data), CanvasSize, Options, out doc) == SvgLoadResult.Success;
          }
          return false;
        case ".png":
        case ".jpg":
        case ".bmp":
        case ".ico":
        case ".gif":
        case ".jpeg":
          break;
        default:
          var obj = MessageBox.Show(parent, string.Format(Localization.LocalizeString("{0} File format is not supported. Supported formats are {1}", 5556), Path.GetExtension(filePath), string.Join(", ", CompatibleFormats)), MessageBoxButtons.OK, MessageBoxType.Information);
          return obj == DialogResult.Ok;
      }
      return TryLoadImageAsDummy(parent, filePath, out doc) == SvgLoadResult.Success;
    }

    /// <summary>
    /// For string data the fallbacks run in order: editable parse, then forced native
    /// deserialization, then embedding the whole text, then an error message. In the forced case
    /// doc keeps whatever TryLoadDataAsEditable left there: the deserialized but not upgraded
    /// document when the upgrade failed, or an empty document. File data can come back here through
    /// TryLoadFile for .svg files. Any other data, null included, gives an empty document and
    /// Success.
    /// </summary>
    public SvgLoadResult TryLoadData(Control parent, ISvgData svgData, float canvasSize, SvgViewOptions options, out ISvgDocument doc)
    {
      if (svgData is SvgStringData sds)
      {
        if (TryLoadDataAsEditable(sds.Svg, canvasSize, options, out doc) == SvgLoadResult.Success)
        {
          return SvgLoadResult.Success;
        }
        else if (options.ForceNativeDeserialization())
        {
          
          return SvgLoadResult.Success;
        }
        else if (TryGetEmbeddedSvgDocument(sds.Svg, canvasSize, out doc))
        {
          return SvgLoadResult.Success;
        }
        else
        {
          UnableToLoadDocument(parent);
          
          return SvgLoadResult.Failure;
        }

      }
      else if (svgData is SvgImageData sids)
      {
        return TryLoadImage(sids.Image, canvasSize, out doc);
      }
      else if (svgData is SvgFileData svfis)
      {
        if (!TryLoadFile(parent, svfis.FilePath, out doc))
        {
          return SvgLoadResult.Failure;
        }
        return SvgLoadResult.Success;
      }
      else
      {
        return TryStartEditorAsEmpty(out doc);
      }
    }

    /// <summary>
    /// Shows the localized load error parented to the given control; callers decide what to return
    /// afterwards.
    /// </summary>
    static void UnableToLoadDocument(Control parent)
    {
      var error = Localization.LocalizeString("Unable to load SVG Document", 3287);
      MessageBox.Show(parent, error);
    }

    static SvgLoadResult TryStartEditorAsEmpty(out ISvgDocument doc)
    {
      doc = new SvgDocument();
      return SvgLoadResult.Success;
    }

    /// <summary>
    /// Empty text gives an empty document of the canvas size and Success. The float size is
    /// truncated, so 47.9 becomes 47. Any exception, a failed parse, or a document refused below
    /// ends with an empty SvgDocument and Failure.
    /// </summary>
    public static SvgLoadResult TryLoadDataAsEditable(string svgData, float defaultCanvasSize, SvgViewOptions viewOptions, out ISvgDocument doc)
    {
      var canvasSize = new Size((int)defaultCanvasSize, (int)defaultCanvasSize);
      if (string.IsNullOrEmpty(svgData))
      {
        doc = new SvgDocument(canvasSize);
        return SvgLoadResult.Success;
      }

      try
      {
        var options = new SvgSerializerOptions(IncludeDarkMode: true, false, viewOptions.Flags);

        if (SvgSerializer.Deserialize(svgData, options, out var svgDoc))
        {
          // An UnknownElement is something the parser could not model. Such documents are refused
          // unless the flag forces native loading, and TryLoadData then tries embedding the text
          // instead.
          var hasNoUnknownElement = !svgDoc.GetElementsWithoutDocument<UnknownElement>().Any();

          var isForced = options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization);

          if (hasNoUnknownElement || isForced)
          {
            doc = svgDoc;
            // Only an upgraded interactive document can be edited; when the upgrade fails, doc
            // keeps the plain deserialized document and Failure is returned.
            if(InteractiveSvgDocumentElement.TryUpgradeDocument(svgDoc, viewOptions, canvasSize, out var interactiveDocument))
            {
              doc = interactiveDocument;
              return SvgLoadResult.Success;

            }
            else
            {
              return SvgLoadResult.Failure;
            }
          }
        }
      }
      catch
      {

      }

      doc = new SvgDocument();
      return SvgLoadResult.Failure;
    }

    /// <summary>
    /// Reads from the settings for BackupName and from disk otherwise. Any read exception gives
    /// Failure with data left empty.
    /// </summary>
    SvgLoadResult TryReadFileData(string filePath, out string data)
    {
      data = string.Empty;
      if (string.IsNullOrEmpty(filePath))
      {
        return SvgLoadResult.Failure;
      }
      try
      {
        string fileData;
        if (filePath == BackupName)
        {
          fileData = GetBackupData();
        }
        else
        {
          fileData = File.ReadAllText(filePath);
        }
        data = fileData;
        return SvgLoadResult.Success;
      }
      catch
      {
        return SvgLoadResult.Failure;
      }
    }

    /// <summary>
    /// Puts the entire SVG text into one EmbeddedSvgElement on a square canvas of canvasSize with
    /// version 1.1. Exceptions are logged, and the result is then an empty document and false.
    /// </summary>
    public static bool TryGetEmbeddedSvgDocument(string svgData, float canvasSize, out ISvgDocument doc)
    {
      try
      {
        var fragment = new EmbeddedSvgElement(svgData, canvasSize);
        doc = new SvgDocument(canvasSize, canvasSize, "1.1");
        doc.AddElement(doc, fragment);
        return true;
      }
      catch (Exception e)
      {
        Rhino.Runtime.HostUtils.LogDebugEvent(e.Message);
      }
      doc = new SvgDocument();
      return false;
    }

    /// <summary>
    /// Loads the file as a bitmap and routes it through TryLoadData with a fixed canvas of 48
    /// rather than CanvasSize. A failed load shows a message naming only the file, not its
    /// directory.
    /// </summary>
    SvgLoadResult TryLoadImageAsDummy(Control parent, string filePath, out ISvgDocument doc)
    {
      doc = new SvgDocument();
      if (string.IsNullOrEmpty(filePath))
      {
        return SvgLoadResult.Failure;
      }

      try
      {
        var bitmap = new Bitmap(filePath);
        return TryLoadData(parent, new SvgImageData(bitmap), 48, Options, out doc);
      }
      catch
      {
        var error = Localization.LocalizeString("Unable to load Image {0}", 5557);
        MessageBox.Show(parent, string.Format(error, Path.GetFileName(filePath)), MessageBoxType.Information);
      }
      return SvgLoadResult.Failure;
    }

    /// <summary>
    /// Builds a 48 by 48 document holding one image element. The bitmap is first limited to 1000
    /// pixels on its longest side, then sized to fit 48 by TryGetRelativeScale and centred on
    /// canvasSize. Example: a fitted size of 48 by 24 on a 48 canvas gives an x offset of 0, which
    /// is not applied, and a y offset of 12. Offsets of 0.001 or less, including negative ones,
    /// leave X and Y unset. If the scale cannot be computed, the image keeps the sizes given to its
    /// constructor.
    /// </summary>
    static SvgLoadResult TryLoadImage(Bitmap bitmap, float canvasSize, out ISvgDocument doc)
    {
      doc = new SvgDocument();
      if (bitmap is null)
      {
        return SvgLoadResult.Failure;
      }
      try
      {
        doc = new SvgDocument(48, 48, "1.1");

        TryGetMaximumSizeBitmap(bitmap, out var downsized);
        var svgImage = new SvgImage(downsized, 0, 0);

        if (
          InteractiveSvgImageElement.TryGetRelativeScale(downsized.Size, 48, out var intrinsicScale)
            )
        {

          svgImage.Width = intrinsicScale.Width;
          svgImage.Height = intrinsicScale.Height;
          var xOff = (canvasSize - intrinsicScale.Width) / 2;
          if (xOff > 0.001)
          {
            svgImage.X = xOff;
          }
          var yOff = (canvasSize - intrinsicScale.Height) / 2;
          if (yOff > 0.001)
          {
            svgImage.Y = yOff;
          }
        }
        doc.AddElement(doc, new InteractiveSvgImageElement(svgImage));
        return SvgLoadResult.Success;
      }
      catch (Exception e)
      {
        Rhino.Runtime.HostUtils.LogDebugEvent(e.Message);
      }
      return SvgLoadResult.Failure;
    }
    /// <summary>
    /// Returns the input unchanged when both sides are at most 1000. Otherwise both sides are
    /// divided by the longest side over 1000, so a 4000 by 2000 bitmap gives a ratio of 4 and a
    /// 1000 by 500 result. A null bitmap gives false and a null output.
    /// </summary>
    static bool TryGetMaximumSizeBitmap(Bitmap bitmap, out Bitmap downsizedBitmap)
    {
      downsizedBitmap = bitmap;
      if(bitmap is null)
      {
        return false;
      }
      if (bitmap.Width <= 1000 && bitmap.Height <= 1000)
      {
        return true;
      }

      var ratio = Math.Max(bitmap.Width, bitmap.Height) / 1000.0;

      var size = new Size((int)(bitmap.Width / ratio), (int)(bitmap.Height / ratio));
      var result = bitmap.WithSize(size.Width, size.Height);
      downsizedBitmap = result.GetFrame((float)ratio).Bitmap;
      return true;
    }

    /// <summary>
    /// Shown in the unsupported-format message from TryLoadFile.
    /// </summary>
    public static string[] CompatibleFormats { get; } = new string[] { "svg", "jpg", "png", "bmp", "ico", "gif" };

    /// <summary>
    /// Adds one undo record for the whole batch, when asked, before any merge, so a single Undo
    /// removes every imported file. Each path except BackupName goes into the recent files even if
    /// it later fails. Successful files merge in order, and the document's Filename ends up as the
    /// last successful one. Failures are gathered in a set, so a path given twice is reported once.
    /// The result is false if any file failed, but files that loaded stay merged.
    /// </summary>
    public bool ImportMultipleFiles(Control parent, IEnumerable<string> filePaths, bool includeUndoRedoRecord = true)
    {
      if(parent is null || filePaths is null || !filePaths.Any())
      {
        return false;
      }

      var failedToLoad = new HashSet<string>();

      if (includeUndoRedoRecord)
        UndoRedo.AddUndoRecord(CreateUndoRedoRecord());

      foreach (var file in filePaths)
      {
        try
        {
          if (file != BackupName)
            UserSpecificData.AddRecentFile(file);
          if (!TryLoadFile(parent, file, out var result))
          {
            failedToLoad.Add(file);
          }
          else
          {
            MergeDocuments(result);
            if (file != BackupName)
              CurrentDocument.Document.Filename = Path.GetFileName(file);
          }
        }
        catch
        {
          failedToLoad.Add(file);
        }
      }
      if (failedToLoad.Count > 0)
      {
        var stringAppend = Localization.LocalizeString("Could not import the following Files", 3338);
        stringAppend += "\n";
        stringAppend += string.Join("\n", failedToLoad);
        MessageBox.Show(parent, stringAppend, MessageBoxType.Error);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets the tool and raises notifications; no document change or undo record is involved.
    /// </summary>
    public void SelectTool(AvailableTool tool)
    {
      ActiveTool = tool;
      RaisePropertyChanged("ActiveTool");
      InvalidateProperties();
    }

    /// <summary>
    /// Passes a lazy filter over all interactive objects; OnDocumentUpdateMany evaluates it once
    /// before removing anything.
    /// </summary>
    public void DeleteSelected()
    {
      DeleteElements(this.GetAllElements<InteractiveSvgObject>().Where(ie => ie.Selected));
    }

    /// <summary>
    /// Styles and the paste state are reset even when there is nothing to delete, but an undo
    /// record is added only when there is. SetPasteToOrigin clears the Copy bit, so the next paste
    /// of these elements lands where they were.
    /// </summary>
    public void DeleteElements(IEnumerable<InteractiveSvgObject> elements)
    {
      if(CurrentDocument == null)
      {
        return;
      }
      if(PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      if (elements.Any())
        OnDocumentUpdateMany(Modification.Delete, elements);
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
      SetPasteToOrigin();
    }
    /// <summary>
    /// Marks every interactive object except the document root as selected, then refreshes the
    /// style lists and redraws.
    /// </summary>
    public void SelectAll()
    {
      if (CurrentDocument == null)
      {
        return;
      }
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      foreach (var element in CurrentDocument.GetAllElements<InteractiveSvgObject>())
      {
        if (element.UniqueId != CurrentDocument.UniqueId) //This if statement is here to prevent the background from becomming selected.
          element.Selected = true;
      }
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Has no pixel-mode check, so it also clears the selection in pixel mode. Besides the Selected
    /// flag, it clears each element's active transform and every grip selection.
    /// </summary>
    public void DeSelectAll()
    {
      if (CurrentDocument == null)
      {
        return;
      }
      foreach (var element in CurrentDocument.GetAllElements<InteractiveSvgObject>())
      {
        element.Selected = false;
        element.IsTransformActive = false;
        if (element is InteractiveSvgElement seditable)
        {
          foreach (var grip in seditable.Grips)
          {
            grip.Selected = SvgGripSelectState.UnSelected;
          }
        }
      }
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>
    /// Each object's flag flips, except that the document root always ends up unselected. Active
    /// transforms and grip selections are cleared as in DeSelectAll.
    /// </summary>
    public void InvertSelection()
    {
      if (CurrentDocument == null)
      {
        return;
      }
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      foreach (var element in GetAllElements<InteractiveSvgObject>())
      {
        element.Selected = !element.Selected && element.UniqueId != CurrentDocument.UniqueId;
        element.IsTransformActive = false;
        if (element is InteractiveSvgElement seditable)
        {
          foreach (var grip in seditable.Grips)
          {
            grip.Selected = SvgGripSelectState.UnSelected;
          }
        }
      }
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Joins selected valid lines, paths and polylines into one path. Each element's start and end
    /// points are worked out, and elements are then reordered until each end meets the next start.
    /// The originals are replaced by the joined path in one undo step. Elements are only used in
    /// their own direction, so pieces that meet only when one is reversed cannot be ordered and
    /// nothing changes.
    /// </summary>
    public void JoinSelectedCurves()
    {
      if (CurrentDocument == null)
      {
        return;
      }
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      var combinees = new List<InteractiveSvgElement>();
      foreach (var element in this.GetAllSelected<InteractiveSvgElement>())
      {
        if ((element is InteractiveSvgLineElement line && line.IsValid()) ||
          (element is InteractiveSvgPathElement path && path.IsValid()) ||
          (element is InteractiveSvgPolylineElement poly && poly.IsValid()))
        {
          combinees.Add(element);
        }
      }

      var newPath = new SPath();

      var connectables = new List<ElementAndStartEnd>(combinees.Count);
      foreach (var element in combinees)
      {

        var start = element switch
        {
          InteractiveSvgLineElement line => new SPoint(line.Line.X1, line.Line.Y1),
          InteractiveSvgPolylineElement poly => poly.Polyline.Points.FirstOrDefault(),
          InteractiveSvgPathElement path => path.Path.Commands.FirstOrDefault() switch
          {
            MoveTo mv => mv.To,
            _ => SPoint.Empty
          },
          _ => SPoint.Empty
        };
        var end = element switch
        {
          InteractiveSvgLineElement line => new SPoint(line.Line.X2, line.Line.Y2),
          InteractiveSvgPolylineElement poly => poly.Polyline.Points.LastOrDefault(),
          // The path's commands are absolute, so its last command gives the end point. A closing
          // command has none and leaves the path out.
          InteractiveSvgPathElement path => path.Path.Commands.LastOrDefault()?.GetTruePoints(SPoint.Empty).End ?? SPoint.Empty,
          _ => SPoint.Empty
        };
        // Elements whose start or end could not be found are left out of the join and also stay in
        // the document.
        if (start != SPoint.Empty && end != SPoint.Empty)
          connectables.Add(new ElementAndStartEnd(element, start, end));
      }

      var randomizer = new Random();
      var totalRandos = 0;
      var allMatchConnections = false;

      // The post-increment check lets the loop run 101 passes, for counts 0 through 100. A pass
      // that finds every neighbouring pair matched ends it.
      while (totalRandos++ <= 100) // Let's just avoid infinite loops.
      {
        var isStable = true;
        // Example: lines A from (0,0) to (10,0) and B from (10,0) to (10,10), held in the order B,
        // A. B's end (10,10) does not match A's start (0,0), so two random positions are swapped,
        // possibly the same one twice. This repeats in later passes until the order A, B passes
        // the check.
        for (var i = 0; i < connectables.Count; i++)
        {
          if (i == connectables.Count - 1)
            break;

          // The comparison passes 1 as an extra argument to SPoint.Equals.
          if (!connectables[i].End.Equals(connectables[i + 1].Start, 1))
          {
            isStable = false;
            var randomFirstIndex = randomizer.Next(0, connectables.Count);
            var randomSwapIndex = randomizer.Next(0, connectables.Count);

            var random1 = connectables[randomFirstIndex];
            var random2 = connectables[randomSwapIndex];
            connectables[randomSwapIndex] = random1;
            connectables[randomFirstIndex] = random2;
          }
        }
        if (isStable)
        {
          allMatchConnections = true;
          break;
        }
      }
      // An empty list passes the loop at once with isStable true, so it needs its own check here.
      if (!allMatchConnections || connectables.Count == 0)
        return;

      var commands = newPath.Commands;

      // The new path opens with a move to the first element's start. Every element then
      // contributes its segments without a move, so the joined segments draw as one continuous figure.
      commands.Add(new MoveTo(SPath.Positioning.Absolute, connectables[0].Start));
      foreach (var connect in connectables)
      {
        var element = connect.Element;
        var addables = element switch
        {
          InteractiveSvgLineElement lin => GetLineCommands(lin),
          InteractiveSvgPolylineElement pol => GetPolylineCommands(pol),
          InteractiveSvgPathElement pat => GetPathCommands(pat),
          _ => new List<SPath.IPathCommand>(),
        };

        newPath.Commands.AddRange(addables);
      }

      WrapDocumentUpdate(() =>
      {
        foreach (var element in connectables.Select(c => c.Element))
        {
          CurrentDocument.RemoveElement(element);
        }
        // Styles come from the first collected element, which need not be the first in the joined
        // order.
        var newElement = new InteractiveSvgPathElement(newPath)
        {
          Fill = combinees[0].Fill,
          FillDark = combinees[0].FillDark,
          Stroke = combinees[0].Stroke,
          StrokeDark = combinees[0].StrokeDark,
          StrokeWidth = combinees[0].StrokeWidth,
          StrokeLineCap = combinees[0].StrokeLineCap,
          StrokeLineJoin = combinees[0].StrokeLineJoin
        };
        CurrentDocument.AddElement(CurrentDocument, newElement);
      });

    }
    List<IPathCommand> GetPathCommands(InteractiveSvgPathElement path)
    {
      // The opening move is left out, as a line's start is: the previous element's end or the
      // new path's opening move stands there already.
      return new List<IPathCommand>(path.Path.Commands.Skip(1));
    }
    /// <summary>
    /// Every point, including the first, becomes a LineTo. The first point draws from the previous
    /// element's end, which matched it in the ordering check, so it adds at most a short bridging
    /// segment.
    /// </summary>
    List<IPathCommand> GetPolylineCommands(InteractiveSvgPolylineElement poly)
    {
      var commands = new List<IPathCommand>();

      foreach (var point in poly.Polyline.Points)
      {
        commands.Add(new LineTo(Positioning.Absolute, point));
      }

      return commands;
    }

    /// <summary>
    /// Only the end point is added; the start is the previous element's end or the opening move.
    /// </summary>
    List<IPathCommand> GetLineCommands(InteractiveSvgLineElement line)
    {
      return new List<IPathCommand> { new LineTo(Positioning.Absolute, new(line.Line.X2, line.Line.Y2)) };
    }

    /// <summary>
    /// Reads from CurrentDocument each call, so after Undo or Redo it reflects the restored
    /// document.
    /// </summary>
    public List<TInteractive> GetAllElements<TInteractive>() where TInteractive : InteractiveSvgObject
    {
      return CurrentDocument.GetAllElements<TInteractive>();
    }
    public List<InteractiveSvgObject> GetElementsWithoutDocument()
    {
      return GetElementsWithoutDocument<InteractiveSvgObject>();
    }
    /// <summary>
    /// A null result from the document gives an empty list.
    /// </summary>
    public List<TInteractive> GetElementsWithoutDocument<TInteractive>() where TInteractive : InteractiveSvgObject
    {
      return CurrentDocument.GetElementsWithoutDocument<TInteractive>()?.ToList() ?? new List<TInteractive>();
    }
    /// <summary>
    /// Only Shift alone adds to the selection and only Control alone removes from it. Any other
    /// modifier set, including Shift with Control, replaces the selection. An empty or null
    /// selection leaves the current selection untouched.
    /// </summary>
    public void HandleSelection(IEnumerable<InteractiveSvgObject> selection, Keys modifiers)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      if (selection is null || !selection.Any())
      {
        return;
      }

      if (modifiers == Keys.Shift)
      {
        ForceSelect(selection);
        return;
      }
      if (modifiers == Keys.Control)
      {
        ForceRemoveSelect(selection);
        return;
      }
      DeSelectAll();
      ForceSelect(selection);
    }
    /// <summary>
    /// Has no pixel-mode check of its own; HandleSelection checks before calling it.
    /// </summary>
    private void ForceRemoveSelect(IEnumerable<InteractiveSvgObject> currentSelection)
    {
      if (currentSelection is null)
      {
        return;
      }

      foreach (var element in currentSelection)
      {
        if (element != null)
          element.Selected = false;
      }
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }
    private void ForceSelect(IEnumerable<InteractiveSvgObject> currentSelection)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      if (currentSelection is null)
      {
        return;
      }
      foreach (var element in currentSelection)
      {
        if (element != null)
          element.Selected = true;
      }
      UpdateStyles();
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shift marks the listed grips with the Selected and Shift flags together, and Control
    /// unselects them. With no modifier the listed grips become exactly the selected set. Indices
    /// out of range are skipped. No style refresh or change event is raised here.
    /// </summary>
    public void HandleGripSelection(InteractiveSvgElement element, List<int> gripIndices, Keys modifiers)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      if (element?.Grips is null)
      {
        return;
      }
      if (gripIndices is null)
      {
        return;
      }
      if (gripIndices.Count == 0)
      {
        return;
      }

      if (modifiers == Keys.Shift)
      {
        foreach (var index in gripIndices)
        {
          if (index >= 0 && element.Grips.Count > index)
            element.Grips[index].Selected = SvgGripSelectState.Selected | SvgGripSelectState.Shift;
        }
      }
      else if (modifiers == Keys.Control)
      {
        foreach (var index in gripIndices)
        {
          if (index >= 0 && element.Grips.Count > index)
            element.Grips[index].Selected = SvgGripSelectState.UnSelected;
        }
      }
      else
      {
        for (var index = 0; index < element.Grips.Count; index++)
        {
          if (gripIndices.Contains(index))
          {
            element.Grips[index].Selected = SvgGripSelectState.Selected;
          }
          else
          {
            element.Grips[index].Selected = SvgGripSelectState.UnSelected;
          }
        }
      }
    }
    public event EventHandler OnElementChange;
    public int UndoCount => UndoRedo.UndoCount;
    public int RedoCount => UndoRedo.RedoCount;
    /// <summary>
    /// True when either stack has entries; reads the handler's counts only.
    /// </summary>
    public bool HasUndoRedoData()
    {
      return HasUndoData() || HasRedoData();
    }

    public bool HasRedoData()
    {
      return UndoRedo.RedoCount > 0;
    }

    public bool HasUndoData()
    {
      if (UndoRedo.UndoCount > 0 || UndoRedo.UndoCount > 0)
        return true;
      else
        return false;
    }

    /// <summary>
    /// The current state is handed to the handler along with the request; the restored document
    /// replaces CurrentDocument, and the selection is cleared. Decrementing turns CopyAndPaste (3)
    /// into Paste (2) and Copy (1) into None (0). Both lack the Copy bit, so the next paste lands
    /// in place and restarts the offsets.
    /// </summary>
    public void Undo()
    {
      var current = CreateUndoRedoRecord();
      if (UndoRedo.Undo(current, out var old))
      {
        UpdateData(old);
        DeSelectAll();

        if (CopyPasteFlag.HasFlag(CopyFlags.Copy))
          CopyPasteFlag--;
      }
    }
    /// <summary>
    /// Mirrors Undo. Incrementing turns Copy (1) into Paste (2) and CopyAndPaste (3) into 4.
    /// Neither has the Copy bit, so here too the next paste lands in place.
    /// </summary>
    public void Redo()
    {
      var current = CreateUndoRedoRecord();
      if (UndoRedo.Redo(current, out var next))
      {
        UpdateData(next);
        DeSelectAll();

        if (CopyPasteFlag.HasFlag(CopyFlags.Copy))
          CopyPasteFlag++;
      }
    }

    /// <summary>
    /// Only the document is swapped and a redraw requested; the property notifications come from
    /// the DeSelectAll that Undo and Redo call next.
    /// </summary>
    private void UpdateData(UndoRedoHandler.SvgUndoRedoRecord record)
    {
      CurrentDocument = record.Document;
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }
    void BeginPeriodicBackUp()
    {
      Timer.Interval = 120; //This is number is a completely arbitrary number. (seconds) While experimenting, it seems to work pretty well, to avoid constant drawing. At least,
                            //Much better than 1/2 second.
      Timer.Start();
    }
    /// <summary>
    /// Runs on each timer tick and subscribes SaveBackup to element changes. SaveBackup
    /// unsubscribes itself when it runs, so backups follow the first change after a tick rather
    /// than every change.
    /// </summary>
    void RegisterBackupHook(object sender, EventArgs args)
    {
      OnElementChange += SaveBackup;
    }
    public event EventHandler OnBackUp;
    /// <summary>
    /// Adds BackupName to the recent files so the backup can be reopened through TryLoadFile. The
    /// document is serialized with dark-mode styles and no inversion, and the stored value is
    /// replaced under BackupKey. OnBackUp is raised only when serialization succeeded.
    /// </summary>
    public void SaveBackup(object sender, EventArgs args)
    {
      OnElementChange -= SaveBackup; //We hook and unhook the periodic backup because we don't want event loops. Re-enable after done drawing.

      UserSpecificData.AddRecentFile(BackupName);

      var options = new SvgSerializerOptions(IncludeDarkMode: true, false, Options.Flags);
      if (SvgSerializer.Serialize(CurrentDocument.Document, out var xmlData, options))
      {
        Rhino.PersistentSettings.RhinoAppSettings.DeleteItem(BackupKey);
        Rhino.PersistentSettings.RhinoAppSettings.SetString(BackupKey, xmlData);
        OnBackUp?.Invoke(sender, args);
      }

    }
    /// <summary>
    /// Removes only the recent-file entry; the data stored under BackupKey stays in the settings.
    /// </summary>
    public void RemoveBackup()
    {
      UserSpecificData.RemoveRecentFile(BackupName);
    }
    string GetBackupData()
    {
      return Rhino.PersistentSettings.RhinoAppSettings.GetString(BackupKey, string.Empty) ?? string.Empty;
    }

    /// <summary>
    /// The mode lives in the shared SvgStyles instance, not in this object. Setting it requests a
    /// redraw and notifies bindings.
    /// </summary>
    public SvgStyles.CurrentMode Mode
    {
      get => SvgStyles.Instance.Mode;
      set
      {
        SvgStyles.Instance.Mode = value;
        OnElementChange?.Invoke(this, EventArgs.Empty);
        RaisePropertyChanged("Mode");
      }
    }
    public bool IsDark => Mode == SvgStyles.CurrentMode.DarkMode;

    /// <summary>
    /// A Copy bit tells PasteElements to offset the next paste; the value None makes the next paste
    /// land in place and then turns on offsetting.
    /// </summary>
    enum CopyFlags { None, Copy = 1, Paste = 2, CopyAndPaste = Copy | Paste }

    /// <summary>
    /// Holds an element with the endpoints worked out once, so the ordering loop in
    /// JoinSelectedCurves does not recompute them.
    /// </summary>
    private record struct ElementAndStartEnd(InteractiveSvgElement Element, SPoint Start, SPoint End);

    /// <summary>
    /// Copies the selected elements into the shared CopyPasteData, replacing what it held before.
    /// SetPasteToOffset then turns on the Copy bit with a count of 0, so the first paste moves by 4
    /// units.
    /// </summary>
    public bool CopySelected()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return false;
      }
      var copies = GetAllElements<InteractiveSvgElement>().Where(i => i.Selected).ToArray();

      if (copies.Length == 0)
        return false;

      CopyPasteData.Clear();

      foreach (var copy in copies)
      {
        var newCopy = InteractivityHandler.Copy(copy, false);
        CopyPasteData.Add(newCopy);
      }
      Eto.Forms.Clipboard.Instance?.SetString(nameof(CopyPasteData), nameof(CopyPasteData)); //Dummy value to indicate we have copied stuff.
      SetPasteToOffset();
      return true;
    }
    /// <summary>
    /// Copies, then deletes the originals. DeleteElements ends with SetPasteToOrigin, so the first
    /// paste after a cut lands where the elements were, and later pastes move by 4 and then 8.
    /// </summary>
    public bool Cut()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return false;
      }
      if(!CopySelected())
        return false;

      DeleteElements(CopyPasteData);

      return true;
    }
    CopyFlags CopyPasteFlag { get; set; }
    int PasteCount { get; set; }
    /// <summary>
    /// Clears the Copy bit and the count, so the next PasteElements call pastes in place.
    /// </summary>
    public void SetPasteToOrigin()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      CopyPasteFlag = CopyFlags.None;
      PasteCount = 0;
    }

    public void SetPasteToOffset()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      CopyPasteFlag = CopyFlags.CopyAndPaste; //This is here to make sure ctrl+c and ctrl+v (without clicking on the canvas) makes a duplicate. (Because it's ordinarily
      //the canvas' job to set the copy+paste flags in ctrl+v, but ctrl+c might not have been called from the canvas.
      PasteCount = 0;
    }
    /// <summary>
    /// System clipboard text is tried first, then a clipboard image, then the internal
    /// CopyPasteData. A text or image result is returned as it is, without falling back to the
    /// internal data.
    /// </summary>
    public bool PasteFromClipboard(Control parent)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return false;
      }
      DeSelectAll(); //Just so we can show the newly pasted items.
      var clipboard = Eto.Forms.Clipboard.Instance;
      if (clipboard is not null)
      {
        if (clipboard.ContainsText)
        {
          return PasteSvgFromClipboard(parent);
        }
        else if (clipboard.ContainsImage)
        {
          return PasteImageFromClipboard();
        }
      }
      //If all else fails, try using interactive copy/paste
      if (CopyPasteData.Count > 0)
      {
        return PasteInternal();
      }
      //Fail
      return false;
    }
    /// <summary>
    /// CopySelected turns on offsetting, so the duplicate is pasted 4 units right and down from the
    /// original.
    /// </summary>
    public void DuplicateSelected(Control parent)
    {
      if (!CopySelected())
        return;

      PasteFromClipboard(parent);
      OnElementChange?.Invoke(this, EventArgs.Empty);
    }
    bool PasteInternal()
    {
      return PasteElements(CopyPasteData);
    }

    /// <summary>
    /// Clipboard text goes through TryLoadData with the same fallbacks as file loading. If the
    /// result has no elements, an error is shown, and the empty element list is still passed to
    /// PasteElements.
    /// </summary>
    bool PasteSvgFromClipboard(Control parent)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return false;
      }
      try
      {
        var copyPasteData = Eto.Forms.Clipboard.Instance.Text;
        if (string.IsNullOrEmpty(copyPasteData))
          return false;
        if (TryLoadData(parent, new SvgStringData(copyPasteData), CanvasSize, Options, out var result) != SvgLoadResult.Success)
          return false;
        if (!(result.GetAllElements().Count > 0))
          UnableToLoadDocument(parent);

        var elements = result.GetElementsWithoutDocument<InteractiveSvgElement>();

        return PasteElements(elements);
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Clones the elements, then either pastes them in place and turns on offsetting, or raises
    /// PasteCount and moves every clone by 4 times the count on both axes. Example: after
    /// CopySelected the count is 0, so pastes land at (4, 4), then (8, 8), then (12, 12). Grips are
    /// rebuilt after each move so they match the new position. The clones are added in one undo
    /// step, and any exception gives false.
    /// </summary>
    bool PasteElements(IEnumerable<InteractiveSvgElement> uncopiedElements)
    {
      var cloned = uncopiedElements.Select((ue) => InteractivityHandler.Copy(ue, true)).ToList();
      try
      {
        if (!CopyPasteFlag.HasFlag(CopyFlags.Copy))
        {
          SetPasteToOffset();
        }
        else
        {
          PasteCount++;
          for (var i = 0; i < cloned.Count; i++)
          {
            var temp = cloned[i];
            temp.Translate(new(0, 0), new(PasteCount * 4, PasteCount * 4));
            temp.Grips = temp.GenerateGrips();
            cloned[i] = temp;
          }
        }
        OnDocumentUpdateMany(Modification.Add, cloned);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// The bitmap is sized to fit 48 with TryGetRelativeScale, then scaled using its pixel size and
    /// the canvas size, and added as one undo step. Its grips are rebuilt after the scale.
    /// </summary>
    bool PasteImageFromClipboard()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return false;
      }
      var image = Eto.Forms.Clipboard.Instance.Image;
      if (image is null)
        return false;

      var bitmap = new Bitmap(image);
      InteractiveSvgImageElement.TryGetRelativeScale(bitmap.Size, 48, out var intrinsicScale);

      var svgElement = new InteractiveSvgImageElement(new SvgImage(bitmap, intrinsicScale.Width, intrinsicScale.Height));

      svgElement.Scale(new(0, 0), new(bitmap.Width, bitmap.Height), new((int)CanvasSize, (int)CanvasSize));
      svgElement.Grips = svgElement.GenerateGrips();

      OnDocumentUpdate(Modification.Add, svgElement);
      return true;
    }

    /// <summary>
    /// Saves a copy of the document in which each interactive object's internal element replaces
    /// its entry, so the file holds the current shapes. Dark-mode styles are inverted when the
    /// editor is in dark mode. The format is picked by a case-sensitive suffix, so ".PNG" falls
    /// through to the default and writes SVG text. CurrentFile always ends in .svg, for example
    /// "star.png" gives "star.svg". A permission error gets its own message; any other exception is
    /// shown and logged.
    /// </summary>
    public void SaveCurrentDocument(Control parent, string file)
    {
      try
      {
        var copy = CurrentDocument.Document.Copy(false);
        foreach (var interactives in GetAllElements<InteractiveSvgObject>())
        {
          var inode = interactives.InternalObject;
          if(inode != null)
            copy.ReplaceElement(inode);
        }

        var options = new SvgSerializerOptions(IncludeDarkMode: true, Mode == SvgStyles.CurrentMode.DarkMode, SvgEditorFeatures.Stable);
        if (!SvgSerializer.Serialize(copy, out var xmlData, options))
          return;

        switch (file)
        {
          case string svgexp when svgexp.EndsWith(".svg"):
            Action s = () => File.WriteAllText(file, xmlData);
            s();
            break;
          case string pngexp when pngexp.EndsWith(".png"):
            Action p = () => SaveFileToFormat(file, xmlData, ImageFormat.Png);
            p();
            break;
          case string jpgexp when jpgexp.EndsWith(".jpg"):
            Action jp = () => SaveFileToFormat(file, xmlData, ImageFormat.Jpeg, false);
            jp();
            break;
          case string jpegexp when jpegexp.EndsWith(".jpeg"):
            Action jpe = () => SaveFileToFormat(file, xmlData, ImageFormat.Jpeg, false);
            jpe();
            break;
          case string bmpexp when bmpexp.EndsWith(".bmp"):
            Action b = () => SaveFileToFormat(file, xmlData, ImageFormat.Bitmap);
            b();
            break;
          case string gifexp when gifexp.EndsWith(".gif"):
            Action g = () => SaveFileToFormat(file, xmlData, ImageFormat.Gif, false);
            g();
            break;
          default:
            Action def = () => File.WriteAllText(file, xmlData);
            def();
            break;
        }
        CurrentFile = Path.GetFileNameWithoutExtension(file) + ".svg";
      }
      catch (UnauthorizedAccessException)
      {
        MessageBox.Show(parent, Localization.LocalizeString("You do not have permission to save this file", 3339));
      }
      catch (Exception e)
      {
        MessageBox.Show(parent, Localization.LocalizeString("There was an issue saving your file", 3340));
        Rhino.Runtime.HostUtils.LogDebugEvent(e.Message);
      }
    }
    /// <summary>
    /// Renders the SVG at the canvas size, using a blank 32-bit bitmap if rendering gives nothing.
    /// JPEG and GIF callers pass false, and transparent pixels are then filled according to the
    /// current mode before saving.
    /// </summary>
    void SaveFileToFormat(string fileName, string xmlData, ImageFormat format, bool transparencySupported = true)
    {
      var bitmap = Rhino.UI.DrawingUtilities.BitmapFromSvg(xmlData, (int)CanvasSize, (int)CanvasSize).ToEto() ?? new Bitmap((int)CanvasSize, (int)CanvasSize, PixelFormat.Format32bppRgba);

      if (!transparencySupported)
        ImageUtils.FillTransparent(bitmap, Mode == SvgStyles.CurrentMode.DarkMode);

      bitmap?.Save(fileName, format);
    }


    /// <summary>
    /// Selected objects from GetElementsWithoutDocument; unlike GetSelectedWithoutDocuments it does
    /// not also filter out the root by id.
    /// </summary>
    public List<InteractiveSvgObject> GetAllSelected()
    {
      return GetElementsWithoutDocument().Where(i => i.Selected).ToList() ?? new List<InteractiveSvgObject>();
    }
    /// <summary>
    /// Additionally drops the document root by id, so the background is never treated as a selected
    /// element.
    /// </summary>
    public List<InteractiveSvgObject> GetSelectedWithoutDocuments()
    {
      return GetElementsWithoutDocument().Where(i => i.Selected && i.UniqueId != CurrentDocument.UniqueId).ToList() ?? new List<InteractiveSvgObject>();
    }
    public List<TInteractive> GetAllSelected<TInteractive>() where TInteractive : InteractiveSvgObject
    {
      return GetAllElements<TInteractive>().Where(i => i.Selected).ToList() ?? new List<TInteractive>();
    }
    public List<TInteractive> GetVisible<TInteractive>() where TInteractive : InteractiveSvgObject
    {
      return CurrentDocument.Select((s) => s is TInteractive ie && ie.Visible).OfType<TInteractive>().ToList();
    }

    /// <summary>
    /// Moves copies of the selected elements by the offset and swaps them in as one Modify update,
    /// so each nudge is one undo step.
    /// </summary>
    public void Nudge(PointF to)
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      var selected = GetAllSelected<InteractiveSvgElement>();

      if (!selected.Any())
        return;

      var copies = new List<InteractiveSvgElement>();
      foreach (var element in selected)
      {
        var temp = InteractivityHandler.Copy(element, false);
        temp.Translate(new PointF(0, 0), to);
        temp.Grips = temp.GenerateGrips();
        copies.Add(temp);
      }
      OnDocumentUpdateMany(Modification.Modify, copies);
    }
    /// <summary>
    /// Steps are in document units scaled by 48 over the pixel tab size. Example: with a tab size
    /// of 24, a full-pixel nudge is 2, a half-pixel nudge is 1, and no snapping gives 0.2.
    /// </summary>
    float NudgeSize
    {
      get
      {
        return SnapSize switch
        {
          SvgSnappingStatus.HalfPixel => (float)((1f / 2f) * (48f / GetPixelTabSize())),
          SvgSnappingStatus.FullPixel => (float)(1f * (48f / GetPixelTabSize())),
          _ => (float)((1f / 10f) * (48f / GetPixelTabSize())),
        };
      }
    }
    public void NudgeLeft() =>
      Nudge(new PointF(-NudgeSize, 0f));
    public void NudgeRight() =>
      Nudge(new PointF(NudgeSize, 0f));
    public void NudgeUp() =>
      Nudge(new PointF(0, -NudgeSize));
    public void NudgeDown() =>
      Nudge(new PointF(0, NudgeSize));

    /// <summary>
    /// Each of the three snapping setters raises the SnapSize notification itself, because
    /// InvalidateProperties does not include it.
    /// </summary>
    public void SetSnappingToHalfPixel()
    {
      SnapSize = SvgSnappingStatus.HalfPixel;
      RaisePropertyChanged(nameof(SnapSize));
    }
    public void SetSnappingToFullPixel()
    {
      SnapSize = SvgSnappingStatus.FullPixel;
      RaisePropertyChanged(nameof(SnapSize));
    }
    public void DisableSnapping()
    {
      SnapSize = SvgSnappingStatus.NoSnap;
      RaisePropertyChanged(nameof(SnapSize));
    }
    /// <summary>
    /// Shifts the selection, without the root, forwards in drawing order as one undo step; an empty
    /// selection adds no record.
    /// </summary>
    public void MoveForward()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      var selected = GetSelectedWithoutDocuments();
      if (selected.Count == 0)
        return;

      WrapDocumentUpdate(() => CurrentDocument.ShiftElementsForwards(selected));
    }
    /// <summary>
    /// Same as MoveForward, shifting the selection backwards.
    /// </summary>
    public void SendBackward()
    {
      if (PixelTabSize != SvgPixelEquivalent.Svg)
      {
        // We shouldn't be able to edit the document in Pixel Mode.
        return;
      }
      var selected = GetSelectedWithoutDocuments();
      if (selected.Count == 0)
        return;

      WrapDocumentUpdate(() => CurrentDocument.ShiftElementsBackwards(selected));
    }
    public void FlipStrokeAndFill()
    {
      // Requires at least one selected element. Each selected element swaps its own stroke and
      // fill; the lists keep only their first values, swapped: light stroke with light fill, and
      // dark stroke with dark fill.
      if (!(GetAllElements<InteractiveSvgObject>()?.Any(e => e.Selected) ?? false))
        return;

      SetValues(0, (s, v) =>
      {
        var oldStroke = s.Stroke;
        var oldStrokeDark = s.StrokeDark;
        s.Stroke = s.Fill;
        s.StrokeDark = s.FillDark;
        s.Fill = oldStroke;
        s.FillDark = oldStrokeDark;
        return s;
      });

      // An empty list yields a NoFill, so the swapped lists always get one entry each.
      var strokeLight = SelectedStrokeColors.FirstOrDefault() ?? new NoFill();
      var strokeDark = SelectedDarkStrokeColors.FirstOrDefault() ?? new NoFill();
      var fillLight = SelectedFillColors.FirstOrDefault() ?? new NoFill();
      var fillDark = SelectedDarkFillColors.FirstOrDefault() ?? new NoFill();

      SelectedStrokeColors.Clear();
      SelectedFillColors.Clear();
      SelectedDarkStrokeColors.Clear();
      SelectedDarkFillColors.Clear();

      SelectedStrokeColors.Add(fillLight);
      SelectedFillColors.Add(strokeLight);
      SelectedDarkStrokeColors.Add(fillDark);
      SelectedDarkFillColors.Add(strokeDark);

      DefaultSelectedStrokeColor = fillLight;
      DefaultSelectedDarkStrokeColor = fillDark;
      DefaultSelectedFillColor = strokeLight;
      DefaultSelectedDarkFillColor = strokeDark;
      // Temporary elements take the swapped first values from the lists, not a swap of their own
      // colours.
      foreach (var element in TemporaryElements)
      {
        element.Stroke = fillLight;
        element.StrokeDark = fillDark;
        element.Fill = strokeLight;
        element.FillDark = strokeDark;
      }
      if (TemporaryElements?.Count > 0)
        OnElementChange?.Invoke(this, EventArgs.Empty);
      InvalidateProperties();
    }
    public void Mirror(bool horizontal, bool vertical)
    {
      WrapDocumentUpdate(() =>
      {
        foreach (var element in GetAllSelected())
        {
          MutateCurrentDocument(Modification.Modify, element);
        }
      });
    }

    public void RotateClockwise(double angle)
    {
      WrapDocumentUpdate(() =>
      {
        foreach (var element in GetAllSelected())
        {
          MutateCurrentDocument(Modification.Modify, element);
        }
      });
      UpdateStyles();
    }
    /// <summary>
    /// Builds a separate tree with a new document and a group, then moves each selected element and
    /// its children from the current tree under that group. Elements that fail to move stay where
    /// they were. The group's contents are then added to the current tree without the separate
    /// root, as one undo step. If the group node cannot be found, the action ends early, but the
    /// undo record and events still happen.
    /// </summary>
    public void GroupSelected()
    {
      var selected = GetSelectedWithoutDocuments();
      if (selected.Count <= 0)
        return;
      WrapDocumentUpdate(() =>
      {
        var parentDoc = new SvgDocument();
        var parentTree = SvgRelationshipTree.CreateTree(parentDoc);
        var parentGroup = new InteractiveSvgGroupElement();
        parentTree.TryAdd(parentDoc, parentGroup);

        if (!parentTree.TryGetNodeFromId(parentGroup.UniqueId, out var parentNode))
          return;
        foreach (var element in selected)
        {
          if (parentTree.TryAddFromOtherTree(parentNode, element.UniqueId, CurrentDocument.Tree))
          {
            CurrentDocument.Tree.Remove(element, SvgRemoval.RemoveWithChildren);
          }
        }
        CurrentDocument.Tree.TryAddWithoutRoot(parentTree);
      });
      UpdateStyles();
    }
    /// <summary>
    /// Only groups among the selected objects are affected, and all of them are removed in one undo
    /// step using the InsertChildrenAtIndex removal mode; a selection with no groups adds no
    /// record.
    /// </summary>
    public void UnGroupSelected()
    {
      var selectedGroups = GetSelectedWithoutDocuments().OfType<InteractiveSvgGroupElement>();
      if (!selectedGroups.Any())
        return;

      WrapDocumentUpdate(() =>
      {
        foreach (var group in selectedGroups)
        {
          CurrentDocument.Tree.Remove(group, SvgRemoval.InsertChildrenAtIndex);
        }
      });
      UpdateStyles();
    }
  }
}
