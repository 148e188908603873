/*
 * Lazily loads and caches the small icons a layer list uses to show current, visible, per-viewport
 * visible, locked and new-detail states. Each property getter checks its own static field, loads
 * the icon through GetImageAsset on first access, and returns that same instance afterwards. Clear
 * empties every field, so the next access to any property loads a fresh image at the size held in
 * g_image_size.
 */
using Eto.Drawing;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
  internal static class LayerImage
  {
    /// <summary>
    /// Every icon is requested at this size. Changing it affects only images loaded later, so
    /// already cached icons keep the old size until Clear runs.
    /// </summary>
    static Eto.Drawing.Size g_image_size = new Eto.Drawing.Size(16, 16);
    /// <summary>
    /// A null field means "not loaded yet". If GetImageAsset returns null, the field stays null and
    /// the next getter call tries the load again.
    /// </summary>
    static Eto.Drawing.Image g_image_current = null;
    static Eto.Drawing.Image g_image_on = null;
    static Eto.Drawing.Image g_image_off_persist = null;
    static Eto.Drawing.Image g_image_off = null;
    static Eto.Drawing.Image g_image_viewport_on = null;
    static Eto.Drawing.Image g_image_viewport_off_persist = null;
    static Eto.Drawing.Image g_image_viewport_off = null;
    static Eto.Drawing.Image g_image_unlock = null;
    static Eto.Drawing.Image g_image_lock_persist = null;
    static Eto.Drawing.Image g_image_lock = null;
    static Eto.Drawing.Image g_image_new_detail_on = null;
    static Eto.Drawing.Image g_image_new_detail_off = null;

    public static Eto.Drawing.Image Current
    {
      get
      {
        // The first access pays the load cost and later accesses return the cached instance. As a
        // result, callers comparing images by reference see the same object until Clear runs.
        if (null == g_image_current)
          g_image_current = GetImageAsset(ResourceIds.CheckSvg);
        return g_image_current;
      }
    }

    public static Eto.Drawing.Image On
    { 
      get 
      {
        if (null == g_image_on)
          g_image_on = GetImageAsset(ResourceIds.LayerOnSvg);
        return g_image_on;
      }
    }    
    public static Eto.Drawing.Image OffPersist 
    { 
      get 
      {
        if (null == g_image_off_persist)
          g_image_off_persist = GetImageAsset(ResourceIds.LayerOffPersistSvg);
        return g_image_off_persist;
      }
    }
    public static Eto.Drawing.Image Off 
    { 
      get 
      {
        if (null == g_image_off)
          g_image_off = GetImageAsset(ResourceIds.LayerOffSvg);
        return g_image_off;
      }
    }
    public static Eto.Drawing.Image ViewportOn
    { 
      get 
      {
        if (null == g_image_viewport_on)
          g_image_viewport_on = GetImageAsset(ResourceIds.LayerPerViewportOnSvg);
        return g_image_viewport_on;
      }
    }
    public static Eto.Drawing.Image ViewportOffPersist 
    { 
      get 
      {
        if (null == g_image_viewport_off_persist)
          g_image_viewport_off_persist = GetImageAsset(ResourceIds.LayerPerViewportPersistSvg);
        return g_image_viewport_off_persist;
      }
    }
    public static Eto.Drawing.Image ViewportOff 
    { 
      get 
      {
        if (null == g_image_viewport_off)
          g_image_viewport_off = GetImageAsset(ResourceIds.LayerPerViewportOffSvg);
        return g_image_viewport_off;
      }
    }
    public static Eto.Drawing.Image Unlock 
    { 
      get 
      {
        if (null == g_image_unlock)
          g_image_unlock = GetImageAsset(ResourceIds.LayerUnlockSvg);
        return g_image_unlock;
      }
    }
    public static Eto.Drawing.Image LockPersist 
    { 
      get 
      {
        if (null == g_image_lock_persist)
          g_image_lock_persist = GetImageAsset(ResourceIds.LayerLockPersistSvg);
        return g_image_lock_persist;
      }
    }
    public static Eto.Drawing.Image Lock 
    { 
      get 
      {
        if (null == g_image_lock)
          g_image_lock = GetImageAsset(ResourceIds.LayerLockSvg);
        return g_image_lock;
      }
    }

    public static Eto.Drawing.Image NewDetailOn
    {
      get
      {
        if (null == g_image_new_detail_on)
          g_image_new_detail_on = GetImageAsset(ResourceIds.NewDetailOnSvg);
        return g_image_new_detail_on;
      }
    }

    public static Eto.Drawing.Image NewDetailOff
    {
      get
      {
        if (null == g_image_new_detail_off)
          g_image_new_detail_off = GetImageAsset(ResourceIds.NewDetailOffSvg);
        return g_image_new_detail_off;
      }
    }

    /// <summary>
    /// This resets all twelve cached fields, but images already handed to callers are not disposed
    /// or changed. Each property reloads its icon independently on its next access.
    /// </summary>
    public static void Clear()
    {
      g_image_current = null;
      g_image_on = null;
      g_image_off_persist = null;
      g_image_off = null;
      g_image_viewport_on = null;
      g_image_viewport_off_persist = null;
      g_image_viewport_off = null;
      g_image_unlock = null;
      g_image_lock_persist = null;
      g_image_lock = null;
      g_image_new_detail_on = null;
      g_image_new_detail_off = null;
    }

    /// <summary>
    /// Every property getter loads through this one helper, so the shared size and the asset source
    /// are set only here.
    /// </summary>
    static Eto.Drawing.Image GetImageAsset(string resourceId)
    {
      return Assets.Rhino.Eto.CreateScaledIcon(resourceId, g_image_size);
    }
  }
}
