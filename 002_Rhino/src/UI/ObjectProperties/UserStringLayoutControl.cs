using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Resources;
using Assets = Rhino.Resources.Assets;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Object property tab used for showing and modifying user strings on layouts.
  /// Not the same behavior as using the user string control on various geometry objects since this
  /// object has a container object behind it.
  /// </summary>
  [Guid("38DEC567-5B09-42C5-8D98-8F5699E60B00")]
  class UserStringLayoutControl : ObjectPropertiesPage
  {
    readonly Assembly m_asm = typeof(UserStringLayoutControl).Assembly;
    UserStringsPanelControl m_page_control;
    Guid m_layout_guid = Guid.Empty;
    public override string EnglishPageTitle => "Layout User Text";
    public override string LocalPageTitle => Localization.LocalizeString("Layout User Text", m_asm, 525);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_tabAttributeUserTextSvg;
    /// <summary>
    /// If this is read before any UpdatePage, the control starts with Guid.Empty. UpdatePage sets
    /// LayoutId later.
    /// </summary>
    public override object PageControl => m_page_control ?? (m_page_control = new UserStringsPanelControl(m_layout_guid));
    public override PropertyPageType PageType => PropertyPageType.Layout;

    public override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      // Scripted properties do nothing for layouts and report Success.
      return Result.Success;
    }

    bool IsPageView(RhinoView view)
    {
      return view is RhinoPageView;
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      // Non-page views leave the control and the stored layout id untouched.
      if (!IsPageView(e.View))
      {
        return;
      }
      
      if (m_page_control == null)
      {
        m_page_control = new UserStringsPanelControl(e.View.MainViewport.Id);
      }

      // True when the layout is the same one seen on the previous update.
      bool hasChanges = m_layout_guid == e.View.MainViewport.Id;

      // In order to set the different things in the right order we need to initialize the document and ID
      // before calling LoadLayoutStrings, which is the method that actually rebuilds the strings to display.
      m_page_control.Document = e.Document;
      m_page_control.LayoutId = e.View.MainViewport.Id;
      m_layout_guid = e.View.MainViewport.Id;

      // While the user is editing the same layout, skip the reload so in-progress edits are not
      // rebuilt away. A different layout always reloads.
      if (hasChanges && m_page_control.IsEditingUserText)
      {
        return;
      }
      
      m_page_control.LoadLayoutStrings();
    }

    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs args)
    {
      // This tab is only shown for page (layout) views.
      return IsPageView(args.View);
    }

    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);
    }
  }
}
