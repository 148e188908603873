// Stand-in for Eto.ExtendedRichTextArea's list numbering styles (not served by NuGet).
using System.Collections.Generic;

namespace Eto.ExtendedRichTextArea.Model
{
  /// <summary>How the items of a list are marked.</summary>
  public abstract class ListType
  {
    /// <summary>Numbers, then letters, then roman numerals as the level goes deeper.</summary>
    public static ListType Ordered { get; } = new MultipleListType(new NumericListType(), new AlphabeticalListType(), new RomanNumeralListType());

    /// <summary>Bullets at every level.</summary>
    public static ListType Unordered { get; } = new MultipleListType(new BulletListType());
  }

  /// <summary>One list type per level, repeating when the levels run out.</summary>
  public class MultipleListType : ListType
  {
    public MultipleListType(params ListType[] types)
    {
      Types = new List<ListType>(types);
    }

    public List<ListType> Types { get; }
  }

  public class NumericListType : ListType { }

  public class AlphabeticalListType : ListType { }

  public class RomanNumeralListType : ListType { }

  public class BulletListType : ListType { }
}
