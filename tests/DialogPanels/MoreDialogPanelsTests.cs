using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;
using Rhino.UI.DialogPanels;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.DialogPanels
{
  /// <summary>
  /// More dialog panels as the host reaches them: panels from Core.Register's registration,
  /// command dialogs from the named callbacks Initialization.Initialize() registers, and the colour
  /// hooks it hands to the native core.
  /// </summary>
  public class MoreDialogPanelsTests
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      return RhinoDoc.Create(null);
    }

    /// <summary>The panel the host creates for the document from Core.Register's registration.</summary>
    static T OpenPanel<T>(RhinoDoc doc)
    {
      Core.Register();
      return (T)Panels.GetPanel(typeof(T).GUID, doc);
    }

    /// <summary>Plays the user on the dialog the next modal loop shows.</summary>
    static void WhenShown<T>(Action<T> user) where T : Window
      => Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<T>().Last()));

    static NamedParametersEventArgs DocArgs(uint serial)
    {
      var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", serial);
      return args;
    }

    // From the Layers panel's section-style cell, picking the document style S1 in the
    // Section Style dialog and pressing OK gives layer A that style.
    [Fact]
    public void SectionStyleDialogSetsTheLayerStyle()
    {
      var doc = NewDoc();
      doc.Layers.Add(new Layer { Name = "A" });
      // a solid black style, its colours as the host hands them (plain ARGB values)
      var black = System.Drawing.Color.FromArgb(255, 0, 0, 0);
      var s1 = doc.SectionStyles.Add(new SectionStyle
      {
        Name = "S1", HatchPatternColor = black, HatchPatternPrintColor = black, BackgroundFillMode = SectionBackgroundFillMode.SolidColor, BackgroundFillColor = black,
        BackgroundFillPrintColor = black, BoundaryColor = black, BoundaryPrintColor = black
      });
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      var a = doc.Layers.First(l => l.Name == "A");
      vm.SelectedItems = new object[] { vm.LayerItemCollection.FindLayerItem(a.Index) };

      WhenShown<SectionStyleCommandDialog>(dialog =>
      {
        var style = (SectionStyleViewModel)dialog.DataContext;
        style.SelectedSectionStyleIndex = style.SectionStylesCollection.ToList().FindIndex(x => x.Name == "S1");
        dialog.DefaultButton.PerformClick();
      });
      vm.ChangeLayerSectionStyle(a);
      Assert.Equal(s1, doc.Layers.First(l => l.Name == "A").SectionStyleIndex);
    }

    // Cancelling the Section Style dialog of a selected object leaves the document's object
    // alive.
    [Fact]
    public void SectionStyleDialogKeepsTheSelectedObject()
    {
      var doc = NewDoc();
      var obj = new RhinoObject { ObjectType = ObjectType.Curve };
      doc.Objects.AddRhinoObject(obj);
      var dialog = new SectionStyleCommandDialog(doc.RuntimeSerialNumber, new SectionStyle(), new System.Collections.Generic.List<RhinoObject> { obj }, SectionStyleDialogMode.Objects);
      WhenShown<SectionStyleCommandDialog>(d => d.AbortButton.PerformClick());
      dialog.ShowModal();
      Assert.False(obj.Disposed);
    }

    // New in the Linetypes panel adds "Linetype 01" to the document's linetype table.
    [Fact]
    public void LinetypesPanelAddsANewLinetype()
    {
      var doc = NewDoc();
      var panel = OpenPanel<LinetypesCommandPanel>(doc);
      panel.ViewModel.AddCommand();
      Assert.NotNull(doc.Linetypes.FindName("Linetype 01"));
    }

    // The Layouts panel lists the document's two layouts; renaming a row renames the layout.
    [Fact]
    public void LayoutsPanelListsAndRenamesLayouts()
    {
      var doc = NewDoc();
      var page = doc.Views.AddPageView("Page 1");
      doc.Views.AddPageView("Page 2");
      var panel = OpenPanel<LayoutsPanel>(doc);
      var vm = (LayoutsPanelViewModel)typeof(LayoutsPanel).GetProperty("ViewModel", Any).GetValue(panel);
      vm.FillCollection();
      var items = vm.LayoutItemCollection.AllPageItems();
      Assert.Equal(2, items.Length);

      var item = items.Single(i => i.PageView == page);
      item.DisplayName = "A";
      vm.ChangePageViewName(item);
      Assert.Equal("A", page.PageName);
    }

    // With Dynamic Help on, a command that begins loads its page from the web help address.
    [Fact]
    public void HelpPanelFollowsTheRunningCommand()
    {
      var doc = NewDoc();
      Core.Register();
      Rhino.ApplicationSettings.GeneralSettings.AutoUpdateCommandHelp = true;
      Panels.OpenPanel(typeof(CommandHelpPanel).GUID);
      var panel = (CommandHelpPanel)Panels.GetPanel(typeof(CommandHelpPanel).GUID, doc);
      Rhino.Commands.Command.IsCommandRunning = true;
      try
      {
        Rhino.Commands.Command.RaiseBeginCommand(new Rhino.Commands.CommandEventArgs(doc, "Circle", Guid.NewGuid(), Rhino.Commands.Result.Nothing));
      }
      finally
      {
        Rhino.Commands.Command.IsCommandRunning = false;
        panel.UnHookEvents();
      }
      var web = (WebView)typeof(CommandHelpPanel).GetField("m_webView", Any).GetValue(panel);
      Assert.StartsWith("https://www.help.example/go/help/rhino/", web.Url.ToString());
      Assert.Contains("path=commands/circle.htm", Uri.UnescapeDataString(web.Url.ToString()));
    }

    // With internet access off, the Tutorials panel lists only the notice and downloads nothing.
    [Fact]
    public void TutorialsPanelShowsTheNoticeWithoutInternet()
    {
      var doc = NewDoc();
      RhinoApp.IsInternetAccessAllowed = false;
      try
      {
        var panel = OpenPanel<TutorialsPanel>(doc);
        var vm = (TutorialsViewModel)panel.DataContext;
        vm.PopulateTopics();
        Assert.Equal("Internet Access Disabled. Contact your IT Department.", Assert.Single(vm.Topics.Children.OfType<TutorialItem>()).Description);
      }
      finally
      {
        RhinoApp.IsInternetAccessAllowed = true;
      }
    }

    // An address typed into the Web Browser panel opens with http:// added; Home goes to the
    // vendor's page.
    [Fact]
    public void WebBrowserPanelNavigatesToTheTypedAddress()
    {
      var doc = NewDoc();
      var panel = OpenPanel<WebBrowserPanel>(doc);
      var web = (WebView)typeof(WebBrowserPanel).GetField("m_webview", Any).GetValue(panel);
      var address = (TextBox)typeof(WebBrowserPanel).GetField("m_textbox", Any).GetValue(panel);
      address.Text = " www.vendor.example/docs/ ";
      typeof(WebBrowserPanel).GetMethod("OnTextBoxKeyDown", Any).Invoke(panel, new object[] { address, new KeyEventArgs(Keys.Enter, KeyEventType.KeyDown) });
      Assert.Equal("http://www.vendor.example/docs/", web.Url.AbsoluteUri);

      var home = typeof(WebBrowserPanel).GetField("m_home", Any).GetValue(panel);
      typeof(Rhino.UI.Controls.ImageButton).GetMethod("OnClick", Any).Invoke(home, new object[] { EventArgs.Empty });
      Assert.Equal("https://www.vendor.example/", web.Url.AbsoluteUri);
    }

    // The Markups panel lists the document's two markups; Delete removes the selected one.
    [Fact]
    public void MarkupsPanelListsAndDeletesMarkups()
    {
      var doc = NewDoc();
      doc.Markups.Add(new Markup { Name = "M1" });
      doc.Markups.Add(new Markup { Name = "M2" });
      var panel = OpenPanel<MarkupsPanel>(doc);
      var grid = (GridView)typeof(MarkupsPanel).GetField("gridView", Any).GetValue(panel);
      typeof(MarkupsPanel).GetMethod("UpdateDataStore", Any).Invoke(panel, null);
      Assert.Equal(2, grid.DataStore.Count());

      grid.SelectedRow = 0;
      typeof(MarkupsPanel).GetMethod("DeleteMarkups", Any).Invoke(panel, null);
      Assert.Equal(1, doc.Markups.Count(m => !m.IsDeleted));
    }

    delegate IntPtr CreateNavigation(Guid hostId, uint documentSerialNumber);
    delegate void UpdateNavigation(Guid hostId, uint documentSerialNumber, Guid currentPanelTypeId, IntPtr panelIds);

    /// <summary>The hook the native side keeps (Mono hands back the library's own delegate for it).</summary>
    static Delegate NavigationHook<T>(string parameter) where T : Delegate
      => Marshal.GetDelegateForFunctionPointer(RhcStandIn_GetHook("RhinoPanelsIInterop_SetNavigationPanelHooks." + parameter), typeof(T));

    // The native panel host creates a navigation strip through the hook Core.Register hands
    // it; a second create for the same host disposes the first strip, and an update with three
    // registered panels shows three buttons.
    [Fact]
    public void NavigationHooksBuildTheStrip()
    {
      var doc = NewDoc();
      Core.Register();
      var strips = (System.Collections.Generic.Dictionary<Guid, NavigationPanel>)typeof(NavigationController).GetProperty("NavigationPanels", Any).GetValue(null);
      var create = NavigationHook<CreateNavigation>("createManagedNavigationControl");
      var update = NavigationHook<UpdateNavigation>("updateManagedNavigationControl");
      var host = Guid.NewGuid();

      create.DynamicInvoke(host, doc.RuntimeSerialNumber);
      var first = strips[host];
      create.DynamicInvoke(host, doc.RuntimeSerialNumber);
      Assert.True(first.IsDisposed);
      Assert.NotSame(first, strips[host]);

      using (var ids = new SimpleArrayGuid(new[] { typeof(LayersPanel).GUID, typeof(NotesPanel).GUID, typeof(OSnapPanel).GUID }))
        update.DynamicInvoke(host, doc.RuntimeSerialNumber, typeof(LayersPanel).GUID, ids.ConstPointer());
      Assert.Equal(3, strips[host].GridLayout.Items.Count);
    }

    // The SubD sweep and loft callbacks answer Failure for an unknown document and show
    // no dialog; for a document, OK in the dialog answers Success.
    [Theory]
    [InlineData("ShowSweep1SubDCommandDialog")]
    [InlineData("ShowSweep2SubDCommandDialog")]
    [InlineData("ShowLoftSubDCommandDialog")]
    public void SubDOptionsCallbacksAnswerTheResult(string callback)
    {
      var doc = NewDoc();
      Rhino.UI.Runtime.Initialization.Initialize();

      var unknown = DocArgs(uint.MaxValue - 1);
      Assert.True(HostUtils.ExecuteNamedCallback(callback, unknown));
      Assert.True(unknown.TryGetInt("result", out int failed));
      Assert.Equal((int)Rhino.Commands.Result.Failure, failed);

      var args = DocArgs(doc.RuntimeSerialNumber);
      WhenShown<Rhino.UI.Forms.CommandDialog>(dialog => dialog.DefaultButton.PerformClick());
      Assert.True(HostUtils.ExecuteNamedCallback(callback, args));
      Assert.True(args.TryGetInt("result", out int ok));
      Assert.Equal((int)Rhino.Commands.Result.Success, ok);
    }

    // The Bridge dialog sends all four values to the native command when the segments
    // change, and closing it from the host's callback tells the command it was cancelled.
    [Fact]
    public void BridgeDialogSendsItsValuesToTheCommand()
    {
      var doc = NewDoc();
      Rhino.UI.Runtime.Initialization.Initialize();
      var args = DocArgs(doc.RuntimeSerialNumber);
      args.Set("join_value", true);
      args.Set("crease_value", false);
      args.Set("segments_value", 2);
      args.Set("straightness_value", 1.0);
      UnsafeNativeMethods.BridgeUpdates.Clear();
      UnsafeNativeMethods.BridgeCloses.Clear();

      Assert.True(HostUtils.ExecuteNamedCallback("ShowBridgeForm", args));
      var dialog = Application.Instance.Windows.OfType<BridgeCommandDialog>().Last();
      var segments = (Rhino.UI.Controls.NumericUpDownWithUnitParsing)typeof(BridgeCommandDialog).GetField("m_segments_ud", Any).GetValue(dialog);
      segments.Value = 4;
      Assert.Equal(Tuple.Create(true, false, 4, 1.0), UnsafeNativeMethods.BridgeUpdates.Last());
      Assert.True(args.TryGetInt("segments_value", out int sent) && sent == 4);

      Assert.True(HostUtils.ExecuteNamedCallback("CloseBridgeForm", args));
      Assert.Equal(new[] { 1 }, UnsafeNativeMethods.BridgeCloses);
    }

    // A straightness typed in the Bridge slider's box (double-click on the marker) and
    // confirmed with Enter, which closes the box, is the one sent to the command.
    [Fact]
    public void BridgeStraightnessTypedInTheSliderBoxIsKept()
    {
      var doc = NewDoc();
      Rhino.UI.Runtime.Initialization.Initialize();
      var args = DocArgs(doc.RuntimeSerialNumber);
      args.Set("segments_value", 2);
      args.Set("straightness_value", 1.0);
      Assert.True(HostUtils.ExecuteNamedCallback("ShowBridgeForm", args));
      var dialog = Application.Instance.Windows.OfType<BridgeCommandDialog>().Last();
      var slider = typeof(BridgeCommandDialog).GetField("m_straightness_slider", Any).GetValue(dialog);
      var draw = (Rhino.UI.Controls.GenericSliderDraw)typeof(Rhino.UI.Controls.Slider).GetField("m_slider", Any).GetValue(slider);
      typeof(Rhino.UI.Controls.GenericSliderDraw).GetMethod("OnMouseDoubleClick", Any).Invoke(draw, new object[] { new MouseEventArgs(MouseButtons.Primary, Keys.None, Eto.Drawing.PointF.Empty) });
      var box = (Rhino.UI.Controls.TextEditBox)typeof(Rhino.UI.Controls.GenericSliderDraw).GetField("m_text_box", Any).GetValue(draw);
      UnsafeNativeMethods.BridgeUpdates.Clear();

      box.Value = 50;
      ((Control.ICallback)((Eto.ICallbackSource)box).Callback).OnKeyDown(box, new KeyEventArgs(Keys.Enter, KeyEventType.KeyDown));
      box.Close();
      HostUtils.ExecuteNamedCallback("CloseBridgeForm", args);

      Assert.Equal(0.5, UnsafeNativeMethods.BridgeUpdates.Last().Item4);
      Assert.True(args.TryGetDouble("straightness_value", out double sent) && sent == 0.5);
    }

    delegate int ThemeColorHook(string key, bool darkMode);
    delegate int PaintColorHook(bool dark, int paintColor);

    // The colour hooks Initialize() hands to the native core answer ErrorARGB (123456789)
    // for an unknown theme key and an unknown paint colour.
    [Fact]
    public void ColourHooksAnswerErrorForUnknownKeys()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      Rhino.UI.Runtime.Initialization.Initialize();
      var theme = Marshal.GetDelegateForFunctionPointer(RhcStandIn_GetHook("CRhinoUiHooks_SetGetThemeColorHook.proc"), typeof(ThemeColorHook));
      var paint = Marshal.GetDelegateForFunctionPointer(RhcStandIn_GetHook("CRhinoUiHooks_SetGetDefaultPaintColorHook.proc"), typeof(PaintColorHook));
      Assert.Equal(123456789, theme.DynamicInvoke("no.such.key", false));
      Assert.Equal(123456789, paint.DynamicInvoke(false, 9999));
    }

    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_CallEventLoggingCallback(IntPtr category, IntPtr action, IntPtr label, uint value);

    // A usage event from the native core is refused while internet access is off; with it on
    // and usage statistics enabled, ("View","Zoom","Extents",3) is recorded as "View.Zoom.Extents" = 3.
    [Fact]
    public void UsageEventsFromTheCoreAreRecorded()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      Rhino.UI.Runtime.Initialization.Initialize();
      var category = new StringWrapper("View");
      var action = new StringWrapper("Zoom");
      var label = new StringWrapper("Extents");
      // the library's own usage-statistics switch (the host stand-in has a same-named one)
      var statistics = typeof(RhinoAnalytics).Assembly.GetType("Rhino.UI.Analytics").GetProperty("UsageStatisticsEnabled");
      try
      {
        statistics.SetValue(null, true);
        RhinoApp.IsInternetAccessAllowed = false;
        Assert.Equal(0, RhcStandIn_CallEventLoggingCallback(category.ConstPointer, action.ConstPointer, label.ConstPointer, 3));
        RhinoApp.IsInternetAccessAllowed = true;
        Assert.Equal(1, RhcStandIn_CallEventLoggingCallback(category.ConstPointer, action.ConstPointer, label.ConstPointer, 3));
      }
      finally
      {
        statistics.SetValue(null, false);
        RhinoApp.IsInternetAccessAllowed = true;
      }
      var data = (System.Collections.Generic.Dictionary<string, object>)typeof(RhinoAnalytics).GetField("m_data", Any).GetValue(RhinoAnalytics.Instance);
      Assert.Equal(3, data["View.Zoom.Extents"]);
    }

    // The core's "AnalyticsAddListValue" callback appends each value to the key's list.
    [Fact]
    public void AnalyticsListValuesFromTheCoreAreAppended()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      foreach (var value in new[] { "A.rhp", "B.rhp" })
      {
        using (var args = new NamedParametersEventArgs())
        {
          args.Set("key", "test.plugins");
          args.Set("value", value);
          HostUtils.ExecuteNamedCallback("AnalyticsAddListValue", args);
        }
      }
      var data = (System.Collections.Generic.Dictionary<string, object>)typeof(RhinoAnalytics).GetField("m_data", Any).GetValue(RhinoAnalytics.Instance);
      Assert.Equal(new object[] { "A.rhp", "B.rhp" }, (System.Collections.Generic.List<object>)data["test.plugins"]);
    }
  }
}
