/*
 * Holds one toolbar icon for the tab-panel editor: a name, light and dark SVG text and an array of
 * PNG bitmap strings, plus the ids kept by ToolBarObject. Instances come from a RuiVectorImage,
 * another controller, a preview view model, raw bitmap strings or an XML "icon" element. The
 * property setters and the preview copy path set Modified only when a value differs under ordinal
 * comparison. WriteItem emits the element only while Modified is set, and Modify reports whether
 * one preview edit changed anything without clearing an earlier Modified state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class VectorImageController: ToolBarObject
  {
    string _lightSvg;
    string _darkSvg;
    string _name;

    string[] _bitmaps;
    private const string png_key = "png";

    private VectorImageController()
    {
    }
    internal VectorImageController(VectorImageController source)
    {
      CopyFrom(source);
      _name = source.Name;
      _lightSvg = source._lightSvg;
      _darkSvg = source._darkSvg;
      _bitmaps = source._bitmaps;
      Modified = true;
    }

    public VectorImageController(RuiVectorImage image)
    {
      SourceFileId = image?.File.Id ?? Guid.Empty;
      SourceId = image?.Id ?? Guid.Empty;
      _name = image.Name;
      _lightSvg = image.LightSvg;
      _darkSvg = image.DarkSvg;
      _bitmaps = image.Bitmaps;
    }

    internal VectorImageController(RuiVectorImage source, PreviewImageViewModel macroViewModel)
    {
      RuiFile file = source?.File;
      if (source != null)
      {
        /*
         * File and index is where it is copied from, not where it will be placed.
         * So source copy is used to find the source.
         */
        SourceFileId = file.Id;
        // SourceId is taken only when the source file still lists this icon; otherwise only the
        // source file id is kept.
        if (file.Icons.ContainsItem(source.Id))
        {
          SourceId = source.Id;
        }
      }
      // A preview without a bitmap id gets a fresh id in the source file; otherwise the preview's
      // file id and bitmap id replace the source ids set above.
      if (macroViewModel.BitmapId.IsEmpty())
      {
        CreateNewId(file?.Id ?? Guid.Empty);
      }
      else
      {
        SourceFileId = macroViewModel.FileController?.FileId ?? Guid.Empty;
        SourceId = macroViewModel.BitmapId;
      }
      CopyFrom(macroViewModel);
      _modified = true;
    }
    public VectorImageController(Guid id, string[] bitmaps)
    {
      _id = id;
      _bitmaps = bitmaps;
    }

    internal override void CopyFrom(ToolBarObject other)
    {
      base.CopyFrom(other);
      if (other is VectorImageController image)
      {
        _name = image._name;
        _lightSvg = image._lightSvg;
        _darkSvg = image._darkSvg;
        _bitmaps = image._bitmaps;
      }
    }

    internal void CopyFrom(PreviewImageViewModel previewViewModel)
    {
      if (previewViewModel != null)
      {
        CopyString(ref _name, previewViewModel.SvgName);
        CopyString(ref _lightSvg, previewViewModel.LightSvg);
        // The dark SVG follows the preview's mode: the non-blank dark SVG for SpecifyDark, the
        // light SVG for UseSame, and an empty string otherwise, including SpecifyDark with a blank
        // dark SVG; WriteItem later omits that empty value.
        if (previewViewModel.DarkMode == PreviewImage.DarkModeOption.SpecifyDark && !string.IsNullOrWhiteSpace(previewViewModel.DarkSvg))
        {
          CopyString(ref _darkSvg, previewViewModel.DarkSvg);
        }
        else if (previewViewModel.DarkMode == PreviewImage.DarkModeOption.UseSame)
        {
          CopyString(ref _darkSvg, previewViewModel.LightSvg);
        }
        else
        {
          CopyString(ref _darkSvg, string.Empty);
        }
        string[] bitmaps = previewViewModel.GetBitmapStrings();
        // Null and empty arrays compare equal here, so replacing null with an empty array does not
        // mark the icon modified, though the new array is still stored.
        if (!(bitmaps ?? Array.Empty<string>()).SequenceEqual(_bitmaps ?? Array.Empty<string>(), StringComparer.Ordinal))
        {
          Modified = true;
        }
        _bitmaps = bitmaps;
      }
    }

    private void CopyString(ref string source, string value)
    {
      // Unlike SetModifiedString, blank values are stored exactly as given rather than turned into
      // null.
      if (!string.Equals(source, value, StringComparison.Ordinal))
      {
        Modified = true;
        source = value;
      }
    }

    internal void WriteItem(XmlWriter writer, Guid fileId)
    {
      if (Modified)
      {
        bool hasBitmap = (_bitmaps != null && _bitmaps.Length > 0);
        // An icon with no name, no SVG and no bitmaps writes nothing at all, not even an empty
        // element.
        if (string.IsNullOrWhiteSpace(_name) && string.IsNullOrWhiteSpace(_lightSvg) && string.IsNullOrWhiteSpace(_darkSvg) && !hasBitmap)
        {
          return;
        }
        writer.WriteStartElement("icon");
        _modified = true;
        Write(writer, fileId);
        WriteText(writer, "svg_name", _name);
        WriteText(writer, "light_svg", _lightSvg);
        WriteText(writer, "dark_svg", _darkSvg);
        if (hasBitmap)
        {
          // Each bitmap becomes its own png element, and ReadElement appends them back in the same
          // order.
          foreach (string bitmap in _bitmaps)
          {
            WriteText(writer, "png", bitmap);
          }
        }
        writer.WriteEndElement();
      }
    }
    void WriteText(XmlWriter writer, string key, string value)
    {
      if (!string.IsNullOrWhiteSpace(value))
      {
        writer.WriteElementString(key, value);
      }
    }

    internal static VectorImageController ReadItemController(XmlReader reader, ToolBarFileController file)
    {
      VectorImageController item = new VectorImageController();
      // Returns null when reading fails or the result is not IsValid, so callers must be ready for
      // a missing item.
      if (item.Read(reader, file) && item.IsValid)
      {
        item._modified = true;
        return item;
      }
      return null;
    }

    protected override void ReadElement(XmlReader reader, ToolBarFileController file)
    {
      switch (reader.Name)
      {
        case "light_svg":
          _lightSvg = reader.GetTextValue(true);
          break;
        case "dark_svg":
          _darkSvg = reader.GetTextValue(true);
          break;
        case "svg_name":
          _name = reader.GetTextValue(true);
          break;
        case png_key:
          // Each png element grows the array by one entry, so two png elements yield a two-entry
          // Bitmaps array.
          var list = new List<string>();
          if (_bitmaps != null)
          {
            list.AddRange(_bitmaps);
          }
          string bitmap = reader.GetTextValue(true);
          list.Add(bitmap);
          _bitmaps = list.ToArray();
          break;
        default:
          base.ReadElement(reader, file);
          break;
      }
    }

    internal bool Modify(PreviewImageViewModel previewViewModel)
    {
      bool oldModified = _modified;
      // Clearing the flag first makes Modified after CopyFrom reflect only this preview. For
      // example, if the flag was true and nothing differs, the method returns false and the flag
      // is set back to true.
      _modified = false;
      CopyFrom(previewViewModel);
      bool modified = Modified;
      if (!Modified && oldModified)
      {
        // restore the modified property if it was true and it hasn't changed.
        // If a value changed Modified == true and we should keep it that way.
        _modified = true;
      }
      return modified;
    }

    public string LightSvg 
    { 
      get => _lightSvg;
      protected set => SetModifiedString(RuiSerializer.TrimSvgString(value), ref _lightSvg);
    }
    public string DarkSvg
    {
      get => _darkSvg;
      protected set => SetModifiedString(RuiSerializer.TrimSvgString(value), ref _darkSvg);
    }

    public string Name
    {
      get => _name;
      protected set => SetModifiedString(value, ref _name);
    }

    public string[] Bitmaps => _bitmaps;

    private bool SetModifiedString(string value, ref string member, [CallerMemberName] string propertyName = null)
    {
      // Whitespace-only input is stored as null. For example, "  " against a null member compares
      // equal, so the method returns false and marks nothing.
      string trimmed = string.IsNullOrWhiteSpace(value) ? null : value;
      if (string.Equals(member, trimmed, StringComparison.Ordinal))
      {
        return false;
      }

      Modified = true;
      member = trimmed;
      return true;
    }
    public VectorImageController MakeCopyForDifferentFile(Guid id, Guid destinationFileId)
    {
      // The copy takes the new id and the destination file, shares the same bitmap array
      // reference, leaves the source ids unset and starts out modified.
      return new VectorImageController() 
      {
        _name = _name,
        _bitmaps = _bitmaps,
        _darkSvg = _darkSvg,
        _lightSvg = _lightSvg,
        _id = id,
        _fileId = destinationFileId,
        Modified = true,
      };
    }
  }
}
