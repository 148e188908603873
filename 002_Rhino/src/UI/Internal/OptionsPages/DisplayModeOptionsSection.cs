/*
 * Collapsible options section with one row that shows the name of the selected display mode. Its
 * height follows the content, and it is never hidden.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Eto.Drawing;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Internal.OptionsPages
{
  class DisplayModeOptionsSection : EtoCollapsibleSection
  {
    LocalizeStringPair m_caption;
    DisplayAttributesOptionsViewModel m_view_model;
    public override LocalizeStringPair Caption => m_caption;
    public override int SectionHeight => Content.Height;
    public override bool Hidden => false;

    public DisplayModeOptionsSection(DisplayAttributesOptionsViewModel vm)
    {
      m_view_model = vm;
      m_caption = new LocalizeStringPair("Display mode options", LOC.STR("Display mode options"));

      var bg_color = ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.UIDockBarTabBorderLine).ToEto();
      var text_color = ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.UIText).ToEto();

      var options_list = new OptionsList() 
      {
        Padding = new Padding(2, 2, 2, 10)
      };

      // The text is bound to SelectedDisplayMode of whatever data context the label inherits; the
      // view model passed to the constructor is stored but not used by the binding itself.
      var name = new Label()
      {
        Wrap = WrapMode.None,
        BackgroundColor = bg_color,
        TextColor = text_color,
        Height = 24,
      }.BindDataContext(label => label.Text, (DisplayAttributesOptionsViewModel m) => m.SelectedDisplayMode);

      options_list.AddSectionItem(LOC.STR("Name"), name, 2);

      Content = options_list;
    }
  }
}
