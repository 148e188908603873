using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Runtime;

namespace Rhino.UI.RuiIo
{
    /// <summary>
    /// Holds the layout file shipped as resources in this assembly and makes the Mac adjustments to
    /// it; both caches fill on first use and are never reset.
    /// </summary>
    internal static class RuiDefaultRui
    {
        public static Guid Id { get; } = new Guid("c7da84fc-2991-4824-832a-4f2509bd0ede");
        private static RuiFile _file;
        private static RuiFile[] _files;

        private static Assembly Assembly => typeof(RuiDefaultRui).Assembly;

        public static RuiFile File
        {
            get
            {
                if (null == _file)
                {
                    // Matches by the known id first, then falls back to any resource whose name
                    // ends in "default.rui"; stays null if neither exists, so the search repeats
                    // on each call.
                    _file = Files.FirstOrDefault(f => f.Id == Id);
                    _file ??= Files.FirstOrDefault(f =>
                        f.Source?.EndsWith("default.rui", StringComparison.Ordinal) ?? false);
                }

                return _file;
            }
        }

        internal static Stream GetResourceStream()
        {
            if (File == null)
                return null;

            // File.Source is used as the manifest resource name, so it must match the embedded
            // name exactly.
            return typeof(RuiDefaultRui).Assembly.GetManifestResourceStream(File.Source);
        }

        internal static Guid StandardMainToolBarId { get; } = new Guid("5a336463-f602-418e-a8eb-93f62a40c502");
        internal static Guid StandardToolBarId { get; } = new Guid("4bb9c817-d19f-45fd-8af2-39e9805f3e9f");
        internal static Guid MainToolBarId { get; } = new Guid("971fdb61-b9c6-4080-b38f-d5c72ce7a577");
        internal static Guid MainToolBarGroupId { get; } = new Guid("42b36785-e767-4c66-8704-4d828bcb0225");
        internal static Guid StandardToolBarGroupId { get; } = new Guid("ac3566f9-fe75-4258-9210-b1e9c05a5881");

        /// <summary>
        /// Builds a toolbar under StandardMainToolBarId holding every Main button plus the unlisted
        /// Standard buttons not in Main, and adds it to the file's toolbars; any failure, including a missing
        /// Main or Standard toolbar, leaves the file without it.
        /// </summary>
        internal static void MakeMacAdjustments(RuiFile file)
        {
            try
            {
                // Many command ids are duplicated in Main and Standard toolbars
                // Make one toolbar with the buttons we want and put it in the Main toolbar group
                file.ToolBars.Collection.TryGetValue(MainToolBarId, out var mac1);
                file.ToolBars.Collection.TryGetValue(StandardToolBarId, out var mac2);
                const string macStandardMainToolbarNameSuffix = " + ";
                RuiToolBar macStandardMainToolBar = new RuiToolBar(file.ToolBars, StandardMainToolBarId);
                // The combined name is the Main name, " + ", then the Standard name.
                macStandardMainToolBar.Text.Text = mac1.Text.Text + macStandardMainToolbarNameSuffix + mac2.Text.Text;
                // Items are copied into new RuiToolBarItem objects owned by the new toolbar rather
                // than shared with Main.
                foreach (var i in mac1.Collection)
                    macStandardMainToolBar.Collection[i.Key] = new RuiToolBarItem(macStandardMainToolBar, i.Value);
                // add commands from mac2 that weren't in mac1
                var macIdsToSkip = new Guid[]
                {
                    new Guid("df47e723-14aa-4a31-a420-a034cc668d83"), // _New
                    new Guid("47f667d2-09b2-436e-a3d7-3462087ec06c"), // _Open
                    new Guid("f8098941-b0dc-4a05-a0dd-0813e19b2f55"), // _Save
                    new Guid("b47d860a-aa84-475a-82ee-c563280c54d8"), // _Print
                    new Guid("abc69c60-ba5e-471a-b3f0-27d3f87897f5"), // _Layers
                    new Guid("b0c21d01-e091-4b7a-aa64-92fdfbff0643"), // _Properties
                    new Guid("1c95b33b-7538-484f-83d7-1e3d04765a83"), // _Material
                    new Guid("fed38919-f4dd-477f-bcc8-fb9f781b7c35"), // _Help
                    new Guid("685f0c54-5f0f-411a-9b0f-03817b2f973b"), // _HelpExit
                    new Guid("c827d3a0-aca4-48e2-9ae0-15fc2278a5df"), // _Options
                    new Guid("e74295d1-2f2d-4a23-bca0-ed6db82d2515"), // _RedrawEnabled+
                    new Guid("7a7fa1cc-7226-43ac-9526-ec8351b6a54c"), // _+ObjectSnapToggle
                    new Guid("c5b71ba7-5217-4432-8e6c-4807d8750465"), // _ToggleGridSnap
                    new Guid("f250ed9d-c6aa-42d4-adef-e4e5eaece52e"), // _+ObjectSnapOptions
                    new Guid("3f74bb88-3dc8-4313-bc03-176f7f685587"), // _+ToggleSelAllObjectsOnLayer
                    new Guid("c8b87783-33b7-4312-a91a-1de36adf13eb"), // _+ViewIsometric
                    new Guid("d6ccee4c-d63b-4c44-aef8-5af31415e63f"), // _+RhinoHelpContentsNoWebAssist
                    new Guid("6bcfb831-0e68-462b-8ff6-36c913850f2f") // _+RunScript
                };
                // Standard buttons in the list, or already in Main, are left out.
                foreach (var i in mac2.Collection)
                {
                    if (!macIdsToSkip.Contains(i.Key) && !mac1.Collection.ContainsKey(i.Key))
                        macStandardMainToolBar.Collection[i.Key] = new RuiToolBarItem(macStandardMainToolBar, i.Value);
                }
                // Replaces any toolbar already stored under this id, so a second call overwrites
                // rather than duplicates.
                file.ToolBars.Collection[macStandardMainToolBar.Id] = macStandardMainToolBar;
            }
            catch (Exception ex)
            {
                _ = ex; // ignore errors, will not be fatal if toolbar doesn't load correctly
            }
        }
        /// <summary>
        /// Get shell RUI files contained at the root of the Assembly.
        /// </summary>
        public static RuiFile[] Files
        {
            get
            {
                if (null == _files)
                {
                    // The Mac merge runs once, on the freshly loaded array, before any caller sees
                    // it.
                    _files = RuiFile.FromAssembly(Assembly);
                    if (HostUtils.RunningOnOSX)
                    {
                        var firstFile = _files.FirstOrDefault(f => f.Id == Id);
                        // If no file has the default id this passes null, and the resulting
                        // exception is swallowed inside MakeMacAdjustments.
                        MakeMacAdjustments(firstFile);
                    }
                }

                return _files;
            }
        }
    }
}
