/*
 * Builds the editor page for one toolbar button: a properties row on top and two side-by-side
 * macro forms, one for the left mouse button and one for the right. The controls bind to the
 * explorer's current item through IconViewModel. Context-menu commands change that item inside an
 * undoable action and then raise a change on Current so the bound controls refresh. Each macro
 * script area shows a tooltip listing the option characters found in the script. It also shows an
 * edit button whose label and visibility depend on which editor recognises the script.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    /// <summary>
    /// Explorer page that edits one ToolbarItem. Its DataContext is an IconViewModel, which both
    /// Model and Context read by casting.
    /// </summary>
    [Eto.HotReload]
    internal sealed class IconEditor : Panel, IExplorerPage
    {

        // Resource containing a left mouse button icon.
        const string LeftMouseButton = "Rhino.UI.Resources.left_mouse_button.svg";
        // Resource containing a right mouse button icon.
        const string RightMouseButton = "Rhino.UI.Resources.right_mouse_button.svg";
        // Resource containing a left mouse button icon, for Darkmode.
        const string LeftMouseButtonDarkmode = "Rhino.UI.Resources.left_mouse_button_darkmode.svg";
        // Resource containing a right mouse button icon, for Darkmode.
        const string RightMouseButtonDarkmode = "Rhino.UI.Resources.right_mouse_button_darkmode.svg";

        public string Name => Localization.LocalizeString("Button Editor", 4814);
        public Control GetSearchHighlightControl() { return null; }
        /// <summary>
        /// Returns null if the DataContext does not implement IExplorerModel.
        /// </summary>
        public IExplorerModel Context => DataContext as IExplorerModel;
        public IconViewModel Model => DataContext as IconViewModel;
        private static IToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// Order matters here. DataContext must be set first because PropertiesTopRow reads Model,
        /// and InitializeComponent places PropertiesLayout in the layout.
        /// </summary>
        public IconEditor(RuiExplorerViewModel model)
        {
            DataContext = new IconViewModel(model);
            PropertiesLayout = new PropertiesTopRow<ToolbarItem>(Model, true);
            InitializeComponent();
        }

        /// <summary>
        /// Each entry pairs a localized caption with a handler that returns Result.Nothing when no
        /// item is current and Result.Success otherwise.
        /// </summary>
        public IEnumerable<ToolbarCommand> GetContextMenuItems()
        {
            return new List<ToolbarCommand>()
            {
                new ToolbarCommand(Localization.LocalizeString("Clear both icons", 4822), ClearBothIcons),
                new ToolbarCommand(Localization.LocalizeString("Swap left and right macros", 4829), SwapBothMacros),
                new ToolbarCommand(Localization.LocalizeString("Copy left macro to right", 4831), CopyLeftToRight),
                new ToolbarCommand(Localization.LocalizeString("Clear left macro", 4979), ClearLeftMacro),
                new ToolbarCommand(Localization.LocalizeString("Clear right macro", 5371), ClearRightMacro)
            };
        }
        private Result ClearBothIcons()
        {
            if (!Model.TryGetCurrent(out ToolbarItem item))
            {
                return Result.Nothing;
            }

            // The change runs inside PerformUndoableAction so it can be undone as one step. The
            // lambda returns true to report that the action ran.
            UIInstance.State.PerformUndoableAction(() =>
            {
                // Keeps the old light icon so its Id can be compared with the dark icon after
                // Light has been reset.
                var lightId = item.Icon.Light;
                item.Icon.Light = default(EmptyIcon);
                if (lightId is SvgResourceIcon && item.Icon.Dark is SvgResourceIcon && lightId.Id == item.Icon.Dark.Id)
                {
                    item.Icon.Dark = default(EmptyIcon);
                }
                // The dark icon is rebuilt from whatever Light now holds: an SvgResourceIcon with
                // the same Id when Light is one, otherwise an EmptyIcon.
                item.Icon.Dark = (item.Icon.Light is SvgResourceIcon) ? new SvgResourceIcon(item.Icon.Light.Id, true) : default(EmptyIcon);

                return true;
            });

            // Bindings read the item through Current. Raising the change after the undoable action
            // makes the text boxes and buttons reread the modified macros and icons.
            Model.RaisePropertyChanged(nameof(ExplorerViewModel<ToolbarItem>.Current));

            return Result.Success;
        }
        private Result SwapBothMacros()
        {
            if (!Model.TryGetCurrent(out ToolbarItem item))
            {
                return Result.Nothing;
            }

            UIInstance.State.PerformUndoableAction(() =>
            {
                // Both sides are copied before either is assigned. Assigning item.Left first would
                // otherwise lose the original left macro.
                ToolbarMacro left = item.Left.ReturnCopy(true, true) as ToolbarMacro;
                ToolbarMacro right = item.Right.ReturnCopy(true, true) as ToolbarMacro;
                item.Left = right;
                item.Right = left;
                return true;
            });

            Model.RaisePropertyChanged(nameof(ExplorerViewModel<ToolbarItem>.Current));

            return Result.Success;
        }
        private Result CopyLeftToRight()
        {
            if (!Model.TryGetCurrent(out ToolbarItem item))
            {
                return Result.Nothing;
            }

            UIInstance.State.PerformUndoableAction(() =>
            {
                // The copy is made with a different second argument to ReturnCopy than the copies
                // used when swapping.
                item.Right = item.Left.ReturnCopy(true, false) as ToolbarMacro;
                return true;
            });

            Model.RaisePropertyChanged(nameof(ExplorerViewModel<ToolbarItem>.Current));

            return Result.Success;
        }
        private Result ClearLeftMacro()
        {
            if (!Model.TryGetCurrent(out ToolbarItem item))
            {
                return Result.Nothing;
            }

            UIInstance.State.PerformUndoableAction(() =>
            {
                // Clearing replaces the macro with a new ToolbarMacro under a fresh Guid instead
                // of emptying the existing object's fields.
                item.Left = new ToolbarMacro(Guid.NewGuid());
                return true;
            });

            Model.RaisePropertyChanged(nameof(ExplorerViewModel<ToolbarItem>.Current));
            return Result.Success;
        }
        private Result ClearRightMacro()
        {
            if (!Model.TryGetCurrent(out ToolbarItem item))
            {
                return Result.Nothing;
            }

            UIInstance.State.PerformUndoableAction(() =>
            {
                item.Right = new ToolbarMacro(Guid.NewGuid());
                return true;
            });

            Model.RaisePropertyChanged(nameof(ExplorerViewModel<ToolbarItem>.Current));
            return Result.Success;
        }

        #region Layout
        PropertiesTopRow<ToolbarItem> PropertiesLayout { get; }
        /// <summary>
        /// Stacks the properties row, a "Macros" separator and a splitter holding the left and
        /// right macro forms; only the splitter stretches vertically. RelativePosition 0.5 starts
        /// the two forms at equal width. A read-only debug text area is added only for one specific
        /// signed-in account. HandleNameBoxChange runs last because it finds child controls by ID,
        /// and they are reachable only once Content holds the layout.
        /// </summary>
        public void InitializeComponent()
        {
            PropertiesLayout.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

            Splitter splitter = new Splitter()
            {
                Panel1 = MacroEditForm(true),
                Panel2 = MacroEditForm(false),
                Orientation = Orientation.Horizontal,
                FixedPanel = SplitterFixedPanel.None,
                RelativePosition = 0.5,
                SplitterWidth = 6,
            };

            DynamicLayout layout = new DynamicLayout();
            layout.BeginVertical();
            layout.Add(PropertiesLayout, xscale: true, yscale: false);

            layout.Add(new LabelSeparator() { Text = Localization.LocalizeString("Macros", 4740) }, xscale: true, yscale: false);
            layout.Add(splitter, xscale: true, yscale: true);

            if (RhinoApp.IsLoggedInAsTelteRaUser && RhinoApp.LoggedInUserName.Contains("developer@staff.example"))
            {
                TextArea textArea = new TextArea() { ReadOnly = true };
                textArea.BindDataContext(a => a.Text, Model.CurrentBinding.Convert(GetText));
                layout.Add(textArea, false, false);
            }

            layout.EndVertical();

            Content = layout;

            HandleNameBoxChange();
        }
        /// <summary>
        /// Debug text for the current node, listing the item, icon, left and right macro Ids;
        /// non-item nodes give an empty string.
        /// </summary>
        string GetText(IToolbarNode node)
        {
            if (node is not ToolbarItem item)
            {
                return string.Empty;
            }

            return $"Item : Id={item.Id} Name={item.Name} Icon={item.Icon.Id}\nLEFT : Id={item.Left.Id},\nRIGHT : Id={item.Right.Id}";
        }
        bool UpdateButtonText { get; set; } = false;
        /// <summary>
        /// Set when the name box gains focus and cleared when it loses focus. While true, edits to
        /// the name are copied into the left menu and tooltip boxes.
        /// </summary>
        bool UpdateMenuText { get; set; } = false;
        bool UpdateTooltipText { get; set; } = false;
        bool UpdateName { get; set; } = false;
        /// <summary>
        /// Ordinal, case-sensitive comparison. Two nulls count as a match, a null and a non-null
        /// string do not.
        /// </summary>
        static bool IsMatch(string left, string right)
        {
            if (String.Equals(left, right))
                return true;

            return false;
        }

        /// <summary>
        /// Builds one side's form. The left flag picks the macro through AsMacro and picks the
        /// control IDs. Only the left menu and tooltip boxes get IDs ("left-menu", "left-tooltip");
        /// the right ones get an empty ID, so HandleNameBoxChange links only the left side to the
        /// item name.
        /// </summary>
        TableLayout MacroEditForm(bool left)
        {
            LocaleTextBox menuTextBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarMacro.MenuText)) { ID = left ? "left-menu" : "" };
            LocaleTextBox tooltipTextBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarMacro.TooltipText)) { ID = left ? "left-tooltip" : "" };

            menuTextBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
            tooltipTextBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

            TextArea textArea = new TextArea()
            {
                AcceptsReturn = true,
                AcceptsTab = true,
                AllowDrop = false,
                TextAlignment = TextAlignment.Left,
                TextReplacements = TextReplacements.None,
                SpellCheck = false,
                ID = left ? "left-script" : "right-script"
            };
            // At this point the text area is not yet bound, so this sets the tooltip from its
            // initial text. The TextChanged handler below keeps it current afterwards.
            textArea.ToolTip = DescribeMacroOptions(textArea.Text);

            // Two-way binding from the text area to the chosen macro's Script, reached through
            // Current.
            DualBinding<string> textAreaBinding = textArea.BindDataContext(t => t.Text, Model.CurrentBinding.AsMacro(left).Child(m => m.Script).Cast<string>());
            textArea.WrapFocusWithUndo(textAreaBinding);

            textArea.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

            StackLayout label = new StackLayout()
            {
                Orientation = Orientation.Vertical,
                Items =
                {
                    new Label() {
                        Text = Localization.LocalizeString("Command", 4741),
                        TextAlignment = TextAlignment.Left
                    },
                    null
                }
            };

            TableLayout buttonLayout;
            {
                TableLayout macroLayout = new TableLayout();
                macroLayout.Spacing = new Size(0, 8);
                macroLayout.Rows.Add(new TableRow(textArea) { ScaleHeight = true });

                buttonLayout = macroLayout;
            }

            // The button's ID ("left-edit" or "right-edit") is how EditScript tells which macro to
            // open, since both sides share one Click handler.
            Button editIn = new Button() { ID = left ? "left-edit" : "right-edit" };
            editIn.Click += EditScript;
            editIn.BindDataContext(e => e.Visible, ButtonVisible(left), DualBindingMode.OneWay);
            editIn.BindDataContext(e => e.Text, EditTextBinding(left), DualBindingMode.OneWay);
            editIn.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit, DualBindingMode.OneWay);
            textArea.TextChanged += (_, __) =>
            {
                // The button's Visible and Text bindings are one-way from the current macro.
                // Pushing the destination on every keystroke updates its label and visibility as
                // the script is typed, not only when Current changes.
                editIn.UpdateBindings(BindingUpdateMode.Destination);
                textArea.ToolTip = DescribeMacroOptions(textArea.Text);
            };

            buttonLayout.Rows.Add(new TableRow(editIn) { ScaleHeight = false });

            {
                TableLayout popupLayout = new TableLayout();
                popupLayout.Spacing = new Size(8, 8);
                popupLayout.Padding = new Padding(4, 4);

                // Four rows: the mouse-button hint, menu text, tooltip text and the command area.
                // Only the command row grows in height.
                popupLayout.Rows.Add(new TableRow(GetLabel(string.Empty), new TableCell(HintRow(left), true)));
                popupLayout.Rows.Add(new TableRow(GetLabel(Localization.LocalizeString("Menu", 4779)), new TableCell(menuTextBox, true)));
                popupLayout.Rows.Add(new TableRow(GetLabel(Localization.LocalizeString("Tooltip", 4781)), new TableCell(tooltipTextBox, true)));
                popupLayout.Rows.Add(new TableRow(label, new TableCell(buttonLayout, true)) { ScaleHeight = true });

                return popupLayout;
            }

        }
        /// <summary>
        /// Ties the item name box to the left menu and tooltip boxes. When the name box gains
        /// focus, each box whose text equals the name is flagged. While the name box keeps focus,
        /// typing copies the name into the flagged boxes. For example, with name, menu and tooltip
        /// all "Box", typing "Boxes" updates both, while a tooltip of "Draw box" stays untouched.
        /// If any of the three controls cannot be found, nothing is wired.
        /// </summary>
        void HandleNameBoxChange()
        {
            LocaleTextBox nameBox = FindChild<LocaleTextBox>("item-name");

            if (nameBox == null)
            {
                return;
            }

            LocaleTextBox tooltipTextBox = FindChild<LocaleTextBox>("left-tooltip");

            if (tooltipTextBox == null)
            {
                return;
            }

            LocaleTextBox menuTextBox = FindChild<LocaleTextBox>("left-menu");

            if (menuTextBox == null)
            {
                return;
            }

            nameBox.GotFocus += (_, __) =>
            {
                UpdateMenuText = IsMatch(nameBox.Text, menuTextBox.Text);
                UpdateTooltipText = IsMatch(nameBox.Text, tooltipTextBox.Text);

            };

            nameBox.TextChanged += (_, __) =>
            {
                if (UpdateMenuText)
                {
                    menuTextBox.Text = nameBox.Text;
                }

                if (UpdateTooltipText)
                {
                    tooltipTextBox.Text = nameBox.Text;
                }
            };

            nameBox.LostFocus += (_, __) =>
            {
                UpdateMenuText = false;
                UpdateTooltipText = false;
            };
        }
        /// <summary>
        /// Opens the script of the side whose button was clicked. It stops on an empty script.
        /// Otherwise it tries Grasshopper 2, then Grasshopper, then the script editor, and stops at
        /// the first that accepts it, matching the order EditTextBinding uses to label the button.
        /// </summary>
        void EditScript(object sender, EventArgs e)
        {
            if (sender is not Control c)
            {
                return;
            }
            if (Model.Current is not ToolbarItem item)
            {
                return;
            }

            string scriptText = c.ID switch
            {
                "left-edit" => item.Left?.Script,
                "right-edit" => item.Right?.Script,
                _ => string.Empty,
            };

            if (string.IsNullOrEmpty(scriptText))
            {
                return;
            }

            if (Model.TryEditScriptInGrasshopper2(scriptText))
            {
                return;
            }

            if (Model.TryEditScriptInGrasshopper(scriptText))
            {
                return;
            }

            Model.TryEditScriptInScriptEditor(scriptText);
        }
        /// <summary>
        /// Hides the edit button whenever EditTextBinding yields null or empty, that is when the
        /// script is empty or no editor recognises it.
        /// </summary>
        IndirectBinding<bool> ButtonVisible(bool left) => EditTextBinding(left).Convert(t => !string.IsNullOrEmpty(t), null);
        /// <summary>
        /// Maps the chosen macro's script to a button label, checking Grasshopper 2 before
        /// Grasshopper before the script editor. A null macro, an empty script or an unrecognised
        /// script all give null.
        /// </summary>
        IndirectBinding<string> EditTextBinding(bool left)
        {
            return Model.CurrentBinding.AsMacro(left).Convert(
                (ToolbarMacro macro) =>
                {
                    string scriptText = macro?.Script;

                    if (string.IsNullOrEmpty(scriptText))
                    {
                        return null;
                    }

                    if (Model.ScriptIsGrasshopper2(scriptText))
                    {
                        return Localization.LocalizeString("Edit in Grasshopper 2", 4747);
                    }

                    if (Model.ScriptIsGrasshopper(scriptText))
                    {
                        return Localization.LocalizeString("Edit in Grasshopper", 4748);
                    }
                    if (Model.ScriptIsScriptEditor(scriptText))
                    {
                        return Localization.LocalizeString("Edit in Script Editor", 4749);
                    }
                    return null;
                },
                null);
        }
        static TableCell GetLabel(string text)
        {
            return new TableCell(new Label() { Text = text, TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top }, false);
        }

        // Describes the option characters that might be in a macro command string.
        static string DescribeMacroOptions(string script)
        {
            if (string.IsNullOrWhiteSpace(script))
            {
                return string.Empty;
            }

            // Track which options are present across the whole macro.
            bool cancel = false, english = false, noDialog = false,
                 transparent = false, repeat = false, noOptions = false, noRecord = false, record = false, resumeRecord = false,
                 pauseFlag = false, noEcho = false;
            // Any semicolon anywhere in the script is treated as starting a comment, even inside a
            // command name or value.
            bool commentIgnore = script.Contains(";");
            // A backslash as the last non-whitespace character marks the macro as ending without
            // Enter.
            bool noEnter = script.TrimEnd().EndsWith("\\");

            // Split on whitespace so that each command in the macro is examined.
            foreach (string line in script.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                bool lineCancel = false, lineEnglish = false, lineTransparent = false, lineNoDialog = false, lineRepeat = false,
                     lineNoOptions = false, lineNoRecord = false, lineRecord = false, lineResumeRecord = false;
                int index = 0;
                // Walk each occurrence of a character at the start of the command to determine which options are present.
                for (; index < line.Length; index++)
                {
                    char ch = line[index];
                    if (ch == '!')
                    {
                        if (index + 1 < line.Length && line[index + 1] == '&')
                        {
                            // '!&' is read as one flag, so the '&' is skipped and does not end the
                            // prefix scan.
                            lineResumeRecord = true; index++; // consume the '&'
                        }
                        else
                        {
                            lineCancel = true;
                        }
                    }
                    else if (ch == '\'') lineTransparent = true;
                    else if (ch == '_') lineEnglish = true;
                    else if (ch == '-') lineNoDialog = true;
                    else if (ch == '*') lineRepeat = true;
                    else if (ch == '~') lineNoOptions = true;
                    else if (ch == '%') lineNoRecord = true;
                    else if (ch == '#') lineRecord = true;
                    else if (ch == ' ') { continue; } // Allow spaces between flags in the middle of a command.
                    else break;
                }

                // Only count if we ended at a letter (i.e. a command remains).
                bool hasCommand = index < line.Length && char.IsLetter(line[index]);

                // Cancel and resume-record are collected even when no command follows. A lone "!"
                // token still reports that it cancels the running command.
                cancel |= lineCancel;
                resumeRecord |= lineResumeRecord;

                if (hasCommand)
                {
                    transparent |= lineTransparent;
                    english |= lineEnglish;
                    noDialog |= lineNoDialog;
                    repeat |= lineRepeat;
                    noOptions |= lineNoOptions;
                    noRecord |= lineNoRecord;
                    record |= lineRecord;

                    // Everything after the prefix is compared whole, ignoring case. So "_Pause"
                    // matches, but "PauseX" or "Pause,1" does not.
                    string cmd = line.Substring(index);
                    if (cmd.Equals("Pause", StringComparison.OrdinalIgnoreCase) || cmd.Equals("MultiPause", StringComparison.OrdinalIgnoreCase))
                    {
                        pauseFlag = true;
                    }
                    else if (cmd.Equals("NoEcho", StringComparison.OrdinalIgnoreCase))
                    {
                        noEcho = true;
                    }
                }
            }

            var parts = new List<string>();
            if (cancel) parts.Add(Localization.LocalizeString("Cancels any running command.", 5382));
            if (resumeRecord) parts.Add(Localization.LocalizeString("Disables history locking for the session.", 5383));
            if (english) parts.Add(Localization.LocalizeString("Runs commands using their English names.", 5384));
            if (noDialog) parts.Add(Localization.LocalizeString("Suppresses the command dialog.", 5385));
            if (transparent) parts.Add(Localization.LocalizeString("Runs transparently, inside the active command.", 5386));
            if (repeat) parts.Add(Localization.LocalizeString("Repeats automatically without pressing Enter.", 5387));
            if (noOptions) parts.Add(Localization.LocalizeString("Hides command options for cleaner feedback.", 5388));
            if (noRecord) parts.Add(Localization.LocalizeString("Disables history recording for the next command.", 5389));
            if (record) parts.Add(Localization.LocalizeString("Enables history recording for the next command.", 5390));
            if (pauseFlag) parts.Add(Localization.LocalizeString("Pauses for input.", 5391));
            if (noEcho) parts.Add(Localization.LocalizeString("Does not echo commands to the command history.", 5392));
            if (commentIgnore) parts.Add(Localization.LocalizeString("Ignores commented text after a semicolon.", 5393));
            if (noEnter) parts.Add(Localization.LocalizeString("Runs without a trailing Enter.", 5394));

            // Lines follow the fixed order of the checks above, not the order the characters
            // appear in the script.
            return string.Join(Environment.NewLine, parts);
        }

        /// <summary>
        /// Picks one of four SVG resources by side and by dark mode, read once when the row is
        /// built, and places it next to a localized left or right mouse button label.
        /// </summary>
        static StackLayout HintRow(bool left)
        {
            StackLayout layout = new StackLayout() { Orientation = Orientation.Horizontal, Spacing = 4, };
            layout.Items.Add(new ImageView()
            {
                Image = ImageResources.CreateEtoIcon(left ?
                (Rhino.Runtime.HostUtils.RunningInDarkMode ? LeftMouseButtonDarkmode : LeftMouseButton) :
                (Rhino.Runtime.HostUtils.RunningInDarkMode ? RightMouseButtonDarkmode : RightMouseButton),
                typeof(ImageResources).Assembly,
                10,
                16,
                false)
            });
            layout.Items.Add(new Label()
            {
                TextAlignment = TextAlignment.Left,
                Text = left ? Localization.LocalizeString("Left mouse button", 4750) : Localization.LocalizeString("Right mouse button", 4751),
            });
            return layout;
        }
        #endregion
    }
}
