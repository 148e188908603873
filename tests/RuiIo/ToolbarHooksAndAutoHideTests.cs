using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Xml;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using Xunit;
using Consts = UnsafeNativeMethods.ToolbarFileConstants;
using RuiConsts = UnsafeNativeMethods.RuiFileFunctionConsts;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.RuiIo
{
  /// <summary>The toolbar hooks as the native core reaches them, and an auto-hiding dock site.</summary>
  public class ToolbarHooksAndAutoHideTests
  {
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_CallRuiSizeHook(int commandId, int mode, double[] point);

    static string DataFile(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", name);

    // Old toolbars (CRhToolbarHooks): Platforms.rui holds a Mac-only toolbar and one for all
    // platforms; the native core counts the toolbars here (1), then asks for ids 0..count-1 and
    // gets the supported one, not the Mac-only one.
    [Fact]
    public void ToolBarIdByIndex_SkipsToolBarsOfOtherPlatform()
    {
      EtoApp.Ensure();
      var path = Path.Combine(Path.GetTempPath(), "toolbar-hooks-" + Guid.NewGuid().ToString("N"), "Platforms.rui");
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.Copy(DataFile("Platforms.rui"), path);
      CRhToolbarHooks.SetHooks();
      Guid fileId;
      using (var wrapper = new StringWrapper(path))
        fileId = RhcStandIn_CallRuiGuidHook((int)ToolBarCommandIdType.LinkToFile, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)ToolBarCommandIdType.FileToolBarCount, fileId, Guid.Empty, IntPtr.Zero, 0));
      Assert.Equal(new Guid("7c2d1e4f-3a5b-4d6c-8e9f-0000000000b2"),
        RhcStandIn_CallRuiGuidHook((int)ToolBarCommandIdType.FileToolBarIdByToolBarIndex, IntPtr.Zero, fileId, Guid.Empty, Guid.Empty, 0));
    }

    // The native core sets the toolbar image size, then gets it back; it opens a .rui and
    // asks for a button's dark SVG by the icon's id.
    [Fact]
    public void ImageSizeKept_DarkSvgById()
    {
      var before = TabPanelSettings.ToolBarImageSize;
      CRhNewToolbarHooks.SetHooks();
      try
      {
        Assert.Equal(1, RhcStandIn_CallRuiSizeHook((int)Consts.SetImageSize, 0, new double[] { 24, 32 }));
        var point = new double[2];
        Assert.Equal(1, RhcStandIn_CallRuiSizeHook((int)Consts.GetImageSize, 0, point));
        Assert.Equal(new double[] { 32, 32 }, point);
        Assert.Equal(32, TabPanelSettings.ToolBarImageSize);
      }
      finally
      {
        TabPanelSettings.ToolBarImageSize = before;
      }

      EtoApp.Ensure();
      RuiCache.PushNewCache(new RuiCache());
      var path = Path.Combine(Path.GetTempPath(), "toolbar-hooks-" + Guid.NewGuid().ToString("N"), "Icons.rui");
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.Copy(DataFile("Icons.rui"), path);
      Guid fileId;
      using (var wrapper = new StringWrapper(path))
        fileId = RhcStandIn_CallRuiGuidHook((int)RuiConsts.RuiIdFromPath, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      using (var svg = new StringWrapper())
      {
        Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)RuiConsts.SvgFromId, fileId, new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000001b1"), svg.NonConstPointer, 1));
        Assert.Contains("fill=\"white\"", svg.ToString());
      }
      RhcStandIn_CallRuiIntHook((int)RuiConsts.RuiClose, fileId, Guid.Empty, IntPtr.Zero, 0);
    }

    // A floating bar the user sized is written with its dock side ahead of its size; read back,
    // it keeps that size instead of auto-sizing.
    [Fact]
    public void SizedFloatingPlacement_ReadBack_DoesNotAutoSize()
    {
      var saved = new TabPanelDockBarPlacement { DockLocation = ControlBarDockLocation.Floating, FloatSize = new Eto.Drawing.Size(240, 60) };
      var text = new System.Text.StringBuilder();
      using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
        saved.Write(writer);
      var read = new TabPanelDockBarPlacement();
      using (var reader = XmlReader.Create(new StringReader(text.ToString())))
      {
        reader.MoveToContent();
        read.ReadPlacement(reader);
      }
      Assert.Equal(new Eto.Drawing.Size(240, 60), read.FloatSize);
      Assert.False(read.AutoSize);
    }

    // The default group restored for a document is docked on the top site, which auto-hides;
    // showing it pops the site out one band deep: the band's height (the width is the depth on a
    // side site).
    [Fact]
    public void ShowOnAutoHideTopSite_PopsOutBandHeight()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      var doc = RhinoDoc.Create(null);
      foreach (var name in new[] { "Rhino.UI.Internal.TabPanels.NamedCallbacks.CreateWindowsDockSite", "Rhino.UI.Internal.NamedCallbacks.RestoreTabPanelCollections" })
        using (var args = new NamedParametersEventArgs())
        {
          args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
          args.Set("dockSite", (uint)ControlBarDockLocation.Top);
          Assert.True(HostUtils.ExecuteNamedCallback(name, args));
        }
      var bar = TabPanelDockBars.FromDockBarId(new Guid("5A5B89A0-830F-C90D-5F60-35C2E907E18C"));
      var placement = bar.Placement(doc.RuntimeSerialNumber);
      var (location, bandSize) = (placement.DockLocation, placement.DockBandSize);
      var site = TabPanelDockSites.FindOrCreate(0, doc).Top;
      try
      {
        bar.Show(doc.RuntimeSerialNumber, false);
        bar.SetDockLocation(doc.RuntimeSerialNumber, ControlBarDockLocation.Top);
        placement.DockBandSize = new Eto.Drawing.Size(250, 60);
        site.AutoHide = true;
        TabPanelDockBars.Show(doc.RuntimeSerialNumber, bar.Id);
        var popOut = (Eto.Forms.Window)typeof(TabPanelDockSiteControl).GetField("_autoForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site.Control);
        Assert.Equal(60, popOut.Bounds.Height);
      }
      finally
      {
        site.Control.CloseExpanded();
        site.AutoHide = false;
        bar.Show(doc.RuntimeSerialNumber, false);
        bar.SetDockLocation(doc.RuntimeSerialNumber, location);
        placement.DockBandSize = bandSize;
      }
    }
  }
}
