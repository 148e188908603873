using System;
using System.Linq;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;
using Rhino.UI.TabPanels;
using Xunit;

namespace Rhino.Tests.RuiIo
{
  /// <summary>
  /// The old-layout Eto ribbon as the host reaches it through the old layout's named callbacks, built
  /// from the Standard group of the default RUI embedded in the library (002_Rhino/resources/default.rui).
  /// </summary>
  public class OldRibbonTests
  {
    const string NC = "Rhino.UI.TabPanels.NamedCallbacks.";
    static readonly Guid StandardDockBarId = new Guid("c7da84fc-0000-4000-8000-0000000000e1");

    /// <summary>Asks for the ribbon as the host does, with UseEtoRibbonBar on; returns the args answered.</summary>
    static NamedParametersEventArgs GetRibbon()
    {
      EtoApp.Ensure();
      var advanced = PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced");
      advanced.SetBool("UseEtoRibbonBar", true);
      NamedCallbacks.SetNamedCallbacks();
      var args = new NamedParametersEventArgs();
      args.Set("documentRuntimeSerialNumber", RhinoDoc.Create(null).RuntimeSerialNumber);
      args.Set("tabPanelToGet", 0);
      try { HostUtils.ExecuteNamedCallback(NC + "GetRhinoUITabPanel", args); }
      finally { advanced.SetBool("UseEtoRibbonBar", false); }
      return args;
    }

    static TabPanelCollectionControl Panel(NamedParametersEventArgs args)
    {
      Assert.True(args.TryGetWindowHandle("view", out var view));
      return (TabPanelCollectionControl)UI.StackedDialogPage.Service.Pages[view];
    }

    // The host asks for the Standard ribbon; it gets the group's dock bar, a serial number and a
    // window whose selected tab shows the Standard toolbar's buttons.
    [Fact]
    public void GetRhinoUITabPanel_ShowsStandardButtons()
    {
      using (var args = GetRibbon())
      {
        Assert.True(args.TryGetGuid("dockBarId", out var dockBarId));
        Assert.Equal(StandardDockBarId, dockBarId);
        Assert.True(args.TryGetUnsignedInt("runtimeSerialNumber", out _));
        var panel = Panel(args);
        Assert.Equal("Standard", panel.Controller.SelectedItem.EnglishText);
        Assert.Equal(new[] { "New", "Open" }, panel.Children.OfType<RuiToolBarControlItem>().Select(i => i.ButtonTextString));
      }
    }

    // The core hides, shows and finally deallocates the ribbon by dock bar and serial number.
    [Fact]
    public void MessageFromCore_HidesShowsAndDeallocates()
    {
      using (var args = GetRibbon())
      {
        var panel = Panel(args);
        args.TryGetUnsignedInt("runtimeSerialNumber", out var serial);
        args.TryGetGuid("dockBarId", out var dockBarId); // the host hands back the id it was given
        void Send(int message)
        {
          using (var m = new NamedParametersEventArgs())
          {
            m.Set("dockBarId", dockBarId);
            m.Set("message", message);
            m.Set("runtimeSerialNumber", serial);
            HostUtils.ExecuteNamedCallback(NC + "MessageFromCore", m);
          }
        }
        Send(3); // Hide
        Assert.False(panel.Visible);
        Send(1); // WillShow
        Assert.True(panel.Visible);
        Send(0); // Dealloc
        Assert.Empty(panel.Controller.Items);
      }
    }

    // Shift + right click on a ribbon button opens the button editor on that button's command;
    // the text, display style and left script and tooltip set there reach the button's item on OK.
    [Fact]
    public void ShiftRightClick_OpensButtonEditorOnTheButton()
    {
      using (var args = GetRibbon())
      {
        var button = Panel(args).Children.OfType<RuiToolBarControlItem>().First();
        string shown = null;
        Application.Instance.AsyncInvoke(() =>
        {
          var editor = Application.Instance.Windows.OfType<RuiToolBarControlItemEditor>().Single(w => w.Visible);
          shown = string.Join("|", editor.Children.OfType<RichTextArea>().Select(t => t.Text));
          var text = editor.Children.OfType<TextBox>().Single(t => !t.ReadOnly);
          text.Text = "Fresh page";
          editor.Children.OfType<EnumRadioButtonList<ItemDisplayStyle>>().Single().SelectedKey = "1"; // Text
          var left = ((RuiToolBarControlItemEditorModel)text.DataContext).LeftMacro; // the command panels are read-only
          (left.Script, left.ToolTip) = ("_New _Enter", "A fresh page");
          editor.DefaultButton.PerformClick();
        });
        var callback = (Control.ICallback)((Eto.ICallbackSource)button).Callback;
        callback.OnMouseDown(button, new MouseEventArgs(MouseButtons.Alternate, Keys.Shift, new Eto.Drawing.PointF(1, 1)));
        Assert.Equal("_New|", shown);
        Assert.Equal(("Fresh page", ItemDisplayStyle.Text, false, "_New _Enter", "A fresh page"),
          (button.ToolBarItem.Text.Text, button.ToolBarItem.DisplayStyle, button.ToolBarItem.DisplayModeFromParent, button.LeftMacro.Script, button.LeftMacro.ToolTipString));
      }
    }

    /// <summary>A file whose Main toolbar has one button, running mainScript, linked to the Lines toolbar,
    /// whose one button runs macro (_Line).</summary>
    static RuiFile LinkedFile(string mainScript, Guid lines, Guid macro)
    {
      var main = Guid.NewGuid();
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rui");
      System.IO.File.WriteAllText(path, "<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"" + Guid.NewGuid() + "\"><macros>" +
        "<macro_item guid=\"" + main + "\"><text><locale_1033>Lines</locale_1033></text><script>" + mainScript + "</script></macro_item>" +
        "<macro_item guid=\"" + macro + "\"><text><locale_1033>Line</locale_1033></text><script>_Line</script></macro_item></macros><tool_bars>" +
        "<tool_bar guid=\"" + Guid.NewGuid() + "\"><text><locale_1033>Main</locale_1033></text><tool_bar_item guid=\"" + Guid.NewGuid() + "\">" +
        "<left_macro_id>" + main + "</left_macro_id><link>" + lines + "</link></tool_bar_item></tool_bar>" +
        "<tool_bar guid=\"" + lines + "\"><text><locale_1033>Lines</locale_1033></text><tool_bar_item guid=\"" + Guid.NewGuid() + "\">" +
        "<left_macro_id>" + macro + "</left_macro_id></tool_bar_item></tool_bar></tool_bars></RhinoUI>");
      return RuiFile.FromFileName(path);
    }

    static void Press(Control control, bool release)
    {
      var callback = (Control.ICallback)((Eto.ICallbackSource)control).Callback;
      var e = new MouseEventArgs(MouseButtons.Primary, Keys.None, new Eto.Drawing.PointF(1, 1));
      callback.OnMouseDown(control, e);
      if (release) { callback.OnMouseUp(control, e); }
    }

    // A button linked to another toolbar, with no command of its own, opens that toolbar as a
    // fly-out at a click; a click on the fly-out's button runs its command and the linked button
    // takes that command.
    [Fact]
    public void FlyoutButtonClick_LinkedButtonTakesItsCommand()
    {
      EtoApp.Ensure();
      Guid lines = Guid.NewGuid(), macro = Guid.NewGuid();
      var file = LinkedFile("", lines, macro);
      var main = new RuiToolBarControl(file.ToolBars.Collection.Values.Single(t => t.Id != lines));
      var button = main.Children.OfType<RuiToolBarControlItem>().Single();
      Press(button, true);
      Application.Instance.RunIteration();
      var flyout = Application.Instance.Windows.OfType<RuiToolBarFlyoutControl>().Single(w => w.Visible);
      try
      {
        Press(flyout.ContentToolBarControl.Children.OfType<RuiToolBarControlItem>().Single(), true);
        Assert.Equal("_Line", UnsafeNativeMethods.ToolBarButtonClicks.Last().Item1);
        Assert.Equal(macro, button.ToolBarItem.LeftMacroId);
      }
      finally { flyout.Close(); }
    }

    // A linked button with a command of its own opens its fly-out when held; pressed and released
    // once before being held, it still opens one fly-out, not two.
    [Fact]
    public void HoldLinkedButtonAfterAClick_OpensOneFlyout()
    {
      EtoApp.Ensure();
      var lines = Guid.NewGuid();
      var file = LinkedFile("_Polyline", lines, Guid.NewGuid());
      var button = new RuiToolBarControl(file.ToolBars.Collection.Values.Single(t => t.Id != lines)).Children.OfType<RuiToolBarControlItem>().Single();
      Press(button, true);
      Press(button, false);
      Application.Instance.RunIteration();
      var flyouts = Application.Instance.Windows.OfType<RuiToolBarFlyoutControl>().Where(w => w.Visible).ToList();
      flyouts.ForEach(f => f.Close());
      Assert.Single(flyouts);
    }

    // The button editor's link list: two toolbars with the same title are both listed, after "(No link)".
    [Fact]
    public void ButtonEditorLinkList_ListsToolbarsWithTheSameTitle()
    {
      EtoApp.Ensure();
      string ToolBar() => "<tool_bar guid=\"" + Guid.NewGuid() + "\"><text><locale_1033>Draw</locale_1033></text></tool_bar>";
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rui");
      System.IO.File.WriteAllText(path, "<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"" + Guid.NewGuid() + "\"><tool_bars>" +
        ToolBar() + ToolBar() + "</tool_bars></RhinoUI>");
      var list = new RuiToolBarDropDown();
      list.LoadToolBars(RuiFile.FromFileName(path), Guid.Empty);
      Assert.Equal(new[] { "Draw", "Draw" }, list.Items.Skip(1).Select(i => i.Text));
    }

    // The button editor on a button whose icon sits in the file's bitmap table (no sheet drawn, so
    // it has no preview): a dark SVG imported while the dark option is auto-convert becomes the
    // dark preview.
    [Fact]
    public void ButtonEditorImportDarkSvg_ShowsTheImportedImage()
    {
      EtoApp.Ensure();
      Guid macro = Guid.NewGuid(), bitmap = Guid.NewGuid();
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      System.IO.File.WriteAllText(path + ".rui", "<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"" + Guid.NewGuid() + "\"><macros>" +
        "<macro_item guid=\"" + macro + "\" bitmap_id=\"" + bitmap + "\"><script>_Line</script></macro_item></macros><tool_bars>" +
        "<tool_bar guid=\"" + Guid.NewGuid() + "\"><text><locale_1033>Main</locale_1033></text><tool_bar_item guid=\"" + Guid.NewGuid() + "\">" +
        "<left_macro_id>" + macro + "</left_macro_id></tool_bar_item></tool_bar></tool_bars><bitmaps>" +
        "<large_bitmap item_width=\"32\" item_height=\"32\"><bitmap_item guid=\"" + bitmap + "\" index=\"0\"/></large_bitmap></bitmaps></RhinoUI>");
      System.IO.File.WriteAllText(path + ".svg", "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"32\" height=\"32\"/>");
      var toolBar = RuiFile.FromFileName(path + ".rui").ToolBars.Collection.Values.Single();
      var model = new RuiToolBarControlItemEditorModel(new RuiToolBarControlItem(toolBar.Collection.Values.Single()));
      Assert.Equal(RuiPreviewImage.DarkModeOption.AutoConvert, model.DarkMode);
      model.ImportSvgFile(path + ".svg", true);
      Assert.NotNull(model.DarkPreviewImage);
    }

    // The command prompt's overflow panel shows content too tall for its strip in a popup; taken
    // out of its window and put back, with the content still too tall, it shows it there again.
    [Fact]
    public void OverflowPanel_ReloadedWhileTooTall_ShowsContentInPopup()
    {
      EtoApp.Ensure();
      var content = new Panel { Size = new Eto.Drawing.Size(50, 50) };
      var overflow = new UI.Internal.DockBars.CommandBars.OverflowPanel { GetAvailableSize = () => new Eto.Drawing.SizeF(100, 10), Content = content };
      var form = new Form { Content = overflow };
      form.Show();
      try
      {
        Application.Instance.RunIteration();
        Assert.True(content.ParentWindow?.Visible);
        form.Content = null;
        form.Content = overflow;
        Application.Instance.RunIteration();
        Assert.True(content.ParentWindow?.Visible);
      }
      finally { form.Close(); }
    }

    // A popup that fits neither aligned to the strip's top nor to its bottom, in a window with more
    // room above the strip than below, ends at the strip's bottom and grows upward.
    [Fact]
    public void OverflowPopup_WithMoreRoomAbove_GrowsUpward()
    {
      EtoApp.Ensure();
      var overflow = new UI.Internal.DockBars.CommandBars.OverflowPanel();
      new Form { Content = overflow, Bounds = new Eto.Drawing.Rectangle(0, 0, 100, 1000) };
      var top = typeof(UI.Internal.DockBars.CommandBars.OverflowPanel).GetMethod("GetPopupTop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .Invoke(overflow, new object[] { new Eto.Drawing.RectangleF(0, 700, 100, 50), 200f });
      Assert.Equal(550f, top);
    }
  }
}
