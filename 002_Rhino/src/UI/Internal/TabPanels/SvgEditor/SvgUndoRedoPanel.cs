/*
 * Shows the view model's undo and redo stacks as two stacked grids, with one row per record
 * holding its number and a 36-pixel thumbnail. Each record's document is serialized to SVG and
 * rendered once for light mode and once for dark mode. Every row after the first in a stack also
 * gets diff images that mark in red the pixels that changed from the previous row. The grids' data
 * stores are bound to the view model's UndoRedo property through a one-way conversion, and those
 * bindings are switched to manual while the panel is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.Internal.TabPanels.SvgEditor;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgUndoRedoPanel : SvgTabPanel
  {
    UndoRedoView UndoLayout { get; set; }
    UndoRedoView RedoLayout { get; set; }

    internal SvgUndoRedoPanel(SvgView view, SvgViewOptions options) : base(view, options)
    {
    }

    /// <summary>
    /// Padding and spacing are both 4 pixels, and both grids scale on both axes so they share the
    /// panel's height.
    /// </summary>
    protected override void InitLayout(SvgView view, SvgViewOptions options)
    {
      UndoLayout = new UndoRedoView(Localization.LocalizeString("Undo", 5552));
      RedoLayout = new UndoRedoView(Localization.LocalizeString("Redo", 5553));

      var layout = new DynamicLayout();
      layout.BeginVertical(
        new Padding(2 * 2), new Size(2 * 2, 2 * 2),
        xscale: true, yscale: true);
      {
        layout.Add(UndoLayout, xscale: true, yscale: true);
        layout.Add(RedoLayout, xscale: true, yscale: true);
      }
      layout.EndVertical();
      Content = layout;
    }

    /// <summary>
    /// While the panel is disabled the bindings are put in manual mode, so the grids stop following
    /// the view model. Re-enabling switches them back to two-way and calls Update so the grids pull
    /// the current stacks at once.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      var mode = Enabled ? DualBindingMode.TwoWay : DualBindingMode.Manual;
      RedoLayoutBinding.Mode = UndoLayoutBinding.Mode = mode;
      if (mode != DualBindingMode.Manual)
      {
        RedoLayoutBinding.Update();
        UndoLayoutBinding.Update();
      }
    }

    DualBinding<IEnumerable<object>> UndoLayoutBinding { get; set; }
    DualBinding<IEnumerable<object>> RedoLayoutBinding { get; set; }
    /// <summary>
    /// The back conversion is null, so data only flows from the view model to the grids. Undo rows
    /// come from GetData with reverse true and redo rows with reverse false.
    /// </summary>
    protected override void InitBindings(SvgView view, SvgViewOptions options)
    {
      UndoLayoutBinding = UndoLayout.BindDataContext(l => l.DataStore, Binding.Property((SvgViewModel vm) => vm.UndoRedo).Convert(
                                                     ur => GetData(ur.UndoPile, true),
                                                     null));
      RedoLayoutBinding = RedoLayout.BindDataContext(l => l.DataStore, Binding.Property((SvgViewModel vm) => vm.UndoRedo).Convert(
                                                     ur => GetData(ur.RedoPile, false),
                                                     null));
    }

    /// <summary>
    /// Enumerating a Stack yields the top first. With reverse true the list runs from oldest to
    /// newest, so numbering and diffs follow history order, and each row is inserted at the front
    /// so the grid still shows the newest first. For pushes A, B, C: A is 1 with no diff, B is 2
    /// diffed against A, C is 3 diffed against B, and they are shown as C, B, A. With reverse false
    /// the top comes first, is numbered 1, and rows keep that order.
    /// </summary>
    static IEnumerable<object> GetData(Stack<UndoRedoHandler.SvgUndoRedoRecord> pile, bool reverse)
    {
      var data = new List<object>();
      var count = 1;
      SvgUndoRedoDataRow previous = null;
      var list = pile.ToList();
      if (reverse)
        list = pile.Reverse().ToList();

      foreach (var item in list)
      {
        SvgUndoRedoDataRow data1;
        if (previous is null)
          data1 = new SvgUndoRedoDataRow(item, count++);
        else
          data1 = new SvgUndoRedoDataRow(previous, item, count++);
        previous = data1;
        if (reverse)
          data.Insert(0, data1);
        else
          data.Add(data1);
      }

      return data;
    }

    record SvgUndoRedoDataRow
    {
      const int Size = 36;

      public Bitmap LightImage { get; }
      public Bitmap DarkImage { get; }
      public Bitmap LightDiffImage { get; }
      public Bitmap DarkDiffImage { get; }
      /// <summary>
      /// The grid's image column reads this property; for the first row of a stack the diff images
      /// are just its plain renders.
      /// </summary>
      public Bitmap Image => SvgStyles.Instance.Mode == SvgStyles.CurrentMode.DarkMode ? DarkDiffImage : LightDiffImage;
      public string Count { get; }

      public SvgUndoRedoDataRow(UndoRedoHandler.SvgUndoRedoRecord record, int count)
      {
        SvgSerializer.Serialize(record.Document.Document, out string xml, default(SvgSerializerOptions));
        xml ??= string.Empty;
        LightImage = ImageUtils.RenderImage(xml, Size, false);
        DarkImage = ImageUtils.RenderImage(xml, Size, true);
        LightDiffImage = LightImage;
        DarkDiffImage = DarkImage;
        Count = count.ToString();
      }

      public SvgUndoRedoDataRow(SvgUndoRedoDataRow previous, UndoRedoHandler.SvgUndoRedoRecord record, int count) : this(record, count)
      {

        LightDiffImage = Diff(LightImage, previous.LightImage);
        DarkDiffImage = Diff(DarkImage, previous.DarkImage);
      }

      /// <summary>
      /// Returns an empty 36-square bitmap if either input is null. Otherwise pixels that match in
      /// both images are kept, pixels that became transparent stay transparent, and any other
      /// change is painted red.
      /// </summary>
      public static Bitmap Diff(Bitmap newImage, Bitmap oldImage)
      {
        var result = new Bitmap(new Eto.Drawing.Size(Size, Size), PixelFormat.Format32bppRgba);
        if (newImage is null || oldImage is null)
          return result;

        using (var newData = newImage.Lock())
        using (var oldData = oldImage.Lock())
        {
          for (var x = 0; x < Size; x++)
          {
            for (var y = 0; y < Size; y++)
            {
              var prev = oldData.GetPixel(y, x);
              var new_ = newData.GetPixel(y, x);

              Color color = Colors.Transparent;
              if (prev == new_)
                color = prev;
              else if (new_ == Colors.Transparent)
                color = new_;
              else
                color = Colors.Red;
              result.SetPixel(y, x, color);
            }
          }
        }

        return result;
      }
    }

    class UndoRedoView : GridView
    {
      public UndoRedoView(string text)
      {
        AllowColumnReordering = false;
        AllowDrop = false;
        AllowEmptySelection = true;
        AllowMultipleSelection = false;
        Border = BorderType.None;
        GridLines = GridLines.Horizontal;
        RowHeight = 40;

        var column = new GridColumn
        {
          AutoSize = true,
          DataCell = new TextBoxCell("Count"),
          Editable = false,
          Expand = true,
          HeaderToolTip = text,
          HeaderText = text,
          MinWidth = 40,
          Resizable = false,
          Sortable = false
        };
        Columns.Add(column);

        column = new GridColumn
        {
          AutoSize = false,
          DataCell = new ImageViewCell("Image"),
          Editable = false,
          Expand = false,
          HeaderToolTip = text,
          HeaderText = text,
          Width = 52, // image is 36
          Resizable = false,
          Sortable = false
        };
        Columns.Add(column);
      }
    }
  }
}
