/*
 * Carries an SVG toolbar icon as light and dark SVG text, a name and a list of raster versions.
 * None returns a fresh empty instance on each call.
 */
using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Legacy;

internal class LegacyToolbarSvgIcon : ILegacyToolbarIcon, IEquatable<LegacyToolbarSvgIcon>
{
    public Guid Id { get; set; } = Guid.Empty;

    public static LegacyToolbarSvgIcon None => new();

    public string LightSvg { get; set; } = string.Empty;

    public string DarkSvg { get; set; } = string.Empty;

    public bool Modified { get; set; } = false;

    public Guid SourceGuid { get; set; } = Guid.Empty;

    public string SvgName { get; set; } = string.Empty;

    public List<LegacyRBitmap> PngBytes { get; set; } = new();

    public override string ToString()
    {
        var emoji = "";
        if (!string.IsNullOrEmpty(this.LightSvg))
            emoji += " ⚪\uFE0F";
        if (!string.IsNullOrEmpty(this.DarkSvg))
            emoji += " ⚫\uFE0F";

        return string.IsNullOrEmpty(emoji) ? "Empty" : "SVG " + emoji;
    }

    /// <summary>
    /// Equality looks only at Id, so two icons with different SVG text but the same Id compare
    /// equal.
    /// </summary>
    public bool Equals(LegacyToolbarSvgIcon? other)
    {
        if (other == null)
            return false;

        if (other.Id != this.Id)
            return false;

        return true;
    }
}
