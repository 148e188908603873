using System;
using System.Collections.Concurrent;
using Eto.Drawing;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Runtime;
using HostUtils = Rhino.Runtime.HostUtils;

namespace Rhino.UI.Internal.TabPanels;
#pragma warning disable CA1416

/// <summary>
/// Definition of a tab panel. Used when registering a tab panel with <see cref="TabPanels"/>.
/// </summary>
internal  class TabPanelDefinition
{
  static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
  /// <summary>
  /// Shared by all definitions and computed once per process.
  /// </summary>
  private static bool? _forcePerDocPanels;

  private Icon _icon;
  private Icon _iconHandle;
  private string _iconResourceId;

  private readonly TabPanelContainers _system_containers;
  private readonly ConcurrentDictionary<uint, TabPanelContainers> _document_containers;

  /// <summary>
  /// Indicates the <see cref="Instance"/> panel should be clickable. Meaning, selectable via <see cref="TabPanels"/>.
  /// </summary>
  public bool Enabled { get; set; } = true;

  internal TabPanelDefinition(
    Guid plugInId, Guid factoryId,
    string englishCaption, string localCaption,
    IntPtr iconHandle, string iconResourceId,
    PanelType panelType)
  {
    PlugInId = plugInId;

    Id = factoryId;
    FactoryId = factoryId;

    EnglishCaption = englishCaption;
    LocalCaption = localCaption;

    _iconHandle = PlatformServiceProvider.Service.ToEtoIcon(iconHandle);

    PanelType = panelType;

    IconResourceId = iconResourceId;

    // System panels share one container set unless panels are forced per document; every other
    // type gets one set per document serial number.
    var useSystemContainer = panelType == PanelType.System && !ForcePerDocPanels;

    if (useSystemContainer)
    {
      _system_containers = new TabPanelContainers();
    }
    else
    {
      _document_containers = new();
    }
  }

  /// <summary>
  /// Hack for currently not being able to distinguish a panel from the system on Mac.
  /// Until this hack can be fixed, when running on Mac, new tab panel system, we set all panel ids as per doc.
  /// </summary>
  private bool ForcePerDocPanels
    => _forcePerDocPanels ??= PanelSystem.UsingNewTabPanelSystem && HostUtils.RunningOnOSX;

  public TabPanelContainers Containers(uint docSerialNumber)
  {
    // Must match the constructor's choice, since only one of the two container fields is ever
    // created.
    if (PanelType == PanelType.System && !ForcePerDocPanels)
      return _system_containers;

    _document_containers.TryGetValue(docSerialNumber, out var containers);

    // Created on first request for a document, so every serial number, including 0, yields a
    // container set.
    if (containers == null)
      _document_containers[docSerialNumber] = containers = new TabPanelContainers();

    return containers;
  }

  public TabPanelInstance FromHwnd(IntPtr hwnd)
  {
    // Checks system containers first, then each document's set until a match is found.
    var instance = _system_containers?.FromHwnd(hwnd);

    if (instance == null && _document_containers != null)
    {
      foreach (var pair in _document_containers)
      {
        instance = pair.Value.FromHwnd(hwnd);
        if (instance != null)
          break;
      }
    }

    return instance;
  }

  /// <summary>
  /// Gets the Guid id of the plug-in that created the panel.
  /// </summary>
  public Guid PlugInId { get; }

  /// <summary>
  /// Gets the <see cref="Id"/>.
  /// </summary>
  public Guid Id { get; }

  /// <summary>
  /// Gets the <see cref="FactoryId"/>.
  /// </summary>
  public Guid FactoryId { get; }

  public string EnglishCaption { get; private set; }

  public string LocalCaption { get; private set; }

  /// <summary>
  /// Gets or sets the panel tab's icon. The icon is set with an <see cref="Icon"/> object.
  /// </summary>
  public Icon Icon
  {
    get
    {
      // Resolved lazily in order: explicit resource id, a built-in icon for known factory ids,
      // then the icon from the native handle.
      if (_icon == null)
      {
        if (string.IsNullOrWhiteSpace(IconResourceId))
        {
          IconResourceId = GetSytemPanelSVG(FactoryId);
        }

        if (!string.IsNullOrWhiteSpace(IconResourceId))
        {
          _icon = Icons.TryGet(IconResourceId, TabPanelSettings.TabIconDrawingSize);
        }

        if (_icon == null && _iconHandle != null)
        {
          _icon = _iconHandle;
          // Marked as a template image only for the native handle icon, not for resource icons.
          PlatformServiceProvider.Service.SetImageTemplateProperty(_icon, true);
        }
      }

      return _icon;
    }
    set
    {
      if (_icon == value)
        return;

      _icon = value;
    }
  }

  /// <summary>
  /// Refreshes the display name and icon of the panel from the factory initializer, if it provides updated information.
  /// </summary>
  /// <returns>
  /// True if the display name was updated.
  /// </returns>
  internal bool RefreshFromFactory()
  {
    var displayNameUpdated = false;

    try
    {
      // Windows asks for a 64 by 64 icon, other platforms for 16 by 16.
      int width = HostUtils.RunningOnWindows ? 64 : 16;
      int height = HostUtils.RunningOnWindows ? 64 : 16;

      using (StringWrapper sw = new StringWrapper())
      {
        bool success = false;

        var ptr = global::UnsafeNativeMethods.RhinoPanels_GetPanelInfo(
          FactoryId, sw.NonConstPointer,
          width, height,
          ref success);

        // A failed query leaves captions and icon untouched and reports no update.
        if (!success)
          return false;

        var displayName = sw.ToString();

        if (!string.IsNullOrWhiteSpace(displayName) && !string.Equals(displayName, LocalCaption, StringComparison.Ordinal))
        {
          // The English caption is overwritten too, so both captions hold the same display name
          // after a refresh.
          EnglishCaption = LocalCaption = displayName;
          displayNameUpdated = true;
        }

        if (ptr != IntPtr.Zero)
        {
          _iconHandle = PlatformServiceProvider.Service.ToEtoIcon(ptr);
          // Cleared so the next Icon read rebuilds from the new handle, unless a resource id
          // supplies one first.
          _icon = null;
        }
      }
    }
    catch (Exception ex)
    {
      // Errors are logged and swallowed; the method then reports whether a name was already
      // updated.
      TabPanelUtilities.DumpException(ex);
    }

    return displayNameUpdated;
  }

  internal static string GetSytemPanelSVG(Guid factoryId)
  {
    if(factoryId==Guid.Empty)
      return null;

    // Compared case-insensitively because the Guid formats in lowercase.
    var id = $"{factoryId}";

    if ("E21B34C4-3FCF-4A61-BA2C-7C0330BFF559".Equals(id, StringComparison.OrdinalIgnoreCase))
    {
      return ResourceIds.Tabs_TabWebBrowserSvg;
    }

    if ("b68e9e9f-c79c-473c-a7ef-846a11dc4e7b".Equals(id, StringComparison.OrdinalIgnoreCase))
    {
      return ResourceIds.Tabs_TabDisplaySvg;
    }

    if ("1741e8e3-cba3-4a2b-9ebc-db14ac7ba4b6".Equals(id, StringComparison.OrdinalIgnoreCase))
    {
      return ResourceIds.Tabs_TabDisplaySvg;
    }

    return null;
  }

  internal string IconResourceId
  {
    get => _iconResourceId;
    set
    {
      if (string.Equals(_iconResourceId, value, StringComparison.Ordinal))
        return;

      _iconResourceId = value;

      // Only a non-blank id resets the cached icon; clearing the id keeps the current icon.
      if (!string.IsNullOrWhiteSpace(_iconResourceId))
        _icon = null;
    }
  }

  public PanelType PanelType { get; }
}

#pragma warning restore CA1416
