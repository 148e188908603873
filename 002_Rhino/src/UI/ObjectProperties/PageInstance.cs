/*
 * Wraps one native properties page, its managed ObjectPropertiesPage (if any), its labels and
 * flags, builds its Eto control on first use, and resolves the page's icon through a chain of
 * fallbacks. The icon chain tries, in order: the page's embedded resource string, a per-assembly
 * cache entry, the page's native icon (not on macOS), the icon stored for the page id, a default
 * chosen by English title keywords or page type, the owning plug-in's icon, the bundled "plug-in"
 * resource, and finally the system error icon. Resolved icons are memoized per instance in
 * PropertyIcon and shared across every instance through the static IconCache. Dispose releases
 * only the Eto control built by EtoControl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.DialogPanels;
using Rhino.UI.Runtime;

namespace Rhino.UI.ObjectProperties
{
  class PageInstance : ViewModel, IDisposable
  {

    /// <summary>
    /// Cached result of Control; built once from EtoControl and, off macOS, wrapped in a padded
    /// Panel.
    /// </summary>
    Control m_control;

    /// <summary>
    /// Model-side visibility flag, written by the panel view model when native code reports which
    /// pages are displayed.
    /// </summary>
    bool m_visible;

    /// <summary>
    /// Set lazily by EtoControl and stays null until that property is read; it is the only control
    /// Dispose touches.
    /// </summary>
    Control m_eto_control;

    public PageInstance(Guid pageId, IntPtr pointer, string localText, string englishText, bool isViewPage, bool isSystemPage, bool isCorePage, bool isDotNet, bool isStaticPage, PropertyPageType pageType, Guid plugInId)
    {
      PageId = pageId;
      PlugInId = plugInId;
      PageType = pageType;

      // May be null when the pointer has no managed page behind it, which is why later members
      // read it with ?. and supply defaults.
      ObjectPropertiesPage = RhinoPageHooks.ObjectPropertiesPageFromPointer(pointer);
      Pointer = pointer;

      Text = localText;
      EnglishText = englishText;
      IsViewPage = isViewPage;
      IsSystemPage = isSystemPage;
      IsCorePage = isCorePage;
      IsDotNet = isDotNet;
      IsStaticPage = isStaticPage;
    }

    public void Dispose()
    {
      // Both calls are skipped when EtoControl was never read; the control is unbound before being
      // disposed.
      m_eto_control?.Unbind();
      m_eto_control?.Dispose();
    }

    private PropertyIconSizeCache TryLoadIconString(string resString, ObjectPropertiesPage page)
    {
      // Empty or whitespace returns null so GetPageIcon moves on to its next source.
      if (string.IsNullOrWhiteSpace(resString))
        return null;

      // Names starting with "Rhino.UI.Resources." (any case) load from this class's assembly; all
      // others load from the assembly of the page's own type.
      var loadResourceFrom = resString.StartsWith("Rhino.UI.Resources.", StringComparison.OrdinalIgnoreCase) ? typeof(PageInstance) : page?.GetType();
      // The Mac-icon flag is discarded because only the icon matters here.
      return TryLoadIcon(resString, out _, loadResourceFrom.Assembly);
    }

    PropertyIconSizeCache GetPageIcon()
    {
      try
      {
        var pageIconString = ObjectPropertiesPage?.PageIconEmbeddedResourceString;
        var img = TryLoadIconString(pageIconString, ObjectPropertiesPage);
        if (null != img)
          return img;

        var loadResourceFrom = ObjectPropertiesPage?.GetType();
        // With a managed page the key is "{PlugInId}.{page type full name}"; without one it joins
        // English text, PageType, IsDotNet and IsCorePage, so for example a custom unmanaged page
        // titled "Text" gets "{PlugInId}.Text.Custom.False.True" when IsCorePage is true.
        var propCacheKey = $"{PlugInId}.{loadResourceFrom?.FullName ?? $"{EnglishText}.{PageType}.{IsDotNet}.{IsCorePage}"}";
        // Pages without a managed object share this class's assembly bucket, so their keys rely on
        // the text-based form to stay distinct.
        var assembly = loadResourceFrom?.Assembly ?? GetType().Assembly;
        IconCache.TryGetValue(assembly, out var iconAssemblyCache);
        if (null == iconAssemblyCache)
        {
          iconAssemblyCache = new Dictionary<string, PropertyIconSizeCache>();
          IconCache[assembly] = iconAssemblyCache;
        }
        // A hit here skips every native lookup below.
        iconAssemblyCache.TryGetValue(propCacheKey, out var cachedIcon);
        if (cachedIcon != null)
          return cachedIcon;

        Icon icon = null;
        // The native icon is only requested off macOS; on macOS img is still null here and the
        // chain continues.
        if (!HostUtilsRunningOn.OSX)
        {
          icon = ObjectPropertiesPage?.PageIcon(NavigationIcon.SystemItemSize);
          img = SystemIconToEto(icon);
        }

        if (null == img)
        {
          img = IconFromManagedPage();
        }
        // The default icon is not stored under propCacheKey, so only the per-instance PropertyIcon
        // remembers it.
        if (null == img)
          return GetDefaultIcon();

        iconAssemblyCache[propCacheKey] = img;
        return img;
      }
      catch
      {
        // Any failure yields null; since PropertyIcon then stays null, the next StandardIcon read
        // runs this whole chain again.
        return null;
      }
    }

    /// <summary>
    /// Converts a System.Drawing icon through the platform service; a null input or a failed
    /// conversion returns null instead of throwing.
    /// </summary>
    PropertyIconSizeCache SystemIconToEto(Icon icon)
    {
      if (null == icon)
        return null;

      try
      {
        var img = PlatformServiceProvider.Service.ToEto(icon);
        return null != img ? new PropertyIconSizeCache(img, false) : null;
      }
      catch
      {
      }

      return null;
    }

    PropertyIconSizeCache IconFromManagedPage()
    {
      try
      {
        // Asks native code for the icon it holds for this PageId, then converts it to Eto.
        var pageIcon = UnsafeNativeMethods.RhCmn_PropertiesEditor_GetLoadPageItemIcon(PageId);
        var icon = PlatformServiceProvider.Service.ToEtoIcon(pageIcon);
        return icon != null ? new PropertyIconSizeCache(icon, false) : null;
      }
      catch
      {
        return null;
      }
    }

    Eto.Drawing.Icon IconFromPlugIn()
    {
      // Returns null when no plug-in has PlugInId or it supplies no icon.
      var plugIn = Rhino.PlugIns.PlugIn.Find(PlugInId);
      var plugInIcon = plugIn?.Icon(NavigationIcon.SystemItemSize);
      // The plug-in icon is converted through its HICON handle into an Eto icon.
      return plugInIcon != null ? System.Drawing.Icon.FromHandle(plugInIcon.GetHicon()).ToEto(true) : null;
    }

    PropertyIconSizeCache GetDefaultIcon()
    {
      // An empty name makes LoadIcon return null, so pages matching nothing fall through to the
      // plug-in icon.
      var iconResString = string.Empty;

      // Checks are case-insensitive substring tests and the first match wins, so order matters:
      // "User Text" and "Texture" must precede "Text", since a title such as "Texture Mapping"
      // also contains "Text".
      if (EnglishStringContains("Safe"))
        iconResString = "safe_frame";
      else if (EnglishStringContains("Focal"))
        iconResString = "Focal_blur_tab";
      else if (EnglishStringContains("maxwel"))
        iconResString = "prop_maxwell";
      else if (EnglishStringContains("User Text"))
        iconResString = "Attribute_user_text";
      else if (EnglishText?.Equals("RT Mapping Channels", StringComparison.OrdinalIgnoreCase) ?? false)
        iconResString = "prop_thearender";
      else if (EnglishStringContains("Radial Dimension"))
        iconResString = "prop_radial_dim";
      else if (EnglishStringContains("Linear Dimension"))
        iconResString = "prop_linear_dim";
      else if (EnglishStringContains("Leader"))
        iconResString = "prop_leader";
      else if (EnglishStringContains("Center-mark"))
        iconResString = "prop_centermark";
      else if (EnglishStringContains("Angular Dimension"))
        iconResString = "prop_angular_dim";
      else if (EnglishStringContains("Texture"))
        iconResString = "prop_texturemapping";
      else if (EnglishStringContains("Text"))
        iconResString = "prop_text";
      else if (EnglishStringContains("Ordinate"))
        iconResString = "prop_ordinate_dim";
      else if (EnglishStringContains("Dot"))
        iconResString = "prop_dot";
      else if (EnglishStringContains("Details"))
        iconResString = "prop_details";
      else
      {
        // Reached only when no title keyword matched; page types not listed leave the name empty.
        switch (PageType)
        {
          case PropertyPageType.Material:
            iconResString = "prop_material";
            break;
          case PropertyPageType.Decals:
            iconResString = "prop_texturemapping";
            break;
          case PropertyPageType.RenderingDecals:
            iconResString = "prop_decals";
            break;
          case PropertyPageType.DetailComponent:
            iconResString = "prop_detail";
            break;
          case PropertyPageType.Hatch:
            iconResString = "Hatch";
            break;
          case PropertyPageType.ClippingPlane:
            iconResString = "prop_clipping_plane";
            break;
          case PropertyPageType.Details:
            iconResString = "Properties";
            break;
          case PropertyPageType.Light:
            iconResString = "prop_light";
            break;
          case PropertyPageType.Camera:
            iconResString = "prop_camera";
            break;
          case PropertyPageType.Leader:
            iconResString = "prop_leader";
            break;
          case PropertyPageType.Dimension:
            iconResString = "prop_dimension";
            break;

        }
      }

      var isMacIcon = false;
      // Tries the bundled SVG, then ICO, for the chosen name; each hit is cached by TryLoadIcon.
      var icon = LoadIcon(iconResString, out isMacIcon);
      if (null != icon)
        return icon;

      var img = IconFromPlugIn();
      if (null != img)
        return new PropertyIconSizeCache(img, false);

      icon = LoadIcon("plug-in", out isMacIcon);
      if (null != icon)
        return icon;

      // Last resort, so a page always shows something unless this conversion also fails.
      return SystemIconToEto(System.Drawing.SystemIcons.Error);
    }

    /// <summary>
    /// Pass embedded resource name without any extension or folder.
    /// </summary>
    private PropertyIconSizeCache LoadIcon(string resourceName, out bool isMacIcon)
    {
      // Set first so the out value is defined on the early return.
      isMacIcon = false;
      if (string.IsNullOrWhiteSpace(resourceName))
        return null;

      const string owningPlugInPrefix = "Rhino.UI.Resources.";
      const string svgPostfix = ".svg";
      const string iconPostfix = ".ico";

      // SVG is preferred; the ICO lookup runs only when the SVG is absent, and its call overwrites
      // isMacIcon.
      var icon = TryLoadIcon($"{owningPlugInPrefix}{resourceName}{svgPostfix}", out isMacIcon) ??
                 TryLoadIcon($"{owningPlugInPrefix}{resourceName}{iconPostfix}", out isMacIcon);

      return icon;
    }

    /// <param name="assembly">Specify assembly if cannot use assembly class is defined in</param>
    private PropertyIconSizeCache TryLoadIcon(string resourceId, out bool isMacIcon, Assembly assembly = null)
    {
      try
      {
        // Defaults to this class's assembly when no assembly is given.
        assembly = assembly ?? GetType().Assembly;
        // The cache is keyed by the runtime resource id and shares the per-assembly dictionary
        // with GetPageIcon's keys.
        var id = Assets.Get(assembly).RuntimeResourceId(resourceId);
        IconCache.TryGetValue(assembly, out var iconAssemblyCache);
        if (null == iconAssemblyCache)
        {
          iconAssemblyCache = new Dictionary<string, PropertyIconSizeCache>();
          IconCache[assembly] = iconAssemblyCache;
        }
        iconAssemblyCache.TryGetValue(id, out var img);
        if (null != img)
        {
          isMacIcon = img.IsMacIcon;
          return img;
        }

        // SVG resources load as asset icons at NavigationIcon.ItemSize; anything else loads as an
        // Eto icon resource from the assembly.
        var icon = resourceId.EndsWith(".svg", StringComparison.OrdinalIgnoreCase)
          ? Assets.Get(assembly)?.Eto.Icons.TryGet(id, NavigationIcon.ItemSize)
          : Eto.Drawing.Icon.FromResource(id, assembly);
        if (null == icon)
        {
          isMacIcon = false;
          return null;
        }

        // True when "_mac." appears in the id after its first character, because the test is > 0
        // rather than >= 0.
        isMacIcon = id.IndexOf("_mac.", StringComparison.OrdinalIgnoreCase) > 0;
        iconAssemblyCache[id] = img = new PropertyIconSizeCache(icon, isMacIcon);
        return img;
      }
      catch
      {
        isMacIcon = false;
        return null;
      }
    }

    /// <summary>
    /// Per-instance memo of the resolved icon; null means not yet resolved or invalidated.
    /// </summary>
    private PropertyIconSizeCache PropertyIcon { get; set; }

    /// <summary>
    /// The next icon read re-runs GetPageIcon, which can still return entries from the static
    /// IconCache until ClearIconCache is called.
    /// </summary>
    internal void InvalidateIconCache() => PropertyIcon = null;

    /// <summary>
    /// Empties the cache shared by every PageInstance and every assembly.
    /// </summary>
    internal static void ClearIconCache() => IconCache.Clear();

    /// <summary>
    /// A null EnglishText becomes -1 and so never matches.
    /// </summary>
    private bool EnglishStringContains(string str) =>
      (EnglishText?.IndexOf(str, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0;

    public Control Control => m_control ?? (m_control = ControlToContent(EtoControl));

    Eto.Forms.Control ControlToContent(Eto.Forms.Control control)
    {
      if (HostUtilsRunningOn.OSX)
        return control;

      return new Panel
      {
        Padding = PropertiesEditorPanel.ChildPadding,
        Content = control
      };
    }

    /// <summary>
    /// Reflects the Eto control's own visibility and is false when the control has not been
    /// created, unlike Visible, which is the model flag.
    /// </summary>
    public bool IsVisible => m_eto_control?.Visible ?? false;

    public bool Visible
    {
      get => m_visible;
      // Goes through the ViewModel base's SetProperty rather than a plain field write.
      set => SetProperty(value, ref m_visible);
    }

    /// <summary>
    /// Pages with no managed object default to using a scrollbar.
    /// </summary>
    internal bool UseScrollbar => ObjectPropertiesPage?.UseScrollbar ?? true;

    public bool PageControlIsEto => ObjectPropertiesPage?.PageControl is Eto.Forms.Control;

    /// <summary>
    /// The managed page's control is converted first; if that gives null, the native window handle
    /// for Pointer is converted instead. A null result is not cached, so the next read tries again.
    /// </summary>
    public Eto.Forms.Control EtoControl => m_eto_control ?? (m_eto_control = PlatformServiceProvider.Service.ToEtoControl(ObjectPropertiesPage?.PageControl) ?? PlatformServiceProvider.Service.ToEtoControl(UnsafeNativeMethods.IRhinoPropertiesPanelPage_GetWindowHandle(Pointer, true)));

    public Guid PageId { get; }

    public Guid PlugInId { get; }

    public PropertyPageType PageType { get; }

    public IntPtr Pointer { get; }

    public string Text { get; }
    public string EnglishText { get; }

    public bool IsViewPage { get; }

    public bool IsSystemPage { get; }

    public bool IsCorePage { get; }

    public bool IsDotNet { get; }
    public bool IsStaticPage { get; }
    public ObjectPropertiesPage ObjectPropertiesPage { get; }

    /// <summary>
    /// Static and shared: the outer key is the assembly the icon came from, the inner key is either
    /// a runtime resource id or a GetPageIcon cache key.
    /// </summary>
    private static Dictionary<Assembly, Dictionary<string, PropertyIconSizeCache>> IconCache { get; } = new Dictionary<Assembly, Dictionary<string, PropertyIconSizeCache>>();

    /// <summary>
    /// StandardIcon and SelectedImage share PropertyIcon, so whichever is read first resolves the
    /// icon for both.
    /// </summary>
    Eto.Drawing.Icon StandardIcon => (PropertyIcon ?? (PropertyIcon = GetPageIcon()))?.StandardEtoIcon;

    Eto.Drawing.Image SelectedImage => (PropertyIcon ?? (PropertyIcon = GetPageIcon()))?.SelectedEtoImage;

    /// <param name="isCurrentPage">Specify if you want the image that is shown when the page is current</param>
    /// <param name="canBeNull">Specify to allow the returned value to be null if and image for current is not requested</param>
    public Eto.Drawing.Image GetItemImage(bool isCurrentPage, bool canBeNull)
    {
      // Only a current page with canBeNull returns null; every other combination returns the
      // standard icon.
      if (isCurrentPage)
        return canBeNull ? null : StandardIcon;

      return StandardIcon;
    }
  }

  /// <summary>
  /// NavigationIcon built with false as its second base argument, plus a flag recording whether the
  /// source resource was a Mac-specific one.
  /// </summary>
  class PropertyIconSizeCache : NavigationIcon
  {
    public PropertyIconSizeCache(Eto.Drawing.Icon icon, bool isMacIcon) :
      base(icon, false)
    {
      IsMacIcon = isMacIcon;
    }

    /// <summary>
    /// Both images are taken at NavigationIcon.ItemSize; the selected image passes true as its
    /// second argument.
    /// </summary>
    public Eto.Drawing.Icon StandardEtoIcon => NormalIcon(ItemSize);
    public Eto.Drawing.Image SelectedEtoImage => SelectedImage(ItemSize, true);
    public bool IsMacIcon { get; }
  }
}
