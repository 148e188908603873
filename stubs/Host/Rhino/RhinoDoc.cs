// Stand-in for the CAD host's document (the host SDK is not part of this tree): keeps its tables in memory.
namespace Rhino
{
  public class RhinoDoc
  {
    public string Name { get; set; }
    static readonly System.Collections.Generic.List<RhinoDoc> g_docs = new System.Collections.Generic.List<RhinoDoc>();
    static uint g_next_serial = 1;
    public RhinoDoc()
    {
      RuntimeSerialNumber = g_next_serial++;
      g_docs.Add(this);
      ActiveDoc = this;
      Layers = new Rhino.DocObjects.Tables.LayerTable(this);
      Linetypes = new Rhino.DocObjects.Tables.LinetypeTable(this);
      SectionStyles = new Rhino.DocObjects.Tables.SectionStyleTable(this);
      Objects = new Rhino.DocObjects.Tables.ObjectTable(this);
      Strings = new Rhino.DocObjects.Tables.StringTable(this);
      Views = new Rhino.Display.ViewTable(this);
    }
    /// <summary>Creates a document with the layer "Default" current, as a new model has.</summary>
    public static RhinoDoc Create(string modelTemplateFileName)
    {
      var doc = new RhinoDoc();
      doc.Layers.Add(new Rhino.DocObjects.Layer { Name = "Default" });
      return doc;
    }
    public uint RuntimeSerialNumber { get; }
    public static RhinoDoc ActiveDoc { get; set; }
    public static RhinoDoc FromRuntimeSerialNumber(uint serialNumber) => g_docs.Find(d => d.RuntimeSerialNumber == serialNumber);
    public Rhino.DocObjects.Tables.LayerTable Layers { get; }
    public Rhino.DocObjects.Tables.LinetypeTable Linetypes { get; }
    public Rhino.DocObjects.Tables.SectionStyleTable SectionStyles { get; }
    public static event System.EventHandler<Rhino.DocObjects.Tables.LayerTableEventArgs> LayerTableEvent;
    internal void RaiseLayerTableEvent(Rhino.DocObjects.Tables.LayerTableEventType type, int index, Rhino.DocObjects.Layer oldState)
      => LayerTableEvent?.Invoke(this, new Rhino.DocObjects.Tables.LayerTableEventArgs(this, type, index, oldState));
    public LengthUnit ModelUnits { get; set; } = LengthUnit.Millimeters;
    public LengthUnit PageUnits { get; set; } = LengthUnit.Millimeters;
    public UnitSystem ModelUnitSystem { get => ModelUnits.UnitSystem; set => ModelUnits = LengthUnit.FromKnownUnitSystem(value); }
    public UnitSystem PageUnitSystem { get => PageUnits.UnitSystem; set => PageUnits = LengthUnit.FromKnownUnitSystem(value); }
    public Rhino.UI.DistanceDisplayMode ModelDistanceDisplayMode { get; set; }
    public Rhino.UI.DistanceDisplayMode PageDistanceDisplayMode { get; set; }
    public int ModelDistanceDisplayPrecision { get; set; } = 2;
    public int PageDistanceDisplayPrecision { get; set; } = 2;
    Rhino.DocObjects.Tables.DimStyleTable m_dim_styles;
    /// <summary>The annotation styles; created with the style "Default" current.</summary>
    public Rhino.DocObjects.Tables.DimStyleTable DimStyles => m_dim_styles ?? (m_dim_styles = new Rhino.DocObjects.Tables.DimStyleTable(this));
    Rhino.DocObjects.Tables.InstanceDefinitionTable m_instance_definitions;
    public Rhino.DocObjects.Tables.InstanceDefinitionTable InstanceDefinitions => m_instance_definitions ?? (m_instance_definitions = new Rhino.DocObjects.Tables.InstanceDefinitionTable(this));
    public static event System.EventHandler<Rhino.DocObjects.Tables.DimStyleTableEventArgs> DimensionStyleTableEvent;
    internal void RaiseDimStyleTableEvent(Rhino.DocObjects.Tables.DimStyleTableEventType type, int index, Rhino.DocObjects.DimensionStyle oldState)
      => DimensionStyleTableEvent?.Invoke(this, new Rhino.DocObjects.Tables.DimStyleTableEventArgs(this, type, index, oldState));
    public string Notes { get; set; } = string.Empty;
    public bool NotesLocked { get; set; }
    public bool Modified { get; set; }
    public string Path { get; set; }
    public Rhino.DocObjects.Tables.ObjectTable Objects { get; }
    public Rhino.Display.ViewTable Views { get; }
    public static event System.EventHandler<Rhino.DocObjects.RhinoObjectEventArgs> AddRhinoObject;
    public static event System.EventHandler<Rhino.DocObjects.RhinoObjectEventArgs> DeleteRhinoObject;
    public static event System.EventHandler<Rhino.DocObjects.RhinoModifyObjectAttributesEventArgs> ModifyObjectAttributes;
    public static event System.EventHandler<Rhino.DocObjects.RhinoObjectSelectionEventArgs> SelectObjects;
    public static event System.EventHandler<Rhino.DocObjects.RhinoObjectSelectionEventArgs> DeselectObjects;
    public static event System.EventHandler<Rhino.DocObjects.RhinoDeselectAllObjectsEventArgs> DeselectAllObjects;
    internal static void RaiseAddRhinoObject(Rhino.DocObjects.RhinoObject obj) => AddRhinoObject?.Invoke(obj.Document, new Rhino.DocObjects.RhinoObjectEventArgs(obj));
    internal static void RaiseDeleteRhinoObject(Rhino.DocObjects.RhinoObject obj) => DeleteRhinoObject?.Invoke(obj.Document, new Rhino.DocObjects.RhinoObjectEventArgs(obj));
    internal static void RaiseModifyObjectAttributes(Rhino.DocObjects.RhinoModifyObjectAttributesEventArgs e) => ModifyObjectAttributes?.Invoke(e.Document, e);
    internal static void RaiseSelection(RhinoDoc doc, bool select, Rhino.DocObjects.RhinoObject[] objects)
      => (select ? SelectObjects : DeselectObjects)?.Invoke(doc, new Rhino.DocObjects.RhinoObjectSelectionEventArgs(doc, select, objects));
    internal static void RaiseDeselectAll(RhinoDoc doc, int count) => DeselectAllObjects?.Invoke(doc, new Rhino.DocObjects.RhinoDeselectAllObjectsEventArgs(doc, count));
    public Rhino.DocObjects.Tables.StringTable Strings { get; }
  }
}
