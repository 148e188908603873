/*
 * Holds a named list of name and color entries. Default is created on first access from the
 * entries of NamedColorList.Default, with each color converted to an Eto color, and is then cached
 * in a static field, so later calls return the same list.
 */
using System;
using System.Collections.Generic;
using Rhino.Render;

#pragma warning disable 1591 // disable warning about no xml comments

namespace Rhino.UI
{
  public class ColorList : List<ColorListEntry>
  {
    /// <summary>
    /// A custom list of title/color pairs.
    /// </summary>
    /// <param name="name">This will be the title of this entire list.</param>
    public ColorList(string name)
    {
      // A null name throws; the Name setter itself has no such check.
      this.Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public ColorList(string name, IEnumerable<ColorListEntry> entries)
      :base(entries)
    {
      this.Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public string Name { get; set; }

    public static ColorList Default
    {
      get
      {
        // lazy initialize to avoid startup performance issues
        return _default ?? (_default = CreateDefaultList());
      }
    }
      
    private static ColorList CreateDefaultList()
    {
      var colorList = new ColorList(Localization.LocalizeString("Default", 458));

      foreach (var nc in NamedColorList.Default)
      {
        colorList.Add(new ColorListEntry(nc.Name, nc.Color.ToEto()));
      }

      return colorList;
    }

    private static ColorList _default;
  }

  public class ColorListEntry
  {
    public ColorListEntry(string name, Eto.Drawing.Color color)
    {
      // A null name is stored as an empty string, so Name is never null.
      Name = name ?? string.Empty;
      Color = color;
    }

    public string Name { get; }

    public Eto.Drawing.Color Color { get; }
  }
}
