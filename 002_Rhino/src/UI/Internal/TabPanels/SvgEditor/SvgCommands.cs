/*
 * Builds the SVG editor's full set of Eto commands. Each one ties a menu label, a keyboard
 * shortcut, icon resource paths and an enable rule to a lambda that calls into the view or view
 * model. The constructor takes a view and an optional model, and the model falls back to the
 * view's own. Actions that reach the view or model go through null checks, so commands built
 * without them do nothing when run. The nested SvgCommand wraps Eto's Command: its constructors
 * chain down to one that sets the label, shortcut, tooltip and enable rule. GetImage picks an icon
 * path from dark mode and enabled state, and GetButtonRepresentation turns a command into a bound
 * toggle button.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    /// <summary>
    /// One instance holds one command object per editor action, all created in the constructor and
    /// exposed through get-only properties, so the set is fixed for the lifetime of the instance.
    /// </summary>
    class SvgCommands
    {
        /// <summary>
        /// Modifier for commands that map to the common key mapping for
        /// specific OSs. Without a running application it falls back to
        /// CTRL on Windows and CMD on OSX.
        /// </summary>
        public static Keys ComMod => Application.Instance == null
            ? (Rhino.Runtime.HostUtils.RunningOnOSX ? Keys.Application : Keys.Control)
            : Application.Instance.CommonModifier;


        /// <summary>
        /// Static slot for an SvgCommands instance, with a setter open to the whole assembly.
        /// </summary>
        internal static SvgCommands RegisteredCommands { get; set; }

        /// <summary>
        /// Shared action for the stroke join and cap commands; a null model makes it a no-op.
        /// </summary>
        private void InvalidateProperties(SvgViewModel model)
        {
            model?.InvalidateProperties();
        }
        /// <summary>
        /// Both arguments may be null; commands built from nulls still exist and can be shown, but
        /// their actions do nothing.
        /// </summary>
        internal SvgCommands(SvgView view, SvgViewModel model = null)
        {
            // An explicit model wins over the view's model. The result is captured once by every
            // lambda below, so a later change to view.Model is not seen by these commands.
            SvgViewModel viewModel = model ?? view?.Model;
            // Read only to pick the Delete shortcut; other shortcuts go through ComMod, which
            // already adapts per platform.
            bool is_mac = Rhino.Runtime.HostUtils.RunningOnOSX;
            // MacCommandName is the name MapPlatformCommand hands to the control; commands left
            // with the default empty name are never mapped.
            New = new SvgCommand(Localization.LocalizeString("New", 3289), () => { view?.NewFile(); },
                Keys.N | ComMod,
                "Rhino.UI.Resources.svg.File.svg", "", SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "new" };
            Open = new SvgCommand(Localization.LocalizeString("Open", 3345), () => { view?.OpenFile(); },
                Keys.O | ComMod,
                "Rhino.UI.Resources.svg.File_Open.svg", "", SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "open" };
            // Uses the single-path overload, so no dark-mode icon is set and GetImage falls back
            // to ResourcePath with its dark flag.
            Import = new SvgCommand(Localization.LocalizeString("Import", 3290), () => { view?.ImportFile(); },
                ComMod | Keys.Shift | Keys.O,
                "Rhino.UI.Resources.svg.ImportLayout.svg")
            { };

            // A shortcut of 0 means no key binding, and the tooltip then shows the name alone.
            ImportExistingSvg = new SvgCommand(Localization.LocalizeString("Import Existing Icon", 5519), () => { view?.ImportExistingSvg(); },
                0,
                "Rhino.UI.Resources.svg.ImportSvg.svg");

            Save = new SvgCommand(Localization.LocalizeString("Save", 3291), () => { view?.SaveFile(); },
                ComMod | Keys.S,
                "Rhino.UI.Resources.svg.Save.svg", "", SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "save" };
            SaveAs = new SvgCommand(Localization.LocalizeString("Save As", 3292), () => { view?.SaveFileAs(); },
                ComMod | Keys.Shift | Keys.S,
                "Rhino.UI.Resources.svg.SaveACopy.svg")
            { };
            // Closes the view with Success, so the editor hands its edit back to the caller.
            Quit = new SvgCommand(Localization.LocalizeString("Close", 3293), () => { view?.Close(Rhino.Commands.Result.Success); },
                ComMod | Keys.Q, SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "performClose" };

            // Factory rather than a single command: each call builds a new command for the given
            // path, and nothing is cached here.
            LoadRecent = (path) => LoadRecentCommand(view, path);

            // UndoAvailabe is the enable rule stored in Toggle; this object is what
            // GetButtonRepresentation passes to SvgMainMenuBar.GetEnabledBinding.
            Undo = new SvgCommand(Localization.LocalizeString("Undo", 3294), () => { viewModel?.Undo(); },
                ComMod | Keys.Z,
                "Rhino.UI.Resources.svg.Undo.svg", string.Empty, SvgCommand.EnabledSwitch.UndoAvailabe)
            { MacCommandName = "undo" };
            // Redo is bound to ComMod+Y, not a Shift+Z variant.
            Redo = new SvgCommand(Localization.LocalizeString("Redo", 3295), () => { viewModel?.Redo(); },
                ComMod | Keys.Y,
                "Rhino.UI.Resources.svg.Redo.svg", string.Empty, SvgCommand.EnabledSwitch.RedoAvailabe)
            { MacCommandName = "redo" };

            CopySelected = new SvgCommand(Localization.LocalizeString("Copy", 3296), () => { viewModel?.CopySelected(); }, ComMod | Keys.C,
                "Rhino.UI.Resources.svg.Copy.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected)
            { MacCommandName = "copy" };
            CutSelected = new SvgCommand(Localization.LocalizeString("Cut", 3346), () => { viewModel?.Cut(); }, ComMod | Keys.X,
                "Rhino.UI.Resources.svg.Cut.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected)
            { MacCommandName = "cut" };
            // Paste stays enabled without a selection, and it gets the view so the model can act
            // on it.
            Paste = new SvgCommand(Localization.LocalizeString("Paste", 3297), () => { viewModel?.PasteFromClipboard(view); },
                ComMod | Keys.V,
                "Rhino.UI.Resources.svg.Paste.svg", "", SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "paste" };
            // Seven-argument overload: the paths are normal, dark, disabled and disabled-dark in
            // that order, and here both disabled variants are the same gray icon.
            Duplicate = new SvgCommand(Localization.LocalizeString("Duplicate", 4460), () => { viewModel?.DuplicateSelected(view); },
                0,
                "Rhino.UI.Resources.svg.named_item_copy_hot.svg",
                "Rhino.UI.Resources.svg.named_item_copy_hot_darkmode.svg",
                "Rhino.UI.Resources.svg.named_item_copy_gray.svg",
                "Rhino.UI.Resources.svg.named_item_copy_gray.svg",
                SvgCommand.EnabledSwitch.ItemSelected);
            // On macOS this is ComMod+Backspace; elsewhere it is the bare Delete key with no
            // modifier.
            DeleteSelected = new SvgCommand(Localization.LocalizeString("Delete", 3298), () => { viewModel?.DeleteSelected(); },
                is_mac ? ComMod | Keys.Backspace : Keys.Delete,
                "Rhino.UI.Resources.svg.named_item_delete_hot.svg",
                "Rhino.UI.Resources.svg.named_item_delete_hot_auto-darkmode.svg",
                "Rhino.UI.Resources.svg.named_item_delete_gray.svg",
                "Rhino.UI.Resources.svg.named_item_delete_gray_auto-darkmode.svg",
                SvgCommand.EnabledSwitch.ItemSelected)
            { MacCommandName = "delete" };
            // Enabled is set true at creation so the command is live before any binding runs.
            SelectAll = new SvgCommand(Localization.LocalizeString("Select All", 3299), () => { viewModel?.SelectAll(); },
                ComMod | Keys.A, SvgCommand.EnabledSwitch.Always)
            { MacCommandName = "selectAll", Enabled = true };
            // Needs a selection, unlike SelectAll and InvertSelection, which use Always.
            DeSelectAll = new SvgCommand(Localization.LocalizeString("Deselect All", 3300), () => { viewModel?.DeSelectAll(); },
                ComMod | Keys.Shift | Keys.A, SvgCommand.EnabledSwitch.ItemSelected);
            InvertSelection = new SvgCommand(Localization.LocalizeString("Invert Selection", 3301), () => { viewModel?.InvertSelection(); },
                ComMod | Keys.I, SvgCommand.EnabledSwitch.Always);
            // The label is passed as a raw string, not through Localization.
            JoinCurves = new SvgCommand("Join Curves", () => { viewModel?.JoinSelectedCurves(); },
                ComMod | Keys.J, SvgCommand.EnabledSwitch.Always);
            // The two flags combine bitwise: ItemSelected (1) | WorkspaceFocused (16) gives 17, so
            // both bits are set in Toggle. Plain arrow keys have no modifier.
            NudgeLeft = new SvgCommand(Localization.LocalizeString("Nudge Left", 3302), () => { viewModel?.NudgeLeft(); },
                Keys.Left, SvgCommand.EnabledSwitch.ItemSelected | SvgCommand.EnabledSwitch.WorkspaceFocused);
            NudgeRight = new SvgCommand(Localization.LocalizeString("Nudge Right", 3303), () => { viewModel?.NudgeRight(); },
                Keys.Right, SvgCommand.EnabledSwitch.ItemSelected | SvgCommand.EnabledSwitch.WorkspaceFocused);
            NudgeUp = new SvgCommand(Localization.LocalizeString("Nudge Up", 3304), () => { viewModel?.NudgeUp(); },
                Keys.Up, SvgCommand.EnabledSwitch.ItemSelected | SvgCommand.EnabledSwitch.WorkspaceFocused);
            NudgeDown = new SvgCommand(Localization.LocalizeString("Nudge Down", 3305), () => { viewModel?.NudgeDown(); },
                Keys.Down, SvgCommand.EnabledSwitch.ItemSelected | SvgCommand.EnabledSwitch.WorkspaceFocused);
            // The three snapping commands have no shortcut and no icon, so the tooltip is the
            // label alone and GetImage yields a blank icon.
            DisablePixelSnapping = new SvgCommand(Localization.LocalizeString("Disable Snapping", 3306), () => { viewModel?.DisableSnapping(); }, Keys.None, SvgCommand.EnabledSwitch.Always);
            HalfPixelSnap = new SvgCommand(Localization.LocalizeString("Snap to 0.5 px", 3307), () => { viewModel?.SetSnappingToHalfPixel(); }, Keys.None, SvgCommand.EnabledSwitch.Always);
            FullPixelSnap = new SvgCommand(Localization.LocalizeString("Snap to 1 px", 3308), () => { viewModel?.SetSnappingToFullPixel(); }, Keys.None, SvgCommand.EnabledSwitch.Always);

            // Forward is ComMod+Shift+B and backward is ComMod+B, each with four icon variants for
            // enabled and disabled states in light and dark mode.
            BringForward = new SvgCommand(Localization.LocalizeString("Bring Forward", 3341), () => { viewModel?.MoveForward(); },
                ComMod | Keys.Shift | Keys.B,
                "Rhino.UI.Resources.svg.named_item_up_hot.svg",
                "Rhino.UI.Resources.svg.named_item_up_hot_darkmode.svg",
                "Rhino.UI.Resources.svg.named_item_up.svg",
                "Rhino.UI.Resources.svg.named_item_up_gray.svg",
                SvgCommand.EnabledSwitch.ItemSelected);
            SendBackward = new SvgCommand(Localization.LocalizeString("Send Backward", 3342), () => { viewModel?.SendBackward(); },
                ComMod | Keys.B,
                "Rhino.UI.Resources.svg.named_item_down_hot.svg",
                "Rhino.UI.Resources.svg.named_item_down_hot_darkmode.svg",
                "Rhino.UI.Resources.svg.named_item_down_gray.svg",
                "Rhino.UI.Resources.svg.named_item_down_gray_auto-darkmode.svg",
                SvgCommand.EnabledSwitch.ItemSelected);

            // The tool commands are ComMod+D0 through D7, each routed through ChooseTool so
            // switching tools first clears the selection.
            Select = new SvgCommand(Localization.LocalizeString("Select", 3309), () => { ChooseTool(viewModel, AvailableTool.Select); },
                ComMod | Keys.D0,
                "Rhino.UI.Resources.svg.Cancel.svg",
                "Rhino.UI.Resources.svg.Cancel_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Line = new SvgCommand(Localization.LocalizeString("Line", 3310), () => { ChooseTool(viewModel, AvailableTool.Line); }, ComMod | Keys.D1,
                "Rhino.UI.Resources.svg.Line.svg",
                "Rhino.UI.Resources.svg.Line_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Rectangle = new SvgCommand(Localization.LocalizeString("Rectangle", 3311), () => { ChooseTool(viewModel, AvailableTool.Rectangle); }, ComMod | Keys.D2,
                "Rhino.UI.Resources.svg.Rectangle.svg",
                "Rhino.UI.Resources.svg.Rectangle_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Curve = new SvgCommand(Localization.LocalizeString("Curve", 3312), () => { ChooseTool(viewModel, AvailableTool.Curve); }, ComMod | Keys.D3,
                "Rhino.UI.Resources.svg.Curve.svg",
                "Rhino.UI.Resources.svg.Curve_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Circle = new SvgCommand(Localization.LocalizeString("Circle", 3313), () => { ChooseTool(viewModel, AvailableTool.Circle); }, ComMod | Keys.D4,
                "Rhino.UI.Resources.svg.Circle.svg",
                "Rhino.UI.Resources.svg.Circle_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Ellipse = new SvgCommand(Localization.LocalizeString("Ellipse", 3314), () => { ChooseTool(viewModel, AvailableTool.Ellipse); }, ComMod | Keys.D5,
                "Rhino.UI.Resources.svg.Ellipse_From_center.svg",
                "Rhino.UI.Resources.svg.Ellipse_From_center_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Polyline = new SvgCommand(Localization.LocalizeString("Polyline", 3315), () => { ChooseTool(viewModel, AvailableTool.Polyline); }, ComMod | Keys.D6,
                "Rhino.UI.Resources.svg.Polyline.svg",
                "Rhino.UI.Resources.svg.Polyline_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);
            Text = new SvgCommand(Localization.LocalizeString("Text", 3315), () => { ChooseTool(viewModel, AvailableTool.Text); }, ComMod | Keys.D7,
                "Rhino.UI.Resources.svg.Text.svg",
                "Rhino.UI.Resources.svg.Text_darkmode.svg",
                SvgCommand.EnabledSwitch.Always);

            #region stylesCommands

            // The six style commands all run the same action, a properties refresh on the model,
            // and take their icons from the editor's own icon resources.
            SetStrokeJoinMiter = new SvgCommand(Localization.LocalizeString("SetStrokeEdgeMiter", 3316), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.MiterEdge.svg", "", SvgCommand.EnabledSwitch.Always);
            SetStrokeJoinBevel = new SvgCommand(Localization.LocalizeString("SetStrokeEdgeBevel", 3317), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.BevelEdge.svg", "", SvgCommand.EnabledSwitch.Always);
            SetStrokeJoinRound = new SvgCommand(Localization.LocalizeString("SetStrokeEdgeRound", 3318), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.RoundedEdge.svg", "", SvgCommand.EnabledSwitch.Always);

            SetStrokeCapButt = new SvgCommand(Localization.LocalizeString("SetStrokeCapButt", 3319), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.ButtCap.svg", "", SvgCommand.EnabledSwitch.Always);
            SetStrokeCapRound = new SvgCommand(Localization.LocalizeString("SetStrokeCapRound", 3320), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.RoundCap.svg", "", SvgCommand.EnabledSwitch.Always);
            SetStrokeCapSquare = new SvgCommand(Localization.LocalizeString("SetStrokeCapSquare", 3321), () => { InvalidateProperties(viewModel); }, Keys.None,
                "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.SquareCap.svg", "", SvgCommand.EnabledSwitch.Always);
            // Bare X with no modifier, distinct from Cut, which is ComMod+X.
            FlipStrokeAndFill = new SvgCommand(Localization.LocalizeString("Flip Stroke and Fill", 3357), () => viewModel?.FlipStrokeAndFill(), Keys.X,
                SvgCommand.EnabledSwitch.Always);

            #endregion

            // The two boolean arguments to Mirror are swapped between the vertical and horizontal
            // commands, and both share one icon.
            MirrorVerticalSelected = new SvgCommand(Localization.LocalizeString("Mirror Vertical", 3437), () => { viewModel?.Mirror(false, true); }, Keys.M | ComMod,
                "Rhino.UI.Resources.svg.Mirror.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected);
            MirrorHorizontalSelected = new SvgCommand(Localization.LocalizeString("Mirror Horizontal", 3438), () => { viewModel?.Mirror(true, false); }, Keys.Shift | Keys.M | ComMod,
                "Rhino.UI.Resources.svg.Mirror.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected);
            // Turns the selection by a fixed 90 in RotateClockwise's argument; there is no
            // counterclockwise command here.
            RotateSelected = new SvgCommand(Localization.LocalizeString("Rotate 90° Clockwise", 3439), () => { viewModel?.RotateClockwise(90); }, Keys.R | ComMod,
               "Rhino.UI.Resources.svg.Rotate.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected);

            GroupSelected = new SvgCommand(Localization.LocalizeString("Group", 4461), () => { viewModel?.GroupSelected(); }, Keys.G | ComMod,
                "Rhino.UI.Resources.svg.Grouping.svg", string.Empty, SvgCommand.EnabledSwitch.ItemSelected);
            // Enabled by GroupSelected (2) rather than ItemSelected, so it depends on a group
            // being selected.
            UnGroupSelected = new SvgCommand(Localization.LocalizeString("UnGroup", 4462), () => { viewModel?.UnGroupSelected(); }, Keys.Shift | Keys.G | ComMod,
                "Rhino.UI.Resources.svg.Grouping_Ungroup.svg", string.Empty, SvgCommand.EnabledSwitch.GroupSelected);

            // Empty paths make GetImage return a transparent bitmap of the requested size. The
            // action routes through UpdateResolution with one SvgPixelEquivalent value per
            // command.
            LowestResolutionPreview = new SvgCommand(Localization.LocalizeString("16px Preview", 3347),
                () => { UpdateResolution(view, viewModel, SvgPixelEquivalent.px16); }, Keys.None, string.Empty, string.Empty, SvgCommand.EnabledSwitch.Always);
            LowResolutionPreview = new SvgCommand(Localization.LocalizeString("24px Preview", 3322),
                () => { UpdateResolution(view, viewModel, SvgPixelEquivalent.px24); }, Keys.None, string.Empty, string.Empty, SvgCommand.EnabledSwitch.Always);
            MediumResolutionPreview = new SvgCommand(Localization.LocalizeString("48px Preview", 3323),
                () => { UpdateResolution(view, viewModel, SvgPixelEquivalent.px48); }, Keys.None, string.Empty, string.Empty, SvgCommand.EnabledSwitch.Always);
            HighestResolutionPreview = new SvgCommand(Localization.LocalizeString("SVG Preview", 3324),
                () => { UpdateResolution(view, viewModel, SvgPixelEquivalent.Svg); }, Keys.None, string.Empty, string.Empty, SvgCommand.EnabledSwitch.Always);

            // The dark and light commands differ only in the mode assigned in SetDarkMode or
            // SetLightMode.
            EnableDarkMode = new SvgCommand(Localization.LocalizeString("Dark Mode", 3325),
                () => { SetDarkMode(view, viewModel); }, Keys.None, "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.DarkMode.svg", "", SvgCommand.EnabledSwitch.Always);
            EnableLightMode = new SvgCommand(Localization.LocalizeString("Light Mode", 3326),
                () => { SetLightMode(view, viewModel); }, Keys.None, "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.LightMode.svg", "", SvgCommand.EnabledSwitch.Always);


            // The icons come from RhinoCodeEditor.Themes names, and the second path fills the
            // dark-mode slot.
            TogglePropertiesPanel = new SvgCommand(Localization.LocalizeString("Toggle Properties Panel", 3328), () => { view?.TogglePropertiesPanel(); }, Keys.None,
                "RhinoCodeEditor.Themes.editor_toggleBrowser_compact.svg",
                "RhinoCodeEditor.Themes.editor_toggleBrowser_compact_highlighted.svg",
                SvgCommand.EnabledSwitch.Always);
            ToggleStatusBar = new SvgCommand(Localization.LocalizeString("Toggle Status Bar", 3329), () => { view?.ToggleStatusBar(); }, Keys.None,
                "RhinoCodeEditor.Themes.editor_toggleConsole_compact.svg",
                "RhinoCodeEditor.Themes.editor_toggleConsole_compact_highlighted.svg",
                SvgCommand.EnabledSwitch.Always);

            // Takes no view or model; it only launches the external forum page.
            AskDiscourse = new SvgCommand(Localization.LocalizeString("Ask on Discourse", 3331), () =>
            {
                OpenDiscourse();
            }, Keys.None, SvgCommand.EnabledSwitch.Always);

            //BottomBar items
            StatusButton = new SvgCommand("Status", () => { }, Keys.None, "Rhino.UI.Resources.svg.render_blue.svg", "", SvgCommand.EnabledSwitch.Always);
            // The bottom-bar buttons have empty actions, so clicking one runs Execute with no
            // effect unless other handlers are attached to Executed.
            ZoomInButton = new SvgCommand("Zoom In", () => { }, Keys.None, "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.ZoomIn.svg", "", SvgCommand.EnabledSwitch.Always);
            ZoomOutButton = new SvgCommand("Zoom Out", () => { }, Keys.None, "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.ZoomOut.svg", "", SvgCommand.EnabledSwitch.Always);
            WrapButton = new SvgCommand("Toggle Wrap", () => { }, Keys.None, "Rhino.UI.Internal.TabPanels.SvgEditor.svgUI.SvgEditorIcons.WrapText.svg", "", SvgCommand.EnabledSwitch.Always);
        }

        /// <summary>
        /// The mode is set before InvalidateProperties so the refresh reads the new mode. The view
        /// is redrawn, children included, even when the model is null.
        /// </summary>
        private static void SetLightMode(SvgView view, SvgViewModel model)
        {
            if (model != null)
            {
                model.Mode = SvgStyles.CurrentMode.LightMode;
                model.InvalidateProperties();
            }

            view?.Invalidate(true);
        }

        /// <summary>
        /// Mirrors SetLightMode with DarkMode; the same order of mode change, property refresh and
        /// then view redraw applies.
        /// </summary>
        private static void SetDarkMode(SvgView view, SvgViewModel model)
        {
            if (model != null)
            {
                model.Mode = SvgStyles.CurrentMode.DarkMode;
                model.InvalidateProperties();
            }

            view?.Invalidate(true);
        }

        /// <summary>
        /// The selection is cleared before the tool changes, so the new tool never starts with
        /// items left selected by the old one.
        /// </summary>
        private static void ChooseTool(SvgViewModel model, AvailableTool tool)
        {
            model?.DeSelectAll();
            model?.SelectTool(tool);
        }

        /// <summary>
        /// Sets the preview size, then clears the selection for the raster sizes only: px16, px24
        /// or px48 deselect all, while Svg keeps it. It then refreshes properties and raises
        /// PropertyChanged for PixelTabSize by name so listeners on that property update. The view
        /// redraw runs even without a model.
        /// </summary>
        private void UpdateResolution(SvgView view, SvgViewModel viewModel, SvgPixelEquivalent size)
        {
            if (viewModel != null)
            {
                viewModel.PixelTabSize = size;
                if (size != SvgPixelEquivalent.Svg) viewModel.DeSelectAll();
                viewModel.InvalidateProperties();
                viewModel.RaisePropertyChanged("PixelTabSize");
            }

            view?.Invalidate(true);
        }

        /// <summary>
        /// UseShellExecute must be true for the address to open in the default handler; without it,
        /// .NET Core and later try to start it as an executable and fail.
        /// </summary>
        private void OpenDiscourse()
        {
            Process.Start(new ProcessStartInfo("https://forum.example/") { UseShellExecute = true });
        }

        internal SvgCommand New { get; }
        internal SvgCommand Open { get; }
        internal SvgCommand Import { get; }
        internal SvgCommand ImportExistingSvg { get; }
        internal SvgCommand Save { get; }
        internal SvgCommand SaveAs { get; }
        internal SvgCommand Quit { get; }
        internal Func<string, SvgCommand> LoadRecent { get; }
        /// <summary>
        /// The label is the path shortened by SvgStringUtils.GetShorterPath with a limit of 50, and
        /// running the command opens just that one file. The file itself is read to render a 16×16
        /// preview icon.
        /// </summary>
        private SvgCommand LoadRecentCommand(SvgView view, string filePath)
        {

            var cmd = new SvgCommand(SvgStringUtils.GetShorterPath(filePath, 50), () => { view?.OpenFile(new string[] { filePath }); },
                Keys.None, SvgCommand.EnabledSwitch.Always);
            // Any failure while reading or rendering the file is swallowed, leaving cmd.Image
            // unset; the command is still returned and usable. A missing file simply skips the
            // image.
            try
            {
                if (File.Exists(filePath))
                {
                    // The whole file text is parsed as SVG markup, not loaded as an embedded
                    // resource.
                    var image = ImageResources.CreateEtoBitmap(File.ReadAllText(filePath), 16, 16, false);
                    cmd.Image = image;
                }

            }
            catch
            {
            }
            return cmd;
        }

        internal SvgCommand Undo { get; }
        internal SvgCommand Redo { get; }
        internal SvgCommand CopySelected { get; }
        internal SvgCommand CutSelected { get; }
        internal SvgCommand Paste { get; }
        internal SvgCommand Duplicate { get; }
        internal SvgCommand DeleteSelected { get; }
        internal SvgCommand SelectAll { get; }
        internal SvgCommand DeSelectAll { get; }
        internal SvgCommand InvertSelection { get; }
        internal SvgCommand JoinCurves { get; }
        internal SvgCommand NudgeLeft { get; }
        internal SvgCommand NudgeRight { get; }
        internal SvgCommand NudgeUp { get; }
        internal SvgCommand NudgeDown { get; }
        public SvgCommand DisablePixelSnapping { get; }
        internal SvgCommand HalfPixelSnap { get; }
        internal SvgCommand FullPixelSnap { get; }
        internal SvgCommand SetStrokeJoinMiter { get; }
        internal SvgCommand SetStrokeJoinBevel { get; }
        internal SvgCommand SetStrokeJoinRound { get; }
        internal SvgCommand SetStrokeCapButt { get; }
        internal SvgCommand SetStrokeCapRound { get; }
        internal SvgCommand SetStrokeCapSquare { get; }
        internal SvgCommand FlipStrokeAndFill { get; }
        internal SvgCommand MirrorVerticalSelected { get; }
        internal SvgCommand MirrorHorizontalSelected { get; }
        internal SvgCommand RotateSelected { get; }
        internal SvgCommand GroupSelected { get; }
        internal SvgCommand UnGroupSelected { get; }
        internal SvgCommand TogglePropertiesPanel { get; }
        internal SvgCommand ToggleStatusBar { get; }
        internal SvgCommand Select { get; }
        internal SvgCommand Line { get; }
        internal SvgCommand Rectangle { get; }
        internal SvgCommand Curve { get; }
        internal SvgCommand Circle { get; }
        internal SvgCommand Ellipse { get; }
        internal SvgCommand Polyline { get; }
        internal SvgCommand Text { get; }
        internal SvgCommand LowestResolutionPreview { get; }
        internal SvgCommand LowResolutionPreview { get; }
        internal SvgCommand MediumResolutionPreview { get; }
        internal SvgCommand HighestResolutionPreview { get; }
        internal SvgCommand EnableDarkMode { get; }
        internal SvgCommand EnableLightMode { get; }
        internal SvgCommand AskDiscourse { get; }
        internal SvgCommand StatusButton { get; }
        internal SvgCommand ZoomInButton { get; }
        internal SvgCommand ZoomOutButton { get; }
        internal SvgCommand WrapButton { get; }
        internal SvgCommand BringForward { get; }
        internal SvgCommand SendBackward { get; }


        /// <summary>
        /// Eto Command subclass that adds icon paths for light, dark and disabled states, an enable
        /// rule, and an optional platform command name.
        /// </summary>
        internal sealed class SvgCommand : Command
        {
            /// <summary>
            /// Empty means no platform mapping; see MapPlatformCommand.
            /// </summary>
            internal string MacCommandName { get; set; } = "";
            /// <summary>
            /// All four paths default to empty, and GetImage treats null or empty as absent when
            /// choosing a variant.
            /// </summary>
            internal string ResourcePath { get; } = "";
            internal string DarkModeResourcePath { get; } = "";
            internal string DisabledResourcePath { get; } = "";
            internal string DisabledDarkModeResourcePath { get; } = "";
            /// <summary>
            /// The values are powers of two so rules can be combined with |, as the nudge commands
            /// do. Always is 0, the absence of any flag.
            /// </summary>
            internal enum EnabledSwitch
            {
                Always = 0,
                ItemSelected = 1,
                GroupSelected = 2,
                UndoAvailabe = 4,
                RedoAvailabe = 8,
                WorkspaceFocused = 16,
            }

            /// <summary>
            /// The enable rule fixed at construction; it cannot be changed afterward.
            /// </summary>
            public EnabledSwitch Toggle { get; }

            /// <summary>
            /// Chains through the action constructor first, so label, shortcut, tooltip and
            /// Executed handler are set before the four icon paths.
            /// </summary>
            internal SvgCommand(string name, Action action, Keys shortcut, string resourcePath, string darkModeResourcePath, string disabledResourcePath, string disabledDarkModeResourcePath, EnabledSwitch toggle = EnabledSwitch.Always) : this(name, action, shortcut, toggle)
            {
                this.ResourcePath = resourcePath;
                this.DarkModeResourcePath = darkModeResourcePath;

                this.DisabledResourcePath = disabledResourcePath;
                this.DisabledDarkModeResourcePath = disabledDarkModeResourcePath;
            }

            /// <summary>
            /// Leaves both disabled paths empty, so GetImage never switches to a disabled icon for
            /// these commands.
            /// </summary>
            internal SvgCommand(string name, Action action, Keys shortcut, string resourcePath, string darkModeresourcePath = "", EnabledSwitch toggle = EnabledSwitch.Always) : this(name, action, shortcut, toggle)
            {
                this.ResourcePath = resourcePath;
                this.DarkModeResourcePath = darkModeresourcePath;
            }
            /// <summary>
            /// Every Execute raises Executed, which runs the action once; a null action throws when
            /// the command runs, not here.
            /// </summary>
            internal SvgCommand(string name, Action action, Keys shortcut, EnabledSwitch toggle = EnabledSwitch.Always) : this(name, shortcut, toggle)
            {
                Executed += (object o, EventArgs s) => { action(); };
            }

            /// <summary>
            /// Base of the chain: sets label, shortcut, tooltip, toolbar text and enable rule, but
            /// attaches no action.
            /// </summary>
            internal SvgCommand(string name, Keys shortcut, EnabledSwitch toggle = EnabledSwitch.Always)
            {
                MenuText = name;
                Shortcut = shortcut;
                try
                {
                    // The tooltip is the name, plus " | " and the shortcut text joined with "+"
                    // when a shortcut exists. For Keys.None (0) it is the name alone. If
                    // formatting the shortcut throws, the tooltip stays at its default.
                    ToolTip = name + ((int)shortcut == 0 ? "" : " | " + shortcut.ToShortcutString("+"));
                }
                catch { }

                // The toolbar text always equals the menu label.
                ToolBarText = MenuText;
                Toggle = toggle;
            }

            /// <summary>
            /// Chooses a path and a flag for CreateEtoIcon. In dark mode, an enabled command, or
            /// one with no disabled-dark path, uses DarkModeResourcePath with false, or
            /// ResourcePath with true when no dark path exists. A disabled command uses
            /// DisabledDarkModeResourcePath with false. In light mode, ResourcePath is used unless
            /// the command is disabled and has a DisabledResourcePath. For example, Duplicate
            /// disabled in dark mode gets the gray copy icon with false, while Import in dark mode
            /// gets its only path with true.
            /// </summary>
            internal Icon GetImage(Size size)
            {
                var (backModeApplied, path) = Rhino.Runtime.HostUtils.RunningInDarkMode
                    ? (Enabled || string.IsNullOrEmpty(DisabledDarkModeResourcePath))
                        ? string.IsNullOrEmpty(DarkModeResourcePath)
                            ? (true, ResourcePath)
                            : (false, DarkModeResourcePath)
                        : (false, DisabledDarkModeResourcePath)
                    : (Enabled || string.IsNullOrEmpty(DisabledResourcePath))
                        ? (Rhino.Runtime.HostUtils.RunningInDarkMode, ResourcePath)
                        : (false, DisabledResourcePath);
                // Covers a null path passed into a constructor by falling back to the main
                // resource.
                path ??= ResourcePath;

                // No icon resource at all yields a transparent bitmap of the requested size
                // instead of a failed resource lookup.
                if (string.IsNullOrEmpty(path)) return new Icon(1f, new Bitmap(size: size, PixelFormat.Format32bppRgba));

                // Embedded resources are looked up in the assembly that defines SvgCommand.
                var assembly = typeof(SvgCommand).Assembly;
                return ImageResources.CreateEtoIcon(path, assembly, size.Width, size.Height, backModeApplied);
            }

            /// <summary>
            /// Builds a toggle button that mirrors this command: same tooltip, image chosen by
            /// GetImage, Enabled bound through SvgMainMenuBar.GetEnabledBinding, and clicks routed
            /// to Execute. With updateOnModeSwitch the image is refreshed when the parent SvgView
            /// switches theme.
            /// </summary>
            internal ImageToggleButton GetButtonRepresentation(Size size, SvgViewModel model, SvgView view, bool updateOnModeSwitch = true, bool includeMask = true)
            {
                ImageToggleButton control;
                // The ID is the last dotted segment of ResourcePath once every ".svg" is removed.
                // For "Rhino.UI.Resources.svg.Undo.svg" both occurrences go, leaving
                // "Rhino.UI.Resources.Undo", so the ID is "Undo". An empty path gives an empty ID.
                control = new ImageToggleButton()
                {
                    ToolTip = ToolTip,
                    Size = size,
                    Image = GetImage(size),
                    Tag = true,
                    Padding = new Padding(2),
                    ID = ResourcePath?.Replace(".svg", "").Split('.').LastOrDefault() ?? string.Empty,
                    MaskImageWithBackgroundColorWhenDisabled = includeMask
                };
                // A click runs Execute, which raises Executed and so the action given at
                // construction.
                control.Click += (s, e) => Execute();


                // Attached before the binding, so enable changes made by the binding also swap in
                // the disabled or enabled icon.
                control.EnabledChanged += (s, e) => control.Image = GetImage(size);
                control.BindDataContext(c => c.Enabled, SvgMainMenuBar.GetEnabledBinding(this, model, view));
                if (updateOnModeSwitch)
                {
                    // PreLoad can fire more than once, so the flag keeps the theme handler from
                    // being added twice. It is set only once an SvgView parent is found, so a load
                    // without one lets a later PreLoad try again.
                    var themeHooked = false;
                    control.PreLoad += (s, e) =>
                    {
                        if (themeHooked)
                            return;
                        var mainView = control.ParentWindow as SvgView;
                        if (mainView == null) return;
                        themeHooked = true;
                        mainView.ThemeModeSwitched += (s, e) => control.Image = GetImage(size);
                    };
                }
                return control;
            }

            /// <summary>
            /// Maps this command to the platform command named by <seealso cref="MacCommandName"/>.
            /// The command will also be enabled so that it's used instead of any native shortcuts.
            /// </summary>
            internal void MapPlatformCommand(Control control)
            {
                // Commands without a platform name are left as they are, including their Enabled
                // state. Mapped commands are forced enabled before mapping.
                if (string.IsNullOrEmpty(MacCommandName)) return;
                Enabled = true;
                control.MapPlatformCommand(MacCommandName, this);
            }

        }

    }
}
