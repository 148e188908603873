/*
 * Defines four sets of names for profiling drawing work: events, drawing operations, routes a call
 * can take, and timed stages.
 */
namespace Rhino.UI;

/// <summary>
/// The entries group by prefix. Reason_ entries name pen, brush, path, text, image and clip
/// conditions. The rest name raster results, image and source cache hits, misses and evictions,
/// retired transients, device points and textured fills.
/// </summary>
internal enum EtoProfileEvent
{
  Reason_ClipNotWholeViewport,
  Reason_ClipNotRectangular,
  Reason_PenNull,
  Reason_PenNotSolid,
  Reason_PenDashed,
  Reason_PenNoThickness,
  Reason_PenGradientUnsupported,
  Reason_PenGradientUnreadable,
  Reason_BrushNull,
  Reason_BrushNotSolid,
  Reason_BrushTransparent,
  Reason_BrushTextureUnsupported,
  Reason_BrushTextureNotBitmap,
  Reason_BrushTextureDegenerate,
  Reason_PathUnreadable,
  Reason_PathEmpty,
  Reason_TextNativeDisabled,
  Reason_TextBrushNotSolid,
  Reason_TextNotUniformScale,
  Reason_TextOutsideClip,
  Reason_TextTooSmall,
  Reason_ImageNotBitmap,
  Reason_ImageClipped,
  Reason_ImageDegenerate,
  Raster_Skipped,
  Raster_Empty,
  Raster_TooBig,
  Raster_Pixels,
  Raster_PngBytes,
  ImageCache_Hit,
  ImageCache_Miss,
  SourceCache_Hit,
  SourceCache_Miss,
  ImageCache_Evicted,
  Transients_Retired,
  Device_Points,
  Fill_Textured,
}

/// <summary>
/// There is one entry for each drawing or measuring call, plus clear, flush and the clip calls.
/// </summary>
internal enum EtoProfileOp
{
  DrawLine,
  DrawLines,
  DrawPolygon,
  DrawRectangle,
  FillRectangle,
  DrawEllipse,
  DrawArc,
  FillEllipse,
  FillPie,
  DrawPath,
  FillPath,
  DrawImage,
  DrawText,
  DrawFormattedText,
  MeasureString,
  Clear,
  Flush,
  SetClip,
  ResetClip,
}

/// <summary>
/// These are the ways a call may be carried out: native 2D path, primitive or text drawing, native
/// bitmap or clear, device polyline or fill, rasterization, or Nothing.
/// </summary>
internal enum EtoProfileRoute
{
  Native2dPath,
  Native2dPrimitive,
  Native2dText,
  NativeBitmap,
  NativeClear,
  DevicePolyline,
  DeviceFill,
  Rasterized,
  Nothing,
}

/// <summary>
/// Stages group by prefix into native path, line, polyline and text work, device point work, image
/// handling, rasterization steps, transient release and handler disposal.
/// </summary>
internal enum EtoProfileStage
{
  Native_PenBuild,
  Native_PathBuild,
  Native_PathRead,
  Native_PathTransform,
  Native_PathStroke,
  Native_PathStrokeCall,
  Native_PathFill,
  Native_PathFillCall,
  Native_2dLine,
  Native_2dLineCall,
  Native_2dPolyline,
  Native_2dPolylineCall,
  Native_Text,
  Native_TextDraw,
  Native_TextMeasure,
  Device_Polyline,
  Device_Polygon,
  Device_EllipsePoints,
  Image_Native,
  Image_DrawBitmap,
  Image_DisplayBitmapCreate,
  Image_Crop,
  Raster_Total,
  Raster_BitmapAlloc,
  Raster_PlatformDraw,
  Raster_Magenta,
  Raster_Blit,
  Raster_PngRoundTrip,
  Raster_DrawBitmap,
  Transients_Release,
  Handler_Dispose,
}
