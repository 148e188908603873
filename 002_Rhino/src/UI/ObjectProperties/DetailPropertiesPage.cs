/*
 * Object properties page shown for detail objects. It creates its panel lazily on the first
 * PageControl access and forwards selection updates to that panel's view model. Before the panel
 * exists, ViewModel is null and UpdatePage does nothing.
 */
using System;
using System.Drawing;
using System.Reflection;
using Rhino.DocObjects;
using Rhino.Resources;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  class DetailPropertiesPage : ObjectPropertiesPage
  {
    readonly Assembly m_asm = typeof(DetailPropertiesPage).Assembly;
    DetailPropertiesPanel m_panel;

    public override string EnglishPageTitle => "Detail View";

    public override string LocalPageTitle => Localization.LocalizeString("Detail View", m_asm, 262);

    public override string PageIconEmbeddedResourceString => Rhino.Resources.Assets.Rhino.RuntimeResourceId(ResourceIds.PropDetailSvg);

    public override Icon PageIcon(Size sizeInPixels) => Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(ResourceIds.PropDetailSvg);

    public override ObjectType SupportedTypes => ObjectType.Detail;

    public override PropertyPageType PageType => PropertyPageType.Object;

    /// <summary>
    /// The panel is created once and reused, and it receives this page, which it passes to its view
    /// model.
    /// </summary>
    public override object PageControl => m_panel ?? (m_panel = new DetailPropertiesPanel(this));

    public DetailPropertiesViewModel ViewModel => m_panel?.DataContext as DetailPropertiesViewModel;

    public override void UpdatePage(ObjectPropertiesPageEventArgs e) => ViewModel?.UpdateSelection(e);
  }
}
