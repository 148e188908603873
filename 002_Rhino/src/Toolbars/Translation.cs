/*
 * Converts parsed legacy toolbar data into the current toolbar structures. The generic base holds
 * the legacy input, the output being built, the shared RuiCache and one SerializerResult that
 * collects non-fatal problems. RuiTranslation walks the toolbar groups and the standalone toolbar
 * register, building containers, toolbars and items, and maps each button's left and right macros
 * and icons. WorkspaceTranslation translates referenced .rui files, rebuilds the four docked sides
 * and turns every dock bar into a floating container, looking toolbars up in the cache by file and
 * toolbar Id. Both finish with Result.AsResult(), so logged problems still report success.
 */
using System;
using System.Linq;

using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Legacy;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars;

/// <summary>
/// Result is never reset, so a second Translate call on the same instance would report the first
/// call's errors again.
/// </summary>
internal abstract class Translation<TLegacyFile, TNewFile> where TLegacyFile : LegacyRhinoXmlFile
where TNewFile : IToolbarNode
{
  /// <summary>
  /// The serialized file.
  /// </summary>
  protected TLegacyFile? LegacyFile { get; set; }

  protected TNewFile? NewFile { get; set; }

  protected RuiCache Cache { get; set; }

  /// <summary>
  /// Starts empty and in the default Failure state; AsResult turns it into Success unless something
  /// was logged.
  /// </summary>
  protected SerializerResult Result { get; set; } = new SerializerResult();

  public abstract SerializerResult Translate(out TNewFile? file);
}

internal class RuiTranslation : Translation<LegacyRuiFile, RuiFile>
{
  public RuiTranslation(RuiCache cache, LegacyRuiFile legacyFile)
  {
    LegacyFile = legacyFile;
    // The output file is created here with the legacy file's path, and Translate adds content to
    // this same object.
    NewFile = new RuiFile(legacyFile.OriginalPath);
    Cache = cache;
  }

  public override SerializerResult Translate(out RuiFile? file)
  {
    // The out parameter must be set on every path, including the early return below.
    file = NewFile;

    if (LegacyFile == null)
      return false;

    foreach (LegacyToolbarGroup legacyGroup in LegacyFile.ToolbarGroupsRegister)
    {
      var group = new ContainerData(legacyGroup.Id)
      {
        Name = legacyGroup.Name.FromLegacy()
      };

      foreach (LegacyToolbarGroupItem item in legacyGroup.Children)
      {
        // Items whose toolbar reference did not resolve are logged and skipped, so a group can end
        // up with fewer toolbars than the legacy file lists.
        if (!item.Toolbar.HasValue)
        {
          Result.Log($"{item.Name} was not resolved correctly! {item.Id}");
          continue;
        }

        // The first resolved item's Id becomes the group's selected entry; later items leave it
        // unchanged.
        if (group.Selected == Guid.Empty)
        {
          group.Selected = item.Id;
        }

        LegacyToolbar legacyToolbar = item.Toolbar.Value;

        var toolbar = new global::Rhino.Toolbars.IO.Structures.Toolbar(legacyToolbar.Id)
        {
          Name = legacyToolbar.Name.FromLegacy()
        };

        foreach (LegacyToolbarItem legacyItem in legacyToolbar)
        {
          ToolbarItem translated = Translate(legacyItem);

          if (!toolbar.TryAdd(translated))
          {
            Result.Log($"Could not Add ToolbarItem {translated.Name} / {translated.Id}");
          }
        }

        if (!group.TryAdd(toolbar))
        {
          Result.Log($"Could not Add Toolbar {toolbar.Name} / {toolbar.Id}");
        }
      }

      if (!NewFile.TryAdd(group))
      {
        Result.Log($"Could not add ToolbarGroup {group.Name} / {group.Id}");
      }
    }

    // Toolbars from the standalone register go into one extra container with a freshly generated
    // Id, so this Id differs every time the same file is translated.
    var toolbars = new ContainerData(Guid.NewGuid());

    foreach (LegacyToolbar legacyToolbar in LegacyFile.ToolbarRegister)
    {
      // Unlike grouped toolbars, these toolbars get no Name from the legacy data.
      var toolbar = new global::Rhino.Toolbars.IO.Structures.Toolbar(legacyToolbar.Id);

      foreach (LegacyToolbarItem legacyItem in legacyToolbar)
      {
        ToolbarItem translated = Translate(legacyItem);

        if (!toolbar.TryAdd(translated))
        {
          Result.Log($"Could not Add ToolbarItem {translated.Name} / {translated.Id}");
        }
      }

      toolbars.TryAdd(toolbar);
    }

    if (!NewFile.TryAdd(toolbars))
    {
      Result.Log($"Could not Add Toolbar {toolbars.Name} / {toolbars.Id}");
    }

    file = NewFile;
    return Result.AsResult();
  }

  /// <summary>
  /// Maps one legacy button: each macro becomes Icon.Left or Icon.Right, and the icon images come
  /// from the macros in left-then-right order.
  /// </summary>
  private ToolbarItem Translate(LegacyToolbarItem legacy)
  {
    var item = new ToolbarItem(legacy.Id)
    {
      Name = legacy.Name.FromLegacy()
    };

    if (legacy.LeftMacro.HasValue)
    {
      LegacyToolbarMacro left = legacy.LeftMacro.Value;

      item.Icon.Left = new(left.Id)
      {
        TooltipText = left.ToolTip.FromLegacy(),
        Script = left.Script,
        Name = left.Name.FromLegacy(),
        ButtonText = left.ButtonText.FromLegacy(),
        MenuText = left.MenuText.FromLegacy(),
        HelpText = left.HelpText.FromLegacy()
      };

      // The left macro sets the icon Id first; the right macro fills it only if it is still
      // Guid.Empty.
      item.Icon.Id = left.Id;

      // A macro's SVG (checked by reference against the None sentinel) is preferred; otherwise a
      // bitmap, if present, fills both Light and Dark with the same image.
      if (!ReferenceEquals(left.Svg, LegacyToolbarSvgIcon.None))
      {
        if (!string.IsNullOrEmpty(left.Svg.LightSvg))
        {
          item.Icon.Light = new SvgIcon(item, left.Svg.LightSvg);
        }

        if (!string.IsNullOrEmpty(left.Svg.DarkSvg))
        {
          item.Icon.Dark = new SvgIcon(item, left.Svg.DarkSvg);
        }
      }
      else
      {
        if (left.Bitmap.TryGetValue(out var pseudoIcon))
        {
          item.Icon.Light = new BitmapIcon(item, pseudoIcon);
          item.Icon.Dark = new BitmapIcon(item, pseudoIcon);
        }
      }
    }

    if (legacy.RightMacro.HasValue)
    {
      LegacyToolbarMacro right = legacy.RightMacro.Value;

      item.Icon.Right = new(right.Id)
      {
        TooltipText = right.ToolTip.FromLegacy(),
        Script = right.Script,
        Name = right.Name.FromLegacy(),
        ButtonText = right.ButtonText.FromLegacy(),
        MenuText = right.MenuText.FromLegacy(),
        HelpText = right.HelpText.FromLegacy()
      };

      if (item.Icon.Id == Guid.Empty) // Takes precedent over right ID if both exist.
      {
        item.Icon.Id = right.Id;
      }

      // The right macro's images are assigned after the left's; for example, if both carry a light
      // SVG, the right macro's image is the one kept.
      if (!ReferenceEquals(right.Svg, LegacyToolbarSvgIcon.None))
      {
        if (!string.IsNullOrEmpty(right.Svg.LightSvg))
        {
          item.Icon.Light = new SvgIcon(item, right.Svg.LightSvg);
        }

        if (!string.IsNullOrEmpty(right.Svg.DarkSvg))
        {
          item.Icon.Dark = new SvgIcon(item, right.Svg.DarkSvg);
        }
      }
      else
      {
        if (right.Bitmap.TryGetValue(out var pseudoIcon))
        {
          item.Icon.Light = new BitmapIcon(item, pseudoIcon);
          item.Icon.Dark = new BitmapIcon(item, pseudoIcon);
        }
      }
    }

    return item;
  }
}

internal class WorkspaceTranslation : Translation<LegacyWorkspaceFile, WorkspaceData>
{
  public WorkspaceTranslation(RuiCache cache, LegacyWorkspaceFile legacyFile)
  {
    LegacyFile = legacyFile;
    NewFile = new WorkspaceData();
    Cache = cache;
  }

  public override SerializerResult Translate(out WorkspaceData? file)
  {
    // A new WorkspaceData replaces the one made in the constructor and is handed out through file
    // immediately.
    NewFile = file = new WorkspaceData();

    // This returns the untouched Result, whose default code is Failure, so it converts to false.
    if (LegacyFile == null)
      return Result;

    NewFile.Name = LegacyFile.Name.FromLegacy();
    NewFile.FilePath = LegacyFile.OriginalPath;

    foreach (LegacyReferencedRuiFile reference in LegacyFile.ReferencedFiles)
    {
      // Each referenced legacy .rui file is translated with its own RuiTranslation; a failed
      // translation is skipped, and its messages are not added to this Result.
      foreach (LegacyRuiFile referenced in reference.DiffData)
      {
        var translation = new RuiTranslation(Cache, referenced);
        var translationResult = translation.Translate(out RuiFile? ruiFile);

        if (!translationResult)
        {
          continue;
        }

        Cache.TryGetRuiFile(referenced.Id, out RuiFile? cached);
      }
    }

    // Only the docked sides present in the legacy file are translated; missing sides keep their
    // defaults.
    if (LegacyFile.DockSites.TryGet(LegacyDockSiteLocation.Left, out LegacyDockSite site))
    {
      Translate(NewFile.Left, site);
    }

    if (LegacyFile.DockSites.TryGet(LegacyDockSiteLocation.Right, out site))
    {
      Translate(NewFile.Right, site);
    }

    if (LegacyFile.DockSites.TryGet(LegacyDockSiteLocation.Top, out site))
    {
      Translate(NewFile.Top, site);
    }

    if (LegacyFile.DockSites.TryGet(LegacyDockSiteLocation.Bottom, out site))
    {
      Translate(NewFile.Bottom, site);
    }

    LegacyFile.DockSites.TryGet(LegacyDockSiteLocation.Floating, out site);

    // Every dock bar in the register, docked or not, becomes a floating container placed by its
    // float point and size.
    foreach (LegacyDockBar dockBar in LegacyFile.DockBarRegister)
    {
      // Floating containers take the dock bar's own Id.
      var unordered = new UnOrientatedContainerData(dockBar.Id)
      {
        Name = dockBar.Name.FromLegacy(),
        Placement = new(dockBar.Placement.FloatPoint, dockBar.Placement.FloatSize)
      };

      // Panels are added before toolbars; toolbars that cannot be found in the cache are left out
      // without a log entry.
      foreach (var panel in dockBar.Tabs.Panels.Values)
      {
        var panelItem = Translate(dockBar, panel);
        unordered.TryAdd(panelItem);
      }

      foreach (var toolbar in dockBar.Tabs.Toolbars.Values)
      {
        if (TryTranslate(dockBar, toolbar, out Toolbar? transfered))
        {
          unordered.TryAdd(transfered);
        }
      }

      NewFile.TryAddFloatingContainer(unordered);
    }

    file = NewFile;
    return Result.AsResult();
  }

  /// <summary>
  /// Copies a dock site's bands into a horizontal or vertical container. Each band's Size
  /// overwrites the container's Height or Width, so with several bands the last band's size is the
  /// one kept.
  /// </summary>
  private void Translate(IOrientatedContainerData orientatedContainer, LegacyDockSite site)
  {
    orientatedContainer.AutoHide = site.AutoHide;

    foreach (LegacyDockedBand band in site.Bands)
    {
      int j = 0;

      switch (orientatedContainer)
      {
        case HorizontalContainerData horizontal:
          horizontal.Height = band.Size;
          break;

        case VerticalContainerData vertical:
          vertical.Width = band.Size;
          break;
      }

      var nativeBand = new BandRow(band.Id);

      int bandPositionIndex = 0;
      // Bars in a band get positions 0, 1, 2 and so on in legacy order, with their sizes converted
      // through FromLegacy.
      foreach (LegacyDockedBarInBand item in band.Docked)
      {
        var container = new ContainerData(item.Id);

        Guid id = item.Ref.Id;
        // The reference may already hold the dock bar; if it does not, the bar is looked up by Id
        // in the register.
        LegacyDockBar? legacyDockBar = item.Ref.Value;
        if (legacyDockBar == null)
        {
          LegacyFile.DockBarRegister.TryGet(id, out legacyDockBar);
        }

        if (legacyDockBar != null)
        {
          var children = Translate(legacyDockBar);
          container.Name = legacyDockBar.Name.FromLegacy();

          foreach (var child in children)
          {
            if (!container.TryAdd(child))
            {
              Result.Log($"Could not Add {nameof(IToolbarOrPanel)} : {legacyDockBar.Id}");
            }
          }
        }
        else
        {
          // A dock bar that is missing is logged, but its empty container is still added, so later
          // bars keep their positions.
          Result.Log($"Could not find {nameof(LegacyDockBar)} : {id}");
        }

        if (!nativeBand.TryAdd(container, bandPositionIndex++, item.Size.FromLegacy()))
        {
          Result.Log($"Could not add {nameof(ContainerData)} to {nameof(BandRow)} : {container.Id}");
        }
      }

      if (!orientatedContainer.TryAdd(nativeBand, j++, BandFillOption.DivideEvenly))
      {
        Result.Log($"Could not add {nameof(VerticalContainerData)} to {nameof(BandRow)} : {nativeBand.Id}");
      }
    }
  }

  /// <summary>
  /// Returns the dock bar's panels first, then the toolbars that can be resolved; a bar without
  /// Tabs gives an empty list.
  /// </summary>
  private System.Collections.Generic.List<IToolbarOrPanel> Translate(LegacyDockBar legacyDockBar)
  {
    var results = new System.Collections.Generic.List<IToolbarOrPanel>();

    if (legacyDockBar.Tabs == null)
    {
      return results;
    }

    foreach (LegacyPanelReference panelRef in legacyDockBar.Tabs.Panels.Values)
    {
      results.Add(Translate(legacyDockBar, panelRef));
    }

    foreach (LegacytoolbarTabReference toolbarRef in legacyDockBar.Tabs.Toolbars.Values)
    {
      if (TryTranslate(legacyDockBar, toolbarRef, out Toolbar? transfered))
      {
        results.Add(transfered);
      }
    }

    return results;
  }

  private PanelItem Translate(LegacyDockBar legacyDockBar, LegacyPanelReference panelRef)
  {
    // UnManaged comes from the owning dock bar; the panel name is cast directly instead of going
    // through FromLegacy.
    var translated = new PanelItem(panelRef.Id)
    {
      UnManaged = legacyDockBar.Unmanaged,
      Name = (LocaleText)panelRef.Name
    };

    return translated;
  }

  /// <summary>
  /// Searches the cached RuiFile with the referenced file Id. With no SourceGroup, the first
  /// container holding a toolbar with a matching Id wins; otherwise only the container whose Id
  /// equals SourceGroup is searched. Returns false if the file is not cached or nothing matches.
  /// </summary>
  private bool TryTranslate(LegacyDockBar legacyDockBar, LegacytoolbarTabReference toolbarRef, out Toolbar? toolbar)
  {
    if (Cache.TryGetRuiFile(toolbarRef.File.Id, out RuiFile? cachedFile))
    {
      if (legacyDockBar.SourceGroup == Guid.Empty)
      {
        foreach (ContainerData group in cachedFile.Containers)
        {
          foreach (Toolbar childToolbar in group.Children.OfType<Toolbar>())
          {
            if (childToolbar.Id != toolbarRef.Toolbar.Id)
              continue;

            toolbar = childToolbar;
            return true;
          }
        }
      }
      else
      {
        foreach (ContainerData group in cachedFile.Containers)
        {
          if (legacyDockBar.SourceGroup != group.Id)
            continue;

          foreach (Toolbar childToolbar in group.Children.OfType<Toolbar>())
          {
            if (childToolbar.Id != toolbarRef.Toolbar.Id)
              continue;

            toolbar = childToolbar;
            return true;
          }
        }
      }
    }

    toolbar = null;
    return false;
  }
}
