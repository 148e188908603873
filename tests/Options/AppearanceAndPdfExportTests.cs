using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class AppearanceAndPdfExportTests
  {
    // Off Windows and Mac the Appearance page from the options hook shows the colour schemes.
    // At the host's default colours it shows "Light"; after a Cancel there, picking "Dark" (then
    // "Light" from custom colours) switches the mode, writes the scheme's colours and shows the
    // scheme's list; the page opened again shows that scheme, and picking "Custom" there shows
    // the custom colours.
    [Fact]
    public void Colors_PickDarkThenCustom()
    {
      EtoApp.Ensure();
      bool before = AdvancedSettings.DarkMode;
      Rhino.UI.DefaultColors.RestoreDefaultColors(); // theme colours another page's Cancel stored
      AppearanceSettings.UpdateFromState(AppearanceSettings.GetDefaultState());
      AdvancedSettings.DarkMode = false;
      using (ShowColors(out var radios, out _, out var page))
      {
        Assert.Equal("Light", radios.Single(r => r.Checked).Text);
        page.OnCancel();
      }
      foreach (var (mode, dark) in new[] { ("Dark", true), ("Light", false) })
      {
        using (ShowColors(out var radios, out var lists, out _))
        {
          radios.Single(r => r.Text == mode).Checked = true;
          Assert.Equal(dark, AdvancedSettings.DarkMode);
          Assert.Equal(AppearanceSettings.GetDefaultState(dark).CommandPromptBackgroundColor.ToArgb(), AppearanceSettings.CommandPromptBackgroundColor.ToArgb());
          Assert.Equal(new[] { false, true }, lists.Select(l => l.Visible));
        }
        using (ShowColors(out var radios, out var lists, out _))
        {
          Assert.Equal(mode, radios.Single(r => r.Checked).Text);
          radios.Single(r => r.Text == "Custom").Checked = true;
          Assert.Equal(new[] { true, false }, lists.Select(l => l.Visible));
        }
      }
      AdvancedSettings.DarkMode = before;
    }

    static Form ShowColors(out List<RadioButton> radios, out List<OptionsList> lists, out OptionsPageHost page)
    {
      page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Appearance");
      var control = (Container)page.PageControl;
      var window = new Form { Content = control };
      window.Show();
      page.OnActivate(true);
      radios = control.Children.OfType<RadioButtonList>().Single().Children.OfType<RadioButton>().ToList();
      lists = control.Children.OfType<ColorsPanel>().Single().Children.OfType<OptionsList>().ToList();
      return window;
    }

    // Export PDF with "Layouts" chosen hands the host one (page name, capture settings) pair
    // per layout of the document.
    [Fact]
    public void ExportPdf_LayoutsChosen_OneCapturePerLayout()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var pages = new[] { doc.Views.AddPageView("Page 1"), doc.Views.AddPageView("Page 2") };
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog>().Last(w => !w.IsDisposed && w.Visible);
        dialog.Children.OfType<RadioButton>().Single(r => r.Text == "Layouts").Checked = true;
        dialog.DefaultButton.PerformClick();
      });

      var captures = PrintDialogUi.EtoExportPdf(doc.RuntimeSerialNumber, PersistentSettings.FromPlugInId(Guid.NewGuid()), false);

      Assert.Equal(new[] { "Page 1", "Page 2" }, captures.Select(c => c.Key));
      Assert.Equal(pages.Select(p => p.MainViewport.Id), captures.Select(c => c.Value.ViewportId));
    }

    // Off Windows, Cancel on the Appearance page puts back the colour scheme picked on it.
    [Fact]
    public void Appearance_CancelRevertsDarkMode()
    {
      EtoApp.Ensure();
      bool before = AdvancedSettings.DarkMode;
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Appearance");
      var control = (Container)page.PageControl;
      using (var window = new Form { Content = control })
      {
        window.Show();
        control.Children.OfType<RadioButton>().Single(r => r.Text == (before ? "Light" : "Dark")).Checked = true;
      }
      Assert.Equal(!before, AdvancedSettings.DarkMode);

      page.OnCancel();
      Assert.Equal(before, AdvancedSettings.DarkMode);
    }
  }
}
