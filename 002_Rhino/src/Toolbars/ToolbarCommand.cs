/*
 * Eto commands for the toolbar UI whose actions are closures returning CommandReturnResult.
 * ToolbarCommand runs its closure when executed and stores the outcome in LastResult, turning a
 * thrown exception into a failure result rather than letting it escape. ToolbarCommandsInstance is
 * a per-UI factory that builds a new command on every call; its handlers open lists and dialogs
 * over the owning ToolbarUIInstance's RuiCache.
 */
#nullable enable

using System;
using Eto.Drawing;
using Eto.Forms;

using static Rhino.Toolbars.MacroCommands;

namespace Rhino.Toolbars
{
    internal sealed class ToolbarCommand : Command
    {
        private string MacCommandName { get; set; } = "";

        /// <summary>
        /// Holds the default value until the command first runs, so Message is null until then;
        /// each run overwrites it.
        /// </summary>
        public CommandReturnResult LastResult { get; private set; }

        public Lazy<Icon?> LightImage { get; }

        public Lazy<Icon?> DarkImage { get; }

        /// <summary>
        /// The name fills ID, menu, toolbar and tooltip text, and the chained constructors below
        /// may override the tooltip.
        /// </summary>
        public ToolbarCommand(string name, Func<CommandReturnResult> closure)
            : base(new EventHandler<EventArgs>((s, e) => Handler(s, closure)))
        {
            ID = name;
            MenuText = name;
            ToolBarText = name;
            ToolTip = name;
        }

        /// <summary>
        /// Stores the closure's result, or a failure carrying the exception's message, in
        /// LastResult; nothing propagates. A sender that is not a ToolbarCommand skips the closure
        /// entirely.
        /// </summary>
        private static void Handler(object sender, Func<CommandReturnResult> closure)
        {
            if (sender is not ToolbarCommand self) return;

            try
            {
                self.LastResult = closure();
            }
            catch (Exception ex)
            {
                self.LastResult = CommandReturnResult.Exception(ex);
            }
            finally { }
        }

        /// <summary>
        /// The tooltip becomes the name, then " : ", then the shortcut text joined with " + ".
        /// </summary>
        public ToolbarCommand(string name, Func<CommandReturnResult> closure, Keys shortcut) : this(name, closure)
        {
            Shortcut = shortcut;
            ToolTip = name + " : " + shortcut.ToShortcutString(" + ");
        }

        /// <summary>
        /// Runs after the shortcut constructor, so the given tooltip replaces the
        /// name-plus-shortcut text.
        /// </summary>
        public ToolbarCommand(string name, Func<CommandReturnResult> closure, Keys shortcut, string tooltip) : this(name, closure, shortcut)
        {
            ToolTip = tooltip;
        }

        public ToolbarCommand(string name, Func<CommandReturnResult> closure, Keys shortcut, string tooltip, string lightSvgResourceName, string darkSvgResourceName) : this(name, closure, shortcut, tooltip)
        {
        }

        /// <summary>
        /// Does nothing while MacCommandName is empty; otherwise it enables the command before
        /// handing it to the control's platform mapping.
        /// </summary>
        private void MapPlatformCommand(Control control)
        {
            if (string.IsNullOrEmpty(MacCommandName)) return;

            Enabled = true;
            control.MapPlatformCommand(MacCommandName, this);
        }
    }

    internal class ToolbarCommandsInstance
    {
        private bool RunningOnOSX { get; set; }

        private Keys ComMod => RunningOnOSX ? Keys.Application : Keys.Control;

        private UI.ToolbarUIInstance Instance { get; }

        public ToolbarCommandsInstance(UI.ToolbarUIInstance instance)
        {
            Instance = instance;
        }

        /// <summary>
        /// Each factory call builds a fresh command. Arguments are captured by the closure, so they
        /// are checked only when the command runs.
        /// </summary>
        public ToolbarCommand Help() => new ToolbarCommand("Help", OnHelp);

        public ToolbarCommand ShowPanels(Eto.Drawing.Point location, Control parent) => new ToolbarCommand("Show Panels", () => OnShowPanels(location, parent));

        public ToolbarCommand ShowToolbars(Eto.Drawing.Point location, Control parent) => new ToolbarCommand("Show Panels", () => OnShowToolbars(location, parent));

        public ToolbarCommand EditButton() => new ToolbarCommand("Edit Button", OnEditButton);

        public ToolbarCommand NewButton() => new ToolbarCommand("New Button", OnNewButton);

        public ToolbarCommand NewSeparator() => new ToolbarCommand("New Separator", OnNewSeparator);

        public ToolbarCommand ShowUISystem(Control parent) => new ToolbarCommand("UI System", () => OnShowUISystem(parent));

        public ToolbarCommand ShowWorkspaceManager(Control parent) => new ToolbarCommand("Workspace Manager", () => OnShowWorkspaceManager(parent));

        public ToolbarCommand ShowIconEditor(Control parent) => new ToolbarCommand("Icon Editor", () => OnShowIconEditor(parent));

        public ToolbarCommand ShowContainerItemList(Control parent) => new ToolbarCommand("Container List", () => OnShowContainerItemList(parent));

        private static CommandReturnResult OnHelp()
        {
            return CommandReturnResult.Success;
        }

        /// <summary>
        /// Validates before showing: a location of (-1, 10) or a null parent gives BadParameter,
        /// and nothing opens.
        /// </summary>
        private static CommandReturnResult OnShowPanels(Eto.Drawing.Point location, Control parent)
        {
            if (location.X < 0 || location.Y < 0) return CommandReturnResult.BadParameter;
            if (parent is null) return CommandReturnResult.BadParameter;

            UI.Forms.ContainerItemList.Show(location, parent);
            return CommandReturnResult.Success;
        }

        private static CommandReturnResult OnShowToolbars(Eto.Drawing.Point location, Control parent)
        {
            if (location.X < 0 || location.Y < 0) return CommandReturnResult.BadParameter;
            if (parent is null) return CommandReturnResult.BadParameter;

            return CommandReturnResult.Success;
        }

        /// <summary>
        /// Blocks in ShowModal and returns the dialog's own result as the command's result.
        /// </summary>
        private CommandReturnResult OnShowUISystem(Control parent)
        {
            UI.Forms.UISystemDialog dlg = new UI.Forms.UISystemDialog(Instance.Cache);
            return dlg.ShowModal(parent);
        }

        private CommandReturnResult OnShowWorkspaceManager(Control parent)
        {
            UI.Forms.WorkspaceManager dlg = new UI.Forms.WorkspaceManager(Instance.Cache);
            return dlg.ShowModal(parent);
        }

        /// <summary>
        /// When run through a ToolbarCommand, Handler catches this exception and LastResult becomes
        /// a failure carrying its message.
        /// </summary>
        private CommandReturnResult OnShowIconEditor(Control parent)
        {
            throw new NotImplementedException("oops");
        }

        private static CommandReturnResult OnEditButton()
        {
            return CommandReturnResult.Success;
        }

        private static CommandReturnResult OnNewButton()
        {
            return CommandReturnResult.Success;
        }

        private static CommandReturnResult OnNewSeparator()
        {
            return CommandReturnResult.Success;
        }

        /// <summary>
        /// Shows the list without blocking and reports Success at once, without waiting for it to
        /// close.
        /// </summary>
        internal CommandReturnResult OnShowContainerItemList(Control control)
        {
            UI.Forms.ContainerItemList dlg = new UI.Forms.ContainerItemList(Instance.Cache);
            dlg.Show();
            return CommandReturnResult.Success;
        }
    }
}
