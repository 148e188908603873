/*
 * Holds the settings a dock bar is created from, which TabPanelDockBar.Create passes on to
 * Panels.Service.CreateDockBar. They cover identifiers for the bar, its plug-in and document,
 * captions, visibility, floating position and size, dock location and style, and the content and
 * placement data. Unset ids, the float point and the float size default to empty values, with
 * right docking and any dock style.
 */
using System;
using System.Drawing;
using Rhino.UI.RuiIo;

namespace Rhino.UI.TabPanels
{
    internal class ControlBarCreateOptions
    {
        string _localizedCaption;
        public Guid Id { get; set; } = Guid.Empty;

        public Guid PlugInId { get; set; } = Guid.Empty;

        public uint DocumentRuntimeSerialNumber { get; set; }

        public uint RuntimeSerialNumber { get; set; }

        public string EnglishCaption { get; set; }

        public string LocalizedCaption
        {
            // Returns the English caption until a localized caption is set, and setting null
            // brings that fallback back.
            get { return _localizedCaption ?? EnglishCaption; }
            set { _localizedCaption = value; }
        }

        public bool Sidebar { get; set; }

        public bool Visible { get; set; }

        public Point FloatPoint { get; set; } = Point.Empty;

        public Size FloatSize { get; set; } = Size.Empty;

        public ControlBarDockLocation ControlLocation { get; set; } = ControlBarDockLocation.Right;

        public ControlBarDockStyle ControlStyle { get; set; } = ControlBarDockStyle.Any;

        internal object Content { get; set; }

        internal RuiDockBarInfo PlacementInfo { get; set; }
    }
}
