// Stand-in for the CAD host's display mode settings.
namespace Rhino.Display
{
  public class DisplayPipelineAttributes
  {
    /// <summary>Guid.Empty for a mode drawn by the host's own pipeline (no realtime renderer).</summary>
    public System.Guid RealtimeDisplayId { get; set; }
    /// <summary>
    /// This is a shallow copy here, so the copy and the original share one CustomLights object; the
    /// host's duplicate is an independent copy of the settings.
    /// </summary>
    public DisplayPipelineAttributes Duplicate() => (DisplayPipelineAttributes)MemberwiseClone();
    public enum FrameBufferFillMode { SolidColor, Gradient2Color, Gradient4Color, Bitmap, Renderer, Transparent }
    public enum LightingSchema { None, DefaultLighting, SceneLighting, CustomLighting, AmbientOcclusion }
    public string LocalName { get; set; } = "";
    public FrameBufferFillMode FillMode { get; set; }
    public LightingSchema LightingScheme { get; set; } = LightingSchema.DefaultLighting;
    /// <summary>The lights of the "Custom lighting" method; null until some are set.</summary>
    public Rhino.Render.LightArray CustomLights { get; set; }
    /// <summary>
    /// Setting these changes nothing drawn here, since this pipeline draws nothing; in the host
    /// they change how the mode draws.
    /// </summary>
    public bool ShadingEnabled { get; set; }
    public bool UseAssignedObjectMaterial { get; set; }
    public bool UseCustomObjectMaterial { get; set; }
    public bool UseCustomObjectMaterialBackfaces { get; set; }
    public bool CullBackfaces { get; set; }
    public bool ShowSubDEdges { get; set; }
    public bool ShowSubDCreases { get; set; }
    public bool ShowSubDBoundary { get; set; }
    // Settings edited on the Display Modes options pages.
    public bool Annotations { get; set; }
    /// <summary>
    /// The defaults here are the type defaults, 1.0 or black; in the host each mode brings its own
    /// saved values.
    /// </summary>
    public double AxesSizePercentage { get; set; } = 1.0;
    public System.Drawing.Color BackDiffuse { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double BackMaterialShine { get; set; }
    public double BackTransparency { get; set; }
    public string BackgroundFileName { get; set; } = "";
    public bool BakeTextures { get; set; }
    public bool BoundaryApplyPettern { get; set; }
    public System.Drawing.Color BoundaryColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double BoundaryColorReductionPercent { get; set; }
    public int BoundaryColorUsageIndex { get; set; }
    public double BoundaryThickness { get; set; } = 1.0;
    public double BoundaryThicknessScale { get; set; } = 1.0;
    public int BoundarywidthUsageIndex { get; set; }
    public bool ClipSelectionHighlight { get; set; }
    public System.Drawing.Color ClippingEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int ClippingEdgeColorUsageIndex { get; set; }
    public double ClippingEdgeThickness { get; set; } = 1.0;
    public System.Drawing.Color ClippingFillColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int ClippingFillColorUsageIndex { get; set; }
    public bool ClippingPlanes { get; set; }
    public double ControlPointSize { get; set; } = 1.0;
    public System.Drawing.Color ControlPolygonColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int ControlPolygonColorModeIndex { get; set; }
    public double ControlPolygonWireThickness { get; set; } = 1.0;
    public bool CreaseApplyPettern { get; set; }
    public System.Drawing.Color CreaseColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double CreaseColorReductionPercent { get; set; }
    public int CreaseColorUsageIndex { get; set; }
    public double CreaseThickness { get; set; } = 1.0;
    public double CreaseThicknessScale { get; set; } = 1.0;
    public bool Creases { get; set; }
    public int CreasewidthUsageIndex { get; set; }
    public System.Drawing.Color CurveColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int CurveColorUsageIndex { get; set; }
    public int CurveColorWidthIndex { get; set; }
    public double CurveThickness { get; set; } = 1.0;
    public double CurveThicknessScale { get; set; } = 1.0;
    public bool Curves { get; set; }
    public double CustomGroundPlaneAltitude { get; set; }
    public bool CustomGroundPlaneAutomaticAltitude { get; set; }
    public bool CustomGroundPlaneOn { get; set; }
    public bool CustomGroundPlaneShadowOnly { get; set; }
    public bool DrawLightsUsingLightColor { get; set; }
    public int DynamicDisplayUsageIndex { get; set; }
    public int DynamicappearanceIndex { get; set; }
    public System.Drawing.Color EdgeLineColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int EdgeLineColorUsageIndex { get; set; }
    public double EdgeLineThickness { get; set; } = 1.0;
    public bool Edges { get; set; }
    public bool FlatShading { get; set; }
    public System.Drawing.Color FrontDiffuse { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public bool FrontFlatShaded { get; set; }
    public double FrontMaterialShine { get; set; }
    public System.Drawing.Color GradientBottomColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color GradientBottomLeftColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color GradientBottomRightColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color GradientTopColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color GradientTopLeftColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color GradientTopRightColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double GridFadePercent { get; set; }
    public double GridPlaneTransparency { get; set; }
    public double GridTransparency { get; set; }
    public System.Drawing.Color HiddenLineColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int HiddenLineColorUsageIndex { get; set; }
    public double HiddenLineThickness { get; set; } = 1.0;
    public bool HiddenLines { get; set; }
    public bool HideControlPoints { get; set; }
    public bool HideControlPolygon { get; set; }
    public bool HideObjects { get; set; }
    public bool HighlightControlPolygon { get; set; }
    public bool HighlightMeshes { get; set; }
    public bool HighlightSurfaces { get; set; }
    public bool HonorDrawOrder { get; set; }
    public double HorizontalViewportScale { get; set; } = 1.0;
    public bool InMenu { get; set; }
    public System.Drawing.Color IntersectionLineColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int IntersectionLineColorUsageIndex { get; set; }
    public double IntersectionLineThickness { get; set; } = 1.0;
    public bool Intersections { get; set; }
    public bool IsocurveApplyPatternU { get; set; }
    public bool IsocurveApplyPatternV { get; set; }
    public System.Drawing.Color IsocurveColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color IsocurveColorU { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int IsocurveColorUsageIndex { get; set; }
    public System.Drawing.Color IsocurveColorV { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double IsocurveThickness { get; set; } = 1.0;
    public double IsocurveUThickness { get; set; } = 1.0;
    public double IsocurveVThickness { get; set; } = 1.0;
    public int IsocurveWidthUsageIndex { get; set; }
    public double Isocurve_U_ThicknessScale { get; set; } = 1.0;
    public double Isocurve_V_ThicknessScale { get; set; } = 1.0;
    public bool LayersFollowLockUsage { get; set; }
    public System.Drawing.Color LightingMethodAmbientColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public bool Lights { get; set; }
    public int LinearWorkflowUsageIndex { get; set; }
    public System.Drawing.Color LockedColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int LockedObjectAppearanceIndex { get; set; }
    public double LockedObjectTransparency { get; set; }
    public int LockedObjectUsageIndex { get; set; }
    public bool LockedObjectsDrawBehindOthers { get; set; }
    public double MeshEdgeColorReduction { get; set; }
    public int MeshEdgeColorUsageIndex { get; set; }
    public double MeshEdgeThickness { get; set; } = 1.0;
    public double MeshNakedEdgeColorReduction { get; set; }
    public int MeshNakedEdgeColorUsageIndex { get; set; }
    public double MeshNakedEdgeThickness { get; set; } = 1.0;
    public double MeshNonManifoldEdgeColorReduction { get; set; }
    public int MeshNonManifoldEdgeColorUsageIndex { get; set; }
    public double MeshNonManifoldEdgeThickness { get; set; } = 1.0;
    public double MeshVertexSize { get; set; } = 1.0;
    public double MeshWireThickness { get; set; } = 1.0;
    public bool MeshWires { get; set; }
    public System.Drawing.Color MeshesEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color MeshesNakedEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color MeshesNonManifoldEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color MeshesWireframeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public bool NakedEdgeApplyPettern { get; set; }
    public System.Drawing.Color NakedEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double NakedEdgeColorReductionPercent { get; set; }
    public int NakedEdgeColorUsageIndex { get; set; }
    public double NakedEdgeThickness { get; set; } = 1.0;
    public double NakedEdgeThicknessScale { get; set; } = 1.0;
    public int NakedEdgeWidthUsageIndex { get; set; }
    public bool PerPixelLightning { get; set; }
    public int PlaneColorColorUsageIndex { get; set; }
    public System.Drawing.Color PlaneColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double PlanesTransparency { get; set; }
    public double PointCloudCPSize { get; set; } = 1.0;
    public int PointCloudControlPointIndex { get; set; }
    public double PointCloudSize { get; set; } = 1.0;
    public int PointCloudStyleIndex { get; set; }
    public bool PointClouds { get; set; }
    public int PointStyleIndex { get; set; }
    public double PointStyleSize { get; set; } = 1.0;
    public bool Points { get; set; }
    public bool PostProcessFrameBuffer { get; set; }
    public double PostProcessGamma { get; set; } = 1.0;
    public bool PreProcessColors { get; set; }
    public double PreProcessGamma { get; set; } = 1.0;
    public bool PreProcessTextures { get; set; }
    public int RealTimeDisplayModeIndex { get; set; }
    public int RegisteredPipelineIndex { get; set; }
    public bool Seams { get; set; }
    public int SelectedBackfaceColorUsageIndex { get; set; }
    public int SelectedColorMaterialUsageIndex { get; set; }
    public int SelectedControlPointStyleIndex { get; set; }
    public int SelectedControlPolygonUsageIndex { get; set; }
    public int SelectedGridAppearanceIndex { get; set; }
    public int SelectedGridPlaneUsageIndex { get; set; }
    public int SelectedGridPlaneVisibilityIndex { get; set; }
    public int SelectedGridUsageIndex { get; set; }
    public int SelectedGroundplaneUsageIndex { get; set; }
    public int SelectedWorldAxisIconColorUsageIndex { get; set; }
    public bool ShadeSelectedPlane { get; set; }
    public bool ShadeVertexColors { get; set; }
    public int ShadingEffectsIndex { get; set; }
    public double ShadingEffectsRotation { get; set; }
    public double ShadingEffectsSeparation { get; set; }
    public double ShadingEffectsWidth { get; set; } = 1.0;
    public double ShadowBiasX { get; set; }
    public float ShadowClippingRadius { get; set; }
    public System.Drawing.Color ShadowColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double ShadowEdgeBlur { get; set; }
    public int ShadowIntensity { get; set; }
    public int ShadowMemoryUsage { get; set; }
    public int ShadowSoftEdgeQuality { get; set; }
    public int ShadowTransparencyTolerance { get; set; }
    public bool ShadowsIgnoreUserDefinedClippingPlanes { get; set; }
    public bool ShadowsOn { get; set; }
    public bool ShowClippingEdges { get; set; }
    public bool ShowClippingFills { get; set; }
    public bool ShowForflatFaces { get; set; }
    public bool ShowGrid { get; set; }
    public bool ShowGridAxes { get; set; }
    public bool ShowWorldAxisIcon { get; set; }
    public bool ShowZAxis { get; set; }
    public System.Drawing.Color SilhouetteLineColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int SilhouetteLineColorUsageIndex { get; set; }
    public double SilhouetteLineThickness { get; set; } = 1.0;
    public bool Silhouttes { get; set; }
    public int SkylightShadowQuality { get; set; }
    public System.Drawing.Color SolidColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public bool SubDBoundaries { get; set; }
    public bool SubDCreases { get; set; }
    public bool SubDSymmetry { get; set; }
    public bool SubDWires { get; set; }
    public bool SupportsShadeCommand { get; set; }
    public bool SurfaceEdgeApplyPettern { get; set; }
    public System.Drawing.Color SurfaceEdgeColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double SurfaceEdgeColorReductionPercent { get; set; }
    public int SurfaceEdgeColorUsageIndex { get; set; }
    public double SurfaceEdgeThickness { get; set; } = 1.0;
    public double SurfaceEdgeThicknessScale { get; set; } = 1.0;
    public int SurfaceEdgeWidthUsageIndex { get; set; }
    public bool SurfaceEdges { get; set; }
    public bool SurfaceIsoCurves { get; set; }
    public double SymmetryAxisThickness { get; set; } = 1.0;
    public System.Drawing.Color SymmetryColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double SymmetryColorReductionPercent { get; set; }
    public int SymmetryColorUsageIndex { get; set; }
    public System.Drawing.Color SymmetryReflectiveAxisColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public int SymmetryReflectiveAxisIndex { get; set; }
    public bool TangentEdges { get; set; }
    public bool TangentSeams { get; set; }
    public bool Text { get; set; }
    public double Transparency { get; set; }
    public bool UseSectionStyles { get; set; }
    public double VerticalViewportScale { get; set; } = 1.0;
    public int WeightedPointStyleIndex { get; set; }
    public bool WireApplyPettern { get; set; }
    public System.Drawing.Color WireColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double WireColorReductionPercent { get; set; }
    public int WireColorUsageIndex { get; set; }
    public double WireThickness { get; set; } = 1.0;
    public double WireThicknessScale { get; set; } = 1.0;
    public int WireframeColorUsageIndex { get; set; }
    public int WirewidthUsageIndex { get; set; }
    public bool XrayAllObjects { get; set; }
  }
}
