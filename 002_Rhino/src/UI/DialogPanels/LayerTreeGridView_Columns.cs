/*
 * Defines the Layer Editor grid's columns and keeps a per-style record of their order, width and
 * visibility. LayerColumns maps each ColumnType to a numeric string ID, a default width, a
 * localized header and a factory that builds a configured GridColumn. Every per-column array, and
 * the tree's Columns collection, is expected to follow the ColumnType integer order.
 * LayerColumnGroup holds display index, width and visibility arrays for one Style, and fills them
 * with defaults when it is constructed. GetValuesFromGrid copies these values out of a
 * TreeGridView and SetValuesToGrid pushes them back. LoadSettings and SaveSettings move them to
 * and from a hidden child of persistent settings named after the style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.UI.Controls;
using Eto.Drawing;
using Eto;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// The grid column ids and header text used in the Layer Editor.
  /// </summary>
  static class LayerColumns
  {
    /// <summary>
    /// The column types used in the Layer Editor.
    /// </summary>
    public enum ColumnType
    {
      /// <summary>
      /// The Layer column type.
      /// </summary>
      Name,
      /// <summary>
      /// The Current column type
      /// </summary>
      Current,
      /// <summary>
      /// The On/Visible column type.
      /// </summary>
      Visible,
      /// <summary>
      /// The Lock column type.
      /// </summary>
      Locked,
      /// <summary>
      /// The Color column type.
      /// </summary>
      Color,
      /// <summary>
      /// The Material column type.
      /// </summary>
      Material,
      /// <summary>
      /// The Linetype column type.
      /// </summary>
      Linetype,
      /// <summary>
      /// The Print Color column type.
      /// </summary>
      PrintColor,
      /// <summary>
      /// The Print Width column type.
      /// </summary>
      PrintWidth,
      /// <summary>
      /// The Section Style column type.
      /// </summary>
      Section,
      /// <summary>
      /// The New Detail/Viewport On column type.
      /// </summary>
      NewDetailOn,
      /// <summary>
      /// The Viewport/Layout On column type.
      /// </summary>
      ViewportVisible,
      /// <summary>
      /// The Viewport/Layout Color column type.
      /// </summary>
      ViewportColor,
      /// <summary>
      /// The Viewport/Layout Print Color column type.
      /// </summary>
      ViewportPrintColor,
      /// <summary>
      /// The Viewport/Layout Print Width column type.
      /// </summary>
      ViewportPrintWidth,
      /// <summary>
      /// The Description column type.
      /// </summary>
      Description
    };

    /// <summary>
    /// Width values for columns: SmallWin and SmallMac are the narrow per-platform widths of on/off
    /// and color columns, and Large is the width of text-like columns.
    /// </summary>
    enum Width
    {
      SmallWin = 16,
      SmallMac = 20,
      Large = 80
    };

    /// <summary>
    /// Counts the ColumnType members, 16 here. Every per-column array and the expected tree column
    /// count are checked against this number.
    /// </summary>
    static public int ColumnCount()
    {
      return Enum.GetValues(typeof(ColumnType)).Length;
    }

    /// <summary>
    /// The "D" format gives the enum's underlying number rather than its name, so Name gives "0",
    /// Locked "3" and Description "15". Grid column IDs are therefore digit strings, and reordering
    /// the enum changes them.
    /// </summary>
    static public string ColumnId(ColumnType column)
    {
      return column.ToString("D");
    }

    /// <summary>
    /// False for a null column; otherwise an ordinal string comparison of the grid column's ID with
    /// the numeric ID of the type.
    /// </summary>
    static public bool IsColumn(GridColumn gridColumn, ColumnType column)
    {
      return gridColumn != null && gridColumn.ID.Equals(ColumnId(column));
    }

    /// <summary>
    /// Reverse lookup of an ID: walks the enum in declaration order and returns the first type
    /// whose ID matches. A null column, or an ID that matches nothing such as "16" or "Name", falls
    /// back to ColumnType.Name, so a caller can't tell an unknown column from the Name column.
    /// </summary>
    static public ColumnType FindGridColumn(GridColumn gridColumn)
    {
      ColumnType layerColumn = ColumnType.Name;
      if (gridColumn != null) {
        foreach (ColumnType column in Enum.GetValues(typeof(ColumnType))) {
          if (IsColumn(gridColumn, column)) {
            layerColumn = column;
            break;
          }
        }
      }

      return layerColumn;
    }

    /// <summary>
    /// Name and Description get Large (80). On/off and color columns get SmallWin (16) on Windows
    /// and SmallMac (20) elsewhere. Material, Linetype, PrintWidth, Section and ViewportPrintWidth
    /// reach the default branch and also get 80.
    /// </summary>
    static public int DefaultWidth(ColumnType column)
    {
      int widthValue = 0;

      switch (column) {
        case ColumnType.Name:
        case ColumnType.Description:
          widthValue = (int)Width.Large;
          break;
        case ColumnType.Current:
        case ColumnType.Visible:
        case ColumnType.Locked:
        case ColumnType.Color:
        case ColumnType.PrintColor:
        case ColumnType.NewDetailOn:
        case ColumnType.ViewportVisible:
        case ColumnType.ViewportColor:
        case ColumnType.ViewportPrintColor:
          widthValue = HostUtils.RunningOnWindows ? (int)Width.SmallWin : (int)Width.SmallMac;
          break;
        default:
          widthValue = (int)Width.Large;
          break;
      }
      return widthValue;
    }

    /// <summary>
    /// Returns SmallMac (20) on every platform, and each factory below applies it as the column's
    /// minimum width.
    /// </summary>
    static public int MinWidth()
    {
      return (int)Width.SmallMac;
    }

    /// <summary>
    /// Gets the header text for column at ColumnType.
    /// </summary>
    /// <param name="column">The column type.</param>
    /// <param name="viewportType">The viewport Type. Need for ColumnType.ViewportVisible & ColumnType.ViewportColor for displaying a proper header.</param>
    /// <returns>The header text for column at ColumnType.</returns>
    static public string HeaderText(ColumnType column)
    {
      // Uses the model viewport type, so ViewportVisible reads "Model On" and the other viewport
      // columns take their Layout wording rather than the Detail wording.
      return HeaderText(column, Rhino.Display.ViewportType.Model);
    }
    /// <summary>
    /// Only the four viewport columns depend on viewportType. ViewportVisible has three wordings:
    /// page view main viewport gives Layout, detail viewport gives Detail, anything else Model. The
    /// color, print color and print width columns have two: Detail for detail viewports and Layout
    /// otherwise. A value outside the enum leaves header null.
    /// </summary>
    static public string HeaderText(ColumnType column, Rhino.Display.ViewportType viewportType)
    {
      string header = null;
      switch (column) {
        case ColumnType.Name:
          header = Localization.LocalizeString("Layer", 933);
          break;
        case ColumnType.Current:
          header = Localization.LocalizeString("Current", 934);
          break;
        case ColumnType.Visible:
          header = Localization.LocalizeString("On", 935);
          break;
        case ColumnType.Locked:
          header = Localization.LocalizeString("Lock", 936);
          break;
        case ColumnType.Color:
          header = Localization.LocalizeString("Color", 937);
          break;
        case ColumnType.Material:
          header = Localization.LocalizeString("Material", 938);
          break;
        case ColumnType.Linetype:
          header = Localization.LocalizeString("Linetype", 939);
          break;
        case ColumnType.PrintColor:
          header = Localization.LocalizeString("Print Color", 940);
          break;
        case ColumnType.PrintWidth:
          header = Localization.LocalizeString("Print Width", 941);
          break;
        case ColumnType.Section:
          header = Localization.LocalizeString("Section Style", 943);
          break;
        case ColumnType.NewDetailOn:
          header = Localization.LocalizeString("New Detail On", 2262); //vp_new_on
          break;
        case ColumnType.ViewportVisible:
          header = viewportType == Rhino.Display.ViewportType.PageViewMainViewport ? Localization.LocalizeString("Layout On", 1191) :
                   viewportType == Rhino.Display.ViewportType.DetailViewport ? Localization.LocalizeString("Detail On", 629) :
                                                         Localization.LocalizeString("Model On", 850);
          break;
        case ColumnType.ViewportColor:
          header = viewportType == Rhino.Display.ViewportType.DetailViewport ? Localization.LocalizeString("Detail Color", 2314) :
                                                         Localization.LocalizeString("Layout Color", 2315);
          break;
        case ColumnType.ViewportPrintColor:
          header = viewportType == Rhino.Display.ViewportType.DetailViewport ? Localization.LocalizeString("Detail Print Color", 2316) :
                                                         Localization.LocalizeString("Layout Print Color", 2317);
          break;
        case ColumnType.ViewportPrintWidth:
          header = viewportType == Rhino.Display.ViewportType.DetailViewport ? Localization.LocalizeString("Detail Print Width", 2318) :
                                                         Localization.LocalizeString("Layout Print Width", 2319);
          break;
        case ColumnType.Description:
          header = Localization.LocalizeString("Description", 2505); 
          break;
      }
      return header;
    }
    /// <summary>
    /// Each factory builds a new GridColumn whose ID, width, minimum width and header come from the
    /// helpers above, with the header text reused as the tooltip. AutoSize is off so the width set
    /// here is the one used. Name is one of only two editable columns; Description is the other.
    /// </summary>
    static public GridColumn NameColumn()
    {
        GridColumn gridColumn = new GridColumn
        {
            AutoSize = false,
            Editable = true,
            HeaderText = HeaderText(ColumnType.Name),
            HeaderToolTip = HeaderText(ColumnType.Name),
            HeaderTextAlignment = TextAlignment.Left,
            ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Name),
            Sortable = true,
            Visible = true,
            Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Name),
            MinWidth = LayerColumns.MinWidth()
        };
        return gridColumn;
    }
    static public GridColumn CurrentColumn()
    {
      // On/off and color columns center their header text, while text columns such as Material and
      // Linetype align it left.
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Current),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Current),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Current),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Current),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn VisibleColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Visible),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Visible),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Visible),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Visible),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn LockedColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Locked),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Locked),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Locked),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Locked),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn ColorColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Color),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Color),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Color),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Color),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    /// <summary>
    /// Left-aligned header, and the 80 width from DefaultWidth's default branch.
    /// </summary>
    static public GridColumn MaterialColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Material),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Material),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Material),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Material),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn LinetypeColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Linetype),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Linetype),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Linetype),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Linetype),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn PrintColorColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.PrintColor),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.PrintColor),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.PrintColor),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.PrintColor),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn PrintWidthColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.PrintWidth),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.PrintWidth),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.PrintWidth),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.PrintWidth),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn SectionColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Section),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Section),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Section),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Section),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }

    /// <summary>
    /// As narrow as the other on/off columns (16 or 20), but with a left-aligned header.
    /// </summary>
    static public GridColumn NewDetailOnColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.NewDetailOn),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.NewDetailOn),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.NewDetailOn),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.NewDetailOn),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }

    /// <summary>
    /// This and the three viewport factories after it start hidden; SetValuesToGrid can show them
    /// from a LayerColumnGroup's visibility array. Their headers come from the one-argument
    /// HeaderText, so they carry the Model or Layout wording when created.
    /// </summary>
    static public GridColumn ViewportVisibleColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportVisible),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportVisible),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.ViewportVisible),
        Sortable = true,
        Visible = false,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.ViewportVisible),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn ViewportColorColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportColor),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportColor),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.ViewportColor),
        Sortable = true,
        Visible = false,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.ViewportColor),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn ViewportPrintColorColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportPrintColor),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportPrintColor),
        HeaderTextAlignment = TextAlignment.Center,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.ViewportPrintColor),
        Sortable = true,
        Visible = false,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.ViewportPrintColor),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    static public GridColumn ViewportPrintWidthColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportPrintWidth),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.ViewportPrintWidth),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.ViewportPrintWidth),
        Sortable = true,
        Visible = false,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.ViewportPrintWidth),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
    /// <summary>
    /// The second editable column, with a left-aligned header and the Large width.
    /// </summary>
    static public GridColumn DescriptionColumn()
    {
      GridColumn gridColumn = new GridColumn
      {
        AutoSize = false,
        Editable = true,
        HeaderText = LayerColumns.HeaderText(LayerColumns.ColumnType.Description),
        HeaderToolTip = LayerColumns.HeaderText(LayerColumns.ColumnType.Description),
        HeaderTextAlignment = TextAlignment.Left,
        ID = LayerColumns.ColumnId(LayerColumns.ColumnType.Description),
        Sortable = true,
        Visible = true,
        Width = LayerColumns.DefaultWidth(LayerColumns.ColumnType.Description),
        MinWidth = MinWidth()
      };
      return gridColumn;
    }
  }

  /// <summary>
  /// Contains a copy of the Layer Editor grid column ordering, width, and visibility information.
  /// </summary>
  class LayerColumnGroup
  {
    /// <summary>
    /// Set once in the constructor before Create runs, and fixed for the object's life. It picks
    /// the defaults and names the settings child.
    /// </summary>
    readonly Style m_style;
    /// <summary>
    /// Member names serve as the keys "Order", "Width" and "Visible" of the three string lists
    /// stored under the settings child.
    /// </summary>
    enum Keys { Order, Width, Visible }

    /// <summary>
    /// These arrays are indexed by ColumnType integer value, which is also the column's position in
    /// the tree's Columns collection. m_order holds each column's DisplayIndex, m_width its width
    /// and m_visible whether it is shown.
    /// </summary>
    int[] m_order;
    bool[] m_visible;
    int[] m_width;
    /// <summary>
    /// Visibility defaults for the style, kept apart from m_visible and read only by CanShowInMenu.
    /// </summary>
    bool[] m_default_visible;

    /// <summary>
    /// True only when the three saved arrays exist and each has one entry per ColumnType;
    /// m_default_visible is not checked. SaveSettings writes nothing while this is false.
    /// </summary>
    public bool IsValid
    {
      get
      {
        int count = LayerColumns.ColumnCount();
        return (m_order != null && m_order.Length == count &&
                m_width != null && m_width.Length == count &&
                m_visible != null && m_visible.Length == count);
      }
    }

    public LayerColumnGroup(Style style)
    {
      m_style = style;
      Create();
    }

    /// <summary>
    /// Widths start at DefaultWidth for every column, and the order is the identity, so column i
    /// sits at display index i. Model hides the three viewport color and print columns by default,
    /// while Viewport shows all 16. A Style value other than these two leaves m_order and m_visible
    /// null, which makes IsValid false.
    /// </summary>
    void Create()
    {
      int count = LayerColumns.ColumnCount();
      m_width = new int[count];
      for (int i = 0; i < count; i++) {
        m_width[i] = LayerColumns.DefaultWidth((LayerColumns.ColumnType)i);
      }

      switch (m_style) {
        case Style.Model:
          m_order = Enumerable.Range(0, count).ToArray();
          m_visible = ModelVisible();
          // ModelVisible builds a new array on each call, so later changes to m_visible don't
          // alter the defaults.
          m_default_visible = ModelVisible();
          break;
        case Style.Viewport:
          m_order = Enumerable.Range(0, count).ToArray();
          m_visible = Enumerable.Repeat(true, count).ToArray();
          m_default_visible = Enumerable.Repeat(true, count).ToArray();
          break;
      }
    }

    /// <summary>
    /// Reports the default visibility of a column index, and false for any index out of range.
    /// Under Model this is false for ViewportColor, ViewportPrintColor and ViewportPrintWidth.
    /// </summary>
    public bool CanShowInMenu(int index)
    {
      bool rc = false;
      if (index >= 0 && index < m_default_visible.Length) {
        rc = m_default_visible[index];
      }
      return rc;
    }

    static bool[] ModelVisible()
    {
      // Sized by the number of ColumnType names, so any member not set below stays false.
      bool[] rc = new bool[Enum.GetNames(typeof(LayerColumns.ColumnType)).Length];

      rc[(int)LayerColumns.ColumnType.Name] = true;
      rc[(int)LayerColumns.ColumnType.Current] = true;
      rc[(int)LayerColumns.ColumnType.Visible] = true;
      rc[(int)LayerColumns.ColumnType.Locked] = true;
      rc[(int)LayerColumns.ColumnType.Color] = true;
      rc[(int)LayerColumns.ColumnType.Material] = true;
      rc[(int)LayerColumns.ColumnType.Linetype] = true;
      rc[(int)LayerColumns.ColumnType.PrintColor] = true;
      rc[(int)LayerColumns.ColumnType.PrintWidth] = true;
      rc[(int)LayerColumns.ColumnType.Section] = true;
      rc[(int)LayerColumns.ColumnType.NewDetailOn] = true;
      rc[(int)LayerColumns.ColumnType.ViewportVisible] = true;
      rc[(int)LayerColumns.ColumnType.ViewportColor] = false;
      rc[(int)LayerColumns.ColumnType.ViewportPrintColor] = false;
      rc[(int)LayerColumns.ColumnType.ViewportPrintWidth] = false;
      rc[(int)LayerColumns.ColumnType.Description] = true;

      return rc;
    }

    /// <summary>
    /// Copies each tree column's display index, width and visibility into the arrays, assuming tree
    /// column i is ColumnType i. A null tree, or one whose column count differs from ColumnCount,
    /// leaves the arrays unchanged.
    /// </summary>
    public void GetValuesFromGrid(TreeGridView tree)
    {
      int count = LayerColumns.ColumnCount();
      if (tree != null && count == tree.Columns.Count) {
        for (int i = 0; i < count; i++) {
          m_order[i] = tree.Columns[i].DisplayIndex;
          m_width[i] = tree.Columns[i].Width;
          m_visible[i] = tree.Columns[i].Visible;
        }
      }
    }

    /// <summary>
    /// Requires m_order to hold distinct display indexes, because SortedList.Add throws
    /// ArgumentException on a duplicate key.
    /// </summary>
    public void SetValuesToGrid(TreeGridView tree)
    {
      int count = LayerColumns.ColumnCount();
      if (tree != null && count == tree.Columns.Count) {
        // Set the display indexes depending upon the index type.
        SortedList<int, int> list = new SortedList<int, int>();
        for (int i = 0; i < count; i++) {
          list.Add(m_order[i], i);
        }
        // The list maps display index to column index, so columns are placed in ascending display
        // order instead of column order. Example: if m_order starts {2, 0, 1}, the pairs are 0→1,
        // 1→2, 2→0. Column 1 gets DisplayIndex 0 first, then column 2 gets 1, then column 0 gets
        // 2.
        for (int i = 0; i < list.Count; i++) {
          int index = list.Values[i];
          int values = list.Keys[i];
          tree.Columns[index].DisplayIndex = values;
        }

        // Can't use Parallel.For because displayindex and other Eto api calls must be made on the UI thread.
        for (int i = 0; i < count; i++) {
          // Width and visibility don't depend on order, so they are applied afterwards in plain
          // column order.
          tree.Columns[i].Width = m_width[i];
          tree.Columns[i].Visible = m_visible[i];
        }
      }
    }

    /// <summary>
    /// Model starts with the three viewport color and print columns hidden, and Viewport starts
    /// with all columns shown.
    /// </summary>
    public enum Style { Model, Viewport };

    /// <summary>
    /// Reads back the three lists under the child named from the class and style, such as
    /// "LayerColumnGroup.Viewport". A missing key, or a list whose length doesn't match the current
    /// column count, leaves that array as it was. A null settings object returns at once.
    /// </summary>
    public void LoadSettings(Rhino.PersistentSettings settings)
    {
      if (settings == null) {
        return;
      }
      try {
        string id = string.Format("{0}.{1}", nameof(LayerColumnGroup), m_style);
        Rhino.PersistentSettings child = settings.AddChild(id);
        if (child == null) {
          return;
        }

        child.HiddenFromUserInterface = true;

        string[] svalues;
        if (child.TryGetStringList(Keys.Order.ToString(), out svalues)) {
          // int.Parse throws on a malformed entry. The catch below swallows the exception, so
          // lists read before the failure stay applied and the later ones are skipped.
          int[] values = svalues.Select(int.Parse).ToArray();
          if (values != null && values.Length == m_order.Length) {
            values.CopyTo(m_order, 0);
          }
        }

        if (child.TryGetStringList(Keys.Width.ToString(), out svalues)) {
          int[] values = svalues.Select(int.Parse).ToArray();
          if (values != null && values.Length == m_width.Length) {
            values.CopyTo(m_width, 0);
          }
        }

        if (child.TryGetStringList(Keys.Visible.ToString(), out svalues)) {
          // Entries are written as "1" or "0"; any nonzero number becomes true.
          bool[] values = svalues.Select(x => Convert.ToBoolean(int.Parse(x))).ToArray();
          if (values != null && values.Length == m_visible.Length) {
            values.CopyTo(m_visible, 0);
          }
          // Index 0 is ColumnType.Name. It is forced on whenever the Visible key exists, even if
          // the stored list had the wrong length and was ignored.
          m_visible[0] = true; // always show name column
        }
      }
      catch { }
    }

    /// <summary>
    /// Writes only while IsValid holds, storing order and width as decimal strings and visibility
    /// as "1" or "0", the form LoadSettings parses. Any exception is swallowed, so a failed save
    /// reports nothing.
    /// </summary>
    public void SaveSettings(Rhino.PersistentSettings settings)
    {
      if (!IsValid || settings == null) {
        return;
      }
      try {
        string id = string.Format("{0}.{1}", nameof(LayerColumnGroup), m_style);
        Rhino.PersistentSettings child = settings.AddChild(id);
        if (child == null) {
          return;
        }

        child.HiddenFromUserInterface = true;

        string[] values = m_order.Select(x => x.ToString()).ToArray();
        child.SetStringList(Keys.Order.ToString(), values);

        values = m_width.Select(x => x.ToString()).ToArray();
        child.SetStringList(Keys.Width.ToString(), values);

        values = m_visible.Select(x => x ? "1" : "0").ToArray();
        child.SetStringList(Keys.Visible.ToString(), values);
      }
      catch { }
    }
  }
}
