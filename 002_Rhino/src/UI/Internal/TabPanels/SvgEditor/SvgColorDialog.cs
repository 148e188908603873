using System.Diagnostics.CodeAnalysis;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// implements the Eto <see cref="ColorDialog"/> for svg fills
/// </summary>
/// <remarks>
/// certain Elements have alpha values and it should only be shown when appropriate
/// </remarks>
internal class SvgColorDialog : ColorDialog
{
    /// <summary>
    /// returns a value that indicates if the color dialog can be shown
    /// (dependent on the fill as sometimes a noFill fill is applied)
    /// if the dialog can be shown it is created and handed back as an out parameter
    /// </summary>
    /// <param name="fill">the ISFill that should be used to determine the color/ability of the dialog</param>
    /// <param name="dialog">the SvgColorDialog that is created</param>
    public static bool TryGetSvgColorDialog(Attributes.ISFill fill, [NotNullWhen(true)] out SvgColorDialog? dialog)
    {
        // Cleared first so the out parameter is null whenever false is returned.
        dialog = null;
        if (fill is Attributes.NoFill)
        {   // no fill doesn't have a dialog
            return false;
        }
        // Alpha is always offered; the starting colour is the fill's own colour, or transparent
        // for any fill that is not a ColorFill.
        dialog = new SvgColorDialog
        {
            AllowAlpha = true,
            Color = GetColor(fill),
            ID = "SvgColorDialog"
        };

        return dialog is not null;
    }

    /// <summary>
    /// A null fill and any fill type other than ColorFill both fall back to transparent, so the
    /// dialog always opens with a defined colour.
    /// </summary>
    private static Color GetColor(Attributes.ISFill? fill)
    {
        if(fill is null)
        {
            return Colors.Transparent;
        }
        if (fill is Attributes.ColorFill cF)
        {
            return cF.Color;
        }

        return Colors.Transparent;
    }
    /// <summary>
    /// shows the dialog with the control as the parent
    /// </summary>
    /// <remarks>
    /// uses the parent window of the control when it has one
    /// </remarks>
    public DialogResult Show(Control control)
    {
        // Prefers the control's window as owner; falls back to the control itself when it is not
        // yet in a window, and to no owner when the control is null.
        var res = control is null
            ? ShowDialog(null)
            : control.ParentWindow is not null
                ? ShowDialog(control.ParentWindow)
                : ShowDialog(control);

        return res;
    }
}
