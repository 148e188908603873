/*
 * Builds and manages the layer tree shown in a layer-picking grid. LayerDialogViewModel fills a
 * LayerTreeGridItemCollection from the document that its runtime serial number resolves to, maps
 * requested layer indices to grid rows for selection, and can create a layer beside a source layer
 * and then select it. The collection nests one LayerTreeGridItem per layer under its parent. Its
 * row numbers count items depth-first and only through expanded parents, so they match the rows
 * the grid shows. LayerColorTextCell draws each row as a LayerColorDrawable swatch next to a label
 * bound to the item's Color and Text.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.DialogPanels;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Holds the document's serial number rather than the document, and looks the document up again
  /// each time it needs it; the tree itself lives in LayerCollection.
  /// </summary>
  class LayerDialogViewModel : ViewModel
  {
    private readonly uint m_documentSerialNumber;

    /// <summary>
    /// The layerIndices passed here do two things: they open the tree branches that lead to those
    /// layers, and they become the initial row selection.
    /// </summary>
    public LayerDialogViewModel(uint documentSerialNumber, bool includeReferenceLayers, IEnumerable<int> layerIndices)
    {
      m_documentSerialNumber = documentSerialNumber;
      FillCollection(includeReferenceLayers, layerIndices);
    }

    // Index of Picked Layer
    public int PickedLayerIndex { get; set; } = Rhino.RhinoMath.UnsetIntIndex;

    private LayerTreeGridItemCollection m_LayerTreeGridItemCollection;
    /// <summary>
    /// Created on first access, so FillCollection and SelectLayers always get a collection even
    /// before anything has been filled.
    /// </summary>
    public LayerTreeGridItemCollection LayerCollection
    {
      get
      {
        if (null == m_LayerTreeGridItemCollection)
          m_LayerTreeGridItemCollection = new LayerTreeGridItemCollection();
        return m_LayerTreeGridItemCollection;
      }
    }

    private IEnumerable<int> m_selectedRows = Enumerable.Empty<int>();
    public IEnumerable<int> SelectedRows
    {
      get
      {
        return m_selectedRows;
      }
      set
      {
        // DefaultButtonEnabled is computed from this value, so it is notified too.
        m_selectedRows = value;
        RaisePropertyChanged(nameof(SelectedRows));
        RaisePropertyChanged(nameof(DefaultButtonEnabled));
      }
    }

    private IEnumerable<object> m_selectedItems = Enumerable.Empty<object>();
    public IEnumerable<object> SelectedItems
    {
      get
      {
        return m_selectedItems;
      }
      set
      {
        m_selectedItems = value;
        RaisePropertyChanged(nameof(SelectedItems));
        RaisePropertyChanged(nameof(DefaultButtonEnabled));
      }
    }

    /// <summary>
    /// True when either the row selection or the item selection has at least one entry. A null
    /// sequence counts the same as an empty one.
    /// </summary>
    public bool DefaultButtonEnabled
    {
      get
      {
        if (null != SelectedRows)
        {
          List<int> selectedRows = new List<int>();
          selectedRows.AddRange(SelectedRows);
          if (selectedRows.Count > 0)
            return true;
        }

        if (null != SelectedItems)
        {
          List<object> selectedItems = new List<object>();
          selectedItems.AddRange(SelectedItems);
          if (selectedItems.Count > 0)
            return true;
        }

        return false;
      }
    }

    /// <summary>
    /// Rebuilds the whole tree and then turns the given layer indices into selected rows.
    /// </summary>
    public void FillCollection(bool includeReferenceLayers, IEnumerable<int> layerIndices)
    {
      LayerTreeGridItemCollection collection = LayerCollection;
      collection.Clear();
      collection.FillCollection(m_documentSerialNumber, includeReferenceLayers, layerIndices);
      RaisePropertyChanged(nameof(LayerCollection));

      SelectLayers(layerIndices);
    }

    /// <summary>
    /// Maps each layer index to its visible row. Layers that are missing, or hidden under a
    /// collapsed parent, give -1 and are skipped. A null list, an empty list, or a list with no
    /// matches leaves SelectedRows unchanged. Otherwise the found rows replace the selection in
    /// ascending order.
    /// </summary>
    public void SelectLayers(IEnumerable<int> layerIndices)
    {
      LayerTreeGridItemCollection collection = LayerCollection;
      if (null != layerIndices)
      {
        List<int> inputList = new List<int>();
        inputList.AddRange(layerIndices);
        if (inputList.Count > 0)
        {
          List<int> newSelection = new List<int>();
          foreach (int layerIndex in inputList)
          {
            int selectedRow = collection.FindLayerTreeGridItemRow(layerIndex);
            if (selectedRow >= 0)
              newSelection.Add(selectedRow);
          }

          if (newSelection.Count > 0)
          {
            newSelection.Sort();
            SelectedRows = newSelection;
            RaisePropertyChanged(nameof(SelectedRows));
          }
        }
      }
    }

    /// <summary>
    /// Returns without doing anything for an empty name or a document that can no longer be found.
    /// The native creation, the grid insert and the sort-index rewrite all happen inside one undo
    /// record.
    /// </summary>
    public void CreateNewLayer(string layerName, int sourceIndex)
    {
      if (string.IsNullOrEmpty(layerName))
        return;

      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(m_documentSerialNumber);
      if (null == doc)
        return;

      int newRowIndex = -1;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layer - new", 2543)))
      {
        System.Drawing.Color defaultColor = Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor;
        // The native call places the new layer relative to sourceIndex and returns its index; a
        // negative result means no layer was created, so the grid is left alone.
        int newLayerIndex = UnsafeNativeMethods.CRhinoLayerUtilities_NewLayerAt2(m_documentSerialNumber, sourceIndex, false, defaultColor.ToArgb(), layerName);
        if (newLayerIndex >= 0)
        {
          Layer layer = doc.Layers[newLayerIndex];
          int currentLayerIndex = doc.Layers.CurrentLayerIndex;
          Layer siblingLayer = doc.Layers[sourceIndex];
          // Adds the new item right after the source layer's item among that item's siblings. The
          // result is -1 when the new row sits under a collapsed parent.
          newRowIndex = LayerCollection.InsertLayerTreeGridItem(layer, layer.IsParentOf(currentLayerIndex), siblingLayer);
          List<int> layerIndices = new List<int>();
          // Collects every layer index in tree order, including collapsed branches, so the
          // document's layer sort order can be rewritten to match the grid.
          GetLayerIndices(LayerCollection, layerIndices);
          UpdateSortIndices(doc, layerIndices, true);
        }
      }
      RaisePropertyChanged(nameof(LayerCollection));

      // The new row is selected only when it is visible; if it is not, the previous selection
      // stays.
      if (newRowIndex >= 0)
        SelectedRows = new int[] { newRowIndex };
    }

    /// <summary>
    /// Copies the indices into a native int array and passes them to the document's sort-index
    /// update, with undo recording controlled by the undo flag.
    /// </summary>
    private void UpdateSortIndices(RhinoDoc doc, IEnumerable<int> layerIndices, bool undo)
    {
      if (null != doc)
      {
        using (SimpleArrayInt indices = new SimpleArrayInt(layerIndices))
        {
          System.IntPtr pIndices = indices.ConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_UpdateSortIndices2(doc.RuntimeSerialNumber, pIndices, undo);
        }
      }
    }

    /// <summary>
    /// Walks the tree in pre-order: parent first, then its children, whether or not the parent is
    /// expanded.
    /// </summary>
    private void GetLayerIndices(TreeGridItemCollection collection, List<int> layerIndices)
    {
      foreach (ITreeGridItem item in collection)
      {
        if (item is LayerTreeGridItem item2)
        {
          layerIndices.Add(item2.Index);
          if (item2.Count > 0)
            GetLayerIndices(item2.Children, layerIndices);
        }
      }
    }
  }

  /// <summary>
  /// A tree of LayerTreeGridItem nodes that follows the document's layer hierarchy. Its row-based
  /// lookups count only the rows that expansion makes visible.
  /// </summary>
  class LayerTreeGridItemCollection : TreeGridItemCollection
  {
    /// <summary>
    /// Layers whose ancestors should be opened when the tree is built. Every list passed to
    /// FillCollection is appended here.
    /// </summary>
    private readonly List<int> m_layerIndices = new List<int>();
    public LayerTreeGridItemCollection()
    {
    }

    public void FillCollection(uint documentSerialNumber, bool includeReferenceLayers, IEnumerable<int> layerIndices)
    {
      if (null != layerIndices)
        m_layerIndices.AddRange(layerIndices);

      this.Clear();
      
      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (null == doc)
        return;

      Layer[] rootLayers = LayerUtilities.GetRootLayers(doc);
      int currentIndex = doc.Layers.CurrentLayerIndex;
      foreach (Layer layer in rootLayers)
      {
        if (includeReferenceLayers || layer.IsReference == false)
        {
          LayerTreeGridItem item = new LayerTreeGridItem(layer, layer.IsParentOf(currentIndex));
          // An item keeps the layer's stored expanded state; it is also opened when it is an
          // ancestor of one of the requested layers.
          if(!item.Expanded && ExpandTreeGridItem(layer))
            item.Expanded = true;
          AddLayerTreeGridItemHelper(doc, item, layer);
          Add(item);
        }
      }
    }

    /// <summary>
    /// Rebuilds parentItem's children from the layer's immediate sublayers and recurses, so the
    /// full depth of the hierarchy is built even under collapsed items.
    /// </summary>
    private void AddLayerTreeGridItemHelper(RhinoDoc doc, LayerTreeGridItem parentItem, Layer layer)
    {
      if (null != doc && null != parentItem && null != layer)
      {
        int currentIndex = doc.Layers.CurrentLayerIndex;
        parentItem.Children.Clear();
        Layer[] immediateChildLayers = LayerUtilities.GetImmediateChildLayers(doc, layer);
        if (null != immediateChildLayers)
        {
          foreach (Layer childLayer in immediateChildLayers)
          {
            LayerTreeGridItem childLayerItem = new LayerTreeGridItem(childLayer, childLayer.IsParentOf(currentIndex));
            if (!childLayerItem.Expanded && ExpandTreeGridItem(childLayer))
              childLayerItem.Expanded = true;
            AddLayerTreeGridItemHelper(doc, childLayerItem, childLayer);
            parentItem.Children.Add(childLayerItem);
          }
        }
      }
    }

    /// <summary>
    /// True when the layer is a parent of any index in m_layerIndices; false when that list is
    /// empty or the layer is null.
    /// </summary>
    private bool ExpandTreeGridItem(Layer layer)
    {
      bool rc = false;
      if (null != layer && m_layerIndices.Count > 0)
      {
        foreach (int layerIndex in m_layerIndices)
        {
          if (layer.IsParentOf(layerIndex))
          {
            rc = true;
            break;
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// Returns the visible row of the layer, or -1. For example, with root A (expanded, children A1
    /// and A2) followed by root B, the rows are A=0, A1=1, A2=2, B=3. If A is collapsed, B becomes
    /// row 1 and A1 gives -1.
    /// </summary>
    public int FindLayerTreeGridItemRow(int layerIndex)
    {
      int rowIndex = -1;

      foreach (ITreeGridItem item in this)
      {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
        if (item is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
        {
          rowIndex++;
          if (layerIndex == layerItem.Index)
            return rowIndex;

          if (FindLayerTreeGridItemRowHelper(layerItem, layerIndex, ref rowIndex))
            return rowIndex;
        }
      }

      return -1;
    }

    /// <summary>
    /// Adds one to rowIndex for each visible descendant it passes. This keeps the running count
    /// correct for later siblings even when nothing is found, because collapsed items contribute no
    /// rows.
    /// </summary>
    private bool FindLayerTreeGridItemRowHelper(LayerTreeGridItem item, int layerIndex, ref int rowIndex)
    {
      bool rc = false;
      if (null == item || item.Count == 0 || false == item.Expanded)
        return rc;

      foreach (ITreeGridItem childLayerItem in item.Children)
      {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
        if (childLayerItem is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
        {
          rowIndex++;
          if (layerIndex == layerItem.Index)
          {
            rc = true;
            break;
          }

          if (FindLayerTreeGridItemRowHelper(layerItem, layerIndex, ref rowIndex))
          {
            rc = true;
            break;
          }
        }
      }

      return rc;
    }

    /// <summary>
    /// Finds the first visible row after startRow whose display text starts with currentSearch,
    /// ignoring case, and wraps to the top if there is none. For example, with rows A(0), Ab(1),
    /// B(2), searching "a" from row 1 finds nothing after it and wraps to return 0. Reference
    /// layers' display text begins with " &gt; " or " [ ", so a plain name prefix does not match
    /// them.
    /// </summary>
    public int SearchLayerTreeGridItemRow(string currentSearch, int startRow)
    {
      int rowIndex = -1;

      if (!string.IsNullOrEmpty(currentSearch))
      {
        foreach (ITreeGridItem item in this)
        {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
          if (item is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
          {
            rowIndex++;
            if ((layerItem.Text.StartsWith(currentSearch, System.StringComparison.OrdinalIgnoreCase) && rowIndex > startRow))
              return rowIndex;
            else if (SearchLayerTreeGridItemRowHelper(layerItem, currentSearch, ref rowIndex, startRow))
              return rowIndex;
          }
        }

        // The wrap-around pass runs only when a start row was given; it accepts any match, which
        // can be startRow itself.
        if (startRow > -1)
        {
          rowIndex = -1;
          foreach (ITreeGridItem item in this)
          {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
            if (item is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
            {
              rowIndex++;
              if (layerItem.Text.StartsWith(currentSearch, System.StringComparison.OrdinalIgnoreCase))
                return rowIndex;
              else if (SearchLayerTreeGridItemRowHelper(layerItem, currentSearch, ref rowIndex))
                return rowIndex;
            }
          }
        }
      }

      return -1;
    }


    /// <summary>
    /// With the default startRow of -1, every visited row can match.
    /// </summary>
    private bool SearchLayerTreeGridItemRowHelper(LayerTreeGridItem item, string str, ref int rowIndex, int startRow = -1)
    {
      bool rc = false;
      if (null == item || item.Count == 0 || false == item.Expanded)
        return rc;

      foreach (ITreeGridItem childLayerItem in item.Children)
      {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
        if (childLayerItem is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
        {
          rowIndex++;
          if (layerItem.Text.StartsWith(str, System.StringComparison.OrdinalIgnoreCase) && rowIndex > startRow)
          {
            rc = true;
            break;
          }

          if (SearchLayerTreeGridItemRowHelper(layerItem, str, ref rowIndex, startRow))
          {
            rc = true;
            break;
          }
        }
      }

      return rc;
    }

    /// <summary>
    /// Inserts the new item directly after the sibling's item, at whatever depth the sibling sits.
    /// With no sibling, the item is appended as the last root and, having no children, is the last
    /// visible row.
    /// </summary>
    public int InsertLayerTreeGridItem(Layer layer, bool isParentOfCurrent, Layer sibling)
    {
      if (null == layer)
        return -1;

      LayerTreeGridItem item = new LayerTreeGridItem(layer, isParentOfCurrent);
      if (null == sibling)
      {
        Add(item);
        // LayerTreeGridItemCount counts visible rows only, so subtracting one gives the row of an
        // item appended at the end.
        return LayerTreeGridItemCount() - 1;
      }
      else
      {
        LayerTreeGridItem foundItem = null;
        int foundIcount = 0;
        for (int i = 0; i < Count; i++)
        {
          LayerTreeGridItem parentItem = this[i] as LayerTreeGridItem;
          if (sibling.Index == parentItem.Index)
          {
            foundIcount = i;
            break;
          }

          foundItem = InsertLayerTreeGridItemHelper(parentItem, sibling.Index, false, ref foundIcount);
          if (null != foundItem)
            break;
        }

        // When no parent item was returned, foundIcount is a root position and the item goes into
        // the root list. Inserting at the last position is done with Add.
        if (null == foundItem)
        {
          if (foundIcount >= 0 && foundIcount < Count - 1)
            Insert(foundIcount + 1, item);
          else
            Add(item);
        }
        else
        {
          if (foundIcount >= 0 && foundIcount < foundItem.Count -1)
            foundItem.Children.Insert(foundIcount + 1, item);
          else
            foundItem.Children.Add(item);
        }
      }

      // The row is looked up again because an insert inside the tree shifts the rows of every
      // later item.
      return FindLayerTreeGridItemRow(item.Index);
    }

    /// <summary>
    /// Searches descendants depth-first, regardless of expansion, for layerIndex. With subLayer
    /// false it returns the item that contains the match and sets itemIndex to the match's position
    /// among that item's children; with subLayer true it returns the matching item itself. Returns
    /// null when nothing matches.
    /// </summary>
    private LayerTreeGridItem InsertLayerTreeGridItemHelper(LayerTreeGridItem item, int layerIndex, bool subLayer, ref int itemIndex)
    {
      LayerTreeGridItem rc = null;

      if (null == item)
        return rc;

      for (int i = 0; i < item.Count; i++)
      {
        LayerTreeGridItem childLayerItem = item[i] as LayerTreeGridItem;
        if (layerIndex == childLayerItem.Index)
        {
          rc = subLayer ? childLayerItem : item;
          itemIndex = i;
          break;
        }

        rc = InsertLayerTreeGridItemHelper(childLayerItem, layerIndex, subLayer, ref itemIndex);
        if (null != rc)
          break;
      }

      return rc;
    }

    /// <summary>
    /// Number of visible rows: every root plus the descendants reachable through expanded items.
    /// </summary>
    public int LayerTreeGridItemCount()
    {
      int count = 0;

      foreach (ITreeGridItem item in this)
      {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
        if (item is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
        {
          count++;
          LayerTreeGridItemCountHelper(layerItem, ref count);
        }
      }

      return count;
    }

    private void LayerTreeGridItemCountHelper(LayerTreeGridItem parentItem, ref int rc)
    {
      if (null != parentItem)
      {
        TreeGridItemCollection childLayerItems = parentItem.Children;
        if (null != childLayerItems && childLayerItems.Count > 0 && parentItem.Expanded == true)
        {
          foreach (ITreeGridItem childLayerItem in parentItem.Children)
          {
#pragma warning disable IDISP004 // Don't ignore created IDisposable.
            if (childLayerItem is LayerTreeGridItem layerItem)
#pragma warning restore IDISP004 // Don't ignore created IDisposable.
            {
              rc++;
              LayerTreeGridItemCountHelper(layerItem, ref rc);
            }
          }
        }
      }
    }
  }


  /// <summary>
  /// A snapshot of a layer's index, name, color and flags, taken at construction. Later changes to
  /// the layer do not reach the item until the tree is rebuilt.
  /// </summary>
  class LayerTreeGridItem : TreeGridItem
  {
    public LayerTreeGridItem(Layer layer, bool isParentOfCurrent)
    {
      Index = layer.Index;
      Expanded = layer.IsExpanded;
      Text = GetDisplayName(layer);
      Color = EtoExtensions.ToEto(layer.Color);
      IsCurrent = layer.IsCurrent;
      IsParentOfCurrent = isParentOfCurrent;
      IsReference = layer.IsReference;
    }

    public int Index { get; private set; }
    public string Text { get; private set; }
    public Color Color { get; private set; }
    public bool IsCurrent { get; private set; }
    public bool IsParentOfCurrent { get; private set; }
    public bool IsReference { get; private set; }

    /// <summary>
    /// Marks reference layers so they stand out. Instance-definition layers get a " &gt; " prefix,
    /// and referenced-model layers are bracketed; for example, Walls becomes " [ Walls ]". Other
    /// layers, and empty names, are returned unchanged.
    /// </summary>
    private static string GetDisplayName(Layer layer)
    {
      string name = layer.Name;
      if (!string.IsNullOrEmpty(name))
      {
        if (layer.IsReference)
        {
          if (layer.InstanceDefinitionModelSerialNumber > 0)
          {
            // layer is part of an instance definition
            name = " > " + name;
          }
          else if (layer.ReferenceModelSerialNumber > 0)
          {
            // layer is part of a referenced model
            name = " [ " + name + " ]";
          }
        }
      }

      return name;
    }
  }

  /// <summary>
  /// The grid cell built for each row binds to the row's LayerTreeGridItem as its data context.
  /// </summary>
  class LayerColorTextCell : CustomCell
  {
    private LayerColorDrawable m_drawable;
    private Label m_label;

    protected override Control OnCreateCell(CellEventArgs args)
    {
      m_drawable = new LayerColorDrawable();
      m_drawable.BindDataContext(c => c.DrawColor, (LayerTreeGridItem m) => m.Color);

      m_label = new Controls.StaticAlignedLabel { VerticalAlignment = VerticalAlignment.Center };
      m_label.TextBinding.BindDataContext((LayerTreeGridItem m) => m.Text);
      // Reference layers are drawn in the disabled text color.
      m_label.BindDataContext(c => c.TextColor, (LayerTreeGridItem m) => TextColor(!m.IsReference));

      TableLayout rc = new TableLayout();
      rc.Padding = 0;
      rc.Spacing = new Eto.Drawing.Size(2, 0);
      rc.Rows.Add(new TableRow(m_drawable, new TableCell(m_label, true)));
      return rc;
    }

    /// <summary>
    /// On macOS the system text colors are used; elsewhere the colors come from Rhino's enabled and
    /// disabled text paint settings.
    /// </summary>
    private static Color TextColor(bool enabled)
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        return enabled ? SystemColors.ControlText : SystemColors.DisabledText;

      var style = enabled ? Rhino.ApplicationSettings.PaintColor.TextEnabled : Rhino.ApplicationSettings.PaintColor.TextDisabled;
      var color = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(style);
      return color.ToEto();
    }
  }

  /// <summary>
  /// A fixed 20 by 20 swatch that paints a layer color inside an outlined square.
  /// </summary>
  class LayerColorDrawable : Drawable
  {
    const float Padding1 = 1f;
    const float Padding3 = 3f;

    public LayerColorDrawable()
    {
      Height = 20;
      Width = 20;
    }

    private Color m_draw_color = Colors.Black;
    public Color DrawColor
    {
      get { return m_draw_color; }
      set
      {
        // Repaints and notifies only when the color actually changes, so rebinding the same color
        // costs nothing.
        if (m_draw_color != value)
        {
          m_draw_color = value;
          Invalidate();
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// A light outline in dark mode and black otherwise, so the swatch border stays visible against
    /// the background.
    /// </summary>
    public static Color OutlineColor => Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(225, 225, 225, 255) : Colors.Black;

    protected override void OnPaint(PaintEventArgs args)
    {
      base.OnPaint(args);

      args.Graphics.AntiAlias = true;

      RectangleF rect = new RectangleF(this.Size);

      // The square's side is the control's height and it is centered horizontally. For the 20 by
      // 20 control, the outline is 14 by 14 after the 3-unit inset, and the color area is 12 by 12
      // after a further 1-unit inset.
      var outline = RectangleF.FromCenter(rect.Center, new SizeF(rect.Height, rect.Height));
      outline.Inflate(-Padding3, -Padding3);
      args.Graphics.FillRectangle(OutlineColor, outline);

      // color rect will always be one pixel inside
      outline.Inflate(-Padding1, -Padding1);

      // Eto color components range from 0 to 1, so any transparency triggers the checkerboard; the
      // translucent color is then painted over it.
      if (DrawColor.A < 1.0)
      {
        // if alpha is < 1.0, draw checkered pattern behind it with solid
        // white 
        args.Graphics.FillRectangle(Colors.White, outline);
        // The color area is split into a two-by-two grid, and gray cells alternate with the white
        // base. In the 12 by 12 case, the 6 by 6 cells at the top right and bottom left are gray.
        var half = new SizeF(outline.Width / 2, outline.Height / 2);
        bool start = false;
        for (float y = 0; y < outline.Height; y += half.Height)
        {
          bool alt = start;
          for (float x = 0; x < outline.Width; x += half.Width)
          {
            if (alt)
              args.Graphics.FillRectangle(Colors.Gray, new RectangleF(x + outline.X, y + outline.Y, half.Width, half.Height));
            alt = !alt;
          }
          start = !start;
        }
      }

      args.Graphics.FillRectangle(DrawColor, outline);
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(memberName));
    }
  }

}
