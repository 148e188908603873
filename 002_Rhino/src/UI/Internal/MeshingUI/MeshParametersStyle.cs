#pragma warning disable 1591
#nullable enable

using System;

namespace Rhino.UI.Internal.MeshingUI
{
  /// <summary>
  /// One named mesh preset. Identity is Id alone; IsReadOnly, IsSeparator and IsCustom all compare
  /// Id against the reserved ids below.
  /// </summary>
  public class MeshParametersStyle : ViewModel
  {
    /// <summary>
    /// Set the MeshParametersStyle object
    /// </summary>
    /// <param name="id">unique identifier</param>
    /// <param name="name">name of style, must not be empty and unqiue</param>
    /// <param name="inputParams">non-empty MeshingParameters you want to store into the style</param>
    /// <exception cref="ArgumentNullException">empty id</exception>
    public MeshParametersStyle(Guid id, string name, Geometry.MeshingParameters inputParams, bool detailed)
    {
      // Guid.Empty is used elsewhere as the "no style" result of lookups, so it cannot identify a
      // real style.
      if (id == Guid.Empty) { throw new ArgumentNullException(nameof(id)); }
      Id = id;
      m_name = name;
      // A null inputParams falls back to MeshingParameters.Default, so Parameters is non-null
      // right after construction.
      m_params = inputParams ?? Geometry.MeshingParameters.Default;
      m_detailed = detailed;
    }

    /// <summary>
    /// Returns the name of this object
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Readonly id that cannot be null
    /// </summary>
    /// <value></value>
    public Guid Id { get; }

    /// <summary>
    /// Fixed ids. Their values must stay stable because IsReadOnly compares against them and
    /// exports and settings skip any style carrying one of them.
    /// </summary>
    public static Guid SeparatorId { get; } = new Guid("CC36F0FE-39FA-40F9-A5A8-8D33F02937A8");

    public static Guid RhinoDefaults { get; } = new Guid("0A982FE6-4170-47A5-B8BB-4A1F227B36B4");

    public static Guid RhinoJaggedAndFast { get; } = new Guid("500F089C-6DBD-47FB-8106-8B2AE36F85B4");

    public static Guid RhinoSmoothAndSlower { get; } = new Guid("0920ABF6-6C51-431A-B507-16F55BF75BF6");

    public static Guid Custom { get; } = new Guid("4BAD49F7-0450-4571-9A88-2B685A85F03F");

    /// <summary> Reserved standard mesh parameter styles that CANNOT be deleted or modified </summary>
    public bool IsReadOnly => (Id == RhinoDefaults || Id == SeparatorId || Id == RhinoJaggedAndFast || Id == RhinoSmoothAndSlower || Id == Custom);

    /// <summary> ListBoxItem that is not selectable, indicating a separator.</summary>
    /// <remarks> read-only! </remarks>
    public bool IsSeparator => (Id == SeparatorId);

    /// <summary> ListBoxItem indicating the custom style.</summary>
    /// <remarks> read-only! </remarks>
    public bool IsCustom => (Id == Custom);

    /// <summary>
    /// The constructor stores name as given, without checking for empty or duplicate names.
    /// </summary>
    private string m_name;
    /// <summary> Name of this object</summary>
    public string Name
    {
      get => m_name;
      set => SetProperty(value, ref m_name);
    }

    /// <summary>
    /// This initializer is always overwritten by the constructor.
    /// </summary>
    private Geometry.MeshingParameters m_params = Geometry.MeshingParameters.FastRenderMesh;
    /// <summary> MeshingParameters of this object</summary>
    public Geometry.MeshingParameters Parameters
    {
      get => m_params;
      set => SetProperty(value, ref m_params);
    }

    private bool m_detailed = true;
    /// <summary> Generate a dense triangle mesh, or a rather coarse mesh </summary>
    public bool Detailed
    {
      get => m_detailed;
      set => SetProperty(value, ref m_detailed);
    }

    /// <summary> Hide items that will be added to the data only </summary>
    /// <Remarks>it is not intended for presentation</Remarks>
    private bool m_deleted;
    /// <summary>
    /// Deleted is only a flag on the item. It does not remove the style from any collection or from
    /// settings.
    /// </summary>
    public bool Deleted
    {
      get => m_deleted;
      set => SetProperty(value, ref m_deleted);
    }

    public Eto.Drawing.Image Image
    {
      get
      {
        var image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Resources.ResourceIds.MeshCreationExtractMeshFromNURBSControlPolygonSvg, new Eto.Drawing.Size(18, 18));
        // Only styles the user can edit get the star overlay, which tells them apart from built-in
        // ones in the list. The image is fetched again on every get.
        return IsReadOnly ? image : BitmapHelpers.DrawStarOverlay(image, 5);
      }
    }
  }
}
#pragma warning restore 1591
