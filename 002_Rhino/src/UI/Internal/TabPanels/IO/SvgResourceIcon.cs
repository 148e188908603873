/*
 * Icon record whose SVG is loaded from ImageResources by Id, in the dark or light form fixed at
 * construction. The text is fetched once and then passed with Id to ImageCache.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO;

internal sealed record SvgResourceIcon : IIcon
{
	public Guid Id { get; }
	public bool DarkMode { get; }
	private string? PrivateSvg { get; set; }
	private static Dictionary<Guid, string> LightCachedSvgResources { get; } = new();
	private static Dictionary<Guid, string> DarkCachedSvgResources { get; } = new();

	/// <summary>
	/// Loaded on first read and then reused, because ??= assigns only while PrivateSvg is null.
	/// </summary>
	public string Svg => PrivateSvg ??= ImageResources.SvgFromResourceId(Id, DarkMode);

	/// <summary>
	/// The darkMode argument goes only to ImageCache; the SVG text is always the variant chosen in
	/// the constructor.
	/// </summary>
	public Icon GetIcon(int size, bool darkMode) => ImageCache.GetIcon(Id, Svg, size, darkMode);

	public SvgResourceIcon(Guid id, bool darkMode = false)
	{
		Id = id;
		DarkMode = darkMode;
	}

	public SvgResourceIcon ReturnCopy() => new(Id, DarkMode);

	public bool Equals(SvgIcon? icon) => icon?.Id == Id;

	public bool Equals(SvgResourceIcon? icon) => icon?.Id == Id;

	public override int GetHashCode() => Id.GetHashCode();
}
