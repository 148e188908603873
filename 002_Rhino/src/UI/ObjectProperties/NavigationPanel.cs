/*
 * Builds a horizontal row of buttons, one for each visible properties page, keyed by page id.
 * Clicks are forwarded to the native properties editor to activate a page, and Filter asks native
 * code which of the existing buttons to show.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
  class NavigationPanel : Panel
  {
    readonly Dictionary<Guid, NavigationButton> _buttons = new Dictionary<Guid, NavigationButton>();

    public NavigationPanel(PropertiesEditorPanel propertiesEditorPanel, bool isObjectProperties, Dictionary<Guid, PageInstance> pages)
    {
      PropertiesEditorPanel = propertiesEditorPanel;
      IsObjectProperties = isObjectProperties;

      Padding = PropertiesEditorPanel.ChildPadding;
      Layout = new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = HostUtils.RunningOnOSX ? 0 : 2
      };

      LoadPages(pages);

      Content = Layout;
    }

    private StackLayout Layout { get; }

    public void LoadPages(Dictionary<Guid, PageInstance> pages)
    {
      // The rebuild is skipped when the button count equals the page count. Hidden pages get no
      // button, so if any page is hidden the counts differ and every call rebuilds the row.
      if (_buttons.Count == pages.Count)
        return;

      Layout.Items.Clear();
      _buttons.Clear();

      foreach (var page in pages)
      {
        if (!page.Value.Visible)
          continue;

        // Each button is keyed by its page id so that Filter can map it back to its page.
        Layout.Items.Add(_buttons[page.Key] = new NavigationButton(PropertiesEditorPanel, page.Value));
      }
    }

    public void Filter(IntPtr pagesToDispaly)
    {
      foreach (var entry in _buttons)
      {
        // Filter only shows or hides buttons that already exist, so a page skipped as hidden in
        // LoadPages stays absent.
        entry.Value.Visible = UnsafeNativeMethods.RhCmn_PropertiesEditor_IncludePage(entry.Key, pagesToDispaly);
      }
    }

    public bool IsObjectProperties { get; }

    public void OnClick(Guid id)
    {
      // The page id is sent together with this panel's runtime id and the object-properties flag.
      UnsafeNativeMethods.RhCmn_PropertiesEditor_CallSetActivePage(PropertiesEditorPanel.RuntimeId, IsObjectProperties, id);
    }

    private PropertiesEditorPanel PropertiesEditorPanel { get; }
  }
}
