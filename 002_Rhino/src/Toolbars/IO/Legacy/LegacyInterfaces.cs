/*
 * Small interfaces shared by legacy toolbar types: GUID identity, modification tracking with a
 * source GUID, a localized name, and a bitmap reference.
 */
using Eto.Drawing;
using System;

namespace Rhino.Toolbars.IO.Legacy
{
    internal interface ILegacyGuid
    {
        /// <summary>
        /// The internal setter means assignment through the interface is only possible inside this
        /// assembly.
        /// </summary>
        Guid Id { get; internal set; }
    }

    internal interface ILegacyToolbarElement : ILegacyGuid
    {
        bool Modified { get; internal set; }

        Guid SourceGuid { get; internal set; }
    }

    internal interface ILegacyLocalisedText
    {
        LegacyLocaleText Name { get; set; }
    }

    internal interface ILegacyVisible : ILegacyToolbarElement, ILegacyGuid
    {
        LegacyRefResource<Bitmap> Bitmap { get; set; }
    }
}
