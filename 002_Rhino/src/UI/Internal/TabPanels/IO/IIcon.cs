using System;
using System.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// Holds the loaded bytes of an SVG file and post-processes the source data with the
/// <see cref="CasRhinoUiSvgReplacements"/> and <see cref="ThemeWatcher"/> styles to create
/// custom SVG images for the current theme of the operating system. Additionally has the
/// capability to generate a <see cref="Eto.Drawing.Icon"/> object from the post-processed image.
/// </summary>
interface IIcon
{
  Guid Id { get; }

  /// <summary>
  /// The size and theme are passed per call, so one icon can produce several images.
  /// </summary>
  Eto.Drawing.Icon GetIcon(int size, bool darkMode);
}
