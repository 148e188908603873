/*
 * Object-properties page for block instances. It is offered when the event's objects include
 * instance references, and it hosts one BlockInstanceObjectPropertiesPanel that receives each
 * update through DisplayData.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System.Drawing;
using System.Reflection;
using Eto.Drawing;

//ReSharper disable once CheckNamespace

namespace Rhino.UI.ObjectProperties
{
  class BlockInstanceObjectPropertiesPage : ObjectPropertiesPage
  {
    private BlockInstanceObjectPropertiesPanel m_panel = new BlockInstanceObjectPropertiesPanel();
    /// <summary>
    /// The assembly used for the title lookup is taken from TextureMappingPropertiesPage's type.
    /// </summary>
    private readonly Assembly m_assembly = typeof(TextureMappingPropertiesPage).Assembly;

    public override string EnglishPageTitle => "Block Instance";
    /// <summary>
    /// Looks up the localized title from the English title, the assembly and the string id.
    /// </summary>
    public override string LocalPageTitle => Rhino.UI.Localization.LocalizeString(EnglishPageTitle, m_assembly, 2154);
    public override bool SupportsSubObjects => false;
    public override bool AllObjectsMustBeSupported => true;

    public override string PageIconEmbeddedResourceString => Rhino.Resources.Assets.Rhino.RuntimeResourceId(Rhino.Resources.ResourceIds.Svg_ObjectManagerBlockInstance24x24Svg);
    /// <summary>
    /// The icon comes from the same resource id that PageIconEmbeddedResourceString returns, sized
    /// to the requested pixels.
    /// </summary>
    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);
    }

    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
    {
      return e.IncludesObjectsType(ObjectType.InstanceReference);
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      m_panel.DisplayData(e);
    }

    /// <summary>
    /// The same panel instance is returned every time, so its sections persist between updates.
    /// </summary>
    public override object PageControl => m_panel;
  }
}
