/*
 * Radio list of button display modes whose selection is two-way bound to the Current node of an
 * IExplorerModel taken from the DataContext. Reading runs node → GetDisplayMode → GetIndex, and
 * writing runs index → SetIndex → SetDisplayMode, which stores the mode on the toolbar or toolbar
 * item. The Inherit option is offered only when the constructor flag asks for it. Every selection
 * change refreshes the toolbar icons.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

/// <summary>
/// Radio-button group for choosing how a toolbar or button draws its display.
/// </summary>
internal sealed class DisplayButtonList : RadioButtonList
{
    public IExplorerModel? Model => DataContext as IExplorerModel;
    public bool IncludeInherit { get; }

    public DisplayButtonList(bool includeInherit)
    {
        Spacing = new(4, 4);
        IncludeInherit = includeInherit;
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        List<EnumListItem> items =
        [
            EnumListItem.GetItem(ButtonDisplayMode.Bitmap),
            EnumListItem.GetItem(ButtonDisplayMode.Text),
            EnumListItem.GetItem(ButtonDisplayMode.BitmapAndText),
        ];

        if (IncludeInherit)
            items.Add(EnumListItem.GetItem(ButtonDisplayMode.Inherit));

        DataStore = items;

        this.BindDataContext(
            c => c.SelectedIndex,
            Binding.Property<IExplorerModel, IToolbarNode?>(vm => vm.Current!)
                .Convert(GetDisplayMode, SetDisplayMode)
                .Convert(GetIndex, SetIndex)
        );

        SelectedValueChanged += RefreshIcons;
    }

    private static void RefreshIcons(object? _, EventArgs __) => OldCodeExtensions.RefreshIcons();

    /// <summary>
    /// Modes with no list entry give -1, which leaves no button selected. This includes None, and
    /// Inherit when IncludeInherit is false.
    /// </summary>
    private int GetIndex(ButtonDisplayMode mode) => mode switch
    {
        ButtonDisplayMode.Bitmap => 0,
        ButtonDisplayMode.Text => 1,
        ButtonDisplayMode.BitmapAndText => 2,
        ButtonDisplayMode.Inherit when IncludeInherit => 3,
        _ => -1,
    };

    /// <summary>
    /// An index outside the list maps to None.
    /// </summary>
    private ButtonDisplayMode SetIndex(int index) => index switch
    {
        0 => ButtonDisplayMode.Bitmap,
        1 => ButtonDisplayMode.Text,
        2 => ButtonDisplayMode.BitmapAndText,
        3 when IncludeInherit => ButtonDisplayMode.Inherit,
        _ => ButtonDisplayMode.None,
    };

    private ButtonDisplayMode GetDisplayMode(IToolbarNode? node) => node switch
    {
        NewToolBar bar => bar.ItemDisplayStyle,
        ToolbarItem item => item.DisplayStyle,
        _ => ButtonDisplayMode.None,
    };

    /// <summary>
    /// Writes the mode onto the current toolbar or toolbar item; any other node type is left
    /// unchanged and still returned.
    /// </summary>
    private IToolbarNode? SetDisplayMode(ButtonDisplayMode mode)
    {
        switch (Model!.Current)
        {
            case NewToolBar bar:
                bar.ItemDisplayStyle = mode;
                break;
            case ToolbarItem item:
                item.DisplayStyle = mode;
                break;
        }

        return Model!.Current;
    }

    private record EnumListItem(ButtonDisplayMode Mode) : IListItem
    {
        public string Text
        {
            get => Mode switch
            {
                ButtonDisplayMode.Bitmap => Localization.LocalizeString("Image", 4733),
                ButtonDisplayMode.BitmapAndText => Localization.LocalizeString("Image and text", 4734),
                ButtonDisplayMode.Text => Localization.LocalizeString("Text", 4735),
                _ => Localization.LocalizeString("Inherit appearance from tab", 4736),
            };
            // Assignments are ignored; the text always comes from Mode.
            set { }
        }
        public string Key => Text;
        /// <summary>
        /// Returns one shared instance per mode, and any mode other than the three explicit ones
        /// maps to the Inherit item.
        /// </summary>
        public static EnumListItem GetItem(ButtonDisplayMode mode) => mode switch
        {
            ButtonDisplayMode.Bitmap => BitmapItem,
            ButtonDisplayMode.BitmapAndText => BitmapAndTextItem,
            ButtonDisplayMode.Text => TextItem,
            _ => InheritItem,
        };
        private static EnumListItem BitmapItem { get; } = new(ButtonDisplayMode.Bitmap);
        private static EnumListItem BitmapAndTextItem { get; } = new(ButtonDisplayMode.BitmapAndText);
        private static EnumListItem TextItem { get; } = new(ButtonDisplayMode.Text);
        private static EnumListItem InheritItem { get; } = new(ButtonDisplayMode.Inherit);
    }
}
