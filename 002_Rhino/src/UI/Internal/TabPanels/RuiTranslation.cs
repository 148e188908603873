/*
 * Converts a legacy RUI file object into the new RuiFile model. The constructor creates the target
 * file and copies file-level settings. Translate then walks the legacy registers in a fixed order:
 * ordinary toolbars with their items, the most-recently-used toolbar, toolbar groups that point at
 * toolbars already added, then extended menus and menus. Helpers translate items, macros and
 * menus, record every locale seen in names and texts into NewFile.LocalesInFile, and fill icons
 * from SVG, bitmap or built-in resource data. Problems are written to the shared Result log and do
 * not stop the conversion.
 */
using System;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Legacy;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using ContainerDockLocation = Rhino.UI.Internal.TabPanels.IO.Structures.ContainerDockLocation;
using ContainerFloatStyle = Rhino.UI.Internal.TabPanels.IO.Structures.ContainerFloatStyle;
using FilePlatform = Rhino.UI.Internal.TabPanels.IO.Structures.FilePlatform;
using IIcon = Rhino.UI.Internal.TabPanels.IO.IIcon;
using LinkStyle = Rhino.UI.Internal.TabPanels.IO.Structures.LinkStyle;
using Locale = Rhino.UI.Internal.TabPanels.IO.Locale;
using RuiFile = Rhino.UI.Internal.TabPanels.IO.RuiFile;
#pragma warning disable CS0612
#pragma warning disable CS0618

namespace Rhino.UI.Internal.TabPanels
{
  internal class RuiTranslation : Translation<LegacyRuiFile, RuiFile>
  {
    public RuiTranslation(LegacyRuiFile legacyFile)
      : base(legacyFile, new RuiFile(legacyFile.OriginalPath,
        RuiFile.IsDefaultRui(legacyFile.OriginalPath) ? RuiFile.DefaultRuiId : legacyFile.Id))
    {
      // The legacy language is cast numerically to the new Locale enum.
      NewFile.DefaultLocale = (IO.Locale)legacyFile.DefaultLanguage;
      NewFile.Localize = legacyFile.Localize;
      NewFile.DpiScale = legacyFile.DpiScale;

      // The legacy id is overwritten as well, because item links built in
      // Translate(LegacyToolbarItem) read LegacyFile.Id; without this they would name the legacy
      // id instead of DefaultRuiId.
      if (RuiFile.IsDefaultRui(legacyFile.OriginalPath))
      {
        legacyFile.Id = RuiFile.DefaultRuiId;
      }
    }

    public override SerializerResult Translate(out RuiFile file)
    {
      // file is assigned up front so the out parameter is set even on the early failure return.
      file = NewFile;

      if (LegacyFile == null)
      {
        return SerializerResult.Failure("LegacyFile is null.");
      }

      file.Version = LegacyFile.Version;
      // Files older than major version 5 are marked as not modifiable; for example 4.0 gives
      // false, while 5.0 or 8.x gives true.
      file.HasUserPermissionToModify = file.Version.Major >= 5;
      file.ModifiedFlag = LegacyFile.ModifiedFlag;
      file.InitialSideBar = LegacyFile.SideBar;

      // The most-recently-used toolbar is taken out of the register before the loop so it is not
      // translated as an ordinary toolbar; it is handled below once the other toolbars exist. When
      // it is absent, rhinoMostRecentlyUsed stays null.
      LegacyFile.ToolbarRegister.TryGet(NewToolBar.MostRecentlyUsedId, out var rhinoMostRecentlyUsed);
      LegacyFile.ToolbarRegister.TryDelete(NewToolBar.MostRecentlyUsedId);

      foreach (var legacyToolbar in LegacyFile.ToolbarRegister)
      {
        // TryTranslate adds the toolbar to NewFile; if that fails, none of its items are
        // translated.
        if (TryTranslate(legacyToolbar, out var toolbar))
        {
          PushLocales(toolbar);
          FillIcon(toolbar.Icon, legacyToolbar);
          foreach (var legacyToolbarItem in legacyToolbar)
          {
            // A failed TryAdd is only logged, and the remaining items of the toolbar are still
            // added.
            var item = Translate(legacyToolbarItem);
            PushLocales(item);
            if (!toolbar.TryAdd(item))
            {
              Result.Log($"Could not Add ToolbarItem {item.Name} / {item.Id}", Severity.Err);
            }
          }
        }
      }

      if (rhinoMostRecentlyUsed is not null && TryTranslate(rhinoMostRecentlyUsed, out var mostRecentlyUsed))
      {
        PushLocales(mostRecentlyUsed);
        FillIcon(mostRecentlyUsed.Icon, rhinoMostRecentlyUsed);

        foreach (var legacyMruItem in rhinoMostRecentlyUsed)
        {
          // MRU entries reuse an item held by RuiCache.GlobalInstance when one with the same id
          // exists, and only otherwise translate the legacy item.
          if (!RuiCache.GlobalInstance.TryGetChild(legacyMruItem.Id, out ToolbarItem item))
          {
            item = Translate(legacyMruItem);
          }

          if (!mostRecentlyUsed.TryAdd(item))
          {
            Result.Log($"Could not Add ToolbarItem {item.Name} / {item.Id}", Severity.Err);
          }
        }
      }

      foreach (var legacyToolbarGroup in LegacyFile.ToolbarGroupsRegister)
      {
        NewToolbarGroup toolbarGroup = new(legacyToolbarGroup.Id)
        {
          Name = legacyToolbarGroup.Name.FromLegacy(),
          FloatingPoint = legacyToolbarGroup.PointFloating,
        };

        // Docking info is copied field by field only when the legacy group has it; otherwise Info
        // keeps its default. The float style and dock location are numeric enum casts.
        if (legacyToolbarGroup.DockBarInfo is not null)
        {
          toolbarGroup.Info = new DockingInfo
          {
            Id = legacyToolbarGroup.DockBar64,
            SourceGuid = legacyToolbarGroup.DockBarInfo.SourceGuid,
            DpiScale = legacyToolbarGroup.DockBarInfo.DpiScale,
            DockBar = legacyToolbarGroup.DockBarInfo.DockBar,
            Docking = legacyToolbarGroup.DockBarInfo.Docking,
            Horizontal = legacyToolbarGroup.DockBarInfo.Horizontal,
            Visible = legacyToolbarGroup.DockBarInfo.Visible,
            Floating = legacyToolbarGroup.DockBarInfo.Floating,
            MruFloatStyle = (ContainerFloatStyle)legacyToolbarGroup.DockBarInfo.MruFloatStyle,
            BarId = legacyToolbarGroup.DockBarInfo.BarId,
            MruWidth = legacyToolbarGroup.DockBarInfo.MruWidth,
            PointPosition = legacyToolbarGroup.DockBarInfo.PointPosition,
            FloatPoint = legacyToolbarGroup.DockBarInfo.FloatPoint,
            MruDockBounds = legacyToolbarGroup.DockBarInfo.MruDockBounds,
            DockLocation =
              (ContainerDockLocation)legacyToolbarGroup.DockBarInfo.DockLocation,
            FloatSize = legacyToolbarGroup.DockBarInfo.FloatSize,
          };
        }

        foreach (var legacyItem in legacyToolbarGroup.Children)
        {
          // A group child may hold only a toolbar id; it is resolved from the toolbar register and
          // stored back into the legacy reference, and children that cannot be resolved are logged
          // and skipped.
          if (!legacyItem.Toolbar.HasValue)
          {
            if (!LegacyFile.ToolbarRegister.TryGet(legacyItem.Toolbar.Id,
                  out var resolved))
            {
              Result.Log(
                $"{legacyItem.Name} was not resolved correctly! {legacyItem.Id}",
                Severity.Info);
              continue;
            }

            legacyItem.Toolbar.Value = resolved;
          }

          var toolbarItem = legacyItem.Toolbar.Value;

          // A group can only reference toolbars that the toolbar loop above already added to the
          // file, which is why groups are translated after toolbars; a toolbar whose TryTranslate
          // failed ends up here and is skipped.
          if (!file.TryGet(toolbarItem.Id, out NewToolBar toolBar) || toolBar == null)
          {
            HostUtils.LogDebugEvent($"RUI load: group item {legacyItem.Id} in group {legacyToolbarGroup.Id} refers to toolbar {toolbarItem.Id}, which is not in the file. Skipped.");
            continue;
          }

          var sidebarId = legacyItem.SidebarItemId;
          // A toolbar keeps the first non-empty sidebar id it receives; a different id from a
          // later group is logged and ignored, and an empty one is ignored silently.
          if (toolBar.SideBarItemId == Guid.Empty)
          {
            toolBar.SideBarItemId = sidebarId;
          }
          else
          {
            if (sidebarId != Guid.Empty && sidebarId != toolBar.SideBarItemId)
            {
              Result.Log($"Toolbar {toolBar.Name} / {toolBar.Id} has sidebar " +
                $"{toolBar.SideBarItemId}, ignoring sidebar {sidebarId} from " +
                $"group {legacyToolbarGroup.Id}", Severity.Info);
            }
          }

          PushLocales(toolBar);

          if (!toolbarGroup.TryAdd(new ToolbarGroupItem(toolBar.Id, legacyItem.Id)))
          {
            Result.Log($"Could not Add Toolbar {toolBar.Name} / {toolBar.Id}",
              Severity.Err);
            continue;
          }

          // ActiveToolbarGroup may match either the group item id or the toolbar id; either way
          // the selection is stored as the toolbar id, and if several children match, the last one
          // wins.
          if (legacyItem.Id == legacyToolbarGroup.ActiveToolbarGroup ||
           toolBar.Id == legacyToolbarGroup.ActiveToolbarGroup)
          {
            toolbarGroup.SelectedId = toolBar.Id;
          }
        }

        // The group is added to the file even when some or all of its children were skipped.
        if (!NewFile.TryAdd(toolbarGroup))
        {
          Result.Log($"Could add ToolbarGroup {toolbarGroup.Name} / {toolbarGroup.Id}",
            Severity.Err);
        }
      }

      foreach (var legacyMenu in LegacyFile.ExtendedMenuRegister)
      {
        var menu = TranslateMenu(legacyMenu);
        PushLocales(menu?.Name);
        // menu is null only when the legacy entry is null; Always.Assert checks that the add
        // succeeded.
        Always.Assert(NewFile.TryAddExtendedMenu(menu));
      }

      foreach (var legacyMenu in LegacyFile.MenuRegister)
      {
        var menu = TranslateMenu(legacyMenu);
        PushLocales(menu?.Name);
        Always.Assert(NewFile.TryAddMenu(menu));
      }

      if (NewFile.Id == RuiFile.DefaultRuiId)
      {
        NewToolBar.TryGetMRU(NewFile, out _);
      }

      file = NewFile;
      return Result;
    }

    /// <summary>
    /// Builds a toolbar without its items, registers it in NewFile and fills its icon. Returns
    /// false after logging when NewFile rejects it, and then nothing more is done with that
    /// toolbar.
    /// </summary>
    private bool TryTranslate(LegacyToolbar legacyToolbar, out NewToolBar toolbar)
    {
      toolbar = new NewToolBar(legacyToolbar.Id)
      {
        Name = legacyToolbar.Name.FromLegacy(),
        Platforms = GetPlatforms(legacyToolbar.Platforms),
        ItemDisplayStyle = (ButtonDisplayMode)legacyToolbar.ItemDisplayStyle,
        LastTornOffSize = legacyToolbar.LastTornOffSize,
      };

      if (!NewFile.TryAdd(toolbar))
      {
        Result.Log($"Could not Add Toolbar {toolbar.Name} / {toolbar.Id} to file", Severity.Err);
        return false;
      }

      PushLocales(toolbar);

      FillIcon(toolbar.Icon, legacyToolbar);
      return true;
    }

    /// <summary>
    /// Records the locale keys of the node's name, and for a macro also those of its menu and
    /// tooltip texts, into NewFile.LocalesInFile. A null node is ignored.
    /// </summary>
    private void PushLocales(IToolbarNode item)
    {
      if (item == null)
      {
        return;
      }

      // No need to continue if all locales are already in the collection.
      if (NewFile.LocalesInFile.Count >= IO.LocaleExtensions.GetLocales().Count())
      {
        return;
      }

      foreach (var localizedText in item.Name)
      {
        NewFile.LocalesInFile.Add(localizedText.Key);
      }

      if (item is ToolbarMacro tm)
      {
        PushLocales(tm.MenuText);
        PushLocales(tm.TooltipText);
      }
    }

    /// <summary>
    /// Same locale collection for a single text, with the same early exit once the file holds as
    /// many locales as GetLocales returns. A null text is ignored.
    /// </summary>
    private void PushLocales(LocaleText text)
    {
      if (text == null)
      {
        return;
      }

      // No need to continue if all locales are already in the collection.
      if (NewFile.LocalesInFile.Count >= IO.LocaleExtensions.GetLocales().Count())
      {
        return;
      }

      foreach (var localizedText in text)
      {
        NewFile.LocalesInFile.Add(localizedText.Key);
      }
    }

    /// <summary>
    /// Recursively translates a legacy menu: submenus become nested RhinoMenu elements, menu items
    /// become RhinoMenuItem, and any other element type is skipped. Null input gives null.
    /// </summary>
    private RhinoMenu TranslateMenu(LegacyMenu legacyMenu)
    {
      if (legacyMenu == null)
      {
        return null;
      }

      var menu = new RhinoMenu
      {
        Platforms = GetPlatforms(legacyMenu.Platforms),
        Name = legacyMenu.Name.FromLegacy(),
        Id = legacyMenu.Id,
        ExtendRhinoMenu = legacyMenu.ExtendRhinoMenu ?? string.Empty,
      };

      PushLocales(menu.Name);

      foreach (var element in legacyMenu)
      {
        if (element is LegacyMenu menu2)
        {
          var menuTranslation = TranslateMenu(menu2);
          if (menuTranslation != null)
          {
            PushLocales(menuTranslation.Name);
            Always.Assert(menu.TryAdd((RhinoMenuElement)menuTranslation));
          }
          continue;
        }

        if (element is LegacyMenuItem menuItem)
        {
          var newMenuItem = new RhinoMenuItem
          {
            Platforms = GetPlatforms(menuItem.Platforms),
            Name = menuItem.Name.FromLegacy(),
            Id = menuItem.Id,
            Modified = menuItem.Modified,
            ExtendRhinoMenu = menuItem.ExtendRhinoMenu ?? string.Empty,
            ItemType = (RhinoToolbarMenuItemType)menuItem.ItemType,
            Checked = menuItem.Checked,
            Enabled = menuItem.Enabled,
            DemandLoadUpatePlugIn = menuItem.DemandLoadUpatePlugIn,
          };

          // The macro is looked up by id in MacroRegister; if it is not found, Macro stays unset.
          if (LegacyFile.MacroRegister.TryGet(menuItem.Macro.Id, out var macro))
          {
            newMenuItem.Macro = Translate(macro);
          }
          PushLocales(newMenuItem.Name);
          Always.Assert(menu.TryAdd(newMenuItem));
        }
      }

      return menu;
    }

    /// <summary>
    /// Fills an icon at most once: if Light is already non-empty it returns unchanged. Sources are
    /// tried in order: SVG with a non-empty id, then bitmaps at 16, 24 and 32 pixels, then a
    /// resource id taken from the bitmap or from the icon itself. Elements other than toolbars and
    /// macros yield an empty bitmap reference and no SVG. item is only passed from macro
    /// translation, so only then can a missing image switch the item to text display.
    /// </summary>
    private void FillIcon(ToolbarIcon icon, ILegacyToolbarElement element,
      ToolbarItem item = null)
    {
      var bitmap = element switch
      {
        LegacyToolbar toolbar => toolbar.Bitmap,
        LegacyToolbarMacro macro => macro.Bitmap,
        _ => new LegacyRefResource<LegacyToolbarBitmap>(),
      };

      if (icon.Light is not EmptyIcon)
      {
        // Already added.
        return;
      }

      var svg = element switch
      {
        LegacyToolbar toolbar => toolbar.Svg,
        LegacyToolbarMacro macro => macro.Svg,
        _ => null,
      };

      try
      {
        icon.Id = bitmap.Id;
        if (svg is not null && svg.Id != Guid.Empty)
        {
          if (svg.OriginalResourceId != Guid.Empty)
          {
            icon.OriginalResourceId = svg.OriginalResourceId;
          }
          // Each theme prefers inline SVG text; without it a built-in resource SVG is used when
          // the bitmap id is a known image resource, and otherwise EmptyIcon.
          icon.Light = !string.IsNullOrEmpty(svg.LightSvg) ? new SvgIcon(svg.Id, svg.LightSvg) :
            IsRhinoResourceId(bitmap.Id) ? new SvgResourceIcon(svg.OriginalResourceId) :
            (IIcon)new EmptyIcon();

          icon.Dark = !string.IsNullOrEmpty(svg.DarkSvg) ? new SvgIcon(svg.Id, svg.DarkSvg) :
            IsRhinoResourceId(bitmap.Id) ? new SvgResourceIcon(svg.OriginalResourceId, true) :
            (IIcon)new EmptyIcon();
        }
        else if (bitmap.HasValue && bitmap.Value.Any())
        {
          var bitmapIcon = new BitmapIcon(bitmap.Id);

          // Only the 16, 24 and 32 pixel sizes are taken; other sizes in the legacy bitmap are not
          // copied.
          if (bitmap.Value.TryGet(16, out var size16))
          {
            bitmapIcon.TryAddBitmap(16, size16.Image);
          }

          if (bitmap.Value.TryGet(24, out var size24))
          {
            bitmapIcon.TryAddBitmap(24, size24.Image);
          }

          if (bitmap.Value.TryGet(32, out var size32))
          {
            bitmapIcon.TryAddBitmap(32, size32.Image);
          }

          if (bitmapIcon.Count > 0)
          {
            icon.Light = bitmapIcon;
          }
          else if (item != null)
          {
            // No usable image was found, so fall back to showing the item as
            // text since an icon can't be shown.
            item.DisplayStyle = ButtonDisplayMode.Text;
          }
        }
        else if (bitmap.Id != Guid.Empty || icon.OriginalResourceId != Guid.Empty)
        {
          // Resource fallback: a non-empty bitmap id replaces OriginalResourceId; otherwise the id
          // already on the icon is used for both the light and dark variants.
          if (bitmap.Id != Guid.Empty)
          {
            icon.OriginalResourceId = bitmap.Id;
          }

          icon.Light = new SvgResourceIcon(icon.OriginalResourceId);
          icon.Dark = new SvgResourceIcon(icon.OriginalResourceId, true);
        }
      }
      catch (Exception ex)
      {
        // Any exception while building the icon is written to the console and swallowed, so the
        // file translation continues and the icon keeps whatever was set before the failure.
        Console.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// True only for a non-empty id present in ImageResources.ImageIdMap.
    /// </summary>
    private static bool IsRhinoResourceId(Guid id)
    {
      return id != Guid.Empty && ImageResources.ImageIdMap.ContainsKey(id);
    }

    /// <summary>
    /// Translates one toolbar item with its link and its left and right macros. The link's source
    /// file falls back to the legacy file's id when SourceFileGuid is empty, and
    /// DisplayStyleFromParent maps to Inherit instead of the stored mode.
    /// </summary>
    private ToolbarItem Translate(LegacyToolbarItem legacy)
    {
      var item = new ToolbarItem(legacy.Id)
      {
        Name = legacy.Name.FromLegacy(),
        Style = (ButtonStyle)legacy.ButtonStyle,
        DisplayStyle =  legacy.DisplayStyleFromParent ? ButtonDisplayMode.Inherit :
          (ButtonDisplayMode)legacy.DisplayMode,
        Link = new ToolBarLink
        {
          LinkFileId = LegacyFile.Id,
          Id = legacy.Link.Id,
          SourceFileId = legacy.Link.SourceFileGuid == Guid.Empty ? LegacyFile.Id :
            legacy.Link.SourceFileGuid,
          Style = (LinkStyle)legacy.Link.Style,
        },
        Platforms = GetPlatforms(legacy.Platforms),
        ImportedFromFileGuid = legacy.ImportedFromFileGuid,
        ImportedFromItemGuid = legacy.ImportedFromItemGuid,
      };

      PushLocales(item);

      // The macros may not be set on the item, but they can be found
      // in the LegacyFile.MacroRegister
      if (!legacy.LeftMacro.HasValue &&
        LegacyFile.MacroRegister.TryGet(legacy.LeftMacro.Id, out var newLeft))
      {
        legacy.LeftMacro.Value = newLeft;
      }

      if (!legacy.RightMacro.HasValue &&
        LegacyFile.MacroRegister.TryGet(legacy.RightMacro.Id, out var newRight))
      {
        legacy.RightMacro.Value = newRight;
      }

      // The left macro is translated first; since each macro translation fills the item icon and
      // FillIcon stops once Light is set, the left macro's image is used when it has one and the
      // right macro's only otherwise.
      if (legacy.LeftMacro.HasValue)
      {
        var leftMacro = legacy.LeftMacro.Value;
        var macro = Translate(leftMacro, item);
        item.Left = macro;
      }

      if (legacy.RightMacro.HasValue)
      {
        var rightMacro = legacy.RightMacro.Value;
        var macro = Translate(rightMacro, item);
        item.Right = macro;
      }

      return item;
    }

    /// <summary>
    /// Creates a macro, owned by item when one is given. Menu and tooltip texts are copied only
    /// when the legacy text is non-empty. With an owning item, it also fills that item's icon from
    /// the macro's SVG or bitmap.
    /// </summary>
    private ToolbarMacro Translate(LegacyToolbarMacro legacy, ToolbarItem item = null)
    {
      var macro = item == null
        ? new ToolbarMacro(legacy.Id)
        : new ToolbarMacro(item, legacy.Id);

      macro.Platforms = GetPlatforms(legacy.Platforms);
      macro.Script = legacy.Script;

      if (!legacy.MenuText.IsEmpty())
      {
        macro.MenuText = legacy.MenuText.FromLegacy();
      }

      if (!legacy.ToolTip.IsEmpty())
      {
        macro.TooltipText = legacy.ToolTip.FromLegacy();
      }

      if (item != null)
      {
        PushLocales(item.Left);
        FillIcon(item.Icon, legacy, item);
      }

      return macro;
    }

    /// <summary>
    /// A legacy value of 0 means all platforms; any other value is cast directly, so its bits must
    /// match the FilePlatform values.
    /// </summary>
    private static FilePlatform GetPlatforms(LegacyXmlFilePlatform platforms)
    {
      return platforms == 0 ? FilePlatform.All : (FilePlatform)platforms;
    }
  }
}
