/*
 * Shows a tooltip for a toolbar node in up to two rows, each holding a mouse button icon, a
 * message and optional shortcut text. Setting DataContext fills the rows, and the node's type
 * decides how messages are gathered. The first message goes in the top row with the left button
 * icon, and the second goes in the bottom row with the right button icon. Rows are built once on
 * first show. The form hides itself when there is nothing to show or when PreventShowing is set.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Resources;
using Rhino.Resources.Assets.Rhino.Eto;
using Rhino.Runtime;
using Rhino.UI.Internal.OptionsPages;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class ToolTipForm : MenuForm
{
    private record struct ToolTipPairing(string Message, Keys Shortcut);

    private static ToolbarSettings TS => ToolbarSettings.Instance;

    //Must suppress gracefully
    public bool PreventShowing { get; set; } 

    private TableLayout Layout { get; }
    
    private ImageView TopIcon { get; }
    private ImageView BottomIcon { get; }
    
    private Label TopLabel { get; }
    private Label BottomLabel { get; }
    
    private Label TopShortcutLabel { get; }
    private Label BottomShortcutLabel { get; }
    
    private bool LayoutSet { get; set; }

    private void InitLayout()
    {
        SetIcons();
        // Icons are refreshed on every show so they follow the current dark mode, while rows are
        // added only the first time.
        if (LayoutSet) return;
        LayoutSet = true;
        Layout.Rows.Add(new TableRow(TopIcon, TopLabel, TopShortcutLabel));
        Layout.Rows.Add(new TableRow(BottomIcon, BottomLabel, BottomShortcutLabel));
        Content = Layout;
    }

    private void SetIcons()
    {
        var leftIcon = Icons.TryGet(ResourceIds.LeftMouseButtonSvg, new Size(16, 16), HostUtils.RunningInDarkMode);
        var rightIcon = Icons.TryGet(ResourceIds.RightMouseButtonSvg, new Size(16, 16), HostUtils.RunningInDarkMode);

        TopIcon.Image = leftIcon;
        BottomIcon.Image = rightIcon;
    }

    public void SetVisibility(bool visibility)
    {
        // While PreventShowing is set, requests to show are dropped, but hiding still works.
        if (PreventShowing & visibility) return;
        Visible = (visibility);
    }

    public bool HasShown { get; private set; }
    
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        HasShown = true;
        InitLayout();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (DataContext == null)
        {
            Visible = false;
            return;
        }

        if (DataContext is not IToolbarNode node)
        {
            TopLabel.Text = string.Empty;
            BottomLabel.Text = string.Empty;
            
            TopIcon.Visible = false;
            BottomIcon.Visible = false;
            
            Visible = false;
            return;
        }

        // All parts start hidden, so a row the new node leaves unfilled does not keep the previous
        // node's text visible.
        SuspendLayout();
        TopLabel.Visible = false;
        TopIcon.Visible = false;
        BottomLabel.Visible = false;
        BottomIcon.Visible = false;
        TopShortcutLabel.Visible = false;
        BottomShortcutLabel.Visible = false;

        var tooltips = GetToolTipsFromData(node);
        if (tooltips.Count == 0)
        {
            ResumeLayout();
            Visible = false;
            return;
        }

        // Entries beyond the second are ignored, and an empty message leaves its row hidden.
        // GetFromIcon relies on this to put a right-button-only message in the bottom row.
        for (int i = 0; i < tooltips.Count; i++)
        {
            var message = tooltips[i].Message;
            // Keys.None means no shortcut matched or shortcuts are turned off, so the shortcut
            // label is left blank.
            var shortcut = tooltips[i].Shortcut == Keys.None ? string.Empty : tooltips[i].Shortcut.ToShortcutString(" ");

            if (string.IsNullOrEmpty(message)) continue;
            
            //If there is a message, generate the labels and make them visible
            if (i == 0)
            {
                TopLabel.Text = message;
                TopLabel.Width = CalculateWidth(message);
                TopShortcutLabel.Text = shortcut;
                TopShortcutLabel.Width = CalculateWidth(shortcut);

                TopLabel.Visible = true;
                TopShortcutLabel.Visible = true;
                TopIcon.Visible = true;
            }
            else if (i == 1)
            {
                BottomLabel.Text = message;
                BottomLabel.Width = CalculateWidth(message);
                BottomShortcutLabel.Text = shortcut;
                BottomShortcutLabel.Width = CalculateWidth(shortcut);
                    
                BottomLabel.Visible = true;
                BottomShortcutLabel.Visible = true;
                BottomIcon.Visible = true;
            }
        }
        
        ResumeLayout();
        // Goes through SetVisibility so PreventShowing can still suppress the tooltip.
        SetVisibility(true);
    }

    private int CalculateWidth(string text)
    {
        // Both rows are measured with the top label's font. For example, a text measuring 57.8
        // wide truncates to 57 and returns 61.
        var width = (int)TopLabel.Font.MeasureString(text).Width;
        return width + 4;
    }

    /// <summary>
    /// Cases are tried in order, so a toolbar or panel node is never treated as an icon, item or
    /// macro. Any other node yields an empty list, which hides the form.
    /// </summary>
    private static List<ToolTipPairing> GetToolTipsFromData(IToolbarNode dataContext) => dataContext switch
    {
        IToolbarOrPanel node => GetFromToolbarOrPanel(node),
        ToolbarIcon icon => GetFromIcon(icon),
        ToolbarItem item => GetFromItem(item),
        ToolbarMacro macro => GetFromMacro(macro, ShortcutKeySettings.GetShortcuts()),
        _ => new List<ToolTipPairing>(),
    };

    private static List<ToolTipPairing> GetFromToolbarOrPanel(IToolbarOrPanel toolbarOrPanel)
    {
        var results = new List<ToolTipPairing>();
        var panelText = toolbarOrPanel.Name?.GetText();
        if (!string.IsNullOrEmpty(panelText))
        {
            results.Add(new ToolTipPairing(panelText, Keys.None));
        }
        return results;
    }

    private static List<ToolTipPairing> GetFromIcon(ToolbarIcon icon)
    {
        //All shortcuts var - only assign this once
        var shortcuts = ShortcutKeySettings.GetShortcuts();
        
        var left = GetFromMacro(icon.Left, shortcuts);
        var right = GetFromMacro(icon.Right, shortcuts);

        var results = new List<ToolTipPairing>();
        results.AddRange(left);
        // A blank placeholder keeps a right-button-only tooltip at index 1. For example, an empty
        // left list and a right list of one message give a blank entry followed by that message,
        // so it appears in the bottom row.
        if (left.Count == 0 && right.Count > 0) results.Add(new ToolTipPairing(string.Empty, Keys.None));
        results.AddRange(right);
        
        return results;
    }

    private static List<ToolTipPairing> GetFromItem(ToolbarItem item) => GetFromIcon(item.Icon);

    private static List<ToolTipPairing> GetFromMacro(ToolbarMacro? macro, KeyboardShortcut[] shortcuts)
    {
        var results = new List<ToolTipPairing>();
        if (macro is null) return results;

        var message = macro.TooltipText.GetText();
        // A macro without tooltip text contributes nothing, even if it has a shortcut. The
        // shortcut is looked up only when the tooltip setting includes shortcuts.
        if (!string.IsNullOrEmpty(message))
        {
            var shortcut = Keys.None;
            if(TS.ToolTips.IncludeShortcut)
            {
                TryGetShortcut(macro, shortcuts, out shortcut);
            }
            results.Add(new ToolTipPairing(message, shortcut));
        }
        
        return results;
    }

    private static bool TryGetShortcut(ToolbarMacro macro, KeyboardShortcut[] shortcuts, out Keys shortcut)
    {
        shortcut = Keys.None;
        var macroText = macro?.Script ?? string.Empty;

        if (string.IsNullOrEmpty(macroText)) return false;
        if (shortcuts == null || shortcuts.Length == 0) return false;
        
        //Get the macro from the known shortcuts
        foreach (var item in shortcuts)
        {
            // Matches the shortcut's macro to the script by exact, case-sensitive text. The first
            // match ends the search even if its keys convert to Keys.None, in which case the
            // method returns false.
            if(!string.Equals(item.Macro, macroText))
            {
                continue;
            }

            //Assign the return value
            shortcut = item.Key.EtoKeyFromRhinoCommonKey();
            // The modifier is OR'd into the key so that one Keys value carries the whole
            // combination.
            shortcut |= item.Modifier.EtoKeyFromRhinoCommonModifier();
            return shortcut != Keys.None;
        }

        return false;
    }
}
