/*
 * Icon record whose SVG text can be edited; GetIcon passes Id and that text to ImageCache, and
 * equality and hashing use Id alone.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO;

internal sealed record SvgIcon : IIcon
{
	public Guid Id { get; }

	public Icon GetIcon(int size, bool darkMode) => ImageCache.GetIcon(Id, Svg, size, darkMode);

	private string? PrivateSvg { get; set; } = string.Empty;

	public string Svg
	{
		get => PrivateSvg!;
		set
		{
			// Assigning identical text skips the purge, so ImageCache entries for this Id are left
			// untouched.
			if (string.Equals(value, PrivateSvg))
				return;

			PrivateSvg = value;
			ImageCache.PurgeIcon(Id);
		}
	}

	public SvgIcon(Guid id) => Id = id;

	public SvgIcon(Guid id, string svg) : this(id) => Svg = svg;

	public SvgIcon ReturnCopy(Guid newId = default) => new(newId == default ? Id : newId) { PrivateSvg = PrivateSvg! };

	public bool Equals(SvgIcon? icon) => Id == icon?.Id;

	public override int GetHashCode() => Id.GetHashCode();
}
