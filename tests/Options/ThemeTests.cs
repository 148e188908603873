using Rhino.UI;
using Rhino.UI.Theme;
using Xunit;

namespace Rhino.Tests.Options
{
  public class ThemeTests
  {
    const string Key = "Content.Button.Enabled.Background";

    // A fresh content zone reads the settings now (the shared one is built once per run).
    static ContentThemeZone NewContentZone() => new ContentThemeZone("Content");

    // A theme colour is looked up by its name: the user's setting when there is one, else the
    // default colour of that name.
    [Fact]
    public void ContentButtonBackground_ComesFromSettingElseDefault()
    {
      var settings = PersistentSettings.RhinoAppSettings.AddChild("UI").AddChild("ThemeSettings");
      settings.DeleteItem(Key);
      Assert.Equal(DefaultColors.GetDefaultColor(Key).Value, NewContentZone().Button.Enabled.Background);

      settings.SetColor(Key, System.Drawing.Color.FromArgb(255, 10, 20, 30));
      try
      {
        Assert.Equal(Eto.Drawing.Color.FromArgb(10, 20, 30), NewContentZone().Button.Enabled.Background);
      }
      finally
      {
        settings.DeleteItem(Key);
      }
    }

    // The entries a zone lists include each scrollbar state's thumb colour, with its value.
    [Fact]
    public void ContentZone_ListsTheScrollbarThumbColour()
    {
      var zone = NewContentZone();

      var thumb = Assert.Single(zone.Enumerate(), e => e.Id.EndsWith("Scrollbar.Enabled.Thumb"));
      Assert.Equal(zone.Scrollbar.Enabled.Thumb, thumb.Value);
    }
  }
}
