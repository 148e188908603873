/*
 * Describes one bitmap reference read from RUI XML, made of a guid and a non-negative index. It
 * can be created only through FromXmlReader, which rejects entries that lack either value.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiBitmapItem: IRuiSimpleObject
  {
    public Guid Id { get; set; }
    public int Index { get; } = -1;
    public RuiSupportedPlatform SupportedPlatforms { get; set; } = RuiSupportedPlatform.Both;

    public Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

    internal static RuiBitmapItem FromXmlReader(XmlReader reader)
    {
      var index = -1;
      var guid = Guid.Empty;

      // Only the "guid" and "index" attributes are read, and any others are ignored. An absent
      // index stays -1, which makes the result null, as does an empty guid.
      while (reader.MoveToNextAttribute())
        switch (reader.Name)
        {
          case "guid":
            guid = reader.ValueToGuid();
            break;
          case "index":
            index = reader.ValueToInt(index);
            break;
        }

      return guid == Guid.Empty || index < 0
               ? null
               : new RuiBitmapItem(guid, index);
    }

    private RuiBitmapItem(Guid id, int index)
    {
      Id = id;
      Index = index;
    }

    public static class Key
    {
      public const string Index = "index";
    }
  }
}
