/*
 * Base for converting a legacy XML file into a new toolbar node: the constructor stores the source
 * and the target, and each subclass fills NewFile in Translate and returns the shared Result, in
 * which problems are logged along the way.
 */
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Legacy;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  internal abstract class Translation<TLegacyFile, TNewFile>
    where TLegacyFile : LegacyRhinoXmlFile
    where TNewFile : IToolbarNode
  {
    protected IToolbarSettings TS => ToolbarSettings.Instance;
    protected TLegacyFile LegacyFile { get; set; }
    protected TNewFile NewFile { get; set; }

    protected SerializerResult Result { get; set; } = new(Severity.Err);

    public abstract SerializerResult Translate(out TNewFile file);

    public Translation(TLegacyFile legacyFile, TNewFile newFile)
    {
      LegacyFile = legacyFile;
      NewFile = newFile;
    }
  }
}
