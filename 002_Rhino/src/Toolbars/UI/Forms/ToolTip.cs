/*
 * A hidden pop-up that shows two icon and label rows for whatever node is in DataContext. When
 * DataContext is not a node, both labels read "Unknown" and both icons are cleared. A ToolbarIcon
 * shows its left macro's tooltip on top and its right macro's tooltip below. Any other node puts
 * its name in the top label.
 */
using Rhino.Toolbars.IO.Structures;

using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class ToolTip : MenuForm
{
    private DynamicLayout Layout { get; } = new();

    private ImageView TopIcon { get; } = new();
    private ImageView BottomIcon { get; } = new();

    private Label TopLabel { get; } = new();
    private Label BottomLabel { get; } = new();

    public ToolTip()
    {
        Visible = false;
        CanFocus = false;

        InitLayout();
    }

    private void InitLayout()
    {
        Layout.BeginVertical();
        Layout.AddRow(TopIcon, TopLabel);
        Layout.AddRow(BottomIcon, BottomLabel);
        Layout.EndVertical();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // A null DataContext also takes this branch.
        if (DataContext is not IToolbarNode n)
        {
            TopLabel.Text = "Unknown";
            BottomLabel.Text = "Unknown";

            TopIcon.Image = null;
            BottomIcon.Image = null;

            return;
        }

        // For icons only the labels change, and the images are left as they were.
        if (n is ToolbarIcon icon)
        {
            // A side whose macro is Empty shows no text.
            if (icon.Left != ToolbarMacro.Empty)
            {
                TopLabel.Text = icon.Left.TooltipText.GetText(Locale.English_US);
            }
            else
            {
                TopLabel.Text = string.Empty;
            }

            if (icon.Right != ToolbarMacro.Empty)
            {
                BottomLabel.Text = icon.Right.TooltipText.GetText(Locale.English_US);
            }
            else
            {
                BottomLabel.Text = string.Empty;
            }

            return;
        }

        // Only the top label changes here. The bottom label and both images keep whatever an
        // earlier DataContext left.
        TopLabel.Text = n.Name.GetText(Locale.English_US);
    }
}
