namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// The request passed as "mode" to the host's "SectionTools" named callback: a query of a
  /// section drawing's setting, or Set* to change it.
  /// </summary>
  enum SectionToolsCallMode
  {
    IsSectionObject,
    Angle,
    SetAngle,
    PlacementPoint,
    SetPlacementPoint,
    PropertyType,
    SetPropertyType,
    IsHatch,
    SetHatch,
    IsSurface,
    SetSurface,
    IsBackground,
    SetBackground,
    ProjectionType,
    SetProjectionType,
    TargetPoint,
    SetTargetPoint,
    IsHidden,
    SetHidden,
    IsTangent,
    SetTangent,
    IsSilhouette,
    SetSilhouette,
    LabelType,
    SetLabelType,
    IsIsolate,
    SetIsolate,
    ReferencePoint,
    SetReferencePoint,
    LayoutExists,
    ProjectInPlace,
    SetProjectInPlace,
    AutoUpdate,
    SetAutoUpdate,
    ShowLabel,
    SetShowLabel,
    UpdateLayout,
    UpdateLabels,
    UpdateIsolate,
    UpdateIsolateToViewports,
    GetDrawingCorners,
    GetIsolateViewportIds,
    SetIsolateViewportIds,
  }
}
