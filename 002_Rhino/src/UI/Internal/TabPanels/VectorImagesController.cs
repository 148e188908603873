/*
 * Keeps the icon controllers of one toolbar file, keyed by id, and serializes them as "icon"
 * elements under an "icons" element. Controllers are created on demand from the file's vector
 * icons or, when there is none, from its base64 bitmaps. New or changed icons arrive through
 * TryAdd and Modify from preview view models, and a successful change marks both this collection
 * and its file as modified. Find looks up an existing icon by its SVG text, and Cleanup prunes
 * entries that hold only bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class VectorImagesController : CollectionController<VectorImageController>
  {
    public VectorImagesController(ToolBarFileController file) : base(file)
    {
    }

    public override VectorImageController GetItem(Guid id)
    {
      return base.GetItem(id);
    }

    public static VectorImageController Macro(RuiVectorImage ruiImage)
    {
      if (ruiImage == null)
      {
        return null;
      }
      // Resolves the file controller that owns the image's file and asks its icon collection; the
      // result is null when either lookup finds nothing.
      var fileController = ToolBarFileController.FromFileId(ruiImage?.File?.Id ?? Guid.Empty);

      return fileController?.Icons.GetItem(ruiImage.Id);
    }

    protected override string Key => "icons";

    protected override string ItemKey => "icon";

    protected override VectorImageController ReadItem(XmlReader reader)
    {
      return VectorImageController.ReadItemController(reader, File);
    }

    protected override IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id)
    {
      return file.Icons.GetItem(id);
    }

    protected override void WriteItem(XmlWriter writer, Guid Id, VectorImageController item)
    {
      // Writing an icon with an empty id throws instead of emitting the element.
      if (item != null && item.Id.IsEmpty())
      {
        throw new Exception("Id can't be empty");
      }
      item.WriteItem(writer, File.FileId);
    }

    protected override VectorImageController GetItemAdd(Guid id)
    {
      VectorImageController controller = null;
      RuiFile file = File?.File;
      if (file is null)
      {
        return controller;
      }

      var image = file.Icons.GetItem(id);
      if (image != null)
      {
        controller = new VectorImageController(image);
        // If Collection.TryAdd fails, the new controller is dropped and the method returns null
        // rather than any existing entry.
        if (!Collection.TryAdd(id, controller))
        {
          controller = null;
        }
      }
      if (image is null)
      {
        // The bitmap strings are used only when the file has no vector icon for the id; an id with
        // neither kind returns null.
        var bitmapStrings = file.Bitmaps.GetBase64Bitmaps(id);
        if (bitmapStrings != null && bitmapStrings.Length > 0)
        {
          controller = new VectorImageController(id, bitmapStrings);
          if (!Collection.TryAdd(id, controller))
          {
            controller = null;
          }
        }
      }

      return controller;
    }

    internal bool TryAdd(VectorImageController image)
    {
      if (image is null)
      {
        return false;
      }

      // An image is accepted only if it has a non-empty id, belongs to this collection's file and
      // is not already present; only success marks the collection modified.
      if (image.Id.IsEmpty() || File == null || image.FileId != File.FileId)
      {
        return false;
      }
      if (Collection.ContainsKey(image.Id))
      {
        return false;
      }
      if (!Collection.TryAdd(image.Id, image))
      {
        return false;
      }
      Modified = true;
      return true;
    }

    internal VectorImageController TryAdd(PreviewImageViewModel previewModel)
    {
      if (previewModel is null)
        {
        return null;
      }

      VectorImageController image = GetItem(previewModel.BitmapId);
      var file = File.File;
      RuiVectorImage source = file.Icons.GetItem(previewModel.BitmapId);
      bool added = false;
      // A new preview builds a controller from the file's icon with that id, which may be null,
      // while an existing one is updated in place, so added then means some value changed.
      if (image is null)
      {
        image = new VectorImageController(source, previewModel);
        added = Collection.TryAdd(image.Id, image);
      }
      else
      {
        added = image.Modify(previewModel);
      }
      if (added && image != null)
      {
        File.Modified = Modified = true;
      }
      return added ? image : null;
    }

    internal VectorImageController Modify(PreviewImageViewModel macroViewModel)
    {
      VectorImageController image = GetItem(macroViewModel.BitmapId);
      bool modified = false;
      if (image != null && image.Modify(macroViewModel))
      {
        File.Modified = Modified = true;
        modified = true;
      }
      return modified ? image : null;
    }

    /// <summary>
    /// An item with no dark SVG matches when the requested light and dark strings are equal. For
    /// example, Find(a, a) returns an item with LightSvg a and DarkSvg null. The first match in
    /// Values wins.
    /// </summary>
    public VectorImageController Find(string lightSvg, string darkSvg)
    {
      // ignore case to be sure we don't run into weird line ending changes causing differences.
      bool sameDarkModeString = string.Equals(lightSvg, darkSvg, StringComparison.OrdinalIgnoreCase);
      foreach (VectorImageController item in Collection.Values)
      {
        if (string.Equals(item.LightSvg, lightSvg, StringComparison.OrdinalIgnoreCase))
        {
          if (string.IsNullOrEmpty(item.DarkSvg) && sameDarkModeString)
          {
            return item;
          }
          if (string.Equals(item.DarkSvg, darkSvg, StringComparison.OrdinalIgnoreCase))
          {
            return item;
          }
        }
      }

      return null;
    }
    public void Cleanup(RuiFile ruiFile)
    {
      // Remove any svg's that are no longer being used and only have the bitmap.
      if (ruiFile is null)
      {
        return;
      }

      // The values are copied to a list first so entries can be removed while iterating.
      var collection = new List<VectorImageController>(Collection.Values);
      foreach (VectorImageController image in collection)
      {
        // Only icons without any SVG are examined: those with no bitmaps are removed outright, and
        // the rest are removed when their id appears in the file's small, medium or large bitmap
        // table.
        if (string.IsNullOrEmpty(image.LightSvg) && string.IsNullOrEmpty(image.DarkSvg))
        {
          if (image.Bitmaps is null || image.Bitmaps.Length == 0)
          {
            Collection.TryRemove(image.Id, out _);
            continue;
          }

          // Check to see if the bitmaps are still being used
          if(ruiFile.Bitmaps.SmallBitmaps.Items.ContainsKey(image.Id)
            || ruiFile.Bitmaps.MediumBitmaps.Items.ContainsKey(image.Id)
            || ruiFile.Bitmaps.LargeBitmaps.Items.ContainsKey(image.Id))
          {
            Collection.TryRemove(image.Id, out _);
          }
        }
      }

      // An emptied collection is treated as having nothing left to save.
      if (Collection.IsEmpty)
      {
        Modified = false;
      }
    }
  }
}
