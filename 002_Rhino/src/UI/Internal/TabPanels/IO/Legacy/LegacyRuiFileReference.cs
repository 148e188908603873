/*
 * Points to a legacy RUI file by path and Id, and records its source.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyRuiFileReference
{
    public string Path { get; set; } = string.Empty;
    public Guid Id { get; set; }
    public LegacySource Source { get; set; }
}
