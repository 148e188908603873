using System;

/// <summary>
/// The typical configuration, displays an icon next to the text on the button - Tab Menu
/// </summary>
public enum LegacyButtonDisplayMode {
    None,

    /// <summary>
    /// The typical configuration, displays an icon next to the text on the button - Tab Menu
    /// </summary>
    ControlAndText,
}

public enum LegacyButtonStyle {
    None,

    /// <summary>
    /// In this instance the locale/text of the element is the key/formula to control the style of the button
    /// </summary>
    Spacer,
}

namespace Rhino.Toolbars.IO.Legacy
{
    /// <summary>
    /// Source of the RUI XML document
    /// </summary>
    internal enum LegacySource {
        None,

        /// <summary>
        /// RUI File
        /// </summary>
        File
    }

    internal enum LegacyResult {
        None,
        Failure,
        SuccessWithErrors,
        Success
    }

    public enum LegacyToolbarMenuItemType
    {
        None,

        /// <summary>
        /// Used to separate buttons, usually within menu's, however can also appear on the ribbon bar within Rhino - when it looks like a line.
        /// </summary>
        Separator
    }

    /// <summary>
    /// Defines the valid locale for xml toolbar textual elements
    /// </summary>
    public enum LegacyLocale {
        None = 0,
        English_US = 1033,
        Spanish = 1034,
        Chinese_Taiwan = 1028,
        Czech = 1029,
        German = 1031,
        French = 1036,
        Italian = 1040,
        Japanese = 1041,
        Korean = 1042,
        Polish = 1045,
        Russian = 1049,
        Chinese = 2052,
        Portugese_Portugal = 2070,
    }

    internal enum LegacyTabType {
        None,
        SideBar
    }

    public enum LegacyToolbarFileSource {
        None,
        File
    }

    /// <summary>
    /// Platforms combine as bits; Win | Mac gives 0x03, and None (0) means no platform is set.
    /// </summary>
    [Flags]
    public enum LegacyXmlFilePlatform {
        None = 0x00,
        Win = 0x01,
        Mac = 0x02,
        Linux = 0x04
    }

    public enum LegacyItemDisplayStyle {
        None,

        /// <summary>
        /// Displays the Bitmap of the ToolbarMacro associated with this ToolbarItem
        /// </summary>
        Bitmap,

        /// <summary>
        /// Displays the Text of the ToolbarMacro associated with this ToolbarItem
        /// </summary>
        Text,

        /// <summary>
        /// Displays both the Bitmap and the Text
        /// </summary>
        BitmapAndText
    }

    public enum LegacyLinkStyle {
        None,
        Normal
    }

    internal enum LegacyControlSource {
        None,

        /// <summary>
        /// Controls source copy
        /// </summary>
        Copy,
    }

    public enum LegacyDockSiteLocation {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Floating
    }

    internal enum LegacyDockStyle {
        None,
        TopAndBottom,
        LeftAndRight
    }
}
