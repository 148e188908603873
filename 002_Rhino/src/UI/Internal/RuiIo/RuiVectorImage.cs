/*
 * Holds an icon as light and dark SVG text and an optional set of bitmaps, along with its id,
 * owning file, name and platform support. The collection class stores these images per file.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Rhino.UI.Internal.RuiIo
{
  class RuiVectorImage : IRuiSimpleObject
  {
    public Guid Id { get; set; }

    public RuiFile File { get; }

    public string Resource { get; private set; }
    private string _name;
    public string Name
    {
      get => _name;
      // A name that is not empty always ends in ".svg". For example, "arrow" becomes "arrow.svg"
      // and "arrow.SVG" is kept as given. Null or empty names are stored unchanged.
      set
      {
        _name = value;
        if (!string.IsNullOrEmpty(_name))
        {
          if (!_name.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
            _name += ".svg";
        }
      }
    }

    public string LightSvg { get; set; }
    public string DarkSvg { get; set; }
    public string[] Bitmaps { get; set; }

    public RuiSupportedPlatform SupportedPlatforms { get; set; } = RuiSupportedPlatform.Both;

    public Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

    internal RuiVectorImage(RuiFile file)
    {
      File = file;
    }
    internal RuiVectorImage(Guid id, RuiFile file)
    {
      Id = id;
      File = file;
    }

    /// <summary>
    /// The name is assigned through the setter, so the ".svg" suffix is added there.
    /// </summary>
    internal static RuiVectorImage CloneAsImage(Guid id, RuiFile file, string name, string lightSvg, string darkSvg, string[] bitmaps)
    {
      return new RuiVectorImage(id, file)
      {
        Name = name,
        LightSvg = lightSvg,
        DarkSvg = darkSvg,
        Bitmaps = bitmaps
      };
    }

    /// <summary>
    /// The image counts as empty only when both SVG texts and the name are null or empty and there
    /// are no bitmaps. Id, Resource and UserAttributes are ignored.
    /// </summary>
    public bool IsEmpty()
    {
      if (!string.IsNullOrEmpty(LightSvg))
        return false;
      if (!string.IsNullOrEmpty(DarkSvg))
        return false;
      if (!string.IsNullOrEmpty(Name))
        return false;
      if (Bitmaps != null && Bitmaps.Length > 0)
        return false;
      return true;
    }
  }

  class RuiVectorImageCollection : RuiToolBarCollectionT<RuiVectorImage>
  {
    internal RuiVectorImageCollection(RuiFile file) : base(file)
    {
    }

    public static class Key
    {
      public const string Item = "icon";
    }
  }
}
