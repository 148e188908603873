/*
 * Toolbar object that carries an RuiText next to the base object's state. Copying, equality and
 * XML reading each handle the text and hand everything else to ToolBarObject.
 */
using System;
using Eto.Forms;
using System.Xml;
using Eto.Drawing;
using Rhino.UI.Internal.RuiIo;
using Rhino.Geometry;

namespace Rhino.UI.Internal.TabPanels
{
  class ToolBarObjectWithText : ToolBarObject, IEquatable<ToolBarObjectWithText>
  {
    protected RuiText _ruiText = new RuiText();

    protected ToolBarObjectWithText() : base() { }

    protected ToolBarObjectWithText(ToolBarObjectWithText other) : base(other)
    {
      Text.CopyFrom(other.Text);
    }

    public bool Equals(ToolBarObjectWithText other)
    {
      return base.Equals(other) 
        && Text.Equals(other.Text);
    }

    /// <summary>
    /// Only a "text" element is consumed here, and it fills the existing Text in place. Any other
    /// element name falls through to the base reader.
    /// </summary>
    protected override void ReadElement(XmlReader reader, ToolBarFileController file)
    {
      if (reader.Name == "text")
        RuiDeserializer.ReadRuiText(reader, Text);
      else
        base.ReadElement(reader, file);
    }

    public virtual RuiText Text
    {
      get { return _ruiText; }
    }

    public virtual string TextString
    {
      get { return Text.Text; }
      set {
        var val = Text.Text;
        // Works on a local copy and writes it back only when SetProperty returns true, so
        // assigning the current text leaves Modified unchanged.
        if (SetProperty(value, ref val, nameof(TextString)))
        {
          Text.Text = val;
          Modified = true;
        }
      }
    }

    internal virtual void CopyFrom(ToolBarObjectWithText other)
    {
      Text.CopyFrom(other.Text);
      base.CopyFrom(other);
    }

  }
}
