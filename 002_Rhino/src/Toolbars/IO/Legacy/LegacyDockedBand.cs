/*
 * A band within a legacy dock site, holding the bars docked along it.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using System.Collections.Generic;
namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyDockedBand : ILegacyGuid
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Size stays -1 until it is set, so ToString then gives "-1 px Band".
        /// </summary>
        public int Size { get; set; } = -1;

        public List<LegacyDockedBarInBand> Docked { get; set; } = new List<LegacyDockedBarInBand>();

        public override string ToString() => $"{Size} px Band";
    }
}
