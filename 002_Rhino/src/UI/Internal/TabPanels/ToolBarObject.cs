using System;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Base of the per-file toolbar controllers (toolbars, items, macros, menus, icons). Each object
  /// points at its source item in a RUI file (SourceFileId/SourceId); it gets an id and file id of
  /// its own only when it is new or copied (CreateNewId), otherwise Id and FileId follow the
  /// source. Reading goes attribute by attribute (ReadAttribute), then DoneReadingAttributes, then
  /// element by element below it, list elements included (ReadElement), so derived classes handle their own keys and
  /// pass the rest down.
  /// </summary>
  internal class ToolBarObject : ViewModel
  {
    protected Guid? _id;
    protected Guid? _fileId;
    protected bool _modified;

    protected ToolBarObject() { }

    protected ToolBarObject(ToolBarObject other)
    {
      CopyFrom(other);
    }

    internal static class Key
    {
      public const string Id = "guid";
      public const string FileId = "file_guid";
      public const string SourceId = "source_guid";
      public const string SourceFileId = "source_file_guid";
      public const string SupportedPlatforms = "platforms";
      public const string DeletedItems = "deleted_items";
      public const string DeletedItem = "delete_item";
    }

    /// <summary>
    /// The object's own id when it has one, otherwise the id of its source item.
    /// </summary>
    public Guid Id => _id ?? SourceId;

    /// <summary>
    /// The file the object lives in: its own when it has one, otherwise its source's file.
    /// </summary>
    public Guid FileId => _fileId ?? SourceFileId;

    public Guid SourceId { get; set; }

    public Guid SourceFileId { get; set; }

    /// <summary>
    /// True when the object got an id that differs from its source item's id.
    /// </summary>
    public bool HasNewId => _id.HasValue && !_id.Value.IsEmpty() && _id.Value != SourceId;

    public bool IsDeleted { get; set; }

    /// <summary>
    /// The platforms the object shows on; both unless the layout file says otherwise.
    /// </summary>
    public RuiSupportedPlatform SupportedPlatforms { get; set; } = RuiSupportedPlatform.Both;

    public virtual bool IsValid => !Id.IsEmpty();

    /// <summary>
    /// The open RUI file this object lives in.
    /// </summary>
    public RuiFile File => RuiFile.GetOpenFile(FileId);

    /// <summary>
    /// The open RUI file the source item comes from.
    /// </summary>
    public RuiFile SourceFile => RuiFile.GetOpenFile(SourceFileId);

    public ToolBarFileController FileController => ToolBarFileController.FromFileId(FileId);

    /// <summary>
    /// Gives the object an id of its own in the given file; the source stays as it was.
    /// </summary>
    protected internal void CreateNewId(Guid fileId)
    {
      _id = Guid.NewGuid();
      _fileId = fileId;
    }

    public bool Modified
    {
      get => _modified;
      set
      {
        if (_modified == value)
          return;
        _modified = value;
        if (value)
          OnModified();
        RaisePropertyChanged(nameof(Modified));
      }
    }

    protected virtual void OnModified()
    {
      var file = FileController;
      if (file != null)
        file.Modified = true;
    }

    internal virtual void ClearModified()
    {
      _modified = false;
    }

    internal virtual void CopyFrom(ToolBarObject other)
    {
      if (other == null)
        return;
      _id = other._id;
      _fileId = other._fileId;
      SourceId = other.SourceId;
      SourceFileId = other.SourceFileId;
      IsDeleted = other.IsDeleted;
      SupportedPlatforms = other.SupportedPlatforms;
    }

    public bool Equals(ToolBarObject other)
    {
      return other != null
        && Id == other.Id
        && FileId == other.FileId
        && SourceId == other.SourceId
        && SourceFileId == other.SourceFileId;
    }

    /// <summary>
    /// Writes the id attributes; the own id and file id only when they differ from the source's,
    /// so an element without them points at its source item (see ToolBarItemController).
    /// </summary>
    protected virtual void Write(XmlWriter writer, Guid fileId)
    {
      if (_id.HasValue && !_id.Value.IsEmpty() && _id.Value != SourceId)
        writer.WriteAttributeValue(Key.Id, _id.Value);
      if (_fileId.HasValue && !_fileId.Value.IsEmpty() && _fileId.Value != SourceFileId)
        writer.WriteAttributeValue(Key.FileId, _fileId.Value);
      if (!SourceId.IsEmpty())
        writer.WriteAttributeValue(Key.SourceId, SourceId);
      if (!SourceFileId.IsEmpty())
        writer.WriteAttributeValue(Key.SourceFileId, SourceFileId);
      if (SupportedPlatforms != RuiSupportedPlatform.Both)
        writer.WriteAttributeString(Key.SupportedPlatforms, SupportedPlatforms.ToString());
    }

    /// <summary>
    /// Reads the element the reader is on and leaves the reader past its end.
    /// </summary>
    protected virtual bool Read(XmlReader reader, ToolBarFileController file)
    {
      if (reader.NodeType != XmlNodeType.Element)
        return false;
      var depth = reader.Depth;
      var isEmpty = reader.IsEmptyElement;
      if (reader.MoveToFirstAttribute())
      {
        do
        {
          ReadAttribute(reader, file);
        } while (reader.MoveToNextAttribute());
        reader.MoveToElement();
      }
      DoneReadingAttributes(reader, file);

      reader.Read();
      if (isEmpty)
        return true;

      var lineInfo = reader as IXmlLineInfo;
      while (!reader.EOF)
      {
        if (reader.Depth <= depth && reader.NodeType == XmlNodeType.EndElement)
        {
          reader.Read();
          break;
        }
        if (reader.Depth <= depth)
          break;
        // Every element below the object is offered, so items inside a list element (the
        // tool_bar_item elements of tool_bar_items) reach ReadElement too.
        if (reader.NodeType == XmlNodeType.Element)
        {
          var name = reader.Name;
          var elementDepth = reader.Depth;
          var line = lineInfo?.LineNumber ?? 0;
          var position = lineInfo?.LinePosition ?? 0;
          ReadElement(reader, file);
          // A reader that did not move is stepped on here; one moved by ReadElement carries on
          // from where it stopped.
          if (reader.NodeType == XmlNodeType.Element && reader.Depth == elementDepth && reader.Name == name
            && (lineInfo?.LineNumber ?? 0) == line && (lineInfo?.LinePosition ?? 0) == position)
            reader.Read();
        }
        else
          reader.Read();
      }
      return true;
    }

    protected virtual void ReadAttribute(XmlReader reader, ToolBarFileController file)
    {
      switch (reader.Name)
      {
        case Key.Id:
          _id = reader.ValueToGuid();
          break;
        case Key.FileId:
          _fileId = reader.ValueToGuid();
          break;
        case Key.SourceId:
          SourceId = reader.ValueToGuid();
          break;
        case Key.SourceFileId:
          SourceFileId = reader.ValueToGuid();
          break;
        case Key.SupportedPlatforms:
          SupportedPlatforms = reader.ValueToEnum(SupportedPlatforms);
          break;
      }
    }

    protected virtual void DoneReadingAttributes(XmlReader reader, ToolBarFileController file)
    {
    }

    /// <summary>
    /// The base handles the list of deleted child ids and hands each to DeletedItemRead; other
    /// elements are skipped.
    /// </summary>
    protected virtual void ReadElement(XmlReader reader, ToolBarFileController file)
    {
      if (reader.Name != Key.DeletedItems || reader.IsEmptyElement)
        return;
      var depth = reader.Depth;
      reader.Read();
      while (!reader.EOF && reader.Depth > depth)
      {
        if (reader.NodeType == XmlNodeType.Element && reader.Name == Key.DeletedItem)
          DeletedItemRead(reader.GetGuidAttribute(Key.Id));
        reader.Read();
      }
    }

    protected virtual void DeletedItemRead(Guid id)
    {
    }
  }
}
