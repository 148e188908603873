/*
 * Builds the section-style dialog and the view model that feeds it. The dialog's constructor makes
 * a SectionHatchViewModel, which loads the document's hatch patterns and a fixed list of backfill
 * colors. It sets that view model as the DataContext, so the controls made in CreateUi bind to its
 * properties. It then selects the row whose Value matches the incoming hatch index. The Match
 * button lets the user pick an object and copies that object's section hatch settings into the
 * view model. When the dialog closes, OnClosing copies the chosen pattern index, scale, rotation
 * and fill flag from the view model back onto the dialog's public properties, where the caller
 * reads them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Represents a dialog used by the CreateSectionHatch command to edit section hatch attributes.
  /// </summary>
  public class SectionHatchCommandDialog : CommandDialog
  {
    /// <summary>
    /// Shared by the constructor, OnClosing and Match; every edit the user makes lands here first.
    /// </summary>
    readonly SectionHatchViewModel ViewModel;

    Button m_btn_match = new Button { Text = LOC.STR("Match...") };

    /// <summary>
    /// Gets or sets the hatch index.
    /// </summary>
    public int HatchIndex { get; set; }

    /// <summary>
    /// Gets or sets the rotation.
    /// </summary>
    public double Rotation { get; set; }

    /// <summary>
    /// Gets or sets the scale.
    /// </summary>
    public double Scale { get; set; } = 1.0;

    /// <summary>
    /// Gets or sets a value indicating whether or not to fill solids only.
    /// </summary>
    public bool FillSolidsOnly { get; set; }

    /// <summary>
    /// Gets or sets the color of the backfill.
    /// </summary>
    public Color BackfillColor { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether or not to show the boundary. 
    /// </summary>
    public bool ShowBoundary { get; set; }

    ///<summary>Initialize the SectionHatchCommandDialog class.</summary>
    public SectionHatchCommandDialog(uint documentSerialNumber, int hatchIndex, double rotation, double scale, Color backfillColor, bool showBoundary)
    {
      Width = 300;
      Height = 250;
      Resizable = true;
      ShowHelpButton = false;
      MinimumSize = new Size(300, 250);
      Title = LOC.STR("Section Style");
      DefaultButton.Focus();

      // The view model must be the DataContext before CreateUi runs, because each BindDataContext
      // call in CreateUi resolves against it.
      DataContext = ViewModel = new SectionHatchViewModel(documentSerialNumber);
      this.SetPositionType(GetType());

      CreateUi();

      // Set the selected row.
      var index = ViewModel.HatchList.FirstOrDefault(c=> (int)c.Value == hatchIndex);
      // No list entry has this index, so the first row, the "None" entry with Value -int.MaxValue,
      // is selected instead.
      if (index == null)
      {
        ViewModel.SelectedRow = 0;

        // "None" is selected. Set rotation and scale to zero and one.
        ViewModel.HatchRotation = 0.0;
        ViewModel.HatchScale = 1.0;
      }
      else
      {
        // For a match, IndexOf turns the found item into its row. The incoming values are stored
        // on both the view model and the dialog's own properties.
        ViewModel.SelectedRow = ViewModel.HatchList.IndexOf(index);
        ViewModel.HatchRotation = Rotation = rotation;
        ViewModel.HatchScale = Scale = scale;
        ViewModel.BackFillColor = backfillColor;
        ViewModel.ShowBoundary = showBoundary;
      }
    }

    void CreateUi()
    {
      Padding = 10;

      var stackLayout = new TableLayout { Spacing = new Size(10, 10) };

      var strokeExpander = new Expander() { Header = LOC.STR("Stroke"), Expanded = true };

      // The click handler runs Match through PushPickButton, so picking objects in the model
      // happens from within the dialog.
      m_btn_match.Click += (sender, e) => this.PushPickButton(delegate { Match(); });

      var hatchLabel = new Label() {Text = LOC.STR("Pattern:") };
      var hatchComboBox = new DropDown();
      // The drop-down takes its rows from HatchList, so a row index here is also an index into
      // HatchList, which OnClosing relies on.
      hatchComboBox.BindDataContext(c => c.DataStore, (SectionHatchViewModel m) => m.HatchList);
      hatchComboBox.BindDataContext(c => c.SelectedIndex, (SectionHatchViewModel m) => m.SelectedRow);

      var rotationLabel = new Label { Text = LOC.STR("Rotation:") };
      var rotationEntry = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true) 
      { 
        ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        Increment = 1.0,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 337)
      };
      rotationEntry.BindDataContext(c => c.Value, (SectionHatchViewModel m) => m.HatchRotation);

      var scaleLabel = new Label { Text = LOC.STR("Scale:") };
      var scaleEntry = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true) 
      { 
        ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        MinValue = 0.0,
        Increment = 1.0,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 338)
      };
      scaleEntry.BindDataContext(c => c.Value, (SectionHatchViewModel m) => m.HatchScale);

      var colorLabel = new Label() {Text = LOC.STR("Backfill Color:") };
      var colorComboBox = new DropDown();
      colorComboBox.BindDataContext(c => c.DataStore, (SectionHatchViewModel m) => m.BackFillColorItems);
      colorComboBox.BindDataContext(c => c.SelectedIndex, (SectionHatchViewModel m) => m.BackFillColorSelectedIndex);
      colorComboBox.DropDownClosed += delegate(object sender, EventArgs args) { ViewModel.BackFillColorDropDownClosed(); };

      var boundaryLabel = new Label() {Text = LOC.STR("Show Boundary:") };
      var boundaryCheckBox = new CheckBox();
      boundaryCheckBox.BindDataContext(c => c.Checked, (SectionHatchViewModel m) => m.ShowBoundary);

      var fillCheckBox = new CheckBox();
      fillCheckBox.BindDataContext(c => c.Checked, (SectionHatchViewModel m) => m.FillSolidsOnly);

      // Two filler rows follow the three input rows in the fill layout.
      const int labelMinWidth = 160;
      var scaleContainer = new Panel { MinimumSize = new Size(labelMinWidth, 8) };
      var leftLayout = new TableLayout { Spacing = new Size(8, 8) };
      var centerLayout = new TableLayout { Spacing = new Size(8, 8) };
      scaleContainer.Content = centerLayout;

      leftLayout.Rows.Add(new TableRow(new TableCell(hatchLabel, false), new TableCell(hatchComboBox, false)));
      leftLayout.Rows.Add(new TableRow(new TableCell(rotationLabel, false), new TableCell(rotationEntry, false)));
      leftLayout.Rows.Add(new TableRow(new TableCell(scaleLabel, false), new TableCell(scaleEntry, false)));

      var fillExpander = new Expander() { Header = LOC.STR("Fill"), Expanded = true };
      fillExpander.Content = leftLayout;

      leftLayout.Rows.Add(new TableRow(new TableCell()));
      leftLayout.Rows.Add(new TableRow(new TableCell(new Label(), false)));

      var boundaryLayout = new TableLayout {Spacing = new Size(8, 8)};
      boundaryLayout.Rows.Add(new TableRow(new TableCell(boundaryLabel, false),new TableCell(boundaryCheckBox, false)));

      strokeExpander.Content = boundaryLayout;

      stackLayout.Rows.Add(new TableRow(new TableCell(fillExpander, false)));

      Content = new HatchUiTable { Padding = 0, Content = stackLayout };
    }

    /// <summary>
    /// Copies the view model's values back to the public properties. If there is no view model or
    /// no selected row, the properties keep the values they already had.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      if (ViewModel == null)
        return;

      if (ViewModel.SelectedRow < 0)
        return;

      Scale = ViewModel.HatchScale;
      Rotation = ViewModel.HatchRotation;
      // HatchList[SelectedRow].Value holds a hatch table index, or -int.MaxValue for the "None"
      // row.
      HatchIndex = (int)ViewModel.HatchList[ViewModel.SelectedRow].Value;
      FillSolidsOnly = ViewModel.FillSolidsOnly;

      base.OnClosing(e);
    }

    /// <summary>
    /// Uses the first picked object. If the pick does not return an object, the view model is left
    /// as it was.
    /// </summary>
    void Match()
    {
      using (GetObject go = new GetObject())
      {
        go.SetCommandPrompt(LOC.STR("Select objects to copy section hatches"));
        go.Get();
        if (go.Result() != GetResult.Object)
          return;

        // The object's SectionHatchIndex is looked up among the list Values. Any index with no row
        // falls back to "None" with rotation 0 and scale 1, just as in the constructor.
        var index = ViewModel.HatchList.FirstOrDefault(c => (int)c.Value == go.Object(0).Object().Attributes.SectionHatchIndex);
        if (index == null)
        {
          ViewModel.SelectedRow = 0;

          // "None" is selected. Set rotation and scale to zero and one.
          ViewModel.HatchRotation = 0.0;
          ViewModel.HatchScale = 1.0;
        }
        else
        {
          ViewModel.SelectedRow = ViewModel.HatchList.IndexOf(index);
          // The attributes store the rotation in radians. It is converted to degrees before being
          // written to HatchRotation, the value that the rotation entry shows.
          ViewModel.HatchRotation = Rotation = RhinoMath.ToDegrees(go.Object(0).Object().Attributes.SectionHatchRotationRadians);
          ViewModel.HatchScale = Scale = go.Object(0).Object().Attributes.SectionHatchScale;
        }
      }
    }
  }

  /// <summary>
  /// Represents the view model for the SectionHatchCommandDialog class.
  /// </summary>
  class SectionHatchViewModel : ViewModel
  {
    /// <summary>
    /// Backing fields for the bindable properties. Each setter passes its field to SetProperty.
    /// </summary>
    ObservableCollection<HatchItem> m_hatches;
    double m_hatch_rotation;
    double m_hatch_scale;
    int m_selected_row;
    int m_back_fill_color_selected_index;
    ObjectPropertySourceItem m_back_fill_color_item;

    // Strings for colors.
    readonly string m_none = LOC.STR("None"),
                    m_black = LOC.STR("Black"),
                    m_white = LOC.STR("White"),
                    m_red = LOC.STR("Red"),
                    m_yellow = LOC.STR("Yellow"),
                    m_green = LOC.STR("Green"),
                    m_cyan = LOC.STR("Cyan"),
                    m_blue = LOC.STR("Blue"),
                    m_magenta = LOC.STR("Magenta"),
                    m_other = LOC.STR("Other");

    /// <summary>
    /// The starting backfill color. GetBackFillColors runs in the constructor while this is still
    /// white, so the "Other" item starts out white.
    /// </summary>
    Color m_back_fill_color = Colors.White;
    bool m_show_boundary;
    bool m_fill_solids_only;

    /// <summary>
    /// Gets the source document.
    /// </summary>
    public RhinoDoc Document { get; set; }

    /// <summary>
    /// Ge the hatch collection.
    /// </summary>
    public ObservableCollection<HatchItem> HatchCollection
    {
      get { return m_hatches; }
      private set { SetProperty(value, ref m_hatches); }
    }

    /// <summary>
    /// Gets or sets the rotation for the currently selected hatch.
    /// </summary>
    public double HatchRotation
    {
      get { return m_hatch_rotation; }
      set { SetProperty(value, ref m_hatch_rotation); }
    }

    /// <summary>
    /// Gets or sets the scale for the currently selected hatch.
    /// </summary>
    public double HatchScale
    {
      get { return m_hatch_scale; }
      set { SetProperty(value, ref m_hatch_scale); }
    }

    /// <summary>
    /// Gets or sets the selected row.
    /// </summary>
    public int SelectedRow
    {
      get { return m_selected_row; }
      set { SetProperty(value, ref m_selected_row); }
    }

    /// <summary>
    /// The document is found from its runtime serial number. The hatch list is built before the
    /// color list, and both are in place before the dialog binds to them.
    /// </summary>
    public SectionHatchViewModel(uint documentSerialNumber)
    {
      Document = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      LoadHatchCollection();
      BackFillColorItems = GetBackFillColors();
    }

    public FilterCollection<ObjectPropertySourceItem> BackFillColorItems { get; set; }

    /// <summary>
    /// Row 0 is always the "None" entry. The other rows follow in the order of the document's hatch
    /// table, skipping deleted patterns and any whose preview bitmap is null.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> HatchList { get; set; }

    /// <summary>
    /// Gets or sets the backfill color.
    /// </summary>
    public Color BackFillColor
    {
      get { return m_back_fill_color; }
      // Also raises a change for BackFillColorItem, so bindings on that item are told to refresh
      // when the color changes.
      set
      {
        SetProperty(value, ref m_back_fill_color);
        RaisePropertyChanged(nameof(BackFillColorItem));
      }
    }

    /// <summary>
    /// Gets or sets the backfill color item.
    /// </summary>
    public ObjectPropertySourceItem BackFillColorItem
    {
      get { return m_back_fill_color_item; }
      set { SetProperty(value, ref m_back_fill_color_item); }
    }

    /// <summary>
    /// Gets or sets the selected back fill color index.
    /// </summary>
    public int BackFillColorSelectedIndex
    {
      get { return m_back_fill_color_selected_index; }
      // A value of -1 means the drop-down has no selection. In that case the item lookup is
      // skipped, which keeps the indexer from being called with -1.
      set
      {
        SetProperty(value, ref m_back_fill_color_selected_index);

        if (value == -1)
          return;

        BackFillColorItem = BackFillColorItems[value];
      }
    }

    /// <summary>
    /// Call back for the BackFillColor dialog.
    /// </summary>
    public void BackFillColorDropDownClosed()
    {
      if (BackFillColorSelectedIndex != BackFillColorItems.Count - 1)
        return;

      ColorDialog cd = new ColorDialog() { Color = Colors.White };
      cd.AllowAlpha = true;

      // If the color dialog is cancelled, the selection and the list stay unchanged.
      if (cd.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
        return;

      Color c = cd.Color;

      // check to see if we have selected a color in the existing list
      ObjectPropertySourceItem item = BackFillColorItems.FirstOrDefault(colorItem => colorItem.Color == c);

      if (item != null)
      {
        BackFillColorSelectedIndex = BackFillColorItems.IndexOf(item);
        BackFillColorItem = BackFillColorItems[BackFillColorSelectedIndex];
        RaisePropertyChanged(nameof(BackFillColorItem));
      }
      else
      {
        // Otherwise the "Other" item takes the new color, and Refresh updates the list's display.
        BackFillColorItems[BackFillColorItems.Count - 1].Color = c;
        BackFillColorItems.Refresh();

        // Just to be sure...
        BackFillColorSelectedIndex = 1;
        BackFillColorSelectedIndex = BackFillColorItems.Count - 1;
        RaisePropertyChanged(nameof(BackFillColorSelectedIndex));
      }
    }

    /// <summary>
    /// Gets or sets the show boundary indicator.
    /// </summary>
    public bool ShowBoundary
    {
      get { return m_show_boundary; }
      set { SetProperty(value, ref m_show_boundary); }
    }

    /// <summary>
    /// Gets the fill solids only indicator.
    /// </summary>
    public bool FillSolidsOnly
    {
      get { return m_fill_solids_only; }
      set { SetProperty(value, ref m_fill_solids_only); }
    }

    /// <summary>
    /// Gets or sets the enabled status for section fills.
    /// </summary>
    public bool EnableSectionFills { get; set; }

    /// <summary>
    /// Ten items: "None" at index 0, eight named colors at indexes 1 to 8, and "Other" at index 9.
    /// BackFillColorDropDownClosed depends on "Other" being last.
    /// </summary>
    FilterCollection<ObjectPropertySourceItem> GetBackFillColors()
    {
      var collection = new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem
        {
          Text = m_none,
          Color = new Color(255, 255, 255, 0)
        },
        new ObjectPropertySourceItem
        {
          Text = m_black,
          Color = Colors.Black
        },
        new ObjectPropertySourceItem
        {
          Text = m_white,
          Color = Colors.White
        },
        new ObjectPropertySourceItem
        {
          Text = m_red,
          Color = Colors.Red
        },
        new ObjectPropertySourceItem
        {
          Text = m_yellow,
          Color = Colors.Yellow
        },
        new ObjectPropertySourceItem
        {
          Text = m_green,
          Color = Color.FromArgb(0, 255, 0, 255)
        },
        new ObjectPropertySourceItem
        {
          Text = m_cyan,
          Color = Colors.Cyan
        },
        new ObjectPropertySourceItem
        {
          Text = m_blue,
          Color = Colors.Blue
        },
        new ObjectPropertySourceItem
        {
          Text = m_magenta,
          Color = Colors.Magenta
        },
        new ObjectPropertySourceItem
        {
          Text = m_other,
          Color = BackFillColor
        }
      };

      return collection;
    }

    /// <summary>
    /// Fills both collections in one pass. HatchCollection gets every non-deleted pattern, while
    /// HatchList gets only those whose preview bitmap is not null. Any exception is reported and
    /// whatever was added before it is kept.
    /// </summary>
    void LoadHatchCollection()
    {
      try
      {
        HatchCollection = new ObservableCollection<HatchItem>();
        HatchList = new FilterCollection<ObjectPropertySourceItem>();

        // Every preview bitmap is 64 by 20 pixels.
        var bmpSize = new Size(64, 20);

        // Add in none.
        var bmp = GetNoneBitmap(bmpSize, SystemColors.ControlText, SystemColors.ControlText);

        HatchList.Add(new ObjectPropertySourceItem
        {
          Text = m_none,
          Image = bmp,
          Value = -int.MaxValue
        });

        // The missing default patterns are added to the document before it is read, so they show
        // up in the lists that follow.
        AddDefaultHatchesToHatchTable();

        var list = Document.HatchPatterns.Where(c => !c.IsDeleted);
        foreach (var hatchPattern in list)
        {
          HatchCollection.Add(new HatchItem
          {
            HatchPattern = hatchPattern,
            Name = hatchPattern.Name,
            CanDelete = true,
            CanRename = true
          });

          bmp = GetHatchPreviewBmp(bmpSize, SystemColors.ControlText, SystemColors.ControlText, hatchPattern);

          if (bmp != null)
          {
            HatchList.Add(new ObjectPropertySourceItem
            {
              Text = hatchPattern.Name,
              Image = bmp,
              Value = hatchPattern.Index
            });
          }
        }
      }
      catch (Exception ex)
      {
        HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel LoadHatchCollection");
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Adds the default hatches to the hatch collection.
    /// </summary>
    void AddDefaultHatchesToHatchTable()
    {
      // If the serial number lookup found no document, the active document is used. If there is
      // still none, nothing is added.
      if (Document == null)
        Document = RhinoDoc.ActiveDoc;

      if (Document == null)
        return;

      // Each default is added only when no pattern with its name exists, so calling this again
      // adds no duplicates.
      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Solid.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Solid);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Hatch1.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Hatch1);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Hatch2.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Hatch2);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Hatch3.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Hatch3);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Dash.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Dash);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Grid.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Grid);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Grid60.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Grid60);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Plus.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Plus);

      if (Document.HatchPatterns.FindName(HatchPattern.Defaults.Squares.Name) == null)
        Document.HatchPatterns.Add(HatchPattern.Defaults.Squares);
    }

    /// <summary>
    /// Draws an empty box: a background fill with a one-pixel outline in the control text color.
    /// The two color arguments are not used by the drawing.
    /// </summary>
    Bitmap GetNoneBitmap(Size size, Color drawColor, Color outlineColor)
    {
      var bmp = new Bitmap(size, PixelFormat.Format32bppRgb);
      using (var gr = new Graphics(bmp))
      {
        var pen = new Pen(SystemColors.ControlText, 1);
        var rect = gr.ClipBounds;
        gr.FillRectangle(SystemColors.ControlBackground, rect);
        // Shrinking the rectangle by one pixel keeps the right and bottom edges of the outline
        // inside the bitmap.
        rect.Width = rect.Width - 1;
        rect.Height = rect.Height - 1;
        gr.DrawRectangle(pen, rect);
      }
      return bmp;
    }

    /// <summary>
    /// Returns null for an invalid pattern, and callers leave such a pattern out of HatchList.
    /// Otherwise it draws the pattern's preview lines. If there are none, it fills the box with
    /// drawColor, as for a solid pattern.
    /// </summary>
    Bitmap GetHatchPreviewBmp(Size size, Color drawColor, Color outlineColor, HatchPattern hatchPattern)
    {
      Bitmap bmp = new Bitmap(size, PixelFormat.Format32bppRgb);
      using (var gr = new Graphics(bmp))
      {
        var pen = new Pen(drawColor, 1);
        var rect = gr.ClipBounds;
        gr.FillRectangle(SystemColors.ControlBackground, rect);
        rect.Width = rect.Width - 1;
        rect.Height = rect.Height - 1;

        if (!hatchPattern.IsValid)
          return null;

        // The preview geometry is made to fit the bitmap's pixel width and height, with an angle
        // of 90 degrees converted to radians.
        var lines = hatchPattern.CreatePreviewGeometry((int)gr.ClipBounds.Width, (int)gr.ClipBounds.Height, RhinoMath.ToRadians(90.0));

        if (lines != null && lines.Any())
        {
          foreach (var line in lines)
          {

            var x0 = Convert.ToSingle(line.PointAt(0.0).X);
            // Y values are negated, flipping the geometry's upward Y axis to the downward Y axis
            // of the bitmap.
            var y0 = Convert.ToSingle((line.PointAt(0.0).Y)) * -1;
            var x1 = Convert.ToSingle(line.PointAt(1.0).X);
            var y1 = Convert.ToSingle((line.PointAt(1.0).Y)) * -1;

            var start = new PointF(x0, y0);
            var end = new PointF(x1, y1);
            gr.DrawLine(pen, start, end);
          }
        }
        else
        {
          gr.FillRectangle(drawColor, rect);
        }

        // always draw the border.
        gr.DrawRectangle(outlineColor, rect);
      }

      return bmp;
    }
  }
}
