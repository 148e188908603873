/*
 * Collapsible section that shows the display mode's name in a text box bound to the view model's
 * SelectedDisplayMode. The box is editable only when the native list order lookup for the mode
 * returns zero or more, and that result is kept as m_renamable. When the view model reports that
 * SelectedDisplayMode changed, UpdateName copies the new name into the matching DisplayModeList
 * entry and redraws the tree. It also retitles the host page if renaming is allowed and the name
 * is nonblank and differs from the current title.
 */
using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.PlugIns;

using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class OptionsSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    #region -- members --
    LocalizeStringPair m_caption;
    readonly DisplayAttributesOptionsViewModel m_view_model;
    readonly OptionsPageHost m_host;
    readonly bool m_renamable;
    readonly DisplayModeList m_tree;
    #endregion -- members --

    public override LocalizeStringPair Caption => m_caption;

    public override int SectionHeight => Content.Height;

    public override bool Hidden => false;

    bool m_modified;
    /// <summary>
    /// PropertyChanged fires only when the value actually changes, so assigning the same value
    /// twice raises it once.
    /// </summary>
    public bool Modified { get => m_modified; set { if (value != m_modified) { m_modified = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Modified))); } } }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnShowPage()
    {
      m_view_model.DisplayData();
    }

    public void SetDefaults() { }


    public bool CheckModified()
    {
      return false;
    }

    #region -- public constructor methods --

    /// <summary>
    /// Passes a null column group and a null tree; UpdateName then skips the tree update and only
    /// retitles the host.
    /// </summary>
    public OptionsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm, null, null) { }

    public OptionsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup, DisplayModeList tree)
    {
      m_view_model = vm;
      m_host = host;
      m_tree = tree;

      m_caption = new LocalizeStringPair("Display mode options", Localization.LocalizeString("Display mode options", 4036));

      var bg = AppearanceSettings.GetPaintColor(PaintColor.ToolbarFaceLighter).ToEto();
      var fg = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
      var caption_text = new TextBox() { BackgroundColor = bg, TextColor = fg, Height = 24 };
      caption_text.BindDataContext(c => c.Text, (DisplayAttributesOptionsViewModel m) => m.SelectedDisplayMode);
      // A negative order from the native lookup makes the name read-only, which also turns off
      // host retitling through m_renamable.
      caption_text.ReadOnly = global::UnsafeNativeMethods.DisplayAttrsMgrListDesc_Order(vm.DisplayModeDescription.ConstPointer()) < 0;
      m_renamable = !caption_text.ReadOnly;

      var section_list = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      section_list.AddRow(Localization.LocalizeString("Name:", 4037), caption_text);
      Content = section_list;
      m_view_model.PropertyChanged += ViewModelChanged;
    }
    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals(nameof(m_view_model.SelectedDisplayMode)))
        UpdateName();
    }

    private void UpdateName()
    {
      // An id missing from the tree's list, or mapped to null, leaves the tree untouched.
      if (m_tree?.List is not null && m_tree.List.TryGetValue(m_view_model.SelectedDisplayModeId, out var list_item) && list_item is not null)
      {
        list_item.m_title = m_view_model.SelectedDisplayMode;
        m_tree.Invalidate();
      }
      var name = m_view_model.SelectedDisplayMode;
      // Comparing against LocalPageTitle skips SetPageTitle when the name is unchanged; blank
      // names never replace the title.
      if (m_host is not null && m_renamable && !string.IsNullOrWhiteSpace(name) && name != m_host.LocalPageTitle)
        m_host.SetPageTitle(name, name);
    }

    #endregion -- public constructor methods --
  }
}
