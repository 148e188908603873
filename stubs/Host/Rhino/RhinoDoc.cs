// Stand-in for the CAD host's document (the host SDK is not part of this tree): keeps its tables in memory.
namespace Rhino
{
  public class RhinoDoc : System.IDisposable
  {
    public string Name { get; set; }
    public ViewUserInterfaceList ViewUserInterface { get; } = new ViewUserInterfaceList();
    public static event System.EventHandler<Rhino.DocObjects.Tables.LightTableEventArgs> LightTableEvent;
    static readonly System.Collections.Generic.List<RhinoDoc> g_docs = new System.Collections.Generic.List<RhinoDoc>();
    static uint g_next_serial = 1;
    public RhinoDoc()
    {
      RuntimeSerialNumber = g_next_serial++;
      // Documents are never taken out of g_docs, since Dispose does nothing, so OpenDocuments and
      // FromRuntimeSerialNumber keep finding every document ever made; RhinoCommon lists only the
      // documents that are open.
      g_docs.Add(this);
      ActiveDoc = this;
      Layers = new Rhino.DocObjects.Tables.LayerTable(this);
      Linetypes = new Rhino.DocObjects.Tables.LinetypeTable(this);
      SectionStyles = new Rhino.DocObjects.Tables.SectionStyleTable(this);
      HatchPatterns = new Rhino.DocObjects.Tables.HatchPatternTable(this);
      Markups = new Rhino.DocObjects.Tables.MarkupTable(this);
      Materials = new Rhino.DocObjects.Tables.MaterialTable(this);
      PageViewGroups = new Rhino.DocObjects.Tables.PageViewGroupTable(this);
      Objects = new Rhino.DocObjects.Tables.ObjectTable(this);
      Strings = new Rhino.DocObjects.Tables.StringTable(this);
      Views = new Rhino.Display.ViewTable(this);
    }
    /// <summary>Creates a document with the layer "Default" current and the standard views, as a new model has.</summary>
    public static RhinoDoc Create(string modelTemplateFileName)
    {
      // modelTemplateFileName is never read here; RhinoCommon's Create builds the new document
      // from that template file.
      var doc = new RhinoDoc();
      doc.Layers.Add(new Rhino.DocObjects.Layer { Name = "Default" });
      foreach (var view in new[] { "Top", "Front", "Right", "Perspective" })
        doc.Views.Add(view);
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
    Rhino.DocObjects.ConstructionPlaneGridDefaults m_grid_defaults = new Rhino.DocObjects.ConstructionPlaneGridDefaults();
    public Rhino.DocObjects.ConstructionPlaneGridDefaults GetGridDefaults() => new Rhino.DocObjects.ConstructionPlaneGridDefaults { ShowWorldAxes = m_grid_defaults.ShowWorldAxes };
    public void SetGridDefaults(Rhino.DocObjects.ConstructionPlaneGridDefaults defaults) => m_grid_defaults = new Rhino.DocObjects.ConstructionPlaneGridDefaults { ShowWorldAxes = defaults.ShowWorldAxes };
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
    public static RhinoDoc[] OpenDocuments() => g_docs.ToArray();
    /// <summary>The open documents; the stand-in has no headless documents to leave out.</summary>
    public static RhinoDoc[] OpenDocuments(bool includeHeadless) => OpenDocuments();
    /// <summary>
    /// The same object is passed as both the old and the new object; in RhinoCommon the replace
    /// event carries the replaced object and its replacement separately.
    /// </summary>
    internal static void RaiseReplaceRhinoObject(Rhino.DocObjects.RhinoObject obj) => ReplaceRhinoObject?.Invoke(obj.Document, new Rhino.DocObjects.RhinoReplaceObjectEventArgs(obj.Document, obj, obj));
    Rhino.DocObjects.Tables.RuntimeDocumentDataTable m_runtime_data;
    public Rhino.DocObjects.Tables.RuntimeDocumentDataTable RuntimeData => m_runtime_data ?? (m_runtime_data = new Rhino.DocObjects.Tables.RuntimeDocumentDataTable(this));
    public bool UndoRecordingEnabled { get; set; } = true;
    /// <summary>Undo records begun and not yet ended, by serial number, with their descriptions.</summary>
    public System.Collections.Generic.Dictionary<uint, string> OpenUndoRecords { get; } = new System.Collections.Generic.Dictionary<uint, string>();
    uint m_next_undo_record = 1;
    public uint BeginUndoRecord(string description) { var sn = m_next_undo_record++; OpenUndoRecords[sn] = description; return sn; }
    public bool EndUndoRecord(uint undoRecordSerialNumber) => OpenUndoRecords.Remove(undoRecordSerialNumber);
    /// <summary>Callers wrap a looked-up document in using; the document stays open.</summary>
    // ---- tolerances, custom units, unit changes ----
    public double ModelAbsoluteTolerance { get; set; } = 0.001;
    public double ModelAngleToleranceRadians { get; set; } = System.Math.PI / 180.0;
    public double ModelAngleToleranceDegrees { get => ModelAngleToleranceRadians * 180.0 / System.Math.PI; set => ModelAngleToleranceRadians = value * System.Math.PI / 180.0; }
    public double PageAbsoluteTolerance { get; set; } = 0.001;
    public double PageAngleToleranceRadians { get; set; } = System.Math.PI / 180.0;
    public double PageAngleToleranceDegrees { get => PageAngleToleranceRadians * 180.0 / System.Math.PI; set => PageAngleToleranceRadians = value * System.Math.PI / 180.0; }
    /// <summary>The scale the last unit change applied to the model's or the layouts' geometry (1 when not scaled).</summary>
    public double LastModelUnitScale { get; private set; } = 1.0;
    public double LastPageUnitScale { get; private set; } = 1.0;
    /// <summary>Changes the model (or layout) units; with scale the geometry is scaled by the unit ratio.</summary>
    public void AdjustLengthUnits(bool model, LengthUnit units, bool scale)
    {
      var factor = scale ? LengthUnit.Scale(model ? ModelUnits : PageUnits, units) : 1.0;
      if (model) { ModelUnits = units; LastModelUnitScale = factor; }
      else { PageUnits = units; LastPageUnitScale = factor; }
    }
    public bool GetCustomUnitSystem(bool model, out string customUnitName, out double metersPerCustomUnit)
    {
      var u = model ? ModelUnits : PageUnits;
      customUnitName = u.UnitSystem == UnitSystem.CustomUnits ? u.Name ?? string.Empty : string.Empty;
      return u.ToUnitSystem(out metersPerCustomUnit) == UnitSystem.CustomUnits;
    }
    public void SetCustomUnitSystem(bool model, string customUnitName, double metersPerCustomUnit, bool scale)
      => AdjustLengthUnits(model, LengthUnit.FromCustomUnitSystem(customUnitName, 1.0 / metersPerCustomUnit, UnitSystem.Meters), scale);
    public string GetUnitSystemName(bool modelUnits, bool capitalize, bool singular, bool abbreviate)
    {
      var u = modelUnits ? ModelUnits : PageUnits;
      return u.UnitSystem == UnitSystem.CustomUnits ? u.Name ?? string.Empty : Rhino.UI.Localization.UnitSystemName(u.UnitSystem, capitalize, singular, abbreviate);
    }

    Rhino.DocObjects.Tables.GroupTable m_groups;
    public Rhino.DocObjects.Tables.GroupTable Groups => m_groups ?? (m_groups = new Rhino.DocObjects.Tables.GroupTable(this));
    // ---- render meshing ----
    Rhino.Geometry.MeshingParameters m_custom_meshing_parameters = Rhino.Geometry.MeshingParameters.FastRenderMesh;
    public Rhino.Geometry.MeshingParameterStyle MeshingParameterStyle { get; set; } = Rhino.Geometry.MeshingParameterStyle.Fast;
    public Rhino.Geometry.MeshingParameters GetMeshingParameters(Rhino.Geometry.MeshingParameterStyle style)
    {
      switch (style)
      {
        case Rhino.Geometry.MeshingParameterStyle.Fast: return Rhino.Geometry.MeshingParameters.FastRenderMesh;
        case Rhino.Geometry.MeshingParameterStyle.Quality: return Rhino.Geometry.MeshingParameters.QualityRenderMesh;
        default: return new Rhino.Geometry.MeshingParameters(m_custom_meshing_parameters);
      }
    }
    public Rhino.Geometry.MeshingParameters GetCurrentMeshingParameters() => GetMeshingParameters(MeshingParameterStyle);
    public void SetCustomMeshingParameters(Rhino.Geometry.MeshingParameters mp) => m_custom_meshing_parameters = new Rhino.Geometry.MeshingParameters(mp);
    public void Dispose() { }
    public Rhino.DocObjects.Tables.HatchPatternTable HatchPatterns { get; }
    public Rhino.DocObjects.Tables.MarkupTable Markups { get; }
    public Rhino.DocObjects.Tables.MaterialTable Materials { get; }
    public Rhino.DocObjects.Tables.RenderMaterialTable RenderMaterials { get; } = new Rhino.DocObjects.Tables.RenderMaterialTable();
    public Rhino.DocObjects.Tables.PageViewGroupTable PageViewGroups { get; }
    public bool IsAvailable => true;
    public bool IsMetricUnitSystem(bool modelUnits) { var u = modelUnits ? ModelUnitSystem : PageUnitSystem; return u != UnitSystem.Inches && u != UnitSystem.Feet && u != UnitSystem.Yards && u != UnitSystem.Miles && u != UnitSystem.Mils && u != UnitSystem.Microinches && u != UnitSystem.PrinterPoints && u != UnitSystem.PrinterPicas && u != UnitSystem.NauticalMiles; }
    public bool IsOpening { get; set; }
    public bool IsClosing { get; set; }
    public bool InGetPoint { get; set; }
    public bool InGet { get; set; }
    public bool IsReverting { get; set; }
    /// <summary>The base point of the point being picked; false when none.</summary>
    public bool InGetPointWithBasePoint(out Rhino.Geometry.Point3d basePoint) { basePoint = Rhino.Geometry.Point3d.Unset; return false; }
    public const int CurrentInfoMode_ObjectSnapToolTip = 0;
    public const int CurrentInfoMode_SelectSurfaceToolTip = 1;
    /// <summary>A number as the document shows it (plain invariant text here).</summary>
    public string FormatNumber(double value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    /// <summary>The number in model units, with the unit's name after it when asked (the stand-in does not abbreviate).</summary>
    public string FormatNumber(double value, bool appendUnitSystemName, bool abbreviate) => appendUnitSystemName ? FormatNumber(value) + " " + ModelUnits.DisplayName : FormatNumber(value);
    public System.Guid ActiveCommandId { get; set; }
    /// <summary>
    /// bIgnoreScriptRunnerCommands is not used and the result is only 0 or 1, from
    /// Command.IsCommandRunning; RhinoCommon's InCommand returns the number of running commands and
    /// can leave script-runner commands out.
    /// </summary>
    public int InCommand(bool bIgnoreScriptRunnerCommands) => Rhino.Commands.Command.IsCommandRunning ? 1 : 0;
    public bool UndoActive => false;
    public bool RedoActive => false;
    /// <summary>
    /// The handler and tag are not kept, and UndoActive and RedoActive stay false, so the handler
    /// is never called; in RhinoCommon it is called when that step is undone or redone.
    /// </summary>
    public bool AddCustomUndoEvent(string description, System.EventHandler<Rhino.Commands.CustomUndoEventArgs> undoEvent, object tag) => true;
    /// <summary>
    /// NewDocument, CloseDocument, ActiveDocumentChanged, the open and save events and
    /// DocumentPropertiesChanged are never raised, because only this class can raise them and
    /// nothing in it does; RhinoCommon raises them as documents are created, opened, saved, closed
    /// and edited.
    /// </summary>
    public static event System.EventHandler<DocumentEventArgs> NewDocument;
    public static event System.EventHandler<DocumentEventArgs> CloseDocument;
    public static event System.EventHandler<DocumentEventArgs> ActiveDocumentChanged;
    public static event System.EventHandler<DocumentOpenEventArgs> BeginOpenDocument;
    public static event System.EventHandler<DocumentOpenEventArgs> EndOpenDocument;
    public static event System.EventHandler<DocumentSaveEventArgs> BeginSaveDocument;
    public static event System.EventHandler<DocumentSaveEventArgs> EndSaveDocument;
    public static event System.EventHandler<DocumentEventArgs> DocumentPropertiesChanged;
    public static event System.EventHandler<Rhino.DocObjects.Tables.LinetypeTableEventArgs> LinetypeTableEvent;
    internal void RaiseLinetypeTableEvent(Rhino.DocObjects.Tables.LinetypeTableEventType type, int index, Rhino.DocObjects.Linetype oldState)
      => LinetypeTableEvent?.Invoke(this, new Rhino.DocObjects.Tables.LinetypeTableEventArgs(this, type, index, oldState));
    /// <summary>
    /// MaterialTableEvent, MarkupViewChanged, UndeleteRhinoObject and LightTableEvent are never
    /// raised here either.
    /// </summary>
    public static event System.EventHandler<Rhino.DocObjects.Tables.MaterialTableEventArgs> MaterialTableEvent;
    public static event System.EventHandler<Rhino.DocObjects.Tables.SectionStyleTableEventArgs> SectionStyleTableEvent;
    internal void RaiseSectionStyleTableEvent(Rhino.DocObjects.Tables.SectionStyleTableEventType type, int index, Rhino.DocObjects.SectionStyle oldState)
      => SectionStyleTableEvent?.Invoke(this, new Rhino.DocObjects.Tables.SectionStyleTableEventArgs(this, type, index, oldState));
    public static event System.EventHandler<Rhino.DocObjects.Tables.MarkupTableEventArgs> MarkupTableEvent;
    internal static void RaiseMarkupTableEvent(RhinoDoc doc, int index, Rhino.DocObjects.Tables.MarkupTableEventType type) => MarkupTableEvent?.Invoke(doc, new Rhino.DocObjects.Tables.MarkupTableEventArgs(doc, index, type));
    public static event System.EventHandler<Rhino.DocObjects.Tables.MarkupViewChangedEventArgs> MarkupViewChanged;
    public static event System.EventHandler<Rhino.DocObjects.Tables.PageViewGroupTableEventArgs> PageViewGroupTableEvent;
    internal static void RaisePageViewGroupTableEvent(RhinoDoc doc) => PageViewGroupTableEvent?.Invoke(doc, new Rhino.DocObjects.Tables.PageViewGroupTableEventArgs(doc));
    public static event System.EventHandler<Rhino.DocObjects.RhinoReplaceObjectEventArgs> ReplaceRhinoObject;
    public static event System.EventHandler<Rhino.DocObjects.RhinoObjectEventArgs> UndeleteRhinoObject;
    /// <summary>Opens a model read-only for reading: the headless host reads no files, so none opens.</summary>
    public static RhinoDoc Open(string filePath, out bool wasAlreadyOpen) { wasAlreadyOpen = false; return null; }
    Rhino.DocObjects.Tables.LightTable m_lights;
    public Rhino.DocObjects.Tables.LightTable Lights => m_lights ?? (m_lights = new Rhino.DocObjects.Tables.LightTable(this));
    public Rhino.DocObjects.ActiveSpace ActiveSpace { get; set; } = Rhino.DocObjects.ActiveSpace.ModelSpace;
    /// <summary>No command line: nothing is waiting for input to time out.</summary>
    public void TimeoutActiveGet() { }
  }
}
