/*
 * Status bar pane that shows the layer of the selected objects, or the current layer, as a
 * compacted path next to a color swatch. A click opens a layer pop-up, and a right-click runs a
 * scripted `_-Layer` command. StatusBarLayerPaneEventWatcher keeps a dirty flag that document,
 * selection, object and page-view events set. Its LayerIndex property asks native code for the
 * index again only when that flag is set. The pane turns the watcher on at load and off at unload,
 * and UpdateUI reads LayerIndex to choose the text, tooltip and swatch color.
 */
using Rhino.DocObjects;
using Rhino.Display;
using System;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Lazily cached layer index for one pane. Event handlers only mark the cache dirty, and the
  /// native query runs on the next LayerIndex read after a relevant change.
  /// </summary>
  class StatusBarLayerPaneEventWatcher : IDisposable
  {
    readonly StatusBarLayerPane m_layer_pane;
    bool m_enabled;
    /// <summary>
    /// While true, selection and object handlers return early. Disabling the watcher or closing a
    /// document sets it; enabling or opening or creating a document clears it.
    /// </summary>
    public bool IsParalyzed { get; private set; } = true;

    public StatusBarLayerPaneEventWatcher(StatusBarLayerPane layerPane)
    {
      m_layer_pane = layerPane;
      // m_enabled is already false, so the setter returns at once. The watcher therefore starts
      // unsubscribed, with IsParalyzed still true from its initializer.
      Enabled = false;
    }

    public bool Enabled
    {
      get { return m_enabled; }
      set
      {
        // The early return keeps a repeated true or false from subscribing any handler twice.
        if (value == m_enabled)
          return;

        m_enabled = value;

        if (value)
        {
          IsParalyzed = false;
          // Document open, close and new events are hooked only on Windows. Unsubscribing them on
          // other platforms is harmless, because removing a handler that was never added does
          // nothing.
          if (Rhino.Runtime.HostUtils.RunningOnWindows)
          {
            RhinoDoc.CloseDocument += OnCloseDocument;
            RhinoDoc.NewDocument += OnNewDocument;
            RhinoDoc.EndOpenDocument += OnEndOpenDocument;
          }
          RhinoDoc.SelectObjects += OnSelectObjects;
          RhinoDoc.DeselectAllObjects += OnDeselectAllObjects;
          RhinoDoc.DeselectObjects += OnDeselectObjects;
          RhinoDoc.ReplaceRhinoObject += OnReplaceRhinoObject;
          RhinoDoc.ModifyObjectAttributes += OnModifyObjectAttributes;
          RhinoPageView.PageViewSpaceChange += OnPageViewSpaceChange;
        }
        else
        {
          IsParalyzed = true;
          RhinoDoc.CloseDocument -= OnCloseDocument;
          RhinoDoc.NewDocument -= OnNewDocument;
          RhinoDoc.EndOpenDocument -= OnEndOpenDocument;
          RhinoDoc.SelectObjects -= OnSelectObjects;
          RhinoDoc.DeselectAllObjects -= OnDeselectAllObjects;
          RhinoDoc.DeselectObjects -= OnDeselectObjects;
          RhinoDoc.ReplaceRhinoObject -= OnReplaceRhinoObject;
          RhinoDoc.ModifyObjectAttributes -= OnModifyObjectAttributes;
          RhinoPageView.PageViewSpaceChange -= OnPageViewSpaceChange;
        }
      }
    }

    /// <summary>
    /// -2 is the value LayerIndex reports when there is no document. UpdateUI treats -2 as a
    /// request to use the current layer.
    /// </summary>
    int m_layer_index = -2; // unset index
    bool m_dirty = true;
    /// <summary>
    /// Recomputes only when dirty. It clears the flag first and resets to -2, so a null Document
    /// leaves the -2 value cached until the next event.
    /// </summary>
    public int LayerIndex
    {
      get
      {
        if (m_dirty)
        {
          m_dirty = false;
          m_layer_index = -2;
          RhinoDoc doc = m_layer_pane.Document;
          if (doc != null)
          {
            m_layer_index = UnsafeNativeMethods.CRhinoDoc_SelectedObjectLayerIndex(doc.RuntimeSerialNumber);
          }
        }
        return m_layer_index;
      }
    }

    /// <summary>
    /// On Windows, events from any document count. Elsewhere, an event counts only if its
    /// document's runtime serial number matches the pane's document.
    /// </summary>
    bool IsValidDoc(RhinoDoc doc)
    {
      return Rhino.Runtime.HostUtils.RunningOnWindows || (doc != null && doc.RuntimeSerialNumber == m_layer_pane.DocumentRuntimeSerialNumber);
    }
    void OnCloseDocument(object sender, DocumentEventArgs e)
    {
      IsParalyzed = true;
      m_dirty = true;
    }
    void OnNewDocument(object sender, DocumentEventArgs e)
    {
      IsParalyzed = false;
      m_dirty = true;
    }

    void OnEndOpenDocument(object sender, Rhino.DocumentOpenEventArgs e)
    {
      IsParalyzed = false;
      m_dirty = true;
    }

    void OnSelectObjects(object sender, DocObjects.RhinoObjectSelectionEventArgs args)
    {
      if (IsParalyzed)
        return;
      if (IsValidDoc(args.Document))
        m_dirty = true;
    }

    void OnDeselectObjects(object sender, DocObjects.RhinoObjectSelectionEventArgs args)
    {
      if (IsParalyzed)
        return;
      if (IsValidDoc(args.Document))
        m_dirty = true;
    }

    void OnDeselectAllObjects(object sender, DocObjects.RhinoDeselectAllObjectsEventArgs args)
    {
      if (IsParalyzed)
        return;
      if (IsValidDoc(args.Document))
        m_dirty = true;
    }

    void OnModifyObjectAttributes(object sender, DocObjects.RhinoModifyObjectAttributesEventArgs args)
    {
      if (IsParalyzed)
        return;
      // Attribute changes matter only for selected objects. A null object, or one whose
      // IsSelected(false) returns 0, leaves the cache untouched.
      if (IsValidDoc(args.Document) && (args.RhinoObject?.IsSelected(false) ?? 0) != 0)
        m_dirty = true;
    }

    void OnReplaceRhinoObject(object sender, DocObjects.RhinoReplaceObjectEventArgs args)
    {
      if (IsParalyzed)
        return;
      if (IsValidDoc(args.Document) && (args.NewRhinoObject?.IsSelected(false) ?? 0) != 0)
        m_dirty = true;
    }

    void OnPageViewSpaceChange(object sender, Display.PageViewSpaceChangeEventArgs args)
    {
      if (IsParalyzed)
        return;
      if (IsValidDoc(args.PageView?.Document))
        m_dirty = true;
    }

    /// <summary>
    /// Removes the document open and close handlers and the selection and object handlers.
    /// </summary>
    public void Dispose()
    {
      Enabled = false;
      RhinoDoc.CloseDocument -= OnCloseDocument;
      RhinoDoc.NewDocument -= OnNewDocument;
      RhinoDoc.EndOpenDocument -= OnEndOpenDocument;
    }
  }

    /// <summary>
    /// The constructor's single-space caption is a placeholder, because UpdateUI sets the real text
    /// from the layer path.
    /// </summary>
    class StatusBarLayerPane : StatusBarPane
    {
    public StatusBarLayerPane(StatusBar statusBar, int fixedWidth)
      : base(statusBar, " ", fixedWidth)
    {
      EventWatcher = new StatusBarLayerPaneEventWatcher(this);
      TextAlignment = Eto.Forms.TextAlignment.Left;
      // The text margin leaves room for the swatch painted in OnPaint plus a 2-unit gap.
      TextMargin = HorizontalPadding + ColorSwatchSize + 2;
    }

    int ColorSwatchSize => 18;

    string _previousFullPath = string.Empty;

    public StatusBarLayerPaneEventWatcher EventWatcher { get; }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      EventWatcher.Enabled = true;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      EventWatcher.Enabled = false;
    }

    protected override void OnMouseDown(Eto.Forms.MouseEventArgs args)
    {
      base.OnMouseDown(args);

      // The alternate (usually right) button runs the script only when RhinoApp.InCommand reports
      // no running command.
      if(args.Buttons == Eto.Forms.MouseButtons.Alternate) 
      {
        if(Rhino.RhinoApp.InCommand() < 1)
        {
          RunScript("_NOECHO _-Layer _Visible=_Yes _Enter");
        }
      }
    }

    string LayerPathSeparator => "/";
      
    string LayerText(string path)
    {
      if (string.IsNullOrEmpty(path))
        return null;

      path = path.Replace(ModelComponent.NamePathSeparator, LayerPathSeparator);
      var font = ButtonStateColors.GetFont(State.State);      
      var fullPathLength = path.Length;
      float fullPathWidth = font.MeasureString(path).Width;

      // Estimates how many characters fit, from the path's average characters per pixel. Example:
      // a 40-character path measuring 200 px in a pane with 100 px free gives floor(100 × 40 /
      // 200) = 20 characters for CompactPath.
      int maxTextWidth = (int)Math.Floor(((this.Width - TotalHorizontalPadding) * (fullPathLength / fullPathWidth)));

      return path.CompactPath(LayerPathSeparator, maxTextWidth);
    }

    public override void UpdateUI()
    {
      var viewport_id = Guid.Empty;
      var doc = Document;
      // In a page view, the main viewport id is used while the page itself is active, and
      // otherwise the active detail's viewport id. Other views leave Guid.Empty, which selects the
      // plain layer color below.
      if (doc?.Views.ActiveView is RhinoView view && view is RhinoPageView page_view)
        viewport_id = page_view.PageIsActive ? page_view.MainViewport.Id : page_view.ActiveViewportID;

      var index = EventWatcher.LayerIndex;
      // Indexes 0 and up name a layer directly, -2 falls back to the current layer, -1 shows
      // Varies, and any other value clears the pane.
      if (index >= 0 || index == -2)
      {
        Layer layer;
        if (index < 0)
          layer = doc?.Layers.CurrentLayer;
        else
          layer = doc?.Layers[index];

        if (layer != null)
        {
          string fullPath = layer.FullPath.Replace(ModelComponent.NamePathSeparator, LayerPathSeparator);
          // Text and tooltip are rebuilt only when the path changes. The other branches reset
          // _previousFullPath to empty, so the next valid layer is always rendered.
          if (!string.Equals(_previousFullPath, fullPath, StringComparison.Ordinal))
          {
            Text = LayerText(fullPath);
            ToolTip = fullPath;
            _previousFullPath = fullPath;
          }
          LayerColor = viewport_id == Guid.Empty ? layer.Color.ToEto() : layer.PerViewportColor(viewport_id).ToEto();
        }
        else
        {
          ToolTip = Text = null;
          LayerColor = UnsetColor;
          _previousFullPath = string.Empty;
        }
      }
      else if (index == -1) // varies by object
      {
        ToolTip = Text = Rhino.UI.Localization.LocalizeString("Varies", this, 2236);
        LayerColor = UnsetColor;
        _previousFullPath = string.Empty;
      }
      else
      {
        ToolTip = Text = null;
        LayerColor = UnsetColor;
        _previousFullPath = string.Empty;
      }
    }

    protected override void Toggle()
    {
      LayersPopUpForm.TogglePopUp(Document, EventWatcher.LayerIndex, Parent.PointToScreen(Location), Size);
    }

    /// <summary>
    /// Sentinel color compared by equality. OnPaint replaces it with the panel background, so it is
    /// never drawn.
    /// </summary>
    public static Eto.Drawing.Color UnsetColor { get; } = new Eto.Drawing.Color(0.1f, 0.2f, 0.3f, 0.4f);

    Eto.Drawing.Color m_layer_color = UnsetColor;
    public Eto.Drawing.Color LayerColor
    {
      get { return m_layer_color; }
      set
      {
        // Repaints only on a real change, and only once the control is loaded.
        if (m_layer_color != value)
        {
          m_layer_color = value;
          if (Loaded)
            Invalidate();
        }
      }
    }

    Eto.Drawing.Color OutlineColor =>
     Rhino.Runtime.HostUtils.RunningInDarkMode ? Eto.Drawing.Color.FromArgb(225, 225, 225, 255) :
     Eto.Drawing.Colors.Black;

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
      base.OnPaint(e);
      // An 18 by 18 swatch at the left padding, centred vertically. Example: a height of 24
      // offsets it down by 3.
      var rect = Eto.Drawing.RectangleF.FromSides(HorizontalPadding, 0, HorizontalPadding + ColorSwatchSize, ColorSwatchSize);
      rect.Offset(0, (Height - rect.Height) * 0.5f);
      float outlineWidth = 1;
      // Shrinks the swatch by one unit on every side, to 16 by 16, to leave room for the outline.
      rect.Inflate(-outlineWidth, -outlineWidth);
      var swatchColor = LayerColor == UnsetColor ? TabPanelColors.BackgroundColor : LayerColor;
      BitmapHelpers.DrawSquareGraphics(e.Graphics, rect, swatchColor, OutlineColor);
    }
  }
}
