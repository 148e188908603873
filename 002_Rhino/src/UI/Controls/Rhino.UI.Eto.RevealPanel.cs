/*
 * Loads the tree expand and collapse icons from native code once, in normal and hot variants, and
 * serves them with their unscaled size. Both Get and Size call InitializeBitmaps first, and a
 * non-empty unscaled size marks that loading has already run. Native DIBs become System.Drawing
 * bitmaps through a reflected internal method, then Eto bitmaps wrapped in Icons at the current
 * DPI scale.
 */
using System;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Runtime;
using Rhino.DocObjects;

namespace Rhino.UI.Controls
{
  internal static class ExpanderIcons
  {
    /// <summary>
    /// Also serves as the flag that initialization has run.
    /// </summary>
    static Size g_unscaled_size = Size.Empty;
    static Bitmap g_opened_image = null;
    static Icon g_opened_icon = null;
    static Bitmap g_closed_image = null;
    static Icon g_closed_icon = null;
    static Bitmap g_hot_opened_image = null;
    static Icon g_hot_opened_icon = null;
    static Bitmap g_hot_closed_image = null;
    static Icon g_hot_closed_icon = null;

    public static Icon Get(bool opened, bool hot)
    {
      InitializeBitmaps();
      // Returns null while no icon size is known.
      if (g_unscaled_size.IsEmpty)
        return null;
      if (opened)
        return (!hot) ? g_opened_icon : g_hot_opened_icon;
      return (!hot) ? g_closed_icon : g_hot_closed_icon;
    }

    public static Size Size
    {
      get
      {
        InitializeBitmaps();
        return g_unscaled_size;
      }
    }

    /// <summary>
    /// Gets the bitmaps from the RhinoCommon C++ side of things and converts them to Eto bitmaps and icons for drawing
    /// </summary>
    static void InitializeBitmaps()
    {
      // Runs only once, even if the image calls below fail.
      if (!g_unscaled_size.IsEmpty)
        return;
      // The native scale is divided by 100 to get a factor, so 150 gives 1.5.
      float scale = UnsafeNativeMethods.RHC_RhinoDpiScale() / 100f;
      // Defaults of 9x9 are passed by reference for the native call to set.
      int width = 9;
      int height = 9;
      UnsafeNativeMethods.RHC_RhinoDpiTreeViewExpandIconSize(IntPtr.Zero, ref width, ref height, true);
      System.Drawing.Size bitmapSize = new System.Drawing.Size(width, height);
      // The pixel size is divided by the scale and rounded: 14 pixels at 1.5 gives 9.33, rounded
      // to 9.
      g_unscaled_size = new Size((int)Math.Round((double)(bitmapSize.Width / scale)), (int)Math.Round((double)(bitmapSize.Height / scale)));
      IntPtr openImagePointer = UnsafeNativeMethods.CRhinoDib_New();
      IntPtr closedImagePointer = UnsafeNativeMethods.CRhinoDib_New();
      // The last argument picks the variant, false for the normal images and true for the hot
      // ones; the same two DIBs are refilled by each call.
      if (UnsafeNativeMethods.RhCmnUiOptionsListCtrl_ExpandCollapseImages(IntPtr.Zero, openImagePointer, closedImagePointer, false))
      {
        g_opened_image = RhinoDibToEtoBitmap(openImagePointer);
        g_opened_icon = new Icon(scale, g_opened_image);
        g_closed_image = RhinoDibToEtoBitmap(closedImagePointer);
        g_closed_icon = new Icon(scale, g_closed_image);
      }
      if (UnsafeNativeMethods.RhCmnUiOptionsListCtrl_ExpandCollapseImages(IntPtr.Zero, openImagePointer, closedImagePointer, true))
      {
        g_hot_opened_image = RhinoDibToEtoBitmap(openImagePointer);
        g_hot_opened_icon = new Icon(scale, g_hot_opened_image);
        g_hot_closed_image = RhinoDibToEtoBitmap(closedImagePointer);
        g_hot_closed_icon = new Icon(scale, g_hot_closed_image);
      }
      // The native DIBs are deleted after both pairs have been converted.
      UnsafeNativeMethods.CRhinoDib_Delete(openImagePointer);
      UnsafeNativeMethods.CRhinoDib_Delete(closedImagePointer);
    }

    /// <summary>
    /// Creates an Eto Bitmap from the pointer of a Rhino Dib
    /// This is not very clean, but is a necessary work around
    /// </summary>
    /// <param name="pointer"></param>
    /// <returns></returns>
    static Bitmap RhinoDibToEtoBitmap(IntPtr pointer)
    {
      // Looks up the conversion by reflection and returns null when the type or method is not
      // found or gives no bitmap.
      var type = typeof(RhinoDoc).Assembly.GetType("Rhino.Runtime.InteropWrappers.RhinoDib", false);
      if (type == null)
        return null;

      var methodInfo = type.GetMethod("ToBitmap", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(IntPtr), typeof(bool) }, null);
      // The intermediate System.Drawing bitmap is disposed once it has been converted to an Eto
      // bitmap.
      using (var bitmap = methodInfo?.Invoke(null, new object[] { pointer, false }) as System.Drawing.Bitmap)
      {
        return bitmap == null
          ? null
          : PlatformServiceProvider.Service.ToEto(bitmap);
      }
    }
  }
}
