/*
 * Panel for the icon level of the explorer, with its layout loaded from xeto markup found by its
 * class name. The constructor adds an Edit entry to the context menu and then loads the markup.
 * Any load error replaces the content with an error label. Left and Right always return null.
 */
using Eto.Drawing;
using Eto.Forms;
using ExtendedXeto;
using Rhino.UI.Internal.Controls;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using XEto;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

internal sealed class IconContainer : Panel, IXEtoControl
{
    /// <summary>
    /// Edit finds the xeto file through the stack frame of this method, so OnEdit must stay a
    /// public instance method in this source file.
    /// </summary>
    public void OnEdit() => XEtoExtensions.Edit(this);

    private RuiExplorerViewModel? Model => DataContext as RuiExplorerViewModel;
    public ToolbarMacro? Left => default;
    public ToolbarMacro? Right => default;

    public MacroEditor LeftMacroEditor { get; set; }
    public MacroEditor RightMacroEditor { get; set; }

    private FlexiContainer LightToolbarIconContainer { get; set; }
    private FlexiContainer DarkToolbarIconContainer { get; set; }
    private FlexiContainer AutoToolbarIconContainer { get; set; }
    private FlexiContainer CustomToolbarIconContainer { get; set; }

    public IconContainer()
    {
        try
        {
            // Hot reload is added before loading, so the Edit entry stays available even when
            // loading throws and an error label is shown.
            this.AddHotReload();
            this.LoadXeto();
        }
        catch (Exception ex)
        {
            this.HandleXetoError(ex);
        }
    }

    protected override void OnLoad(System.EventArgs e)
    {
        base.OnLoad(e);
    }
}
