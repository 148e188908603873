// Stand-in for the CAD host's texture-mapping values data source (type, projection, position, size ...): values kept in memory.
namespace Rhino.Render.DataSources
{
  using System.Linq;
  using Rhino.Geometry;
  public class TextureMapping_Mappings
  {
    public string MappingName { get; set; } = string.Empty;
    public TextureMapping_Types MappingType { get; set; } = TextureMapping_Types.NONE;
    public TextureMapping_Projs MappingProjection { get; set; } = TextureMapping_Projs.PROJ_NONE;
    public TextureMapping_TexSpaces MappingTextureSpace { get; set; } = TextureMapping_TexSpaces.SingleTile;
    public Point3d Position, Rotation, Size = new Point3d(1, 1, 1), Offset, Repeat = new Point3d(1, 1, 1), UvwRot;
    public bool LockSize, LockRepeat;
    public double? Transparency;
    public string Custom = string.Empty;
    public int MappingWidgets { get; set; }
    public int Mappings { get; set; }
    /// <summary>The back end's channel table: when set, the name and type are those of the mapping on the selected channels.</summary>
    internal TextureMapping_Channels Channels { get; set; }
    TextureMapping_Channels.Channel SelectedChannel => Channels?.SelectedChannels.FirstOrDefault();
    public Variant Name() => new Variant(SelectedChannel?.Name ?? MappingName);
    public void SetName(string name) { MappingName = name; foreach (var c in Channels?.SelectedChannels ?? new TextureMapping_Channels.Channel[0]) c.Name = name ?? string.Empty; }
    public TextureMapping_Types Type() => SelectedChannel?.MappingType ?? MappingType;
    public void SetType(TextureMapping_Types type) { MappingType = type; foreach (var c in Channels?.SelectedChannels ?? new TextureMapping_Channels.Channel[0]) TextureMapping_Channels.SetMappingType(c, type); }
    public TextureMapping_Projs Projection() => MappingProjection;
    public void SetProjection(TextureMapping_Projs proj) { MappingProjection = proj; }
    public TextureMapping_TexSpaces TextureSpace() => MappingTextureSpace;
    public void SetTextureSpace(TextureMapping_TexSpaces space) { MappingTextureSpace = space; }
    public void XyzPosition(out Point3d p) { p = Position; }
    public void SetXyzPosition(Point3d p) { Position = p; }
    public void XyzRotation(out Point3d p) { p = Rotation; }
    public void SetXyzRotation(Point3d p) { Rotation = p; }
    public void XyzSize(out Point3d p) { p = Size; }
    public void SetXyzSize(Point3d p) { Size = p; }
    public Variant LockXyzSizeOn() => new Variant(LockSize);
    public void SetLockXyzSizeOn(bool b) { LockSize = b; }
    public void UvwOffset(out Point3d p) { p = Offset; }
    public void SetUvwOffset(Point3d p) { Offset = p; }
    public void UvwRepeat(out Point3d p) { p = Repeat; }
    public void SetUvwRepeat(Point3d p) { Repeat = p; }
    public void UvwRotation(out Point3d p) { p = UvwRot; }
    public void SetUvwRotation(Point3d p) { UvwRot = p; }
    public Variant LockUvwRepeatOn() => new Variant(LockRepeat);
    public void SetLockUvwRepeatOn(bool b) { LockRepeat = b; }
    public Variant WidgetTextureTransparency() => new Variant(Transparency);
    public void SetWidgetTextureTransparency(double d) { Transparency = d; }
    public Variant CustomName() => new Variant(Custom);
    public int NumMappingWidgets() => MappingWidgets;
    public int CountMappings() => Mappings;
    /// <summary>No geometry kernel: the size becomes 1 x 1 x 1.</summary>
    public bool Unitize() { Size = new Point3d(1, 1, 1); return true; }
    /// <summary>All three sizes take the largest one.</summary>
    public bool Equalize() { var m = System.Math.Max(Size.X, System.Math.Max(Size.Y, Size.Z)); Size = new Point3d(m, m, m); return true; }
    public bool CanSizeToImageAspect() => false;
    public bool SizeToImageAspect() => false;
    public bool SizeToObjects() => false;
  }
}
