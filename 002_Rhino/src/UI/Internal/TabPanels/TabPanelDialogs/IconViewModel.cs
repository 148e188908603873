/*
 * Supplies data for the icon level: the selected toolbar item with its left and right macros, two
 * theme icons and four preview controls. The constructor seeds Current with a new item whose left
 * macro holds example texts, so the view has content before a real item is assigned. Each preview
 * property builds a new item and a new control on every read.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.Interfaces;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;
using System;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class IconViewModel : SimpleViewModel
{
    /// <summary>
    /// Both are rendered at 48 by 48 in the current light or dark mode, from resources in the
    /// assembly that contains RuiExplorer.
    /// </summary>
    public Bitmap LightModeIcon => GetIcon("Lights_panel_sun_on.svg");
    public Bitmap DarkModeIcon => GetIcon("Lights_panel_sun_off_blue.svg");

    private UIInstance Instance { get; }
    public ToolbarItem? Current { get; set; }
    public ToolbarMacro? LeftMacro => Current?.Icon.Left;
    public ToolbarMacro? RightMacro => Current?.Icon.Right;

    /// <summary>
    /// GetIcon(null) returns null, so these four are always null and the preview controls fall back
    /// to blank bitmaps.
    /// </summary>
    public Bitmap? LightItem => GetIcon(null);
    public Bitmap? DarkItem => GetIcon(null);
    public Bitmap? AutoItem => GetIcon(null);
    public Bitmap? CustomItem => GetIcon(null);

    public IconViewModel(UIInstance instance)
    {
        Instance = instance;
        Current = new ToolbarItem(Guid: Guid.NewGuid());
        Current.Icon.Left = new ToolbarMacro
        {
            Name = (LocaleText)"Example",
            HelpText = (LocaleText)"Help!",
            TooltipText = (LocaleText)"Tool-tip",
            MenuText = (LocaleText)"Menu Text"
        };
    }

    public FlexControl? LightToolbarIconControl => GetControl(LightItem);
    public FlexControl? DarkToolbarIconControl => GetControl(DarkItem);
    public FlexControl? AutoToolbarIconControl => GetControl(AutoItem);
    public FlexControl? CustomToolbarIconControl => GetControl(CustomItem);

    /// <summary>
    /// Wraps the bitmap as the dark icon of a new toolbar item with fresh ids. A null bitmap
    /// becomes an empty 24 by 24 RGBA bitmap.
    /// </summary>
    private FlexControl GetControl(Bitmap? icon)
    {
        var item = new ToolbarItem(Guid: Guid.NewGuid());
        item.Icon.Dark = new BitmapIcon(
            Parent: item, 
            Bitmap: icon ?? new Bitmap(24, 24, PixelFormat.Format32bppRgba), 
            Id: Guid.NewGuid());

        var control = new ToolbarIconControl(item, default);
        return control;
    }

    private Bitmap GetIcon(string? svgName)
    {
        // A null or empty name returns null without touching the resources.
        if (string.IsNullOrEmpty(svgName))
        {
            return default;
        }

        return ImageResources.CreateEtoBitmap(svgName, typeof(RuiExplorer).Assembly, 48, 48, HostUtils.RunningInDarkMode);
    }
}
