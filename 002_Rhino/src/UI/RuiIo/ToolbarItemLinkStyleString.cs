/*
 * Converts ToolbarItemLinkStyle values to and from their RUI attribute strings. Unlinked is
 * represented by an empty string.
 */
using System;

namespace Rhino.UI.RuiIo
{
    internal static class ToolbarItemLinkStyleString
    {
        const string Normal = "normal";
        const string FloatToTop = "float_to_top";

        /// <summary>
        /// Unlinked becomes the empty string, which FromString reads back as Unlinked. Any other
        /// unknown value throws.
        /// </summary>
        public static string ToString(ToolbarItemLinkStyle value)
        {
            switch (value)
            {
                case ToolbarItemLinkStyle.FloatToTop:
                    return FloatToTop;
                case ToolbarItemLinkStyle.Normal:
                    return Normal;
                case ToolbarItemLinkStyle.Unlinked:
                    return string.Empty;
            }

            throw new InvalidOperationException("Unknown ToolbarItemLinkStyle type");
        }

        /// <summary>
        /// Blank input means Unlinked. Any other string, including an unknown value, is read as
        /// Normal unless it is exactly float_to_top.
        /// </summary>
        public static ToolbarItemLinkStyle FromString(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return ToolbarItemLinkStyle.Unlinked;
            switch (s)
            {
                case FloatToTop:
                    return ToolbarItemLinkStyle.FloatToTop;
                case Normal:
                    return ToolbarItemLinkStyle.Normal;
            }

            return ToolbarItemLinkStyle.Normal;
        }
    }
}
