/*
 * Builds a side panel with a content area and, on its right edge, a strip of painted vertical
 * tabs. Each tab pairs a label, an optional icon, a content panel and a visibility predicate. The
 * host owns the content area (TabPanel). The nested drawable registers tabs, paints the visible
 * ones, tracks hover highlighting and, on a primary click, swaps the chosen tab's panel into that
 * area and resizes the host. Predicates are re-evaluated on every paint and mouse event, so tabs
 * appear or vanish as the view's options change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

using Rhino.Resources;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgPropertiesTabs : Panel
  {
    private Panel TabPanel { get; set; }
    private SvgPropertiesPanel PropertiesPanel { get; set; }
    private SvgDebugPanel DebugPanel { get; set; }
    private SvgLayerPanel LayerPanel { get; set; }
    private SvgDefinitionsPanel DefinitionsPanel { get; set; }
    private PropertiesTabs ActiveTabs { get; set; }
    private SvgTextPanel TextEditContent { get; set; }

    /// <summary>
    /// Layout must run before anything else touches TabPanel, because the first AddTab call writes
    /// straight into it.
    /// </summary>
    internal SvgPropertiesTabs(SvgView svgView, SvgViewOptions options)
    {
      SetSizing();
      InitLayout(svgView, options);
      InitBindings(svgView);

      // A theme switch repaints the host; the tab strip refreshes its own background colour in its
      // own handler.
      svgView.ThemeModeSwitched += (s, e) =>
      {
        Invalidate();
      };
    }

    private void SetSizing()
    {
      // 240 is only the starting width: a tab click later sets it to 600 or 220, and the 30-pixel
      // minimum lets it shrink almost to the 28-pixel tab strip.
      Width = 240;
      MinimumSize = new Size(30, 200);
      Height = -1;
    }

    private void InitLayout(SvgView view, SvgViewOptions options)
    {
      // Created before PropertiesTabs and before any AddTab call, since the first tab added
      // assigns its content to TabPanel and would fail on a null panel.
      TabPanel = new Panel { Size = new Size(-1, -1) };
      ActiveTabs = new PropertiesTabs(this, view);
      PropertiesPanel = new SvgPropertiesPanel(view, options);
      LayerPanel = new SvgLayerPanel(view, options);
      TextEditContent = new SvgTextPanel(view, options);
      DebugPanel = new SvgDebugPanel(view, options);
      DefinitionsPanel = new SvgDefinitionsPanel(view, options);

      var iconSize = new Size(24, 24);
      var propertiesIcon = Assets.Rhino.Eto.Icons.TryGet("Rhino.UI.Resources.Properties.svg", iconSize);
      var layerIcon = Assets.Rhino.Eto.Icons.TryGet("Rhino.UI.Resources.Layer.svg", iconSize);
      var textEditIcon = Assets.Rhino.Eto.Icons.TryGet("Rhino.UI.Resources.svg.PrintDisplay.svg", iconSize);
      var debugIcon = Assets.Rhino.Eto.Icons.TryGet("Rhino.UI.Resources.svg.Layerbook_Next.svg", iconSize);
      var definitionsIcon = Assets.Rhino.Eto.Icons.TryGet("Rhino.UI.Resources.svg.Layerbook_Next.svg", iconSize);

      // The order of these calls fixes each tab's vertical slot. Properties is added first, so it
      // starts active, and its predicate always returns true, so the tab shown at startup is
      // always visible.
      ActiveTabs.AddTab(Localization.LocalizeString("Properties", 5546), propertiesIcon, PropertiesPanel, () => true);
      ActiveTabs.AddTab(Localization.LocalizeString("Layers", 5547), layerIcon, LayerPanel, () => view.Model.Options.IncludeLayers());
      ActiveTabs.AddTab(Localization.LocalizeString("Text Editor", 5548), textEditIcon, TextEditContent, () => view.Model.Options.IncludeTextEdit());
      ActiveTabs.AddTab(Localization.LocalizeString("Definitions", 5549), definitionsIcon, DefinitionsPanel, () => view.Model.Options.ForceNativeDeserialization());
      // This panel is not kept in a property, and with a null icon only the rotated label is
      // painted.
      ActiveTabs.AddTab(Localization.LocalizeString("UndoRedo", 5550), null, new SvgUndoRedoPanel(view, options), () => RhinoApp.IsLoggedInAsTelteRaUser);
      ActiveTabs.AddTab(Localization.LocalizeString("Debug", 5551), debugIcon, DebugPanel, () => RhinoApp.IsLoggedInAsTelteRaUser);

      // A 2-pixel strip filled with the frame background, drawn to the left of the content area.
      var separator = new Drawable { Width = 2 };
      separator.Paint += (s, e) =>
      {
        e.Graphics.FillRectangle(SvgStyles.Instance.FrameBackground, e.ClipRectangle);
      };

      var layout = new DynamicLayout
      {
        Height = -1,
        Width = -1,
      };
      // Left to right: separator, content area stretching horizontally, then the tab strip at its
      // fixed 28-pixel width; all three fill the height.
      layout.BeginHorizontal(true);
      layout.Add(separator, false, true);
      layout.Add(TabPanel, true, true);
      layout.Add(ActiveTabs, false, true);
      layout.EndHorizontal();

      Content = layout;
      ActiveTabs.Invalidate();
    }

    private void InitBindings(SvgView svgView)
    {
    }

    /// <summary>
    /// HitBox is recomputed on every paint. Active and Highlighted are flipped by the mouse
    /// handlers, and OnPaint reads them to choose colours.
    /// </summary>
    internal class Tab
    {
      public string Name { get; set; }
      public bool Active { get; set; }
      public bool Highlighted { get; set; }
      public RectangleF HitBox { get; set; }
      public Image Icon { get; set; }
      public SvgTabPanel RelatedContent { get; set; }
      public Func<bool> IsVisible { get; set; }

      public Tab(string name, bool active, Image icon, SvgTabPanel content, Func<bool> isVisible)
      {
        Name = name;
        Active = active;
        Icon = icon;
        RelatedContent = content;
        IsVisible = isVisible;
      }
    }

    private class PropertiesTabs : Drawable
    {
      private SvgPropertiesTabs Host { get; }
      private List<Tab> Tabs { get; }
      /// <summary>
      /// Builds a new list on each read by calling every predicate, so a tab's slot index shifts
      /// when an earlier tab becomes hidden.
      /// </summary>
      private List<Tab> VisibleTabs => Tabs.Where(v => v.IsVisible()).ToList();

      internal PropertiesTabs(SvgPropertiesTabs host, SvgView view)
      {
        Host = host;
        Tabs = new List<Tab>();

        Width = 28;
        BackgroundColor = SvgStyles.Instance.FrameBackground;
        this.UseRhinoStyle();

        view.ThemeModeSwitched += (s, e) =>
        {
          BackgroundColor = SvgStyles.Instance.FrameBackground;
        };
      }

      internal void AddTab(string name, Image icon, SvgTabPanel content, Func<bool> isVisible)
      {
        // Only the first tab starts active and enabled; every other panel stays disabled until a
        // mouse-down selects it.
        bool active = Tabs.Count == 0;
        content.Enabled = active;
        Tabs.Add(new Tab(name, active, icon, content, isVisible));
        if (active)
        {
          Host.TabPanel.Content = content;
        }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        // Nothing is drawn, and no hit boxes are set, until the control is loaded.
        if(!Loaded) { return; }

        // Taken once so that every IndexOf below runs against the same list, giving each tab a
        // stable slot even though drawing order changes.
        var visibleTabs = VisibleTabs;
        // Reorder tabs so the active tabs are drawn at the end (ontop).
        var toPaint = visibleTabs.OrderBy(t => t.Active)
          .ToDictionary(vt => visibleTabs.IndexOf(vt), vt => vt);

        // Only the first tab painted gets true in the path call. Because the active tab is drawn
        // last, that is the first inactive tab, unless the active tab is the only visible one.
        bool isFirst = true;

        foreach (var kv in toPaint)
        {
          Tab vt = kv.Value;
          int i = kv.Key;

          // Each slot is Width wide and four widths tall. With Width 28 that is 28 by 112, so slot
          // 2 spans y 224 to 336.
          vt.HitBox = new Rectangle(0, i * Width * 4, Width, Width * 4);

          Color colorToUse = Colors.Transparent;
         
          var path = GraphicsUtils.CreateAttachedRoundedRectanglePath(vt.HitBox, 10f, isFirst);
          isFirst = false;

          // Active colouring wins over hover highlighting; a tab that is neither keeps the
          // transparent fill.
          if (vt.Active)
          {
            colorToUse = SvgStyles.Instance.ActiveTab;
          }
          else if (vt.Highlighted)
          {
            colorToUse = SvgStyles.Instance.TabHighlight;
          }

          e.Graphics.FillPath(colorToUse, path);

          var pen = SvgStyles.Instance.GetPen(SvgStyles.Instance.WorkspaceBorder, 2);
          // The active tab gets a full outline; each inactive tab only redraws the line along the
          // left edge of the clip bounds.
          if (vt.Active)
          {
            e.Graphics.DrawPath(pen, path);
          }
          else
          {
            e.Graphics.DrawLine(pen, e.Graphics.ClipBounds.TopLeft, e.Graphics.ClipBounds.BottomLeft);
          }

          if (vt.Icon != null)
          {
            e.Graphics.DrawImage(vt.Icon, new PointF(vt.HitBox.Left + 2, vt.HitBox.Top + 2));
          }

          // Turned a quarter so the label runs along the tall tab. The first coordinate follows
          // the tab's top, offset 32 to clear the 24-pixel icon drawn at Top + 2. The -90 below
          // restores the frame for the next tab.
          e.Graphics.RotateTransform(90);
          var font = new Font(SystemFont.Default, 10);
          e.Graphics.DrawText(font,
            SvgStyles.Instance.TextColor,
            new PointF(vt.HitBox.Top + 32, -24), vt.Name);
          e.Graphics.RotateTransform(-90);
        }

        base.OnPaint(e);
      }

      /// <summary>
      /// Clears every hover highlight when the pointer leaves the strip.
      /// </summary>
      protected override void OnMouseLeave(MouseEventArgs e)
      {
        foreach (var tab in VisibleTabs)
        {
          tab.Highlighted = false;
        }
        Invalidate();

        base.OnMouseLeave(e);
      }

      protected override void OnMouseDoubleClick(MouseEventArgs e)
      {
        // With a single tab a double-click does nothing. Otherwise it only moves the active flag
        // and content; it does not change Enabled, call Opened or resize the host as a mouse-down
        // does.
        if (Tabs.Count == 1) { return; }

        if (e.Buttons == MouseButtons.Primary && VisibleTabs.Any(t => t.HitBox.Contains(e.Location)))
        {
          foreach (var tab in VisibleTabs)
          {
            tab.Active = false;
            if (tab.HitBox.Contains(e.Location))
            {
              tab.Active = true;
              Host.TabPanel.Content = tab.RelatedContent;
              e.Handled = true;
            }
          }
          
          Invalidate();
        }
        base.OnMouseDoubleClick(e);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        // With no tabs registered there is nothing to select.
        if (Tabs.Count < 1) { return; }

        if (e.Buttons == MouseButtons.Primary && VisibleTabs.Any(t => t.HitBox.Contains(e.Location)))
        {
          // Every visible tab is deactivated and disabled first; a click that misses every hit
          // box is ignored, so the current tab stays active.
          foreach (var tab in VisibleTabs)
          {
            tab.Active = false;
            tab.RelatedContent.Enabled = false;
            if (tab.HitBox.Contains(e.Location))
            {
              tab.Active = true;
              tab.RelatedContent.Enabled = true;
              Host.TabPanel.Content = tab.RelatedContent;
              // Raised only after the panel is placed and enabled, so TabOpened handlers see it in
              // the content area.
              tab.RelatedContent.Opened();
              // The text panel widens the host to 600 and every other panel sets 220; for example,
              // clicking Properties shrinks the initial 240 to 220.
              Host.Width = Host.TabPanel.Content is SvgTextPanel 
                ? 600 
                : 220;
              Host.Invalidate();
              e.Handled = true;
            }
          }

          Invalidate();
        }


        base.OnMouseDown(e);
      }

      /// <summary>
      /// Slots never overlap, so at most one tab is highlighted; the strip repaints on every move.
      /// </summary>
      protected override void OnMouseMove(MouseEventArgs e)
      {
        foreach (var tab in VisibleTabs)
        {
          tab.Highlighted = false;
          if (tab.HitBox.Contains(e.Location))
          {
            tab.Highlighted = true;
          }
        }

        Invalidate();
        base.OnMouseMove(e);
      }
    }
  }
}
