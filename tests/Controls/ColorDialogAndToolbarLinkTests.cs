using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.Controls
{
  /// <summary>The colour picker's RGB boxes and a .rui linked by path, as the program reaches them.</summary>
  public class ColorDialogAndToolbarLinkTests
  {

    // In the picker's RGB sliders (0-255 mode) red shows as 255, and 255 typed for green
    // gives back yellow.
    [Fact]
    public void ColorDialog_RgbBoxes_Show0To255()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      Rhino.UI.Runtime.Initialization.Initialize();
      var args = new NamedParametersEventArgs();
      args.Set("color", System.Drawing.Color.FromArgb(255, 0, 0));
      double shownRed = -1;
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<RhinoColorDialog>().Last();
        dialog.Panel.UseDecimals = false;
        var panes = dialog.Children.OfType<DropDown>().First();
        panes.SelectedIndex = panes.DataStore.ToList().FindIndex(p => panes.ItemTextBinding.GetValue(p) == "RGB Sliders");
        var boxes = dialog.Children.OfType<NumericUpDownWithUnitParsing>().Where(b => b.Parent.GetType().Name == "RgbSliders").ToArray();
        shownRed = boxes[0].Value;
        boxes[1].Value = 255;
        typeof(NumericUpDownWithUnitParsing).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(boxes[1], new object[] { EventArgs.Empty });
        dialog.DefaultButton.PerformClick();
      });
      Assert.True(HostUtils.ExecuteNamedCallback("RhColorDialog", args));

      Assert.Equal(255, shownRed);
      Assert.True(args.TryGetColor("color", out System.Drawing.Color picked));
      Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 0).ToArgb(), picked.ToArgb());
    }

    // A .rui linked by path (with capitals) through the toolbar file hook is listed once, and
    // unlinking it through the hook drops it from the files loaded from disk.
    [Fact]
    public void ToolbarHook_LinkThenUnlink_CapitalisedPath()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      var folder = Path.Combine(Path.GetTempPath(), "toolbar-link-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var path = Path.Combine(folder, "MyTools.rui");
      File.Copy(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "RuiIo", "Data", "Icons.rui"), path);
      CRhToolbarHooks.SetHooks();
      try
      {
        Guid id;
        using (var wrapper = new StringWrapper(path))
          id = RhcStandIn_CallRuiGuidHook((int)ToolBarCommandIdType.LinkToFile, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
        Assert.Single(RuiFile.FilesFromDisk, f => f.Id == id);

        Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)ToolBarCommandIdType.UnlinkFile, id, Guid.Empty, IntPtr.Zero, 0));
        Assert.DoesNotContain(RuiFile.FilesFromDisk, f => f.Id == id);
      }
      finally
      {
        CRhNewToolbarHooks.SetHooks();
      }
    }

    static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string source = "") => source;
  }
}
