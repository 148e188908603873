/*
 * Wraps one source Eto icon and builds, on demand, a normal icon and a highlighted "selected"
 * image for each requested size. Each instance keeps its own cache keyed by Size, so every image
 * is built at most once per size unless a build returned null. When the instance is a
 * PropertyIconSizeCache flagged as a Mac icon, each image it produces is marked as a template
 * image through the platform service. The static ItemSize and ScaledItemSize read the panel icon
 * sizes once and reuse them.
 */
using Eto.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Runtime;
using UnsafeNativeMethods = global::UnsafeNativeMethods;
using System.Reflection;

namespace Rhino.UI.DialogPanels
{
  class NavigationIcon
  {
    class SizeImage
    {
      public Icon NormalIcon { get; set; }
      public Image SelectedImage { get; set; }
    }
    /// <summary>
    /// Holds one entry per requested size; each entry stores the normal and selected images for
    /// that size.
    /// </summary>
    Dictionary<Size, SizeImage> Cache { get; } = new Dictionary<Size, SizeImage>();

    public NavigationIcon(Icon icon, bool isSystemIcon)
    {
      IsSystemIcon = isSystemIcon;
      SourceIcon = icon;
    }

    public NavigationIcon(string resourceId, Assembly assembly)
    {
      IsSystemIcon = false;
      SourceIcon = Icon.FromResource(resourceId, assembly);

      if (this is PropertyIconSizeCache pcache)
      {
        if (pcache.IsMacIcon)
          PlatformServiceProvider.Service?.SetImageTemplateProperty(SourceIcon, true);
      }
    }

    public Icon SourceIcon { get; }
    public bool IsSystemIcon { get; }

    public Icon NormalIcon(Size size)
    {
      // With createIfNotFound true, GetSizeImage always returns an entry. On macOS a system icon
      // is returned at its source size instead of being resized. A null SourceIcon leaves the slot
      // null, so the build is retried on each call.
      var sizeImage = GetSizeImage(size, true);
      if(sizeImage.NormalIcon == null)
      {
        // MacCocoaPanelDialog requires image as Rhino::UI::Controls::Bitmap definition (used to pass hbitmaps thru the interfaces)
        // convert sourc Eto object to this type.
        sizeImage.NormalIcon = IsSystemIcon && Rhino.Runtime.HostUtils.RunningOnOSX ? SourceIcon : SourceIcon?.WithSize(size);
        
        if (this is PropertyIconSizeCache pcache)
        {
          if (pcache.IsMacIcon)
            PlatformServiceProvider.Service?.SetImageTemplateProperty(sizeImage.NormalIcon, true);
        }
      }
      return sizeImage.NormalIcon;
    }

    public Image SelectedImage( Size size, bool createIfNotFound)
    {
      // With createIfNotFound false and no entry for this size, null is returned and nothing is
      // built. Otherwise the selected image is derived from NormalIcon(size) at ScaledItemSize, so
      // asking for it also fills the normal slot.
      var sizeImage = GetSizeImage(size, createIfNotFound);
      if (sizeImage != null && sizeImage.SelectedImage == null)
      {
        sizeImage.SelectedImage = PlatformServiceProvider.Service?.SelectedImageFromIcon(NormalIcon(size), ScaledItemSize);
        
        if (this is PropertyIconSizeCache pcache)
        {
          if (pcache.IsMacIcon)
            PlatformServiceProvider.Service?.SetImageTemplateProperty(sizeImage.SelectedImage, true);
        }
      }
      return sizeImage?.SelectedImage;
    }

    private SizeImage GetSizeImage(Size size, bool createIfNotFound)
    {
      Cache.TryGetValue(size, out SizeImage sizeImage);
      if (sizeImage == null & createIfNotFound)
      {
        Cache[size] = sizeImage= new SizeImage();
      }
      return sizeImage;
    }

    /// <summary>
    /// System.Drawing copy of ItemSize for APIs that take that type.
    /// </summary>
    public static System.Drawing.Size SystemItemSize => new System.Drawing.Size(ItemSize.Width, ItemSize.Height);

    static Size _itemSize = Size.Empty;
    public static Size ItemSize
    {
      get
      {
        // The size is read from Panels.IconSize on the first call and reused afterwards. If that
        // size is empty, it is read again on the next call.
        if (_itemSize.IsEmpty)
        {
          var size = Panels.IconSize;
          _itemSize.Width = size.Width;
          _itemSize.Height = size.Height;

        }
        return _itemSize;
      }
    }

    public static System.Drawing.Size SystemScaledItemSize => new System.Drawing.Size(ScaledItemSize.Width, ScaledItemSize.Height);

    static Size _scaledItemSize = Size.Empty;
    public static Size ScaledItemSize
    {
      get
      {
        // Same lazy caching as ItemSize, but based on the scaled icon size, which SelectedImage
        // uses for its highlight.
        if (_scaledItemSize.IsEmpty)
        {
          var size = Panels.ScaledIconSize;
          _scaledItemSize.Width = size.Width;
          _scaledItemSize.Height = size.Height;
        }
        return _scaledItemSize;
      }
    }
  }
}
