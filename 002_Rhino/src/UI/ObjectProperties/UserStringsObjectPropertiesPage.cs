/*
 * Shows the user-text panel for the current object selection, sub-objects included, and sorts last
 * through an Index of int.MaxValue. The panel control is created lazily on first PageControl
 * access, and until then UpdatePage does nothing. UpdatePage reloads the control from the
 * selection unless an edit is in progress and the selection holds the same objects. In that case
 * it skips the reload so the edit is not overwritten. OnActivate turns the control's event
 * watchers on only while the page is active.
 */
using System;
using System.Drawing;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Resources;
using Eto.Forms;
using Rhino.UI.Controls;

using MessageBox = Eto.Forms.MessageBox;
using System.Reflection;
// ReSharper disable RedundantBlankLines

namespace Rhino.UI.ObjectProperties
{
  class UserStringsObjectPropertiesPage : ObjectPropertiesPage
  {
    private readonly Assembly m_asm = typeof(UserStringsObjectPropertiesPage).Assembly;
    UserStringsPanelControl m_page_control;

    public UserStringsObjectPropertiesPage()
    {
    }

    public override string EnglishPageTitle => "Attribute User Text";
    public override string LocalPageTitle => Localization.LocalizeString("Attribute User Text", m_asm, 1266);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_tabAttributeUserTextSvg;
    public override object PageControl => m_page_control ?? (m_page_control = new UserStringsPanelControl());
    public override int Index => int.MaxValue;
    public override bool SupportsSubObjects => true;

    /// <summary>
    /// The scripted -Properties path cannot edit user text, so the message goes to both the command
    /// line and a dialog, and Success is still returned.
    /// </summary>
    public override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      var msg = Localization.LocalizeString("This option is not supported in -Properties. Please use the SetUserText and GetUserText commands.", 1585);
      RhinoApp.WriteLine(msg);
      MessageBox.Show(RhinoEtoApp.MainWindow, msg);

      return Result.Success;
    }

    public override Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs args)
    {
      if (m_page_control == null)
        return;

      // Don't refresh if the page is active and editing user strings AND the new selection matches the current one.
      if (m_page_control.IsEditingUserText && SameObjects(m_page_control.SelectedObjects, args.Objects))
        return;

      m_page_control.InitializeControls(args.Objects);
    }

    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs args)
    {
      return true;
    }

    public override bool OnActivate(bool active)
    {
      if (m_page_control != null)
      {
        m_page_control.EnableEventWatchers = active;
      }
      return base.OnActivate(active);
    }

    /// <summary>
    /// Order matters: the same Ids in a different order count as a different selection. A null
    /// entry yields a null Id, so null entries at the same position match.
    /// </summary>
    private static bool SameObjects(RhinoObject[] a, RhinoObject[] b)
    {
      if (a == null || b == null || a.Length != b.Length)
        return false;

      for (int i = 0; i < a.Length; i++)
        if (a[i]?.Id != b[i]?.Id)
          return false;

      return true;
    }
  }
}
