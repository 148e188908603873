/*
 * Base for legacy XML resource files, carrying identity, creating platform, versions, localized
 * name and original path; Version defaults to 5.0.0.0.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal abstract class LegacyRhinoXmlFile : IGuid
{
    public LegacyXmlFilePlatform PlatformCreatedOn { get; set; }
    public Guid Id { get; set; } = Guid.Empty;
    public Version Version { get; set; } = new(5, 0, 0, 0);
    public Version CreatedOnRhinoVersion { get; set; } = new(0, 0, 0, 0);
    public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;
    public string OriginalPath { get; set; } = string.Empty;
}
