using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Render;
using Rhino.UI.Internal;

namespace Rhino.UI.DialogPanels
{
  /// <summary>Tree grid item to hold layer values.</summary>
  internal class LayerItem : TreeGridItem, INotifyPropertyChanged
  {
    #region Data

    static readonly string NO = Localization.LocalizeString("No", 2394);
    static readonly string YES = Localization.LocalizeString("Yes", 2395);

    // Material preview state, kept per item.
    Eto.Drawing.Bitmap m_material_icon;
    /// <summary>
    /// Set once a preview request is queued, so repeated getter calls during grid painting queue at
    /// most one AsyncInvoke per cache generation.
    /// </summary>
    bool m_material_icon_requested;
    /// <summary>
    /// int.MinValue can never be a real material index, and it also stands for a missing layer, so
    /// the first ValidateMaterialCache call always differs and starts a clean cache.
    /// </summary>
    const int UnsetMaterialCacheIndex = int.MinValue;
    string m_material_name;

    /// <summary>
    /// Raised when a bindable property value changes internally — typically when the
    /// asynchronously produced material-preview icon becomes available after the item
    /// was bound to the grid.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    // Snapshot of the layer's RenderMaterialIndex. int.MinValue means "unset".
    // Used to detect that the cached icon/name belong to a different
    // material than the layer currently assigns and should be discarded.
    int m_material_cache_index = UnsetMaterialCacheIndex;

    #endregion

    #region Constructor

    /// <summary>.ctor.</summary>
    /// <param name="layer">A <see cref="Rhino.DocObjects.Layer"/> instance.</param>
    public LayerItem(Layer layer)
    {
      // A null layer leaves Index at 0 and DocumentSerialNumber at 0, so every lookup through
      // Document then goes through serial number zero.
      if (null != layer) {
        Index = layer.Index;
        DocumentSerialNumber = layer.ModelSerialNumber;
        Expanded = layer.IsExpanded;
        Tag = Index;
        SetDisplayName();
        SetDisplayDescription();
      }
    }

    public uint DocumentSerialNumber { get; private set; }

    /// <summary>
    /// Resolved on every access from the runtime serial number, so a closed document yields null
    /// and every getter below falls back to its default.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);

    Guid ActiveViewportId
    {
      get
      {
        var doc = Document;
        if (doc != null) {
          var view = doc.Views.ActiveView;
          if (view != null) {
            // On a layout page the active detail's viewport is used while a detail is active;
            // otherwise the page's own main viewport is used.
            var view_page = view as RhinoPageView;
            if (view_page != null) {
              if (!view_page.PageIsActive) {
                return view_page.ActiveViewportID;
              }
              return view_page.MainViewport.Id;
            }
          }
        }
        // Guid.Empty means the active view is a model view or there is none; per-viewport getters
        // treat it as "use model-space settings".
        return Guid.Empty;
      }
    }

    #endregion

    /// <summary>Gets <see cref="Rhino.DocObjects.Layer"/> instance corresponding to this instance.</summary>
    public Layer RhinoLayer
    {
      get
      {
        var doc = Document;
        // Looks the layer up by index each time instead of holding a Layer, so the row follows
        // edits made to the table since the item was built.
        return doc?.Layers[Index];
      }
    }

    /// <summary>Gets or sets layer index in its document native layer list.</summary>
    public int Index { get; set; }

    /// <summary>
    /// Gets the layer name.
    /// </summary>
    /// <value>
    /// The layer name, can be <c>null</c>.
    /// </value>
    public string Name
    {
      get
      {
        Layer layer = RhinoLayer;
        return (null != layer) ? RhinoLayer.Name : null;
      }
    }

    /// <summary>
    /// Sets the <see cref="DisplayName"/> property value to the <see cref="RhinoLayer"/> name.
    /// </summary>
    public void SetDisplayName()
    {
      DisplayName = null;
      Layer layer = RhinoLayer;
      if (null != layer) {
        var display_name = layer.Name;
        // Reference parent layers get a prefix or brackets so linked-block parents (" > Name") and
        // worksession parents (" [ Name ]") stand out; other layers show their plain name.
        if (!string.IsNullOrEmpty(display_name) && layer.IsReferenceParentLayer)
        {
          // This is a reference layer parent
          if(layer.InstanceDefinitionModelSerialNumber > 0)
          {
            display_name = " > " + display_name;
          }
          else if(layer.ReferenceModelSerialNumber > 0)
          {
            display_name = " [ " + display_name + " ]";
          }
        }
        DisplayName = display_name;
      }
    }

    /// <summary>
    /// Gets or sets the display name for this layer.
    /// </summary>
    /// <value>
    /// The display name.
    /// </value>
    public string DisplayName { get; set; }

    /// <summary>
    /// Gets the description for this layer.
    /// </summary>
    public string Description
    {
      get
      {
        Layer layer = RhinoLayer;
        return (null != layer) ? layer.Description : null;
      }
    }

    /// <summary>
    /// Sets the <see cref="DisplayDescription"/> property value to the <see cref="RhinoLayer"/> description.
    /// </summary>
    public void SetDisplayDescription()
    {
      DisplayDescription = null;
      Layer layer = RhinoLayer;
      if (null != layer) {
        DisplayDescription = layer.Description;
      }
    }

    /// <summary>
    /// Gets or sets the display description for this layer.
    /// </summary>
    /// <value>
    /// The display description.
    /// </value>
    public string DisplayDescription { get; set; }

    /// <summary>
    /// Gets the id for this layer.
    /// </summary>
    public Guid Id
    {
      get
      {
        Layer layer = RhinoLayer;
        return (null != layer) ? layer.Id : Guid.Empty;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this layer has any selected <see cref="DocObject"/>s.
    /// </summary>
    public bool HasSelectedObjects
    {
      get
      {
        Layer layer = RhinoLayer;
        return (null != layer) && layer.HasSelectedObjects(true);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this layer is expanded in its document UI layer list.
    /// </summary>
    public bool IsExpanded
    {
      get
      {
        Layer layer = RhinoLayer;
        return (null != layer) && layer.IsExpanded;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this layer is the document current layer.
    /// </summary>
    public bool IsCurrentLayer
    {
      get
      {
        bool rc = false;
        var doc = Document;
        if((doc != null) && (this.Index == doc.Layers.CurrentLayerIndex))
        {
          rc = true;
        }
        return rc;
      }
    }

    /// <summary> Gets a value indicating whether this layer is the document current layer's parent.</summary>
    public bool IsParentOfCurrentLayer
    {
      get
      {
        bool rc = false;
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer))
        {
          rc = layer.IsParentOf(doc.Layers.CurrentLayerIndex);
        }
        return rc;
      }
    }

    public bool IsReferenceLayer
    {
      get
      {
        bool rc = false;
        var layer = RhinoLayer;
        if (null != layer)
        {
          rc = layer.IsReference;
        }
        return rc;
      }
    }

    public bool IsReferenceParentLayer
    {
      get
      {
        bool rc = false;
        var layer = RhinoLayer;
        if (null != layer)
        {
          rc = layer.IsReferenceParentLayer;
        }
        return rc;
      }
    }

    /// <summary> Gets this layer display "current state" image.</summary>
    public Image CurrentImage
    {
      get
      {
        if (!IsCurrentLayer)
          return null;
        return LayerImage.Current;
      }
    }

    /// <summary> Gets this layer display "visibility state" image.</summary>
    public Image VisibleImage
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer))
        {
          // The current layer shows no visibility or lock icon, because the current layer column
          // marks it instead.
          if (this.Index == doc.Layers.CurrentLayerIndex)
            return null;

          if (layer.IsVisible)
            return LayerImage.On;

          if (layer.PersistentVisibility)
            return LayerImage.OffPersist;

          return LayerImage.Off;
        }
        return null;
      }
    }

    /// <summary> Gets this layer display "lock state" image.</summary>
    public Image LockedImage
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer))
        {
          if (this.Index == doc.Layers.CurrentLayerIndex)
            return null;

          if (!layer.IsLocked)
            return LayerImage.Unlock;

          // When GetPersistentLocking is false, the lock comes from a parent rather than the layer
          // itself, so the LockPersist icon is shown.
          if (!layer.GetPersistentLocking())
            return LayerImage.LockPersist;

          return LayerImage.Lock;
        }
        return null;
      }
    }

    /// <summary> Gets this layer display "color" parameter.</summary>
    public Eto.Drawing.Color Color
    {
      get
      {
        var layer = RhinoLayer;
        return (null == layer) ? Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor.ToEto() : layer.Color.ToEto();
      }
    }

    /// <summary> Gets this layer material "modifier" status parameter.</summary>
    public bool UsesDefaultMaterial
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer))
        {
          if (layer.RenderMaterialIndex >= 0)
          {
            var material = doc.Materials.FindIndex(layer.RenderMaterialIndex);
            if (null != material)
            {
              return material.IsDefaultMaterial;
            }            
          }
        }
        // Reports true for a missing document or layer, a negative material index, or an index
        // that finds no material.
        return true;
      }
    }

    /// <summary> Gets this layer material "color" parameter.</summary>
    public Eto.Drawing.Color MaterialColor
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer))
        {
          if (layer.RenderMaterialIndex >= 0)
          {
            var material = doc.Materials.FindIndex(layer.RenderMaterialIndex);
            if (null != material)
            {
              return material.PreviewColor.ToEto();
            }            
          }
        }
        return Rhino.DocObjects.Material.DefaultMaterial.PreviewColor.ToEto();
      }
    }

    /// <summary>
    /// Gets this layer dynamically-generated material preview icon. Returns <c>null</c> when:
    /// (a) the layer doesn't use a concrete material, or
    /// (b) the icon hasn't been computed yet.
    /// In case (b) we kick off the work asynchronously; PropertyChanged fires later when the
    /// icon is available, and the grid live-updates the icon cell.
    /// </summary>
    public Image MaterialDynamicIcon
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;

        // Must run before the cache check, otherwise an icon cached for the earlier material would
        // still be returned after the layer's material changes.
        ValidateMaterialCache(layer);

        // Cached icon hit — fast return without touching Rhino.
        if (m_material_icon != null) {
          return m_material_icon;
        }

        // Trigger generation only for layers with a concrete material assigned.
        if (doc != null
            && layer != null
            && !layer.IsReferenceParentLayer
            && layer.RenderMaterialIndex >= 0)
        {
          // Returns null on this call; the grid gets the icon later through the PropertyChanged
          // raised by the queued work.
          RequestMaterialIcon();
        }

        return null;
      }
    }

    /// <summary>
    /// True when this layer should show a neutral filled placeholder while its canonical
    /// material preview is being generated. False for references and null/missing documents.
    /// </summary>
    public bool ShowMaterialPlaceholder
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        return doc != null
            && layer != null
            && !layer.IsReferenceParentLayer;
      }
    }

    /// <summary>
    /// Pulls the material's dynamic icon on the UI thread and stores it in the cache,
    /// then fires PropertyChanged so the grid re-binds the icon column for this row.
    /// </summary>
    void RequestMaterialIcon()
    {
      // Stays true if generation fails or yields no bitmap, so a failed material is not retried
      // until ClearMaterialCache or an index change resets the flag.
      if (m_material_icon_requested) {
        return;
      }
      m_material_icon_requested = true;

      // Runs later on the UI thread. The layer is fetched again inside, so the result belongs to
      // whatever material is assigned at that moment.
      Application.Instance.AsyncInvoke(() =>
      {
        try {
          var material = RhinoLayer?.RenderMaterial;
          if (material != null
              && material.DynamicIcon(new System.Drawing.Size(16, 16), out var bitmap, DynamicIconUsage.TreeControl)) {
            m_material_icon = bitmap.ToEto();
            OnPropertyChanged(nameof(MaterialDynamicIcon));
          }
        }
        catch {
          // Eat exceptions
        }
      });
    }

    /// <summary>
    /// Discards the cached material-derived icon and name. Called when the underlying
    /// material assignment changes; the next getter access will trigger a fresh request.
    /// </summary>
    public void ClearMaterialCache()
    {
      m_material_icon = null;
      m_material_name = null;
      m_material_icon_requested = false;
      // Resetting the index forces the next ValidateMaterialCache call to treat the current index
      // as new and write it back.
      m_material_cache_index = UnsetMaterialCacheIndex;
    }

    /// <summary>
    /// Invalidates the material caches if the layer's RenderMaterialIndex has changed since
    /// the last cache write.
    /// </summary>
    void ValidateMaterialCache(Layer layer)
    {
      // A missing layer maps to the unset value, so losing the layer after a cached state clears
      // the cache once and then keeps it empty.
      int current_index = (null != layer) ? layer.RenderMaterialIndex : UnsetMaterialCacheIndex;
      if (m_material_cache_index == current_index) {
        return;
      }
      ClearMaterialCache();
      m_material_cache_index = current_index;
    }

    /// <summary>Gets this layer material "name".</summary>
    public string MaterialName
    {
      get
      {        
        var doc = Document;
        var layer = RhinoLayer;

        ValidateMaterialCache(layer);

        // An empty cached name counts as a miss and is looked up again on each access.
        if ((m_material_name != null) && (!String.IsNullOrEmpty(m_material_name)))
          return m_material_name;

        if ((null != doc) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          if (layer.RenderMaterialIndex >= 0)
          {                          
            var material = layer.RenderMaterial;
            if (null != material)
              m_material_name = material.Name;
          }
        }
        return m_material_name;
      }
    }

    /// <summary>Gets this layer linetype "name".</summary>
    public string LinetypeName
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          // The linetype table is indexed directly by LinetypeIndex, with no range check in this
          // code.
          var linetype = doc.Linetypes[layer.LinetypeIndex];
          if (null != linetype)
            return linetype.Name;
        }
        return null;        
      }
    }

    /// <summary>Gets this layer "print color".</summary>
    public Eto.Drawing.Color PrintColor
    {
      get
      {
        var layer = RhinoLayer;
        return (null == layer) ? Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor.ToEto() : layer.PlotColor.ToEto();
      }
    }

    /// <summary>Gets this layer "print width".</summary>
    public string PrintWidth
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          double print_width = layer.PlotWeight;
          // Plot weight encoding: 0 is the default width, a negative value is "no print", and 0 <
          // w < 0.001 is hairline. Other values are rounded to 3 decimals, e.g. 0.12549 shows as
          // "0.125".
          if (0.0 == print_width)
            return Internal.PlotWidth.DefaultString;
          if (print_width < 0)
            return Internal.PlotWidth.NoPrintString;
          if (print_width > 0 && print_width < 0.001)
            return Internal.PlotWidth.HairlineString;    
          print_width = System.Math.Round(layer.PlotWeight, 3);
          // Invariant culture keeps the decimal point fixed whatever the user's locale.
          return print_width.ToString("G", CultureInfo.InvariantCulture);
        }
        return null;
      }
    }

    /// <summary>Gets this layer "section style".</summary>
    public string SectionStyle
    {
      get 
      {
        var doc = Document;
        var layer = RhinoLayer;        
        if ((doc != null) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          var custom_section_style = layer.GetCustomSectionStyle();
          // Precedence: with no custom style and no index, the result is None; an unset custom
          // style is also None; then a named document style by index; any other custom style is
          // Custom.
          if ((null == custom_section_style) && (layer.SectionStyleIndex < 0))
            return Localization.LocalizeString("None", 1118);

          if ((null != custom_section_style) && custom_section_style.IsUnset)
            return Localization.LocalizeString("None", 1118);

          if ((layer.SectionStyleIndex >= 0) && (null == custom_section_style))
          {
            // ElementAtOrDefault makes an out-of-range index fall through to null rather than
            // throw.
            if (null != doc.SectionStyles.ElementAtOrDefault(layer.SectionStyleIndex)?.Name)
            {
              return doc.SectionStyles.ElementAtOrDefault(layer.SectionStyleIndex)?.Name;
            }
          }
          else if (null != custom_section_style)
          {
            if (custom_section_style.Index >= 0)
            {
              if(null != doc.SectionStyles.ElementAtOrDefault(custom_section_style.Index)?.Name)
              {
                return doc.SectionStyles.ElementAtOrDefault(custom_section_style.Index)?.Name;
              }  
            }
            // A custom style whose index finds no named document style is labelled Custom.
            return Localization.LocalizeString("Custom", 1119);
          }
        }
        return null;
      }
    }

    /// <summary>Gets this layer "new detail on" image.</summary>
    public Image NewDetailOnImage
    {
      get 
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          if (layer.PerViewportIsVisibleInNewDetails)
            return LayerImage.NewDetailOn;
          return LayerImage.NewDetailOff;
        }
        return null;
      }
    }

    /// <summary>Gets this layer "per viewport visible" state.</summary>
    public bool ViewportVisible
    {
      get
      {
        bool rc = false;
        var doc = Document;
        var layer = RhinoLayer;
        var viewportId = ActiveViewportId;
        if ((doc != null) && (null != layer))
        {
          // With no page viewport, model-space visibility is reported instead of per-viewport
          // visibility.
          if(viewportId == Guid.Empty)
          {
            rc = layer.ModelIsVisible;
          }
          else
          {
            rc = layer.PerViewportIsVisible(viewportId);
          }
        }
        return rc;
      }
    }

    /// <summary> Gets this layer display "per viewport visibility state" image.</summary>
    public Image ViewportVisibleImage
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        var viewportId = ActiveViewportId;
        if ((doc != null) && (null != layer))
        {
          if (viewportId == Guid.Empty)
          {
            // The current layer is left without an icon only in the model-space branch; the
            // per-viewport branch always returns one.
            if (this.Index == doc.Layers.CurrentLayerIndex)
              return null;

            if (layer.ModelIsVisible)
              return LayerImage.ViewportOn;

            if(layer.ModelPersistentVisibility)
              return LayerImage.ViewportOffPersist;

            return LayerImage.ViewportOff;
          }
          else
          {
            if (layer.PerViewportIsVisible(viewportId))
              return LayerImage.ViewportOn;

            if (layer.PerViewportPersistentVisibility(viewportId))
              return LayerImage.ViewportOffPersist;

            return LayerImage.ViewportOff;
          }          
        }
        return null;
      }
    }

    /// <summary>Gets this layer "per viewport persistent visibility" state.</summary>
    public bool ViewportPersistentVisibility
    {
      get
      {
        bool rc = false;
        var doc = Document;
        var layer = RhinoLayer;
        var viewportId = ActiveViewportId;
        if ((doc != null) && (null != layer))
        {
          if (viewportId == Guid.Empty)
          {
            rc = layer.ModelPersistentVisibility;
          }
          else
          {
            rc = layer.PerViewportPersistentVisibility(viewportId);
          }          
        }
        return rc;
      }
    }

    /// <summary> Gets this layer "per viewport color" parameter.</summary>
    public Eto.Drawing.Color ViewportColor
    {
      get
      {
        var layer = RhinoLayer;
        var viewportId = ActiveViewportId;
        // The active viewport id is passed through even when it is Guid.Empty.
        return (null == layer) ? Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor.ToEto() : layer.PerViewportColor(viewportId).ToEto();
      }
    }

    /// <summary> Gets this layer "per viewport print color" parameter.</summary>
    public Eto.Drawing.Color ViewportPrintColor
    {
      get
      {
        var layer = RhinoLayer;
        var viewportId = ActiveViewportId;
        return (null == layer) ? Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor.ToEto() : layer.PerViewportPlotColor(viewportId).ToEto();
      }
    }

    /// <summary>Gets this layer "per viewport print width".</summary>
    public string ViewportPrintWidth
    {
      get
      {
        var doc = Document;
        var layer = RhinoLayer;
        if ((doc != null) && (null != layer) && (!layer.IsReferenceParentLayer))
        {
          var viewportId = ActiveViewportId;
          double print_width = layer.PerViewportPlotWeight(viewportId);
          if (0.0 == print_width)
            return Internal.PlotWidth.DefaultString;

          if (print_width < 0)
            return Internal.PlotWidth.NoPrintString;

          if (print_width > 0 && print_width < 0.001)
            return Internal.PlotWidth.HairlineString;

          // Same encoding and rounding as PrintWidth, applied to the per-viewport plot weight.
          print_width = System.Math.Round(layer.PerViewportPlotWeight(viewportId), 3);
          return print_width.ToString("G", CultureInfo.InvariantCulture);
        }
        return null;
      }
    }

    /// <summary>Gets this layer "sort index".</summary>
    public int SortIndex
    {
      get
      {
        var layer = RhinoLayer;
        return (null == layer) ? -1 : layer.SortIndex;
      }
    }

    /// <summary>
    /// Formats a colour as "[A=255, R=10, G=20, B=30]" for tooltips.
    /// </summary>
    static string ARGB(System.Drawing.Color color)
    {
      var sb = new System.Text.StringBuilder();
      sb.Append("[");
      sb.Append("A=");
      sb.Append(color.A);
      sb.Append(", R=");
      sb.Append(color.R);
      sb.Append(", G=");
      sb.Append(color.G);
      sb.Append(", B=");
      sb.Append(color.B);
      sb.Append("]");
      return sb.ToString();
    }

    /// <summary>Provides fancier tooltips.</summary>
    /// <param name="columnType">Layer table column type.</param>
    /// <param name="column">Title for the column, display and storage are localized.</param>
    /// <returns>A richer tooltip. </returns>
    public string FancyTooltip(LayerColumns.ColumnType columnType, string column)
    {
      var layer = RhinoLayer;
      if (null == layer)
        return null;

      if (layer.IsReferenceParentLayer)
      {
        // Reference parents are told apart only by serial numbers above 1000; anything else gets
        // the generic reference label.
        if(layer.InstanceDefinitionModelSerialNumber > 1000u)
        {
          return Localization.LocalizeString("Linked Block Parent Layer", 3156);        
        }
        if(layer.ReferenceModelSerialNumber > 1000u)
        {
          return Localization.LocalizeString("Worksession Parent Layers", 3157);        
        }
        return Localization.LocalizeString("Reference Parent Layers", 3158);
        
      }

      var name = layer.Name;
      string tooltip = null;
      switch (columnType)
      {
        case LayerColumns.ColumnType.Current:
          tooltip = name + "\n" + column + ": " + ((layer.IsCurrent) ? YES : NO);
          break;
        case LayerColumns.ColumnType.Visible:
          tooltip = name + "\n" + column + ": " + ((layer.IsVisible) ? YES : NO);
          break;
        case LayerColumns.ColumnType.Locked:
          tooltip = name + "\n" + column + ": " + ((layer.IsLocked) ? YES : NO);
          break;
        case LayerColumns.ColumnType.Color:
          // Color already falls back to the default layer colour, but the layer is non-null here,
          // so the layer's own colour is used.
          tooltip = name + "\n" + column + ": " + ARGB(Color.ToSystemDrawing());
          break;
        case LayerColumns.ColumnType.Material:
          var mat = layer.RenderMaterial;
          // The tooltip falls back to "Default" when there is no render material, while
          // MaterialName returns null in that case.
          var mat_name = (null != mat) ? mat.Name : Localization.LocalizeString("Default", 3159);          
          tooltip = name + "\n" + column + ": " + mat_name;
          break;
        case LayerColumns.ColumnType.Linetype:
          tooltip = name + "\n" + column + ": " + LinetypeName;
          break;
        case LayerColumns.ColumnType.PrintColor:
          tooltip = name + "\n" + column + ": " + ARGB(PrintColor.ToSystemDrawing());
          break;
        case LayerColumns.ColumnType.PrintWidth:
          tooltip = name + "\n" + column + ": " + PrintWidth;
          break;
        case LayerColumns.ColumnType.Section:
          tooltip = name + "\n" + column + ": " + SectionStyle;
          break;
        case LayerColumns.ColumnType.NewDetailOn:
          tooltip = name + "\n" + column + ": " + ((layer.PerViewportIsVisibleInNewDetails) ? YES : NO);
          break;
        case LayerColumns.ColumnType.ViewportVisible:
          tooltip = name + "\n" + column + ": " + ((ViewportVisible) ? YES : NO);
          break;
        case LayerColumns.ColumnType.ViewportColor:
          tooltip = name + "\n" + column + ": " + ARGB(ViewportColor.ToSystemDrawing());
          break;
        case LayerColumns.ColumnType.ViewportPrintColor:
          tooltip = name + "\n" + column + ": " + ARGB(ViewportPrintColor.ToSystemDrawing());
          break;
        case LayerColumns.ColumnType.ViewportPrintWidth:
          tooltip = name + "\n" + column + ": " + ViewportPrintWidth;
          break;
        case LayerColumns.ColumnType.Description:
          // Without a description the tooltip is just the name, and "" when the name is null.
          if (string.IsNullOrEmpty(Description))
            tooltip = name ?? "";
          else
            tooltip = name + "\n" + Description;
          break;
        // The name column gets no tooltip, and neither does any column type not listed here; both
        // return null.
        case LayerColumns.ColumnType.Name:
          break;
      }
      return tooltip;
    }
  }
}
