/*
 * Keeps a file's macros in a dictionary keyed by macro id. The dictionary is filled from
 * macro_item children during parsing and written back as one macros element. Dump prints a
 * numbered list.
 */
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  #region macro
  class RuiMacroCollection: RuiToolBarCollectionT<RuiMacro>
  {
    internal RuiMacroCollection(RuiFile file): base(file) { }

    #region Parse / Write

    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement("macros");
      foreach (var macro in Collection)
        macro.Value.Write(writer);
      writer.WriteEndElement();
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      return base.ParseAttribute(reader);
    }

    protected override bool ParseElement(XmlReader reader)
    {
      // A macro whose Parse fails, for example one without a guid, is dropped. A later macro with
      // an id already stored replaces the earlier one.
      if (reader.Name == Key.Item)
      {
        var macro = new RuiMacro(this);
        if (macro.Parse(reader))
          Collection[macro.Id] = macro;
      }
      return true;
    }

    #endregion

    public static class Key
    {
      public const string Item = "macro_item";
    }

    public override void Dump(StreamWriter writer)
    {
      writer.WriteLine($"{Collection.Count} Macros");
      DumpLine(writer);
      var skip = 0;
      foreach (var macro in Collection)
        writer.WriteLine($"Macro<{++skip}>({macro.Value.Id}): {macro.Value.ToString()}");
      DumpLine(writer);
    }

  }
  #endregion
}
