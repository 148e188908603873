/*
 * Holds the file's toolbar groups keyed by group Id, reading each tool_bar_group element into a
 * RuiToolBarGroup and writing them all back inside one tool_bar_groups element.
 */
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  internal class RuiToolBarGroupCollection : RuiToolBarCollectionT<RuiToolBarGroup>
  {
    public new static class Key
    {
      public const string Group = "tool_bar_group";
    }

    internal RuiToolBarGroupCollection(RuiFile file) : base(file)
    {
    }
    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement(RuiFile.Key.ToolBarGroups);
      foreach (var kvp in this.Collection)
      {
        kvp.Value.Write(writer);
      }
      writer.WriteEndElement();
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      return base.ParseAttribute(reader);
    }
    protected override bool ParseElement(XmlReader reader)
    {
      if (reader.Name == Key.Group)
      {
        RuiToolBarGroup group = new RuiToolBarGroup(this);
        // A group that fails to parse is dropped, and a later group with the same Id replaces an
        // earlier one.
        if (group.Parse(reader))
          Collection[group.Id] = group;
      }
      else
      {
        // Other elements are skipped whole, and true is returned either way, so unknown children
        // are not reported as failures.
        reader.Skip();
      }
      return true;
    }

    public override void Dump(StreamWriter writer)
    {
      writer.WriteLine($"{Collection.Count} ToolBarGroups");
      DumpLine(writer);
      int groupIndex = 0;
      foreach (var group in this.Collection)
      {
        // Indexes start at 1 because they are pre-incremented.
        writer.WriteLine($"ToolBarGroup<{++groupIndex}>({group.Value.Id}): {group.Value}");
        int itemIndex = 0;
        foreach (var item in group.Value.Collection)
          writer.WriteLine($"\tToolBarGroupItem<{++itemIndex}>({item.Value.Id}): {item.Value}");
      }
      DumpLine(writer);
    }
  }
}
