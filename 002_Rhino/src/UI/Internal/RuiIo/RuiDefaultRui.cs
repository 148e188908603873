using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.RuiIo
{
  /// <summary>
  /// This stores a Rhino flavored singleton object that is made from the manefest object
  /// </summary>
  internal static class RuiDefaultRui
  {
    public static Guid Id { get; } = new Guid("c7da84fc-2991-4824-832a-4f2509bd0ede");
    public static Guid MRUId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");
    /// <summary>
    /// The side bar's dock bar: the default file's side bar group (the same id the RUI files give it).
    /// </summary>
    public static Guid SidebarId { get; } = new Guid("7491ffac-ebf2-4214-bf42-d3d1e4e0f0e1");

    /// <summary>
    /// Rhino 6 Mac only has 1 top level toolbar and the current standard toolbar we have
    /// won't work due to back-compat of items on the Rhino 6 Main toolbar.
    /// So, create a new toolbar for Rhino 6/7 Mac that only replaces the
    /// standard toolbar on the main toolbar
    /// </summary>
    internal static Guid StandardMainToolBarId { get; } = new Guid("5a336463-f602-418e-a8eb-93f62a40c502");
    internal static Guid StandardToolBarId { get; } = new Guid("4bb9c817-d19f-45fd-8af2-39e9805f3e9f");
    internal static Guid MainToolBarId { get; } = new Guid("971fdb61-b9c6-4080-b38f-d5c72ce7a577");
    internal static Guid MainToolBarGroupId { get; } = new Guid("42b36785-e767-4c66-8704-4d828bcb0225");
    internal static Guid StandardToolBarGroupId { get; } = new Guid("ac3566f9-fe75-4258-9210-b1e9c05a5881");

    private static Assembly Assembly => typeof(RuiDefaultRui).Assembly;

    private static RuiFile _file;

    /// <summary>
    /// Looked up once and cached: first by the fixed default file id, then by a source ending in
    /// "default.rui". Stays null if neither matches, and a null result is looked up again on the
    /// next access.
    /// </summary>
    public static RuiFile File
    {
      get
      {
        if (_file == null)
        {
          _file = Files.FirstOrDefault(f => f.Id == Id);

          if (_file == null)
          {
            _file = Files.FirstOrDefault(f => f.Source?.EndsWith("default.rui", StringComparison.Ordinal) ?? false);
          }
        }

        return _file;
      }
    }

    internal static Stream GetResourceStream() =>
      File == null
        ? null
        : typeof(RuiDefaultRui).Assembly.GetManifestResourceStream(File.Source);

    /// <summary>
    /// Builds a toolbar named "main + standard" holding the main toolbar's items followed by the
    /// listed standard-toolbar buttons. It does nothing when the new toolbars are in use.
    /// </summary>
    internal static void MakeMacAdjustments(RuiFile file)
    {
      if (ToolbarSettings.UseNewToolbars)
        return;

      try
      {
        // If either toolbar is missing, the dereference below throws and the catch leaves the file
        // unchanged.
        var mainTb = file.ToolBars.GetItem(MainToolBarId);
        var standardTb = file.ToolBars.GetItem(StandardToolBarId);

        var mainStandardTb = new RuiToolBar(file, StandardMainToolBarId) { Text = { Text = mainTb.Text.Text + " + " + standardTb.Text.Text } };
        // Each main item is re-wrapped with the new toolbar as its parent.
        mainTb.Iterate((key, value) => mainStandardTb.AddItem(key, new RuiToolBarItem(mainStandardTb, value, Guid.Empty)));

        var newCommands = new[] {
          new Guid("df47e723-14aa-4a31-a420-a034cc668d83"),
          new Guid("47f667d2-09b2-436e-a3d7-3462087ec06c"),
          new Guid("f8098941-b0dc-4a05-a0dd-0813e19b2f55"),
          new Guid("b47d860a-aa84-475a-82ee-c563280c54d8"),
          new Guid("abc69c60-ba5e-471a-b3f0-27d3f87897f5"),
          new Guid("b0c21d01-e091-4b7a-aa64-92fdfbff0643"),
          new Guid("1c95b33b-7538-484f-83d7-1e3d04765a83"),
          new Guid("fed38919-f4dd-477f-bcc8-fb9f781b7c35"),
          new Guid("685f0c54-5f0f-411a-9b0f-03817b2f973b"),
          new Guid("c827d3a0-aca4-48e2-9ae0-15fc2278a5df"),
          new Guid("e74295d1-2f2d-4a23-bca0-ed6db82d2515"),
          new Guid("7a7fa1cc-7226-43ac-9526-ec8351b6a54c"),

          new Guid("c5b71ba7-5217-4432-8e6c-4807d8750465"),
          new Guid("f250ed9d-c6aa-42d4-adef-e4e5eaece52e"),
          new Guid("3f74bb88-3dc8-4313-bc03-176f7f685587"),
          new Guid("c8b87783-33b7-4312-a91a-1de36adf13eb"),
          new Guid("d6ccee4c-d63b-4c44-aef8-5af31415e63f"),
          new Guid("6bcfb831-0e68-462b-8ff6-36c913850f2f")
        };

        // Buttons are added in array order, and ids the standard toolbar lacks are skipped.
        foreach (var g in newCommands)
        {
          var button = standardTb.GetItem(g);
          if (button != null)
            mainStandardTb.AddItem(g, button);
        }

        file.ToolBars.AddItem(mainStandardTb.Id, mainStandardTb);
      }
      catch (Exception)
      {
        // shouldn't happen...
      }
    }

    private static RuiFile[] _files;
    /// <summary>
    /// Loaded once and cached. With the new toolbars, every .rui file in the data folder's UI
    /// directory is read after the defaults are ensured there; otherwise the layouts come from the
    /// assembly resources.
    /// </summary>
    public static RuiFile[] Files
    {
      get
      {
        if (_files == null)
        {
          if (ToolbarSettings.UseNewToolbars)
          {
            // create toolbars
            var ruiDir = Path.Combine(FileSettings.GetDataFolder(true), "UI");
            RuiFileSerializer.EnsureDefaults(Assembly, ruiDir);

            // Paths are kept in a case-insensitive set so the removal below matches regardless of case, and
            // duplicates collapse.
            var files =
              new HashSet<string>(
                Directory.GetFiles(ruiDir, "*.rui")
                  .Where(f => f.EndsWith(".rui", StringComparison.OrdinalIgnoreCase)),
                StringComparer.OrdinalIgnoreCase
              );

            // Use the old one to keep the toolbars in sync
            files.Remove(Rhino.UI.Internal.TabPanels.IO.RuiFile.DefaultMacRuiPath.ToLowerInvariant());

            var ruiFiles = new List<RuiFile>(files.Count);
            foreach (var filename in files)
            {
              using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
              {
                // Files that fail to parse are left out without an error.
                if (RuiDeserializer.TryGetFromStream(RuiFileSource.Assembly, Guid.Empty, stream, filename, Assembly,
                  out var file))
                  ruiFiles.Add(file);
              }
            }

            _files = ruiFiles.ToArray();
          }
          else
          {
            RuiDeserializer.TryGetFromAssembly(Assembly, Guid.Empty, out _files);
          }

          // All files are linked before the Mac adjustment runs.
          foreach (var file in _files)
            RuiFile.LinkFile(file);

          // Mac hack to support non-default rio's but show the standard toolbar on Mac
          if (HostUtils.RunningOnOSX)
          {
            // A null is passed when the default file is absent; the resulting exception is caught
            // inside MakeMacAdjustments.
            MakeMacAdjustments(_files.FirstOrDefault(f => f.Id == Id));
          }
        }
        return _files;
      }
    }
  }
}
