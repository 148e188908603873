/*
 * Holds the base classes shared by the RUI objects. RuiSimpleObject.Parse feeds each attribute of
 * the current element to ParseAttribute, then walks the element's subtree and hands each element
 * node to ParseElement. Subclasses override both hooks, consume what they recognize and pass the
 * rest down the chain. RuiObject adds a localized Text, import ids and Write helpers.
 * RuiObjectWithCollection stores parsed children with one element name, keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  abstract class RuiSimpleObject
  {
    #region Parse / Write

    internal virtual bool Parse(XmlReader reader)
    {
      // The loop below stops once the reader returns to this depth or shallower, which means it
      // has left this element's subtree.
      int depth = reader.Depth;
      // After the attributes the reader sits on an attribute node, so the first pass of the loop
      // calls Read, which moves on to the element's content.
      while (reader.MoveToNextAttribute())
        ParseAttribute(reader);

      // Every ParseElement path must move the reader forward; otherwise this loop would see the
      // same node again.
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
          ParseElement(reader);
        else
          reader.Read();
      }
      while (!reader.EOF && reader.Depth > depth);

      // Parsing fails when the document ends inside the element or when no non-empty guid was
      // read; for example, an element without a guid attribute returns false.
      return !reader.EOF && IsValid();
    }

    protected virtual bool ParseAttribute(XmlReader reader)
    {
      if (reader.Name == RuiObject.ObjectKey.Id)
        Id = reader.ValueToGuid();
      else
        UserAttributes[reader.Name] = reader.Value;
      return true;
    }

    protected virtual bool ParseElement(XmlReader reader)
    {
      // Read steps into an unrecognized element. Its descendants are then met by the same loop and
      // offered to ParseElement as though they were direct children.
      reader.Read();
      return true;
    }

    #endregion

    public Guid Id { get; protected set; }
    protected Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

    public virtual bool IsValid()
    {
      return Id != Guid.Empty;
    }
  }

  abstract class RuiObject: RuiSimpleObject
  {
    protected RuiObject()
    { }

    #region Constants

    public static class ObjectKey
    {
      public const string Id       = "guid";
      public const string Text     = "text";
      public const string ImportedFromFileId = "ImportedFromFileGuid";
      public const string ImportedFromItemId = "ImportedFromItemGuid";
    }

    #endregion

    #region Parse / Write

    public Guid ImportedFromFileId { get; private set; } = Guid.Empty;
    public Guid ImportedFromItemId { get; private set; } = Guid.Empty;
    public RuiText Text { get; } = new RuiText();

    public override string ToString()
    {
      return Text?.Text ?? String.Empty;
    }

    internal virtual void WriteAttributes(XmlWriter writer)
    {
      WriteGuidAttribute(writer, ObjectKey.Id, Id);
      WriteGuidAttribute(writer, ObjectKey.ImportedFromFileId, ImportedFromFileId);
      WriteGuidAttribute(writer, ObjectKey.ImportedFromItemId, ImportedFromItemId);
    }

    internal virtual void Write(XmlWriter writer)
    {
      Text?.Write(writer, ObjectKey.Text);
    }

    protected void WriteGuidAttribute(XmlWriter writer, string key, Guid id)
    {
      // Empty guids are left out so that unset import ids produce no attribute.
      if (id != Guid.Empty)
        writer.WriteAttributeValue(key, id);
    }

    protected override bool ParseElement(XmlReader reader)
    {
      if (reader.Name == ObjectKey.Text)
        Text.Read(reader);
      else
        return base.ParseElement(reader);
      // RuiText.Read has already moved past the text element.
      return !reader.EOF;
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case ObjectKey.ImportedFromFileId:
          ImportedFromFileId = reader.ValueToGuid();
          break;
        case ObjectKey.ImportedFromItemId:
          ImportedFromItemId = reader.ValueToGuid();
          break;
        default:
          return base.ParseAttribute(reader);
      }
      return !reader.EOF;
    }
    #endregion
  }

  #region collection

  abstract class RuiObjectWithCollection<ITEM_TYPE>: RuiObject where ITEM_TYPE: RuiObject
  {
    internal Dictionary<Guid, ITEM_TYPE> Collection { get; } = new Dictionary<Guid, ITEM_TYPE>();
    protected abstract String ChildElementName { get; }
    protected abstract ITEM_TYPE NewChildItem();

    protected override bool ParseElement(XmlReader reader)
    {
      // Only children named ChildElementName become items. A failed item is not stored, and a
      // repeated id replaces the earlier item.
      if (reader.NameEquals(ChildElementName))
      {
        var item = NewChildItem();
        var success = item.Parse(reader);
        if (success)
          Collection[item.Id] = item;
        else
          (item as IDisposable)?.Dispose();

        return success;
      }
      return base.ParseElement(reader);
    }
  }

  #endregion
}
