/*
 * A legacy macro: localized button, menu, help and tooltip text, script, SVG icon, bitmap
 * reference and platforms, plus the file and item ids it was imported from.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using System.Security.Cryptography.X509Certificates;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyToolbarMacro : ILegacyVisible, ILegacyLocalisedText
    {
        public bool Modified { get; set; } = false;

        public Guid Id { get; set; } = Guid.Empty;

        public Guid SourceGuid { get; set; } = Guid.Empty;

        public Guid ImportedFromFileGuid { get; set; }

        /// <summary>
        /// Only this assembly can assign the source item id.
        /// </summary>
        public Guid ImportedFromItemGuid { get; internal set; }

        public LegacyLocaleText ButtonText { get; set; } = LegacyLocaleText.Default;

        public LegacyLocaleText MenuText { get; set; } = LegacyLocaleText.Default;

        public LegacyLocaleText HelpText { get; set; } = LegacyLocaleText.Default;

        public LegacyLocaleText ToolTip { get; set; } = LegacyLocaleText.Default;

        public string Script { get; set; } = string.Empty;

        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        public LegacyToolbarSvgIcon Svg { get; set; } = LegacyToolbarSvgIcon.None;

        public LegacyRefResource<Eto.Drawing.Bitmap> Bitmap { get; set; } = LegacyRefResource<Eto.Drawing.Bitmap>.None;

        public LegacyXmlFilePlatform Platforms { get; set; } = LegacyXmlFilePlatform.None;

        /// <summary>
        /// Prefers the name. Otherwise, if Id is set, it builds "Reference", adds " w/ Bitmap Ref"
        /// when the bitmap id is not empty, and adds the script. For example, with both set and
        /// Script "_Line" it returns "Reference w/ Bitmap Ref _Line". With no Id it returns
        /// "Empty".
        /// </summary>
        public override string ToString()
        {
            if (!Name.IsEmpty()) return Name.ToString();

            if (Id != Guid.Empty)
            {
                string s = "Reference";
                if (Bitmap.Id != Guid.Empty) s += " w/ Bitmap Ref";
                // A null or empty script adds nothing, not even the space.
                if(!string.IsNullOrEmpty(Script)) s += " " + Script;

                return s;
            }

            return "Empty";
        }
    }
}
