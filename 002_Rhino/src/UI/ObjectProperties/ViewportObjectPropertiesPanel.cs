/*
 * Implements the object properties page for viewports as a panel whose content follows the view
 * model. NewHost describes the page to the host and supplies a factory that builds the panel. The
 * constructor installs a fresh view model as DataContext before binding Content to
 * CurrentContentPanel, so assigning that property swaps what is shown. Each of the three content
 * panels is built on first use and reused afterwards. UpdatePage picks a panel by viewport type,
 * refreshes the text and name holder, then forwards the event to the chosen panel.
 */
using Rhino.Display;
using Rhino.Resources;

namespace Rhino.UI.ObjectProperties
{
  class ViewportObjectPropertiesPanel : Eto.Forms.Panel, IObjectPropertiesPage
  {
    ViewPanel _view_panel;
    LayoutViewContentPanel _layout_panel;
    DetailViewContentPanel _detail_panel;

    public static ObjectPropertiesPageHost NewHost()
    {
      // The final lambda is the factory that the host calls with itself to create the page.
      return new ObjectPropertiesPageHost(
        Localization.LocalizeString("Viewport", Assembly, 3072),
        "Viewport",
        Rhino.Resources.Assets.Rhino.RuntimeResourceId(ResourceIds.Svg_PropertiesCameraSvg),
        PropertyPageType.ViewportObject,
        -1,
        (sender, e) => true,
        (host) => new ViewportObjectPropertiesPanel(host));
    }

    static System.Reflection.Assembly Assembly
    {
      get => typeof(ViewportObjectPropertiesPanel).Assembly;
    }

    private ViewportObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      Host = host;
      // This must come before the Bind below and before any content panel is built, because both
      // read the view model through DataContext.
      DataContext = new ViewportObjectPropertiesPanelViewModel();

      this.Bind(c => c.Content, ViewModel, m => m.CurrentContentPanel, Eto.Forms.DualBindingMode.OneWay);
    }

    ViewportObjectPropertiesPanelViewModel ViewModel
    {
      get => DataContext as ViewportObjectPropertiesPanelViewModel;
    }

    public ObjectPropertiesPageHost Host { get; }

    /// <summary>
    /// Each panel is created once, on first access, and then cached.
    /// </summary>
    ViewPanel ViewportProperties => _view_panel ?? (_view_panel = new ViewPanel(this));
    LayoutViewContentPanel LayoutProperties => _layout_panel ?? (_layout_panel = new LayoutViewContentPanel(this));
    DetailViewContentPanel DetailProperties => _detail_panel ?? (_detail_panel = new DetailViewContentPanel(this));

    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      var vt = e.Viewport.ViewportType;
      // Every viewport type other than Layout and Detail, including ordinary model views, gets the
      // ViewPanel with its property grid.
      switch (vt)
      {
        case ViewportType.Layout: ViewModel.CurrentContentPanel = LayoutProperties; break;
        case ViewportType.Detail: ViewModel.CurrentContentPanel = DetailProperties; break;
        default: ViewModel.CurrentContentPanel = ViewportProperties; break;
      }

      // For a viewport named Top, the bound labels show "Active view: Top".
      ViewModel.Text = "Active view: " + e.Viewport?.Name;
      // The Name holder exists only after the ViewPanel's grid has requested it. The switch above
      // builds that panel first for a standard viewport, but after a Layout or Detail viewport
      // alone this returns null and the name is not stored.
      var nameValue = ViewModel.TryGetItemValue(ItemValueKey.Name);
      if (nameValue != null)
        nameValue.TextValue = e.Viewport?.Name;
      ViewModel.CurrentContentPanel?.UpdatePage(e);
    }

    public Rhino.Commands.Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      // Writes the document serial number, the document and the viewport name to the command line,
      // then reports success unconditionally.
      Rhino.RhinoApp.WriteLine($"Document({e.DocRuntimeSerialNumber}:{e.Document}) Viewport({e.Viewport.Name})");
      return Rhino.Commands.Result.Success;
    }
  }
}
