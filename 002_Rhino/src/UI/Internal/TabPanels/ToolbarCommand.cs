/*
 * Wraps a result-returning closure as an Eto command: running it stores the closure's result in
 * LastResult, and any exception's message is written to the console instead of being thrown.
 * EnabledWhen and VisibleWhen let enablement and visibility be computed on demand. CreateMenuItem
 * builds a ButtonMenuItem that re-applies Validate and VisibleWhen on every validation and,
 * through HandleName, refreshes its text when NameFunc is set. SeparatorCommand marks separator
 * positions in command lists such as the one CutCopyPaste returns.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels;

internal class ToolbarCommand : Command {
    public ToolbarCommand(string name, Func<Rhino.Commands.Result> closure) : base(Handler(closure)) {
        ID = name;
        MenuText = name;
        ToolBarText = name;
    }

    public Rhino.Commands.Result LastResult { get; private set; }

    public override bool Enabled {
        // When EnabledWhen is set, it decides the value on every read, so the setter only has an
        // effect while EnabledWhen is null.
        get => EnabledWhen?.Invoke() ?? base.Enabled;
        set => base.Enabled = value;
    }

    public Lazy<Icon>? LightImage { get; }
    public Lazy<Icon>? DarkImage { get; }

    public string MacCommandName { get; set; } = string.Empty;

    public Action<object, EventArgs>? Validate { get; set; }

    public Func<bool>? EnabledWhen { get; set; }
    public Func<bool>? VisibleWhen { get; set; }

    private static EventHandler<EventArgs> Handler(Func<Rhino.Commands.Result> closure) {
        return (sender, _) => {
            // The handler is built before the instance exists, so the command reaches itself
            // through sender; any other sender is ignored.
            if (sender is not ToolbarCommand cmd) {
                return;
            }

            try {
                // A throwing closure leaves LastResult at its previous value.
                cmd.LastResult = closure();
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        };
    }

    public Func<string>? NameFunc { get; }

    public ToolbarCommand(Func<string> nameFunc, Func<Rhino.Commands.Result> closure, Keys shortcut) : this(
        nameFunc(), closure) {
        NameFunc = nameFunc;
        Shortcut = shortcut;
    }

    public ToolbarCommand(string name, Func<Rhino.Commands.Result> closure, Keys shortcut) : this(name, closure) {
        Shortcut = shortcut;
    }

    public ToolbarCommand(string name, Func<Rhino.Commands.Result> closure, Keys shortcut, string tooltip) : this(name,
        closure, shortcut) {
        ToolTip = tooltip;
    }

    public void MapPlatformCommand(Control control) {
        if (string.IsNullOrEmpty(MacCommandName)) {
            return;
        }

        // Enabled is set before mapping so the platform command starts enabled, though a non-null
        // EnabledWhen still overrides it on reads.
        Enabled = true;
        control.MapPlatformCommand(MacCommandName, this);
    }

    public override MenuItem CreateMenuItem() {
        var button = new ButtonMenuItem(this) {
            Enabled = Enabled,
            Visible = VisibleWhen?.Invoke() ?? true,
            Shortcut = Shortcut
        };
        // Validate runs once now so the new item starts in a matching state, then again on each
        // validation; if VisibleWhen is null, the item's current visibility is kept.
        Validate?.Invoke(button, EventArgs.Empty);
        button.Validate += (_, _) => {
            Validate?.Invoke(button, EventArgs.Empty);
            button.Visible = VisibleWhen?.Invoke() ?? button.Visible;
        };

        button.HandleName();
        return button;
    }

    public static List<ToolbarCommand> CutCopyPaste(UIInstance instance) {
        return new List<ToolbarCommand>
            { new SeparatorCommand(), instance.Commands.Cut(), instance.Commands.Copy(), instance.Commands.Paste(), new SeparatorCommand() };
    }

    public override string ToString() {
        return MenuText;
    }

    public class SeparatorCommand : ToolbarCommand {
        public SeparatorCommand() : base(string.Empty, () => Rhino.Commands.Result.Nothing) { }

        public override MenuItem CreateMenuItem() {
            return new SeparatorMenuItem();
        }
    }
}
