/*
 * Shows a resizable section-style editor where the user picks a section hatch pattern, its
 * rotation and scale, a backfill color, whether the boundary is shown and whether open objects are
 * sectioned. When the dialog closes, it copies those choices back onto its public properties. The
 * constructor builds a SectionStyleViewModel from a document serial number and makes it the data
 * context, so every Eto control binds to it. OnClosing then reads the results back from that view
 * model. The view model lists a "None" row carrying the by-clipping-plane sentinel, then every
 * non-deleted hatch pattern, plus a fixed backfill color list whose last entry opens a color
 * picker. The Match button copies hatch, rotation and scale from a picked object's custom section
 * style.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.UI.ObjectProperties;
using Rhino.Input.Custom;

namespace Rhino.UI.Forms
{
  public class SectionStyleDialog : CommandDialog
  {
    /// <summary>
    /// Sentinel hatch index meaning "by clipping plane"; it is stored on the "None" row and is what
    /// SectionSource compares HatchIndex against.
    /// </summary>
    internal const int ByClippingPlaneHatchIndex = -2147483647;

    private SectionStyleViewModel ViewModel;
    
    private Button m_btn_match = new Button{Text = Localization.LocalizeString("Match...", 1220)};
    Expander m_expander = new Expander();

    public SectionSource SectionSource
    {
      get
      {
        // Derived only from HatchIndex: the sentinel gives ByClippingPlane, while any real index,
        // such as 3, gives Custom.
        if (HatchIndex == ByClippingPlaneHatchIndex)
        {
          return SectionSource.ByClippingPlane;
        }
        return SectionSource.Custom;
      }
    }

    /// <summary>
    /// Not set from the constructor's hatchIndex argument, only in OnClosing from the selected row,
    /// so before a successful close it stays 0 and SectionSource reports Custom.
    /// </summary>
    public int HatchIndex { get; set; }

    public double RotationDegrees { get; set; }

    /// <summary>
    /// Converts the degree value kept for the UI, for example 90 becomes about 1.5708.
    /// </summary>
    public double RotationRadians => RhinoMath.ToRadians(RotationDegrees);

    private ObjectSectionFillRule m_section_fill_rule;
    public ObjectSectionFillRule SectionFillRule
    {
      get { return m_section_fill_rule; }
      set { m_section_fill_rule = value; }
    }

    public double Scale { get; set; } = 1.0;

    public Color BackfillColor { get; set; }

    public bool ShowBoundary { get; set; }

    /// <summary>
    /// Creates no view model and no controls, so OnClosing stops at its null check and the result
    /// properties keep their defaults.
    /// </summary>
    public SectionStyleDialog(uint documentSerialNumber)
    {
    }

    public SectionStyleDialog(uint documentSerialNumber, int hatchIndex, double rotation, double scale, Color backfillColor, bool showBoundary, ObjectSectionFillRule fillRule)
    {
      ConfigureDialog(documentSerialNumber, hatchIndex, rotation, scale, backfillColor, showBoundary, fillRule);
    }

    private void ConfigureDialog(uint documentSerialNumber, int hatchIndex, double rotation, double scale, Color backfillColor, bool showBoundary, ObjectSectionFillRule fillRule)
    {
      Resizable = true;
      ShowHelpButton = false;
      MinimumSize = new Size(300, 250);

      Title = Localization.LocalizeString("Section Style", 1223);

      DefaultButton.Focus();

      // The view model must be the data context before CreateUi runs, because every
      // BindDataContext call resolves against SectionStyleViewModel.
      DataContext = ViewModel = new SectionStyleViewModel(documentSerialNumber);

      this.SetPositionType(GetType());

      CreateUi();

      // get current hatch data
      var item = ViewModel.HatchCollection.FirstOrDefault(c=>c.HatchIndex==hatchIndex);

      // Set initial UI
      if (item == null)
      {
        // If no row carries hatchIndex, "None" is selected with rotation 0 and scale 1, and the
        // backfillColor and showBoundary arguments are not applied.
        ViewModel.SelectedRow = 0;
        ViewModel.HatchRotation = 0;
        ViewModel.HatchScale = 1;
      }
      else
      {
        ViewModel.SelectedRow = ViewModel.HatchCollection.IndexOf(item);
        // Chained assignments seed both the bound view model and the dialog's own result
        // properties with the incoming values.
        ViewModel.HatchRotation = RotationDegrees = rotation;
        ViewModel.HatchScale = Scale = scale;
        ViewModel.BackFillColor = backfillColor;
        ViewModel.ShowBoundary = showBoundary;
      }

      // Only ClosedCurves checks the open-fill box; OnClosing maps checked back to ClosedCurves
      // and unchecked to SolidObjects.
      ViewModel.AllowOpenFills = fillRule == ObjectSectionFillRule.ClosedCurves;
    }

    void CreateUi()
    {
      Padding = 10;
      var mainLayout = new TableLayout
      {
        Spacing = new Size(10, 10)
      };

      // Match
      m_btn_match.Click += (sender, e) =>
      {
        // Match is passed to PushPickButton as the callback that runs for the pick.
        this.PushPickButton((s, e2) => Match());
      };

      //Pattern
      Label label_pattern = new Label
      {
        Text = Localization.LocalizeString("Pattern:", 1224)
      };
      DropDown dd_pattern = new DropDown();
      dd_pattern.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.HatchCollection);
      // The selected index is the same position OnClosing uses to index HatchCollection, so
      // dropdown order and collection order are one and the same.
      dd_pattern.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.SelectedRow);

      // Rotation
      Label label_rotation = new Label
      {
        Text = Localization.LocalizeString("Rotation:", 1225)
      };
      var nud_rotation = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        Increment = 1.0,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 337)
      };

      nud_rotation.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchRotation);
      // Disabled while row 0 ("None") is selected; the SelectedRow setter raises the
      // EnableSectionFills change so this refreshes.
      nud_rotation.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionFills);

      // Scale
      Label label_scale = new Label
      {
        Text = Localization.LocalizeString("Scale:", 1226)
      };
      // Unlike rotation, scale has a floor of 0 so negative scales cannot be entered.
      var nud_scale = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        MinValue = 0.0,
        Increment = 1.0,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 338)
      };
      nud_scale.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchScale);
      nud_scale.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionFills);

      // custom back fill color
      var ddl_backfill_color = new DropDown();
      ddl_backfill_color.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.BackFillColorItems);
      ddl_backfill_color.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.BackFillColorSelectedIndex);
      // AsyncInvoke defers the "Other" check until after the close event has been handled; the
      // null-conditional skips it if there is no view model.
      ddl_backfill_color.DropDownClosed += (sender, args) => Application.Instance.AsyncInvoke(() => ViewModel?.BackFillColorDropDownClosed());
      ddl_backfill_color.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionFills);

      // border
      CheckBox chk_showBorder = new CheckBox();
      chk_showBorder.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.ShowBoundary);
      chk_showBorder.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionFills);

      // open fills
      CheckBox chk_openFill = new CheckBox();
      // Has no Enabled binding, so open fills stay editable even when "None" is selected.
      chk_openFill.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.AllowOpenFills);
      
      //-------------------------------------------

      // fill layout
      var fillLayout = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      // build fill layout
      fillLayout.Rows.Add(new TableRow(
        new TableCell(label_pattern),
        new TableCell(dd_pattern)
        ));
      fillLayout.Rows.Add(new TableRow(
        new TableCell(label_rotation),
        new TableCell(nud_rotation)
        ));
      fillLayout.Rows.Add(new TableRow(
        new TableCell(label_scale),
        new TableCell(nud_scale)
        ));
      fillLayout.Rows.Add(new TableRow(
        new TableCell(new Label { Text = "Backfill color:" }),
        new TableCell(ddl_backfill_color)
        ));
      fillLayout.Rows.Add(new TableRow(
        new TableCell(new Label { Text = "Show boundary:" }),
        new TableCell(chk_showBorder)
        ));
      fillLayout.Rows.Add(new TableRow(
        new TableCell(new Label { Text = Localization.LocalizeString("Section open objects: ", 1122) }),
        new TableCell(chk_openFill)));
      // The empty row takes all extra height, keeping the rows above at their natural size when
      // the dialog is resized.
      fillLayout.Rows.Add(new TableRow(new TableCell(new Label())) { ScaleHeight = true });

      // build expander
      m_expander = new Expander
      {
        Header = Localization.LocalizeString("Fill", 1227),
        Expanded = true,
        Content = fillLayout
      };

      mainLayout.Rows.Add(new TableRow(new TableCell(m_btn_match)));
      mainLayout.Rows.Add(new TableRow(new TableCell(m_expander)));

      Content = new HatchUiTable
      {
        Padding = 0,
        Content = mainLayout
      };
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      if (ViewModel == null)
      {
        return;
      }

      // With no selected row the method returns before reading results or calling base.OnClosing.
      if (ViewModel.SelectedRow < 0)
        return;

      // Set ViewModel to result
      Scale = ViewModel.HatchScale;
      RotationDegrees = ViewModel.HatchRotation;
      // Uses the chosen dropdown entry's color, falling back to BackFillColor (the constructor's
      // value) when no entry has been assigned.
      BackfillColor = ViewModel.BackFillColorItem?.Color ?? ViewModel.BackFillColor;
      ShowBoundary = ViewModel.ShowBoundary;
      // Picking "None" yields the sentinel index, so SectionSource then reports ByClippingPlane.
      HatchIndex = ViewModel.HatchCollection[ViewModel.SelectedRow].HatchIndex;
      SectionFillRule = ViewModel.AllowOpenFills ? ObjectSectionFillRule.ClosedCurves : ObjectSectionFillRule.SolidObjects;
      base.OnClosing(e);
    }

    void Match()
    {
      using (var go = new GetObject())
      {
        go.SetCommandPrompt(Localization.LocalizeString("Select objects to copy section hatches", 1228));
        go.Get();

        // Any result other than an object pick, such as a cancel, leaves the current values
        // untouched.
        if (go.Result() != Input.GetResult.Object)
        {
          return;
        }

        var srcObj = go.Object(0).Object();
        var style = srcObj.Attributes.GetCustomSectionStyle();
        // An object without a custom section style is treated as using the clipping-plane
        // sentinel.
        var theseHatches = style?.HatchIndex ?? ByClippingPlaneHatchIndex;
        
        // This matches on the pattern's own Index, unlike the constructor, which matches on
        // HatchItem.HatchIndex; when no row matches, row 0 is selected with rotation 0 and scale
        // 1.
        var item = ViewModel.HatchCollection.FirstOrDefault(c=>c.HatchPattern?.Index==theseHatches);

        if (item == null)
        {
          ViewModel.SelectedRow = 0;
          ViewModel.HatchRotation = 0;
          ViewModel.HatchScale = 1;
        }
        else
        {
          // Match
          ViewModel.SelectedRow = ViewModel.HatchCollection.IndexOf(item);
          // The style stores radians, converted below for the degree-based UI, so π/2 becomes 90.
          // Backfill color and boundary are not copied.
          var theseRotation = style?.HatchRotationRadians ?? 0;
          var theseScale = style?.HatchScale ?? 1;

          // Update viewModel
          ViewModel.HatchRotation = RotationDegrees = RhinoMath.ToDegrees(theseRotation);
          ViewModel.HatchScale = Scale = theseScale;
        }
      }
    }
  }

  /// <summary>
  /// Holds the dialog's editable state; setters go through SetProperty so bound controls follow
  /// changes.
  /// </summary>
  class SectionStyleViewModel : ViewModel
  {
    private ObservableCollection<HatchItem> m_hatches;
    private double m_hatch_rotation;
    private double m_hatch_scale;
    private int m_selected_row;
    private int m_back_fill_color_selected_index;
    private ObjectPropertySourceItem m_back_fill_color_item;
    private bool m_show_boundary;
    private bool m_allow_open_fills;

    public RhinoDoc Document {get; set;}
    public ObservableCollection<HatchItem> HatchCollection { get { return m_hatches; } private set { SetProperty(value, ref m_hatches); } }

    public double HatchRotation { get { return m_hatch_rotation; } set { SetProperty(value, ref m_hatch_rotation); } }

    public double HatchScale { get { return m_hatch_scale; } set { SetProperty(value, ref m_hatch_scale); } }

    /// <summary>
    /// EnableSectionFills is computed from SelectedRow, so its change must be raised by hand here.
    /// </summary>
    public int SelectedRow { get { return m_selected_row; } set { SetProperty(value, ref m_selected_row); RaisePropertyChanged(nameof(EnableSectionFills)); } }

    readonly string m_none = Localization.LocalizeString("None", 1229);
    readonly string m_black = Localization.LocalizeString("Black", 1230);
    readonly string m_white = Localization.LocalizeString("White", 1231);
    readonly string m_red = Localization.LocalizeString("Red", 1232);
    readonly string m_yellow = Localization.LocalizeString("Yellow", 1233);
    readonly string m_green = Localization.LocalizeString("Green", 1234);
    readonly string m_cyan = Localization.LocalizeString("Cyan", 1235);
    readonly string m_blue = Localization.LocalizeString("Blue", 1236);
    readonly string m_magenta = Localization.LocalizeString("Magenta", 1237);
    readonly string m_other = Localization.LocalizeString("Other", 1238);

    /// <summary>
    /// The "Other" entry copies this value when the color list is built in the constructor, so it
    /// starts white.
    /// </summary>
    private Color m_back_fill_color = Colors.White;

    public SectionStyleViewModel(uint documentSerialNumber)
    {
      Document = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      LoadHatchCollection();
      // Runs after the field initializers, so the localized color names and the default backfill
      // color are ready.
      BackFillColorItems = GetBackFillColors();
    }

    public FilterCollection<ObjectPropertySourceItem> BackFillColorItems { get; set; }

    public Color BackFillColor
    {
      get => m_back_fill_color;
      set
      {
        SetProperty(value, ref m_back_fill_color, nameof(BackFillColor));
        // BackFillColorItem itself does not change; the notification only prompts bindings to
        // re-read it.
        RaisePropertyChanged(nameof(BackFillColorItem));
      }
    }

    public ObjectPropertySourceItem BackFillColorItem { get => m_back_fill_color_item; set => SetProperty(value, ref m_back_fill_color_item); }

    public int BackFillColorSelectedIndex
    {
      get => m_back_fill_color_selected_index;
      set
      {
        SetProperty(value, ref m_back_fill_color_selected_index, nameof(BackFillColorSelectedIndex));
        // -1 means the dropdown has no selection, and the guard avoids indexing the list with -1.
        if (value == -1)
        {
          return; // don't update BackFillColorItem
        }
        BackFillColorItem = BackFillColorItems[value];
      }
    }

    public void BackFillColorDropDownClosed()
    {
      // "Other" is recognized purely by being the last entry, so GetBackFillColors must keep it
      // last.
      if (BackFillColorSelectedIndex != BackFillColorItems.Count - 1)
      {
        return; // user didn't select "Other"
      }

      var cd = new ColorDialog
      {
        Color = Colors.White,
        AllowAlpha = true        
      };

      // Cancelling the picker leaves the previous selection as it was.
      if (cd.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
      {
        return;
      }

      var target = cd.Color;
      // A picked color equal to a predefined entry, such as exactly the Black entry's color,
      // selects that entry rather than "Other".
      var match = BackFillColorItems.FirstOrDefault(c => c.Color == target);

      if (match != null)
      {
        BackFillColorSelectedIndex = BackFillColorItems.IndexOf(match);
        BackFillColorItem = BackFillColorItems[BackFillColorSelectedIndex];
        RaisePropertyChanged(nameof(BackFillColorItem));
      }
      else
      {
        // Otherwise the custom color is stored in the "Other" entry and the list is refreshed so
        // its display updates.
        BackFillColorItems[BackFillColorItems.Count - 1].Color = target;
        BackFillColorItems.Refresh();
        // The index is already the last one here, so setting 1 first makes the next assignment a
        // real change; the explicit notification then follows.
        BackFillColorSelectedIndex = 1;
        BackFillColorSelectedIndex = BackFillColorItems.Count - 1;
        RaisePropertyChanged(nameof(BackFillColorSelectedIndex));
      }
    }

    public bool ShowBoundary { get => m_show_boundary; set => SetProperty(value, ref m_show_boundary); }
    
    public bool AllowOpenFills { get => m_allow_open_fills; set => SetProperty(value, ref m_allow_open_fills); }

    /// <summary>
    /// Row 0 is always the "None" row added first in LoadHatchCollection.
    /// </summary>
    public bool EnableSectionFills => SelectedRow != 0;

    private FilterCollection<ObjectPropertySourceItem> GetBackFillColors()
    {
      // Order matters: the index stored in BackFillColorSelectedIndex is a position in this list,
      // and "Other" must stay last.
      return new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem { Text = m_none, Color = new Color(255, 255, 255, 0)},
        new ObjectPropertySourceItem { Text = m_black, Color = Colors.Black},
        new ObjectPropertySourceItem { Text = m_white, Color = Colors.White},
        new ObjectPropertySourceItem { Text = m_red, Color = Colors.Red},
        new ObjectPropertySourceItem { Text = m_yellow, Color = Colors.Yellow},
        new ObjectPropertySourceItem { Text = m_green, Color = Color.FromArgb(0,255,0,255)},
        new ObjectPropertySourceItem { Text = m_cyan, Color = Colors.Cyan},
        new ObjectPropertySourceItem { Text = m_blue, Color = Colors.Blue},
        new ObjectPropertySourceItem { Text = m_magenta, Color = Colors.Magenta},
        new ObjectPropertySourceItem { Text = m_other, Color = BackFillColor }
      };
    }

    private void LoadHatchCollection()
    {
      try
      {
        // The "None" row is added first, which EnableSectionFills and the fallback to row 0 rely
        // on.
        HatchCollection = new ObservableCollection<HatchItem>();

        // Create bitmap to match the bitmaps in the model
        Size swatchSize = new Size(64, 20);

        Bitmap bmpNone = GetNoneBitmap(swatchSize, SystemColors.ControlText, SystemColors.ControlText);

        HatchCollection.Add(new HatchItem
        {
          Name = m_none,
          Image = bmpNone,
          HatchIndex = SectionStyleDialog.ByClippingPlaneHatchIndex
        });

        // Runs before the document's table is enumerated, so any patterns it adds are listed.
        AddDefaultHatchesToHatchTable();

        // Go through hatches in document... but Dont allow delete hatch pattern to be selected
        var hatches = Document.HatchPatterns.Where(c => c.IsDeleted == false);

        foreach (HatchPattern hp in hatches)
        {
          HatchCollection.Add(new HatchItem
          {
            HatchPattern = hp
          });
        }
      }
      catch (Exception e)
      {
        // On failure the error is reported and any rows added before it remain in the collection.
        HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel LoadHatchCollection");
        HostUtils.ExceptionReport(e);
      }
    }

    /// <summary>
    /// Add default hatch patterns if they don't exist in the model.
    /// </summary>
    private void AddDefaultHatchesToHatchTable()
    {
      // Falls back to the active document when the serial-number lookup left Document null.
      Document ??= RhinoDoc.ActiveDoc;
      HatchGrid.LoadDefaultHatchPatterns(Document, false);
    }

    /// <summary>
    /// Draws the "None" swatch: the whole clip area is filled with the control background and
    /// outlined with a 1-pixel ControlText pen.
    /// </summary>
    private Bitmap GetNoneBitmap(Size size, Color drawColor, Color outlineColor)
    {
      Bitmap bmp = new Bitmap(size, PixelFormat.Format32bppRgb);

      using (Graphics gra = new Graphics(bmp))
      {
        Pen edgePen = new Pen(SystemColors.ControlText, 1f);
        RectangleF rec = gra.ClipBounds;
        gra.FillRectangle(SystemColors.ControlBackground, rec);
        // Shrinking by one pixel keeps the right and bottom outline edges inside the bitmap, so a
        // 64×20 swatch gets a 63×19 rectangle.
        rec.Width = rec.Width - 1;
        rec.Height = rec.Height - 1;
        gra.DrawRectangle(edgePen, rec);
      }

      return bmp;
    }
  }
}
