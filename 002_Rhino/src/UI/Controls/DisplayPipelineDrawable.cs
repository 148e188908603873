/*
 * Hosts custom drawing on top of Rhino's display pipeline. DrawFrame records the control, a native
 * pointer to the target viewport and a scale in thread-static fields, makes sure one shared
 * conduit is enabled, then runs the caller's draw callback; when the conduit's foreground pass
 * runs for that same viewport on that thread, it clears the frame buffer and raises Paint with an
 * Eto Graphics bound to the pipeline. Each instance adds a reference to the conduit and releases
 * it once on dispose, and the conduit is disabled when the count reaches zero. A platform handler
 * supplies CanFocus and Viewport.
 */
using System;
using System.Threading.Tasks;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  [Eto.Handler(typeof(IHandler))]
  internal class DisplayPipelineDrawable : Control
  {
    internal const uint SurfaceChannels = 1059u;

    /// <summary>
    /// Makes Release run at most once per instance even if Dispose is called again.
    /// </summary>
    private bool _released;

    /// <summary>
    /// Thread-static, so a foreground pass on another thread sees no painting control and draws
    /// nothing.
    /// </summary>
    [ThreadStatic]
    private static DisplayPipelineDrawable t_painting;

    [ThreadStatic]
    private static IntPtr t_paintingViewport;

    [ThreadStatic]
    private static float t_paintingScale;

    private new IHandler Handler => (IHandler)base.Handler;

    public DisplayPipelineDrawable()
    {
      SurfaceConduit.AddRef();
    }

    protected override void Dispose(bool disposing)
    {
      if (!_released)
      {
        _released = true;
        SurfaceConduit.Release();
      }

      base.Dispose(disposing);
    }

    public event EventHandler<PaintEventArgs> Paint;

    protected virtual void OnPaint(PaintEventArgs e)
    {
      Paint?.Invoke(this, e);
    }

    public bool CanFocus
    {
      get => Handler.CanFocus;
      set => Handler.CanFocus = value;
    }

    public RhinoViewport Viewport => Handler.Viewport;

    /// <summary>
    /// Sizes are clamped to at least one pixel, so 0 x 300 becomes 1 x 300.
    /// </summary>
    internal static RhinoViewport CreateSurfaceViewport(int width, int height)
    {
      RhinoViewport viewport = new RhinoViewport();
      viewport.SetProjection(DefinedViewportProjection.Parallel, null, false);
      viewport.ConstructionGridVisible = false;
      viewport.ConstructionAxesVisible = false;
      viewport.WorldAxesVisible = false;
      viewport.Size = new System.Drawing.Size(Math.Max(1, width), Math.Max(1, height));
      return viewport;
    }

    /// <summary>
    /// Returns false without drawing for null arguments or while this thread is already inside a
    /// DrawFrame; otherwise returns the callback's result.
    /// </summary>
    internal bool DrawFrame(RhinoViewport viewport, float logicalScale, Func<bool> draw)
    {
      if (viewport == null || draw == null)
        return false;
      if (t_painting != null)
        return false;

      SurfaceConduit.EnsureEnabled();
      t_painting = this;
      t_paintingViewport = Rhino.Runtime.Interop.NativeNonConstPointer(viewport);
      // Non-positive scales fall back to 1.
      t_paintingScale = logicalScale > 0 ? logicalScale : 1.0f;
      try
      {
        return draw();
      }
      finally
      {
        // Cleared even if the callback throws, so later foreground passes do not paint with stale
        // state.
        t_painting = null;
        t_paintingViewport = IntPtr.Zero;
        t_paintingScale = 1.0f;
      }
    }

    private System.Drawing.Color ClearColor
    {
      get
      {
        Color color = BackgroundColor;
        // A transparent background is replaced by the system control background; alpha, which Eto
        // keeps in 0..1, is then forced to 1 so the clear is opaque.
        if (color.A <= 0)
          color = SystemColors.ControlBackground;
        color.A = 1;
        return color.ToSystemDrawing();
      }
    }

    private void PaintFrame(DisplayPipeline pipeline, float scale)
    {
      pipeline.ClearFrameBuffer(ClearColor);

      using (Graphics graphics = EtoDisplayPipelineGraphics.CreateGraphics(pipeline))
      {
        // Scales within 0.0001 of 1 skip the transform.
        if (Math.Abs(scale - 1.0f) > 0.0001f)
          graphics.ScaleTransform(scale, scale);

        Size size = Size;
        RectangleF clipRect = new RectangleF(0, 0, Math.Max(0, size.Width), Math.Max(0, size.Height));
        OnPaint(new PaintEventArgs(graphics, clipRect));
      }
    }

    public static bool IsSupported => Eto.Platform.Instance?.Supports<DisplayPipelineDrawable.IHandler>() ?? false;

    private sealed class SurfaceConduit : DisplayConduit
    {
      private static SurfaceConduit s_conduit;
      private static int s_refCount;

      public static void AddRef()
      {
        s_refCount++;
      }

      public static void Release()
      {
        if (s_refCount > 0)
          s_refCount--;

        // The conduit is only disabled, not dropped; EnsureEnabled turns it back on.
        if (s_refCount == 0 && s_conduit != null)
          s_conduit.Enabled = false;
      }

      public static void EnsureEnabled()
      {
        if (s_conduit == null)
          s_conduit = new SurfaceConduit();

        if (!s_conduit.Enabled)
          s_conduit.Enabled = true;
      }

      protected override void DrawForeground(DrawEventArgs e)
      {
        DisplayPipelineDrawable surface = t_painting;
        if (surface == null)
          return;
        RhinoViewport viewport = e.Viewport;
        // Only the viewport passed to DrawFrame is painted, compared by native pointer.
        if (viewport == null || Rhino.Runtime.Interop.NativeNonConstPointer(viewport) != t_paintingViewport)
          return;

        // Exceptions are reported instead of being passed back into the pipeline.
        try
        {
          surface.PaintFrame(e.Display, t_paintingScale);
        }
        catch (Exception exc)
        {
          HostUtils.ExceptionReport("DisplayPipelineDrawable.Paint", exc);
        }
      }
    }

    public interface IHandler : Control.IHandler
    {
      bool CanFocus { get; set; }
      RhinoViewport Viewport { get; }
    }
  }
}
