/*
 * Reads a legacy RUI XML document into a LegacyRuiFile in two passes. TryDeserialize walks the
 * RhinoUI root through DeserializeWithInstructions. That call hands each attribute and child
 * element name to a small handler, and the handlers fill menus, toolbars, icons, bitmaps, macros
 * and toolbar groups into registers on the file. Raw bitmap strips are kept per tile size in
 * serializer state, not on the file. TryResolveReferences must run afterwards on the same
 * instance: it cuts the strips into per-icon images, attaches images to macros, and replaces
 * id-only links from toolbar items and group items with the registered objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
#nullable enable
namespace Rhino.Toolbars.IO.Legacy
{
  /// <summary>
  /// Keeps per-document state in two dictionaries, so one instance should handle one document at a
  /// time. TryDeserialize clears that state, and TryResolveReferences reads it afterwards.
  /// </summary>
  internal class LegacyRuiFileSerializer : LegacyRhinoXmlFileSerializer<LegacyRuiFile>
  {
    /// <summary>
    /// Decoded full bitmap strips keyed by tile size. ResolveBitmapTexture fills it lazily, so each
    /// strip is decoded once and shared by every icon that cuts a tile from it.
    /// </summary>
    private Dictionary<Size, Bitmap> Textures { get; } = new Dictionary<Size, Bitmap>();

    /// <summary>
    /// Encoded strips read from bitmap elements, keyed by the tile size of the section they came
    /// from (16, 24 or 32 square). Dictionary.Add throws on a second strip with the same size, so
    /// the first one read is the one kept.
    /// </summary>
    private Dictionary<Size, LegacyRBitmap> BitmapBits { get; } = new Dictionary<Size, LegacyRBitmap>();

    /// <summary>
    /// Entry point for a whole document. Both caches are cleared first so images from an earlier
    /// file are never cut into this file's icons. A null document fails before FilePath is set. Any
    /// exception raised while parsing is logged and turned into a failed result instead of
    /// escaping.
    /// </summary>
    public override LegacySerializerResult TryDeserialize(string filePath, XmlDocument doc, out LegacyRuiFile ruiFile)
    {
      // The out value starts as null, so every failing return leaves the caller without a file.
      ruiFile = null;
      BitmapBits.Clear();
      Textures.Clear();
      if (doc == null)
        return false;
      // FilePath is shared with the overload below, which copies it into OriginalPath.
      FilePath = filePath;
      try
      {
        // SelectSingleNode with a bare name only matches a child of the document node, so RhinoUI
        // must be the root element. Otherwise null reaches the overload, which logs the problem
        // and fails.
        return TryDeserialize(doc.SelectSingleNode("RhinoUI"), out ruiFile);
      }
      catch (Exception ex)
      {
        Log(ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Builds the file from the root element. Attributes fill header fields, and each known child
    /// section goes to its register method; names without a handler here are not read. The file is
    /// only handed out through ruiFile after parsing completes, so a thrown exception leaves it
    /// null.
    /// </summary>
    public LegacySerializerResult TryDeserialize(XmlNode? ruiNode, out LegacyRuiFile? ruiFile)
    {
      ruiFile = null;
      try
      {
        if (ruiNode == null)
        {
          Log("RhinoUI XmlNode could not be found on RUI File");
          return false;
        }
        // OriginalPath comes from the FilePath stored by the other overload. When this overload is
        // called directly, it takes whatever path was set last.
        LegacyRuiFile rui = new LegacyRuiFile()
        {
          OriginalPath = FilePath
        };
        // major_ver and minor_ver each rebuild Version from the current value, so the two combine
        // in either order: major 3 and minor 2 give 3.2 with build and revision kept. dpi_scale
        // falls back to 100 when the attribute cannot be read. The trailing array names bitmaps
        // and macros for DeserializeWithInstructions, which decides how it treats those sections.
        DeserializeWithInstructions(ruiNode, new Dictionary<string, Action<XmlAttribute>>
        {
          {
            "major_ver",
            (Action<XmlAttribute>)(n => rui.Version = GetMajorVersion(rui, n))
          },
          {
            "minor_ver",
            (Action<XmlAttribute>)(n => rui.Version = GetMinorVersion(rui, n))
          },
          {
            "plug_in_guid",
            (Action<XmlAttribute>)(n => rui.PlugInId = XmlUtils.GetGuid((XmlNode?)n, new Guid()))
          },
          {
            "guid",
            (Action<XmlAttribute>)(n => rui.Id = XmlUtils.GetGuid((XmlNode?)n, Guid.Empty))
          },
          {
            "localize",
            (Action<XmlAttribute>)(n => rui.Localize = XmlUtils.GetBool((XmlNode?)n, false))
          },
          {
            "default_language_id",
            (Action<XmlAttribute>)(n => rui.DefaultLanguage = XmlUtils.GetEnum<LegacyLocale>((XmlNode?)n))
          },
          {
            "sidebar_one",
            (Action<XmlAttribute>)(n => rui.SidebarOne = XmlUtils.GetGuid((XmlNode?)n, Guid.Empty))
          },
          {
            "dpi_scale",
            (Action<XmlAttribute>)(n => rui.DpiScale = XmlUtils.GetInt((XmlNode?)n, 100))
          }
        }, new Dictionary<string, Action<XmlNode?>>
        {
          {
            "extend_rhino_menus",
            (Action<XmlNode>)(n => ExtendedMenuRegister(rui, n))
          },
          {
            "menus",
            (Action<XmlNode>)(n => MenuRegister(rui, n))
          },
          {
            "tool_bars",
            (Action<XmlNode>)(n => ToolbarRegister(rui, n))
          },
          {
            "icons",
            (Action<XmlNode>)(n => IconRegister(rui, n))
          },
          {
            "bitmaps",
            (Action<XmlNode>)(n => BitmapRegister(rui, n))
          },
          {
            "macros",
            (Action<XmlNode>)(n => MacroRegister(rui, n))
          },
          {
            "scripts",
            (Action<XmlNode>)(n => ScriptRegister(rui, n))
          },
          {
            "tool_bar_groups",
            (Action<XmlNode>)(n => ToolbarGroupRegister(rui, n))
          }
        }, new string[2] { "bitmaps", "macros" });
        ruiFile = rui;
        // Returns the shared Result converted with AsResult instead of a bare success, so the
        // outcome comes from what that object holds after parsing.
        return Result.AsResult();
      }
      catch (Exception ex)
      {
        Log(ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Second pass, run on the same instance after deserialization because it reads BitmapBits.
    /// Order matters: textures must be cut before ResolveMacroBitmaps reads each icon's Image, and
    /// macro links are resolved against the fully built MacroRegister. Unmatched ids are skipped or
    /// logged, and the pass goes on.
    /// </summary>
    public override LegacySerializerResult TryResolveReferences(LegacyRuiFile file)
    {
      ResolveBitmapTexture(file);
      ResolveMacroBitmaps(file);
      ResolveToolbarMacros(file);
      ResolveToolbarGroups(file);
      return Result.AsResult();
    }

    /// <summary>
    /// Replaces only the minor component and keeps the rest of the current version. A missing
    /// attribute yields 0, so an absent minor_ver turns 3.5 into 3.0.
    /// </summary>
    private Version GetMinorVersion(LegacyRuiFile toolbar, XmlAttribute? attribute)
    {
      int num = 0;
      if (attribute != null)
      {
        num = XmlUtils.GetInt((XmlNode?)attribute);
      }
      return new Version(toolbar.Version.Major, num, toolbar.Version.Build, toolbar.Version.Revision);
    }

    /// <summary>
    /// Replaces only the major component and keeps minor, build and revision. A missing attribute
    /// yields 0, so an absent major_ver turns 3.5 into 0.5.
    /// </summary>
    private Version GetMajorVersion(LegacyRuiFile toolbar, XmlAttribute? attribute)
    {
      int num = 0;
      if (attribute != null)
      {
        num = XmlUtils.GetInt((XmlNode?)attribute);
      }
      return new Version(num, toolbar.Version.Minor, toolbar.Version.Build, toolbar.Version.Revision);
    }

    public Version GetVersionFromDocument(XmlDocument doc)
    {
      if (!doc.HasChildNodes)
        return new Version(0, 0, 0, 0);
      LegacyRuiFile toolbar = new LegacyRuiFile();
      foreach (XmlNode item in doc.ChildNodes.OfType<XmlNode>())
      {
        if (item.Name.Equals("RhinoUI"))
        {
          // Major is applied first, then minor. Each helper keeps the component the other one set.
          toolbar.Version = GetMajorVersion(toolbar, item.Attributes?.GetNamedItem("major_ver") as XmlAttribute);
          toolbar.Version = GetMinorVersion(toolbar, item.Attributes?.GetNamedItem("minor_ver") as XmlAttribute);
          return toolbar.Version;
        }
      }
      return new Version(0, 0, 0, 0);
    }

    /// <summary>
    /// Links each toolbar group item to its toolbar, using the id read from its tool_bar_id
    /// element. An id that is missing from ToolbarRegister is logged, and the item keeps only its
    /// id.
    /// </summary>
    private void ResolveToolbarGroups(LegacyRuiFile file)
    {
      foreach (LegacyToolbarGroup item in file.ToolbarGroupsRegister)
      {
        foreach (LegacyToolbarGroupItem child in item.Children)
        {
          Guid id = child.Toolbar.Id;
          if (file.ToolbarRegister.TryGet(id, out var result))
          {
            child.Toolbar.Value = result;
          }
          else
          {
            Log($"Could not resolve Toolbar {id}");
          }
        }
      }
    }

    /// <summary>
    /// Gives each macro the 32 by 32 image of the bitmap named by its bitmap_guid or bitmap_id. A
    /// macro is left unchanged when its id is not a LegacyToolbarBitmap in IconRegister, when that
    /// bitmap has no 32 by 32 entry, or when the image was never cut. Smaller sizes are not tried
    /// instead. This depends on ResolveBitmapTexture having set Image first.
    /// </summary>
    private void ResolveMacroBitmaps(LegacyRuiFile file)
    {
      foreach (LegacyToolbarMacro m in file.MacroRegister)
      {
        if (!file.IconRegister.TryGet<LegacyToolbarBitmap>(m.Bitmap.Id, out var toolbarBitmap) || !toolbarBitmap.TryGet(new Size(32, 32), out var bitmap))
          continue;
        if (bitmap?.Image == null)
        {
          continue;
        }
        m.Bitmap.Value = bitmap.Image;
      }
    }

    /// <summary>
    /// Replaces each toolbar item's left and right macro links with the macro registered under the
    /// same id. This overwrites any partial macro that LoadToolbarMacro built from a left_macro or
    /// right_macro element. Unmatched ids keep their current value. The try block wraps each item,
    /// so one failing item is logged without stopping the rest.
    /// </summary>
    private void ResolveToolbarMacros(LegacyRuiFile file)
    {
      foreach (LegacyToolbar toolbar in file.ToolbarRegister)
      {
        foreach (LegacyToolbarItem item in toolbar)
        {
          try
          {
            if (file.MacroRegister.TryGet(item.LeftMacro.Id, out var result))
              item.LeftMacro.Value = result;
            if (file.MacroRegister.TryGet(item.RightMacro.Id, out var result2))
              item.RightMacro.Value = result2;
          }
          catch (Exception ex)
          {
            Log(ex.Message);
          }
        }
      }
    }

    /// <summary>
    /// Cuts each size entry of every LegacyToolbarBitmap out of the shared strip for that size. A
    /// strip holds square tiles laid left to right and wrapped into rows, and the tile side is the
    /// entry's width. Entries with no strip for their size are skipped. Any exception while cutting
    /// is logged for that entry only, and the loop continues.
    /// </summary>
    private void ResolveBitmapTexture(LegacyRuiFile file)
    {
      foreach (LegacyToolbarBitmap item in file.IconRegister.OfType<LegacyToolbarBitmap>())
      {
        foreach (LegacyToolbarBitmapSize bitmapSize in item)
        {
          try
          {
            // The first entry of a given size decodes the stored bytes into a Bitmap and caches it
            // in Textures. Later entries of the same size reuse the cached strip.
            if (!Textures.TryGetValue(bitmapSize.Size, out Bitmap? value))
            {
              if (!BitmapBits.TryGetValue(bitmapSize.Size, out var value2))
              {
                continue;
              }
#pragma warning disable CA1422
              value = new Bitmap(value2.Bytes);
#pragma warning restore CA1422
              if (Textures.ContainsKey(bitmapSize.Size))
              {
                continue;
              }
              Textures.Add(bitmapSize.Size, value);
            }
            // Tile position from the index: a 160 px wide strip with 32 px tiles holds 160 / 32 =
            // 5 tiles per row. Index 7 then gives column 7 % 5 = 2 and row 7 / 5 = 1, so the
            // top-left corner is at (64, 32). The tile height is taken to be the width as well.
            int width = bitmapSize.Size.Width;
            int num = value.Width / width;
            int num2 = value.Height / width;
            int num3 = bitmapSize.Index % num;
            int num4 = bitmapSize.Index / num;
            num3 *= width;
            num4 *= width;
#pragma warning disable CA1416
            // A new square 32-bit RGBA image the size of one tile. Source and target stay locked
            // while pixels are copied one at a time, target row i and column j read from the
            // matching offset in the strip.
            Bitmap bitmap = new Bitmap(width, width, PixelFormat.Format32bppRgba);
#pragma warning restore CA1416
            using (BitmapData bitmapData = bitmap.Lock())
            {
              using (BitmapData bitmapData2 = value.Lock())
              {
                for (int i = 0; i < width; i++)
                {
                  for (int j = 0; j < width; j++)
                  {
                    Color pixel = bitmapData2.GetPixel(num3 + j, num4 + i);
                    bitmapData.SetPixel(j, i, pixel);
                  }
                }
              }
              // Image is set only after the whole copy completes, so an exception while copying
              // leaves the entry without an image.
              bitmapSize.Image = bitmap;
            }
          }
          catch (Exception ex)
          {
            Log(ex.Message);
          }
        }
      }
    }

    /// <summary>
    /// Builds a LegacyLink from a node's guid, modified, source_guid and style attributes. Any
    /// other attribute has no handler and is not read.
    /// </summary>
    private LegacyLink GetLink(XmlNode node)
    {
      LegacyLink link = new LegacyLink();
      DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => link.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => link.Modified = XmlUtils.GetBool((XmlNode?)a, "modified"))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => link.SourceGuid = XmlUtils.GetGuid((XmlNode?)a, "source_guid"))
         },
         {
           "style",
           (Action<XmlAttribute>)(a => link.Style = XmlUtils.GetEnum<LegacyLinkStyle>((XmlNode?)a, "link_style"))
         }
      });
      return link;
    }

    /// <summary>
    /// Parses each menu element under extend_rhino_menus into ExtendedMenuRegister. These are kept
    /// apart from MenuRegister, although both go through DeserializeMenu.
    /// </summary>
    private void ExtendedMenuRegister(LegacyRuiFile ruiFile, XmlNode manyMenusNode)
    {
      DeserializeWithInstructions(manyMenusNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "menu",
          (Action<XmlNode>)(n => LoadExtendedMenu(n, ruiFile))
        }
      });
    }

    private void LoadExtendedMenu(XmlNode menuNode, LegacyRuiFile ruiFile)
    {
      LegacyMenu menu = DeserializeMenu(menuNode);
      // The TryAdd result is not checked, so a menu the register refuses is dropped without a log
      // entry.
      ruiFile.ExtendedMenuRegister.TryAdd(menu);
    }

    /// <summary>
    /// Parses each menu element under menus into MenuRegister.
    /// </summary>
    private void MenuRegister(LegacyRuiFile ruiFile, XmlNode manyMenusNode)
    {
      DeserializeWithInstructions(manyMenusNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "menu",
          (Action<XmlNode>)(n => LoadMenu(n, ruiFile))
        }
      });
    }

    private void LoadMenu(XmlNode menuNode, LegacyRuiFile ruiFile)
    {
      LegacyMenu menu = DeserializeMenu(menuNode);
      // The TryAdd result is not checked, so a refused menu is dropped without a log entry.
      ruiFile.MenuRegister.TryAdd(menu);
    }

    /// <summary>
    /// Builds one menu recursively. A nested menu element is read by this same method and stored in
    /// Menu, so with several nested menus the last one handled remains. menu_item children are
    /// appended in order through LoadMenuItem. ExtendRhinoMenu keeps the raw attribute text, or the
    /// empty string when the value is null.
    /// </summary>
    private LegacyMenu DeserializeMenu(XmlNode menuNode)
    {
      LegacyMenu menu = new LegacyMenu();
      DeserializeWithInstructions(menuNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => menu.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "platforms",
           (Action<XmlAttribute>)(a => menu.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>((XmlNode?)a))
         },
         {
           "ExtendRhinoMenu",
           (Action<XmlAttribute>)(a => menu.ExtendRhinoMenu = a.Value?.ToString() ?? string.Empty)
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(a => menu.Name = XmlUtils.GetLocaleText(a))
         },
         {
           "menu",
           (Action<XmlNode>)(a => menu.Menu = DeserializeMenu(a))
         },
         {
           "menu_item",
           (Action<XmlNode>)(a => LoadMenuItem(a, menu))
         }
      });
      return menu;
    }

    private void LoadMenuItem(XmlNode itemNode, LegacyMenu menu)
    {
      LegacyMenuItem item = DeserializeMenuItem(itemNode);
      menu.TryAdd(item);
    }

    /// <summary>
    /// A menu item holds only the guids of its macro and macro library, taken from macro_id and
    /// macro_lib_id. Nothing in this class resolves those guids into objects.
    /// </summary>
    private LegacyMenuItem DeserializeMenuItem(XmlNode itemNode)
    {
      LegacyMenuItem item = new LegacyMenuItem();
      DeserializeWithInstructions(itemNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => item.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "platforms",
           (Action<XmlAttribute>)(a => item.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>((XmlNode?)a))
         },
         {
           "item_type",
           (Action<XmlAttribute>)(a => item.ItemType = XmlUtils.GetEnum<LegacyToolbarMenuItemType>((XmlNode?)a))
         },
         {
           "ExtendRhinoMenu",
           (Action<XmlAttribute>)(a => item.ExtendRhinoMenu = a.Value?.ToString() ?? string.Empty)
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(a => item.Name = XmlUtils.GetLocaleText(a))
         },
         {
           "macro_id",
           (Action<XmlNode>)(a => item.Macro = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "macro_lib_id",
           (Action<XmlNode>)(a => item.MacroLib = XmlUtils.GetGuid((XmlNode?)a))
         }
      });
      return item;
    }

    /// <summary>
    /// Routes each icon element to LoadIcon. Only elements named icon have a handler.
    /// </summary>
    private void IconRegister(LegacyRuiFile ruiFile, XmlNode manyIconsNode)
    {
      DeserializeWithInstructions(manyIconsNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "icon",
          (Action<XmlNode>)(n => LoadIcon(n, ruiFile))
        }
      });
    }

    /// <summary>
    /// Builds an SVG icon. dark_svg and light_svg take the element's text, while dark and light
    /// take its inner markup, so SVG written as child elements is kept as markup. The name
    /// attribute and the svg_name element both set SvgName. Each png element adds another entry to
    /// PngBytes. When two sources for the same property are present, the one handled last wins.
    /// </summary>
    private void LoadIcon(XmlNode iconNode, LegacyRuiFile ruiFile)
    {
      LegacyToolbarSvgIcon icon = new LegacyToolbarSvgIcon();
      DeserializeWithInstructions(iconNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => icon.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => icon.SourceGuid = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => icon.Modified = XmlUtils.GetBool((XmlNode?)a, "modified"))
         },
         {
           "name",
           (Action<XmlAttribute>)(a => icon.SvgName = a.InnerText)
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "dark_svg",
           (Action<XmlNode>)(a => icon.DarkSvg = a.InnerText ?? string.Empty)
         },
         {
           "light_svg",
           (Action<XmlNode>)(a => icon.LightSvg = a.InnerText ?? string.Empty)
         },
         {
           "dark",
           (Action<XmlNode>)(a => icon.DarkSvg = a.InnerXml ?? string.Empty)
         },
         {
           "light",
           (Action<XmlNode>)(a => icon.LightSvg = a.InnerXml ?? string.Empty)
         },
         {
           "svg_name",
           (Action<XmlNode>)(a => icon.SvgName = a.InnerText)
         },
         {
           "png",
           (Action<XmlNode>)(a => icon.PngBytes.Add(new LegacyRBitmap(a.InnerText)))
         }
      });
      // When TryAdd refuses the icon, it is offered once more and the failure is logged. The
      // result of the second call is not checked.
      if (!ruiFile.IconRegister.TryAdd(icon))
      {
        ruiFile.IconRegister.TryAdd(icon);
        Log($"Could not register Icon {icon} : {icon.Id}");
      }
    }

    /// <summary>
    /// Maps each bitmap section to a tile size: small is 16, medium and normal are both 24, and
    /// large is 32. Because medium and normal share a size key, their strips collide in BitmapBits
    /// and only the first one read is kept.
    /// </summary>
    private void BitmapRegister(LegacyRuiFile ruiFile, XmlNode node)
    {
      DeserializeWithInstructions(node, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "small_bitmap",
          (Action<XmlNode>)(n => DeserializeBitmaps(ruiFile, n, 16, 16))
        },
        {
          "medium_bitmap",
          (Action<XmlNode>)(n => DeserializeBitmaps(ruiFile, n, 24, 24))
        },
        {
          "normal_bitmap",
          (Action<XmlNode>)(n => DeserializeBitmaps(ruiFile, n, 24, 24))
        },
        {
          "large_bitmap",
          (Action<XmlNode>)(n => DeserializeBitmaps(ruiFile, n, 32, 32))
        }
      });
    }

    /// <summary>
    /// item_width and item_height have empty handlers, so the tile size always comes from the
    /// section name. bitmap_item elements register icon entries, and bitmap elements supply the
    /// strip bytes those entries are cut from.
    /// </summary>
    private void DeserializeBitmaps(LegacyRuiFile file, XmlNode iconNode, int width, int height)
    {
      DeserializeWithInstructions(iconNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "item_width",
           (Action<XmlAttribute>)(n =>
           {
           })
         },
         {
           "item_height",
           (Action<XmlAttribute>)(n =>
           {
           })
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "bitmap_item",
           (Action<XmlNode>)(n => LoadBitmapItem(file, n, width, height))
         },
         {
           "bitmap",
           (Action<XmlNode>)(n => LoadBitmapBytes(file, n, width, height))
         }
      });
    }

    /// <summary>
    /// Each bitmap_item creates its own LegacyToolbarBitmap with a single size entry whose index
    /// points into the section's strip. The value -1 is passed to GetInt as the fallback index.
    /// Width and height come from the section, not from the element.
    /// </summary>
    private void LoadBitmapItem(LegacyRuiFile file, XmlNode bitmapItemNode, int width, int height)
    {
      LegacyToolbarBitmap icon = new LegacyToolbarBitmap();
      LegacyToolbarBitmapSize size = new LegacyToolbarBitmapSize
      {
        Width = width,
        Height = height
      };
      DeserializeWithInstructions(bitmapItemNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => icon.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "index",
           (Action<XmlAttribute>)(a => size.Index = XmlUtils.GetInt((XmlNode?)a, "index", -1))
         }
      });
      icon.AddIcon(size);
      if (!file.IconRegister.TryAdd(icon))
      {
        file.IconRegister.TryAdd(icon);
        Log($"Could not register Bitmap {icon} : {icon.Id}");
      }
    }

    /// <summary>
    /// Stores the encoded strip for this tile size so ResolveBitmapTexture can slice it later. Any
    /// exception from building or storing it, including a second strip with the same size, is
    /// logged instead.
    /// </summary>
    private void LoadBitmapBytes(LegacyRuiFile a, XmlNode bitmapNode, int width, int height)
    {
      try
      {
        this.BitmapBits.Add(new Size(width, height), new LegacyRBitmap(bitmapNode.InnerText));
      }
      catch (Exception ex)
      {
        this.Log(ex.Message);
      }
    }

    /// <summary>
    /// Sends each tool_bar element to LoadToolbar.
    /// </summary>
    private void ToolbarRegister(LegacyRuiFile ruiFile, XmlNode toolbarsNode)
    {
      DeserializeWithInstructions(toolbarsNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "tool_bar",
          (Action<XmlNode>)(toolbarNode => LoadToolbar(ruiFile, toolbarNode))
        }
      });
    }

    /// <summary>
    /// Builds a toolbar with its attributes and items. Items may sit directly under the toolbar or
    /// inside a tool_bar_items wrapper; both reach LoadToolbarItem and are appended in the order
    /// they are handled. bitmap_guid and bitmap_id both set Bitmap. deleted_items fills Deleted.
    /// </summary>
    private void LoadToolbar(LegacyRuiFile ruiFile, XmlNode toolbarNode)
    {
      LegacyToolbar toolbarElement = new LegacyToolbar();
      DeserializeWithInstructions(toolbarNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => toolbarElement.Id = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => toolbarElement.Modified = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => toolbarElement.SourceGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "LastTornOffSize",
           (Action<XmlAttribute>)(a => toolbarElement.LastTornOffSize = XmlUtils.GetSize(a))
         },
         {
           "bitmap_guid",
           (Action<XmlAttribute>)(a => toolbarElement.Bitmap = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "bitmap_id",
           (Action<XmlAttribute>)(a => toolbarElement.Bitmap = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "platforms",
           (Action<XmlAttribute>)(a => toolbarElement.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>((XmlNode?)a))
         },
         {
           "item_display_style",
           (Action<XmlAttribute>)(a => toolbarElement.ItemDisplayStyle = XmlUtils.GetEnum<LegacyItemDisplayStyle>((XmlNode?)a))
         },
         {
           "ImportedFromFileGuid",
           (Action<XmlAttribute>)(a => toolbarElement.ImportedFromFileGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "ImportedFromItemGuid",
           (Action<XmlAttribute>)(a => toolbarElement.ImportedFromItemGuid = XmlUtils.GetGuid((XmlNode?)a))
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(n => toolbarElement.Name = XmlUtils.GetLocaleText(n))
         },
         {
           "deleted_items",
           (Action<XmlNode>)(n => LoadDeletedItems(toolbarElement, n))
         },
         {
           "tool_bar_items",
           (Action<XmlNode>)(n => LoadToolbarItems(toolbarElement, n))
         },
         {
           "tool_bar_item",
           (Action<XmlNode>)(n => LoadToolbarItem(toolbarElement, n))
         }
      });
      // A refused toolbar is offered once more and the failure is logged, the same as for icons
      // and bitmaps.
      if (!ruiFile.ToolbarRegister.TryAdd(toolbarElement))
      {
        ruiFile.ToolbarRegister.TryAdd(toolbarElement);
        Log($"Could not register Toolbar {toolbarElement} : {toolbarElement.Id}");
      }
    }

    /// <summary>
    /// Each delete_item adds to the toolbar's Deleted collection the Guid that GetGuid reads with
    /// the "guid" argument.
    /// </summary>
    private void LoadDeletedItems(LegacyToolbar toolbarElement, XmlNode toolbarNode)
    {
      DeserializeWithInstructions(toolbarNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "delete_item",
          (Action<XmlNode>)(n => toolbarElement.Deleted.Add(XmlUtils.GetGuid(n, "guid")))
        }
      });
    }

    /// <summary>
    /// Unwraps tool_bar_items and hands each tool_bar_item to the same LoadToolbarItem used for
    /// bare items.
    /// </summary>
    private void LoadToolbarItems(LegacyToolbar toolbar, XmlNode toolbarItemsNode)
    {
      DeserializeWithInstructions(toolbarItemsNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "tool_bar_item",
          (Action<XmlNode>)(toolbarItemNode => LoadToolbarItem(toolbar, toolbarItemNode))
        }
      });
    }

    /// <summary>
    /// Builds one toolbar button. Its left and right macros arrive in one of two ways. A macro
    /// element is read by LoadToolbarMacro into a partial macro. A left_macro_id or right_macro_id
    /// guid is assigned to the link directly. In both cases ResolveToolbarMacros later puts in the
    /// registered macro with that id. The link element has an empty handler, so nothing from it is
    /// read.
    /// </summary>
    private void LoadToolbarItem(LegacyToolbar toolbar, XmlNode toolbarItemNode)
    {
      LegacyToolbarItem toolbarItem = new LegacyToolbarItem();
      DeserializeWithInstructions(toolbarItemNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => toolbarItem.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => toolbarItem.Modified = XmlUtils.GetBool((XmlNode?)a, "modified"))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => toolbarItem.SourceGuid = XmlUtils.GetGuid((XmlNode?)a, "source_guid"))
         },
         {
           "display_style",
           (Action<XmlAttribute>)(a => toolbarItem.DisplayStyle = XmlUtils.GetEnum<LegacyItemDisplayStyle>((XmlNode?)a))
         },
         {
           "display_style_from_parent",
           (Action<XmlAttribute>)(a => toolbarItem.DisplayStyleFromParent = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "button_display_mode",
           (Action<XmlAttribute>)(a => toolbarItem.DisplayMode = XmlUtils.GetEnum<LegacyButtonDisplayMode>((XmlNode?)a))
         },
         {
           "platforms",
           (Action<XmlAttribute>)(a => toolbarItem.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>((XmlNode?)a))
         },
         {
           "button_style",
           (Action<XmlAttribute>)(a => toolbarItem.ButtonStyle = XmlUtils.GetEnum<LegacyButtonStyle>((XmlNode?)a))
         },
         {
           "control_source",
           (Action<XmlAttribute>)(a => toolbarItem.ControlSource = XmlUtils.GetEnum<LegacyControlSource>((XmlNode?)a))
         },
         {
           "source_tool_bar_guid",
           (Action<XmlAttribute>)(a => toolbarItem.SourceToolbarId = XmlUtils.GetGuid((XmlNode?)a))
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "left_macro",
           (Action<XmlNode>)(toolbarItemMacro => LoadToolbarMacro(toolbarItem, toolbarItemMacro, left: true))
         },
         {
           "right_macro",
           (Action<XmlNode>)(toolbarItemMacro => LoadToolbarMacro(toolbarItem, toolbarItemMacro, left: false))
         },
         {
           "left_macro_id",
           (Action<XmlNode>)(toolbarItemMacroId => toolbarItem.LeftMacro = XmlUtils.GetGuid(toolbarItemMacroId, Guid.Empty))
         },
         {
           "right_macro_id",
           (Action<XmlNode>)(toolbarItemMacroId => toolbarItem.RightMacro = XmlUtils.GetGuid(toolbarItemMacroId, Guid.Empty))
         },
         {
           "link",
           (Action<XmlNode>)(b =>
           {
           })
         },
         {
           "text",
           (Action<XmlNode>)(textNode => toolbarItem.Name = XmlUtils.GetLocaleText(textNode))
         }
      });
      // The item is added only after all its attributes and children are read, so the toolbar
      // receives it complete.
      toolbar.Add(toolbarItem);
    }

    /// <summary>
    /// Reads only the identity attributes guid, modified and source_guid. The macro's text, script
    /// and bitmap arrive when ResolveToolbarMacros finds the registered macro with the same id.
    /// left selects which side of the item receives the macro.
    /// </summary>
    private void LoadToolbarMacro(LegacyToolbarItem toolbarItem, XmlNode toolbarItemMacro, bool left)
    {
      LegacyToolbarMacro macroItem = new LegacyToolbarMacro();
      DeserializeWithInstructions(toolbarItemMacro, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => macroItem.Id = XmlUtils.GetGuid((XmlNode?)a, "guid"))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => macroItem.Modified = XmlUtils.GetBool((XmlNode?)a, "modified"))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => macroItem.SourceGuid = XmlUtils.GetGuid((XmlNode?)a, "source_guid"))
         }
      });
      if (left)
        toolbarItem.LeftMacro.Value = macroItem;
      else
        toolbarItem.RightMacro.Value = macroItem;
    }

    /// <summary>
    /// Accepts both macro_item and macro element names and parses them the same way through
    /// LoadMacro.
    /// </summary>
    private void MacroRegister(LegacyRuiFile ruiFile, XmlNode macrosNode)
    {
      DeserializeWithInstructions(macrosNode, null, new Dictionary<string, Action<XmlNode>>
      {
        {
          "macro_item",
          (Action<XmlNode>)(n => LoadMacro(n, ruiFile))
        },
        {
          "macro",
          (Action<XmlNode>)(n => LoadMacro(n, ruiFile))
        }
      });
    }

    /// <summary>
    /// Passes an empty handler table, so no child of scripts has a handler and nothing from that
    /// section is stored.
    /// </summary>
    private void ScriptRegister(LegacyRuiFile a, XmlNode macrosNode)
    {
      DeserializeWithInstructions(macrosNode, null, new Dictionary<string, Action<XmlNode>>());
    }

    /// <summary>
    /// Sends each tool_bar_group element to ToolbarGroup. The section element itself has no
    /// attribute handlers.
    /// </summary>
    private void ToolbarGroupRegister(LegacyRuiFile ruiFile, XmlNode registerNode)
    {
      DeserializeWithInstructions(registerNode, new Dictionary<string, Action<XmlAttribute>>(), new Dictionary<string, Action<XmlNode>>
      {
        {
          "tool_bar_group",
          (Action<XmlNode>)(n => ToolbarGroup(ruiFile, n))
        }
      });
    }

    /// <summary>
    /// Builds a toolbar group with its dock bar ids, floating position and tab settings.
    /// single_file defaults to true when it cannot be read, while the other flags use GetBool's own
    /// default. Each tool_bar_group_item is added to the group, and dock_bar_info becomes its
    /// DockBarInfo. A group the register refuses is logged and dropped.
    /// </summary>
    private void ToolbarGroup(LegacyRuiFile ruiFile, XmlNode groupNode)
    {
      LegacyToolbarGroup groupElement = new LegacyToolbarGroup();
      DeserializeWithInstructions(groupNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => groupElement.Id = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => groupElement.Modified = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => groupElement.SourceGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "dock_bar_guid32",
           (Action<XmlAttribute>)(a => groupElement.DockBar32 = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "dock_bar_guid64",
           (Action<XmlAttribute>)(a => groupElement.DockBar64 = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "active_tool_bar_group",
           (Action<XmlAttribute>)(a => groupElement.ActiveToolbarGroup = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "single_file",
           (Action<XmlAttribute>)(a => groupElement.SingleFile = XmlUtils.GetBool((XmlNode?)a, defaultValue: true))
         },
         {
           "hide_single_tab",
           (Action<XmlAttribute>)(a => groupElement.HideSingleTab = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "point_floating",
           (Action<XmlAttribute>)(a => groupElement.PointFloating = XmlUtils.GetPointF(a))
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(n => groupElement.Name = XmlUtils.GetLocaleText(n))
         },
         {
           "tool_bar_group_item",
           (Action<XmlNode>)(n => LoadToolbarGroupItem(groupElement, n))
         },
         {
           "dock_bar_info",
           (Action<XmlNode>)(n => groupElement.DockBarInfo = LoadInfo(n))
         }
      });
      if (!ruiFile.ToolbarGroupsRegister.TryAdd(groupElement))
      {
        Log($"Could not register ToolbarGroup {groupElement} : {groupElement.Id}");
      }
    }

    /// <summary>
    /// Reads docking layout attributes into a LegacyDockBarInfo. Integer fields fall back to -1
    /// when they cannot be read. The empty element table means child elements of dock_bar_info are
    /// not read.
    /// </summary>
    private LegacyDockBarInfo LoadInfo(XmlNode infoNode)
    {
      LegacyDockBarInfo info = new LegacyDockBarInfo();
      DeserializeWithInstructions(infoNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "dpi_scale",
           (Action<XmlAttribute>)(n => info.DpiScale = XmlUtils.GetInt((XmlNode?)n, -1))
         },
         {
           "dock_bar",
           (Action<XmlAttribute>)(n => info.DockBar = XmlUtils.GetBool((XmlNode?)n))
         },
         {
           "docking",
           (Action<XmlAttribute>)(n => info.Docking = XmlUtils.GetBool((XmlNode?)n))
         },
         {
           "horz",
           (Action<XmlAttribute>)(n => info.Horizontal = XmlUtils.GetBool((XmlNode?)n))
         },
         {
           "visible",
           (Action<XmlAttribute>)(n => info.Visible = XmlUtils.GetBool((XmlNode?)n))
         },
         {
           "floating",
           (Action<XmlAttribute>)(n => info.Floating = XmlUtils.GetBool((XmlNode?)n))
         },
         {
           "mru_float_style",
           (Action<XmlAttribute>)(n => info.MruFloatStyle = XmlUtils.GetEnum<LegacyMruFloatStyle>((XmlNode?)n))
         },
         {
           "bar_id",
           (Action<XmlAttribute>)(n => info.BarId = XmlUtils.GetInt((XmlNode?)n, -1))
         },
         {
           "mru_width",
           (Action<XmlAttribute>)(n => info.MruWidth = XmlUtils.GetInt((XmlNode?)n, -1))
         },
         {
           "point_pos",
           (Action<XmlAttribute>)(n => info.PointPosition = XmlUtils.GetPointF(n))
         },
         {
           "float_point",
           (Action<XmlAttribute>)(n => info.FloatPoint = XmlUtils.GetPointF(n))
         },
         {
           "rect_mru_dock_pos",
           (Action<XmlAttribute>)(n => info.MruDockBounds = XmlUtils.GetRectangleF(n))
         },
         {
           "dock_location_u",
           (Action<XmlAttribute>)(n => info.DockLocationU = XmlUtils.GetInt((XmlNode?)n, -1))
         },
         {
           "dock_location",
           (Action<XmlAttribute>)(n => info.DockLocation = XmlUtils.GetPointF(n))
         },
         {
           "float_size",
           (Action<XmlAttribute>)(n => info.FloatSize = XmlUtils.GetSize(n))
         }
      }, new Dictionary<string, Action<XmlNode?>>());
      return info;
    }

    /// <summary>
    /// A group item names its toolbar by guid through tool_bar_id, and ResolveToolbarGroups looks
    /// that guid up later. major_version and minor_version both set Version, so whichever is
    /// handled last is kept. An item the group refuses is logged and dropped.
    /// </summary>
    private void LoadToolbarGroupItem(LegacyToolbarGroup groupElement, XmlNode itemNode)
    {
      LegacyToolbarGroupItem groupItem = new LegacyToolbarGroupItem();
      DeserializeWithInstructions(itemNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => groupItem.Id = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => groupItem.Modified = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => groupItem.SourceGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "major_version",
           (Action<XmlAttribute>)(a => groupItem.Version = XmlUtils.GetVersion((XmlNode?)a))
         },
         {
           "minor_version",
           (Action<XmlAttribute>)(a => groupItem.Version = XmlUtils.GetVersion((XmlNode?)a))
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(n => groupItem.Name = XmlUtils.GetLocaleText(n))
         },
         {
           "tool_bar_id",
           (Action<XmlNode>)(n => groupItem.Toolbar = XmlUtils.GetGuid(n))
         },
         {
           "sidebar",
           (Action<XmlNode>)(n => groupItem.Sidebar = XmlUtils.GetGuid(n, "guid"))
         }
      });
      if (!groupElement.TryAdd(groupItem))
      {
        Log($"Could not register ToolbarGroup {groupItem}: {groupItem.Id}");
      }
    }

    /// <summary>
    /// Builds a full macro from a macro element and registers it by guid; toolbar item links
    /// resolve to this object. Localized text fields go through GetLocaleText, while script keeps
    /// the element's raw text. bitmap_guid and bitmap_id both set Bitmap, whose image
    /// ResolveMacroBitmaps fills in later.
    /// </summary>
    private void LoadMacro(XmlNode macroNode, LegacyRuiFile ruiFile)
    {
      LegacyToolbarMacro macroElement = new LegacyToolbarMacro();
      DeserializeWithInstructions(macroNode, new Dictionary<string, Action<XmlAttribute>>
      {
         {
           "guid",
           (Action<XmlAttribute>)(a => macroElement.Id = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "modified",
           (Action<XmlAttribute>)(a => macroElement.Modified = XmlUtils.GetBool((XmlNode?)a))
         },
         {
           "source_guid",
           (Action<XmlAttribute>)(a => macroElement.SourceGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "bitmap_guid",
           (Action<XmlAttribute>)(a => macroElement.Bitmap = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "bitmap_id",
           (Action<XmlAttribute>)(a => macroElement.Bitmap = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "platforms",
           (Action<XmlAttribute>)(a => macroElement.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>((XmlNode?)a))
         },
         {
           "ImportedFromFileGuid",
           (Action<XmlAttribute>)(a => macroElement.ImportedFromFileGuid = XmlUtils.GetGuid((XmlNode?)a))
         },
         {
           "ImportedFromItemGuid",
           (Action<XmlAttribute>)(a => macroElement.ImportedFromItemGuid = XmlUtils.GetGuid((XmlNode?)a))
         }
      }, new Dictionary<string, Action<XmlNode?>>
      {
         {
           "text",
           (Action<XmlNode>)(n => macroElement.Name = XmlUtils.GetLocaleText(n))
         },
         {
           "script",
           (Action<XmlNode>)(n => macroElement.Script = n.InnerText)
         },
         {
           "tooltip",
           (Action<XmlNode>)(n => macroElement.ToolTip = XmlUtils.GetLocaleText(n))
         },
         {
           "help_text",
           (Action<XmlNode>)(n => macroElement.HelpText = XmlUtils.GetLocaleText(n))
         },
         {
           "menu_text",
           (Action<XmlNode>)(n => macroElement.MenuText = XmlUtils.GetLocaleText(n))
         },
         {
           "button_text",
           (Action<XmlNode>)(n => macroElement.ButtonText = XmlUtils.GetLocaleText(n))
         }
      });
      // A macro the register refuses is logged and not retried, so links to its id stay
      // unresolved.
      if (!ruiFile.MacroRegister.TryAdd(macroElement))
      {
        Log($"Could not register Macro {macroElement} : {macroElement.Id}");
      }
    }
  }
}
