using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Eto.Drawing;

namespace Rhino.UI.Internal.RuiIo
{
  abstract class RuiSimpleObject
  {
    /// <summary>
    /// Gets the GUID of the object. 
    /// </summary>
    public Guid Id { get; protected set; }

    /// <summary>
    /// Gets the supported platforms of the object. 
    /// </summary>
    public RuiSupportedPlatform SupportedPlatforms { get; protected set; } = RuiSupportedPlatform.Both;

    protected Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

    /// <summary>
    /// Checks if the object is valid. 
    /// </summary>
    /// <returns> <see langword="true"/> if the object is valid; otherwise, <see langword="false"/> </returns>
    public virtual bool IsValid()
    {
      return Id != Guid.Empty;
    }

    #region private methods

    internal virtual bool Parse(XmlReader reader)
    {
      // Depth of this element; the loop stops once the reader returns to this depth or a shallower
      // one, which means it has moved past this element.
      var level = reader.Depth;

      // Parse attributes
      while (reader.MoveToNextAttribute())
        ParseAttribute(reader);

      // Child elements go to ParseElement, which must advance the reader, otherwise this loop
      // never ends.
      while (true)
      {
        switch (reader.NodeType)
        {
          default:
            reader.Read();
            break;
          case XmlNodeType.Element:
            ParseElement(reader);
            break;
        }

        if (reader.EOF || reader.Depth <= level)
          break;
      }

      // Reaching end of file before leaving the element counts as failure even if the id is set.
      return !reader.EOF && IsValid();
    }

    protected virtual bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case "guid":
          Id = reader.ValueToGuid();
          break;

        case "platforms":
          SupportedPlatforms = reader.ValueToEnum(RuiSupportedPlatform.Both);
          break;

        default:
          // Not a standard attribute, just add as userdata
          UserAttributes[reader.Name] = reader.Value;
          break;
      }
      return true;
    }

    protected virtual bool ParseElement(XmlReader reader)
    {
      reader.Read();
      return true;
    }
    #endregion
  }
}
