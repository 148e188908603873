/*
 * A legacy toolbar button: left and right macro references, display style and mode, button style,
 * link, platform flags and control source.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyToolbarItem : ILegacyToolbarElement, ILegacyGuid, ILegacyLocalisedText
    {
        public bool Modified { get; set; } = false;

        public bool DisplayStyleFromParent { get; set; } = false;

        public Guid Id { get; set; } = Guid.Empty;

        public Guid SourceToolbarId { get; set; }

        public Guid SourceGuid { get; set; } = Guid.Empty;

        public LegacyItemDisplayStyle DisplayStyle { get; set; } = LegacyItemDisplayStyle.None;

        /// <summary>
        /// Both macros start as references made by explicit conversion from Guid.Empty.
        /// </summary>
        public LegacyRefResource<LegacyToolbarMacro> LeftMacro { get; set; } = (LegacyRefResource<LegacyToolbarMacro>)Guid.Empty;

        public LegacyRefResource<LegacyToolbarMacro> RightMacro { get; set; } = (LegacyRefResource<LegacyToolbarMacro>)Guid.Empty;

        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        public LegacyLink Link { get; set; } = LegacyLink.None;

        public LegacyButtonDisplayMode DisplayMode { get; set; } = LegacyButtonDisplayMode.None;

        public LegacyButtonStyle ButtonStyle { get; set; } = LegacyButtonStyle.None;

        /// <summary>
        /// This is a flags value. None means no platform bit is set, and bits combine, for example
        /// Win | Mac.
        /// </summary>
        public LegacyXmlFilePlatform Platforms { get; set; } = LegacyXmlFilePlatform.None;

        public LegacyControlSource ControlSource { get; set; } = LegacyControlSource.None;

        /// <summary>
        /// Uses the name when there is one. Otherwise it appends " Lm" if the left macro is empty
        /// and " Rm" if the right one is empty, so with neither set it returns "Reference Lm Rm".
        /// </summary>
        public override string ToString()
        {
            if (!Name.IsEmpty()) return Name.ToString();

            string s = "Reference";

            if (LeftMacro.IsEmpty()) s += " Lm";

            if (RightMacro.IsEmpty()) s += " Rm";

            return s;
        }
    }
}
