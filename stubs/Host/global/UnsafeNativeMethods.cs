// Stand-in for the CAD host's native core functions (global UnsafeNativeMethods): plain in-memory versions that keep and return what they are given.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;

public static class UnsafeNativeMethods
{
  [Flags]
  public enum SelectedObjectVariesFlags : uint
  {
    None = 0,
    CP_DISPLAY_COLOR = 1 << 0,
    CP_PRINT_COLOR = 1 << 1,
    CP_LAYER = 1 << 2,
    CP_LINETYPE = 1 << 3,
    CP_SHORT_DESCRIPTION = 1 << 4,
    CP_CLOSED_STATUS = 1 << 5,
    CP_OBJECT_NAME = 1 << 6,
    CP_PLOT_WIDTH = 1 << 7,
    CP_URL = 1 << 8,
    CP_CUSTOM_MESH_PARAMETERS = 1 << 9,
    CP_CAST_SHADOWS = 1 << 10,
    CP_RECEIVE_SHADOWS = 1 << 11,
    CP_ISO_CURVE_DENSITY = 1 << 12,
    CP_LINETYPE_DISPLAY_SCALE = 1 << 13,
    CP_HATCH_PATTERNS = 1 << 14,
    CP_DISPLAY_OVERRIDE_MODE = 1 << 15,
  }

  /// <summary>
  /// Compares the attributes of the document's selected objects and reports which ones differ.
  /// hasGrouped: the selection holds objects of the model; hasUnGrouped: it holds block members.
  /// </summary>
  public static SelectedObjectVariesFlags CRhinoDoc_SelectedObjectVariesFlags(uint docSerialNumber, ref bool hasGrouped, ref bool hasUnGrouped, ref bool objectsWithGroups, ref bool objectsWithoutGroups, ref bool enableCustomMeshControls)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var flags = SelectedObjectVariesFlags.None;
    if (doc == null)
      return flags;
    var objects = doc.Objects.GetSelectedObjects(false, false).ToArray();
    hasGrouped = objects.Any(o => !o.IsReference);
    hasUnGrouped = objects.Any(o => o.IsReference);
    objectsWithGroups = objects.Any(o => o.Attributes.GroupCount > 0);
    objectsWithoutGroups = objects.Any(o => o.Attributes.GroupCount == 0);
    enableCustomMeshControls = objects.Any(o => (o.ObjectType & (ObjectType.Brep | ObjectType.Surface | ObjectType.Extrusion | ObjectType.SubD)) != 0);
    void Check<T>(SelectedObjectVariesFlags flag, Func<RhinoObject, T> value)
    {
      if (objects.Select(value).Distinct().Count() > 1)
        flags |= flag;
    }
    Check(SelectedObjectVariesFlags.CP_DISPLAY_COLOR, o => (o.Attributes.ColorSource, o.Attributes.ObjectColor.ToArgb()));
    Check(SelectedObjectVariesFlags.CP_PRINT_COLOR, o => (o.Attributes.PlotColorSource, o.Attributes.PlotColor.ToArgb()));
    Check(SelectedObjectVariesFlags.CP_LAYER, o => o.Attributes.LayerIndex);
    Check(SelectedObjectVariesFlags.CP_LINETYPE, o => (o.Attributes.LinetypeSource, o.Attributes.LinetypeIndex));
    Check(SelectedObjectVariesFlags.CP_SHORT_DESCRIPTION, o => o.ObjectType);
    Check(SelectedObjectVariesFlags.CP_OBJECT_NAME, o => o.Attributes.Name ?? string.Empty);
    Check(SelectedObjectVariesFlags.CP_PLOT_WIDTH, o => (o.Attributes.PlotWeightSource, o.Attributes.PlotWeight));
    Check(SelectedObjectVariesFlags.CP_URL, o => o.Attributes.Url ?? string.Empty);
    Check(SelectedObjectVariesFlags.CP_CAST_SHADOWS, o => o.Attributes.CastsShadows);
    Check(SelectedObjectVariesFlags.CP_RECEIVE_SHADOWS, o => o.Attributes.ReceivesShadows);
    Check(SelectedObjectVariesFlags.CP_ISO_CURVE_DENSITY, o => o.Attributes.WireDensity);
    Check(SelectedObjectVariesFlags.CP_LINETYPE_DISPLAY_SCALE, o => o.Attributes.LinetypePatternScale);
    Check(SelectedObjectVariesFlags.CP_HATCH_PATTERNS, o => (o.Attributes.SectionAttributesSource, o.Attributes.SectionStyleIndex));
    return flags;
  }

  public enum RhinoObjectManager_Node_SectionIds
  {
    BlockInstanceTransform, BlockInstanceBlock, BlockDefinitionProperties, BlockDefinitionType, BlockDefinitionUnits,
    BlockDefinitionLayerStyle, BlockDefinitionHyperlink, BlockRootVisibility, BlockRootUpdating, BlockInstanceRootVisibility,
    BlockMemberProperties, BlockMemberName,
  }

  public enum ObjectManager_NodeIds
  {
    DocumentNode, BlocksNode, BlockDefinitionsNode, BlockDefinitionChild, DefinitionNodeType, DefinitionNodeTypeBlock,
    InstanceNodeTypeBlock, BlockInstanceRootNode, BlockInstanceNode, Block_Instance, BlockMemberNodeId,
    Type_InstanceDefinition, Type_Instance, ON_ELEMENT_NODE,
  }

  /// <summary>A fixed id per name, the same on every call.</summary>
  static Guid IdFromName(string name)
  {
    using (var md5 = System.Security.Cryptography.MD5.Create())
      return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
  }

  public static Guid RhinoObjectManager_Node_GetSectionId(RhinoObjectManager_Node_SectionIds section) => IdFromName("section:" + section);

  public static Guid RhinoObjectManager_GetNodeId(ObjectManager_NodeIds node) => IdFromName("node:" + node);

  public static IntPtr RhinoObjectManager_INode_Object(IntPtr pNode) => IntPtr.Zero;

  /// <summary>The transform helpers: a transform kept as scale, rotation (radians, applied X then Y then Z) and translation.</summary>
  sealed class XformHelper
  {
    public double[] Scale = { 1, 1, 1 }, Rotation = { 0, 0, 0 }, Translation = { 0, 0, 0 };
    public bool Valid = true, Mirror, Shearing;
  }
  static readonly Dictionary<IntPtr, XformHelper> g_xform_helpers = new Dictionary<IntPtr, XformHelper>();
  static long g_next_xform_helper = 1;

  public static IntPtr RhinoObjectManager_XformHelper_New()
  {
    var pointer = new IntPtr(g_next_xform_helper++);
    g_xform_helpers[pointer] = new XformHelper();
    return pointer;
  }

  public static IntPtr RhinoObjectManager_XformHelper_New2(ref Rhino.Geometry.Transform xform)
  {
    var pointer = RhinoObjectManager_XformHelper_New();
    var h = g_xform_helpers[pointer];
    h.Translation = new[] { xform.M03, xform.M13, xform.M23 };
    var c0 = new[] { xform.M00, xform.M10, xform.M20 };
    var c1 = new[] { xform.M01, xform.M11, xform.M21 };
    var c2 = new[] { xform.M02, xform.M12, xform.M22 };
    double Len(double[] v) => Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
    double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
    h.Scale = new[] { Len(c0), Len(c1), Len(c2) };
    var det = c0[0] * (c1[1] * c2[2] - c1[2] * c2[1]) - c1[0] * (c0[1] * c2[2] - c0[2] * c2[1]) + c2[0] * (c0[1] * c1[2] - c0[2] * c1[1]);
    h.Valid = h.Scale[0] > 0 && h.Scale[1] > 0 && h.Scale[2] > 0 && xform.M30 == 0 && xform.M31 == 0 && xform.M32 == 0;
    if (!h.Valid)
      return pointer;
    h.Mirror = det < 0;
    if (h.Mirror) h.Scale[0] = -h.Scale[0];
    h.Shearing = Math.Abs(Dot(c0, c1)) > 1e-9 || Math.Abs(Dot(c0, c2)) > 1e-9 || Math.Abs(Dot(c1, c2)) > 1e-9;
    // rotation matrix columns
    double r00 = c0[0] / h.Scale[0], r10 = c0[1] / h.Scale[0], r20 = c0[2] / h.Scale[0];
    double r21 = c1[2] / h.Scale[1], r22 = c2[2] / h.Scale[2];
    h.Rotation[1] = Math.Asin(Math.Max(-1, Math.Min(1, -r20)));
    h.Rotation[0] = Math.Atan2(r21, r22);
    h.Rotation[2] = Math.Atan2(r10, r00);
    return pointer;
  }

  public static void RhinoObjectManager_XformHelper_Delete(IntPtr pHelper) => g_xform_helpers.Remove(pHelper);

  static XformHelper Helper(IntPtr pHelper) => g_xform_helpers.TryGetValue(pHelper, out var h) ? h : new XformHelper { Valid = false };

  public static bool RhinoObjectManager_XformHelper_IsValid(IntPtr pHelper) => Helper(pHelper).Valid;
  public static bool RhinoObjectManager_XformHelper_IsMirror(IntPtr pHelper) => Helper(pHelper).Mirror;
  public static bool RhinoObjectManager_XformHelper_IsShearing(IntPtr pHelper) => Helper(pHelper).Shearing;
  public static double RhinoObjectManager_XformHelper_GetScaleX(IntPtr pHelper) => Helper(pHelper).Scale[0];
  public static double RhinoObjectManager_XformHelper_GetScaleY(IntPtr pHelper) => Helper(pHelper).Scale[1];
  public static double RhinoObjectManager_XformHelper_GetScaleZ(IntPtr pHelper) => Helper(pHelper).Scale[2];
  static bool SetScale(IntPtr pHelper, int i, double value)
  {
    if (value == 0 || !g_xform_helpers.TryGetValue(pHelper, out var h)) return false;
    h.Scale[i] = value;
    return true;
  }
  public static bool RhinoObjectManager_XformHelper_SetScaleX(IntPtr pHelper, double value) => SetScale(pHelper, 0, value);
  public static bool RhinoObjectManager_XformHelper_SetScaleY(IntPtr pHelper, double value) => SetScale(pHelper, 1, value);
  public static bool RhinoObjectManager_XformHelper_SetScaleZ(IntPtr pHelper, double value) => SetScale(pHelper, 2, value);
  static double GetRotation(IntPtr pHelper, int i, bool degrees) => degrees ? Helper(pHelper).Rotation[i] * 180.0 / Math.PI : Helper(pHelper).Rotation[i];
  static void SetRotation(IntPtr pHelper, int i, double value, bool degrees) => Helper(pHelper).Rotation[i] = degrees ? value * Math.PI / 180.0 : value;
  public static double RhinoObjectManager_XformHelper_GetRotationX(IntPtr pHelper, bool degrees) => GetRotation(pHelper, 0, degrees);
  public static double RhinoObjectManager_XformHelper_GetRotationY(IntPtr pHelper, bool degrees) => GetRotation(pHelper, 1, degrees);
  public static double RhinoObjectManager_XformHelper_GetRotationZ(IntPtr pHelper, bool degrees) => GetRotation(pHelper, 2, degrees);
  public static void RhinoObjectManager_XformHelper_SetRotationX(IntPtr pHelper, double value, bool degrees) => SetRotation(pHelper, 0, value, degrees);
  public static void RhinoObjectManager_XformHelper_SetRotationY(IntPtr pHelper, double value, bool degrees) => SetRotation(pHelper, 1, value, degrees);
  public static void RhinoObjectManager_XformHelper_SetRotationZ(IntPtr pHelper, double value, bool degrees) => SetRotation(pHelper, 2, value, degrees);
  public static double RhinoObjectManager_XformHelper_GetTranslationX(IntPtr pHelper) => Helper(pHelper).Translation[0];
  public static double RhinoObjectManager_XformHelper_GetTranslationY(IntPtr pHelper) => Helper(pHelper).Translation[1];
  public static double RhinoObjectManager_XformHelper_GetTranslationZ(IntPtr pHelper) => Helper(pHelper).Translation[2];
  public static void RhinoObjectManager_XformHelper_SetTranslationX(IntPtr pHelper, double value) => Helper(pHelper).Translation[0] = value;
  public static void RhinoObjectManager_XformHelper_SetTranslationY(IntPtr pHelper, double value) => Helper(pHelper).Translation[1] = value;
  public static void RhinoObjectManager_XformHelper_SetTranslationZ(IntPtr pHelper, double value) => Helper(pHelper).Translation[2] = value;

  /// <summary>Composes translation * rotation(Z*Y*X) * scale.</summary>
  public static bool RhinoObjectManager_XformHelper_ToXform(IntPtr pHelper, ref Rhino.Geometry.Transform xform)
  {
    if (!g_xform_helpers.TryGetValue(pHelper, out var h) || !h.Valid) return false;
    double cx = Math.Cos(h.Rotation[0]), sx = Math.Sin(h.Rotation[0]), cy = Math.Cos(h.Rotation[1]), sy = Math.Sin(h.Rotation[1]), cz = Math.Cos(h.Rotation[2]), sz = Math.Sin(h.Rotation[2]);
    double[,] r = { { cz * cy, cz * sy * sx - sz * cx, cz * sy * cx + sz * sx }, { sz * cy, sz * sy * sx + cz * cx, sz * sy * cx - cz * sx }, { -sy, cy * sx, cy * cx } };
    xform = new Rhino.Geometry.Transform
    {
      M00 = r[0, 0] * h.Scale[0], M01 = r[0, 1] * h.Scale[1], M02 = r[0, 2] * h.Scale[2], M03 = h.Translation[0],
      M10 = r[1, 0] * h.Scale[0], M11 = r[1, 1] * h.Scale[1], M12 = r[1, 2] * h.Scale[2], M13 = h.Translation[1],
      M20 = r[2, 0] * h.Scale[0], M21 = r[2, 1] * h.Scale[1], M22 = r[2, 2] * h.Scale[2], M23 = h.Translation[2],
      M33 = 1,
    };
    return true;
  }

  /// <summary>An invalid transform stays as it is; a valid one is composed from the parts.</summary>
  public static bool RhinoObjectManager_XformHelper_GetUpdatedInvalidXform(IntPtr pHelper, ref Rhino.Geometry.Transform xform)
    => RhinoObjectManager_XformHelper_ToXform(pHelper, ref xform);

  // ---- component name conflict and copy linked block definition UI objects (native dialogs' data) ----
  public enum CRhinoComponentNameConflictUIGetString
  {
    DiaglogTitle, Description, UseModelComponent, UpdateModelComponentAndUse, UseBothComponents, NewComponentName, UseForAllComponents, NewName, UpdatedName
  }
  public enum CRhinoComponentNameConflictUIGetBool { Apply_to_All, Has_Cancel }
  public enum CRhinoComponentNameConflictUIResolutionMethod { NotSet = 0, UseModel, UpdateModel, RenameModelComponentAndUse, RenameIncomingComponentAndUse }

  /// <summary>The native name-conflict object a pointer stands for: its strings, flags and resolution.</summary>
  public class ComponentNameConflictUI
  {
    public Dictionary<CRhinoComponentNameConflictUIGetString, string> Strings { get; } = new Dictionary<CRhinoComponentNameConflictUIGetString, string>();
    public Dictionary<CRhinoComponentNameConflictUIGetBool, bool> Bools { get; } = new Dictionary<CRhinoComponentNameConflictUIGetBool, bool>();
    public CRhinoComponentNameConflictUIResolutionMethod DefaultResolutionMethod { get; set; }
    public CRhinoComponentNameConflictUIResolutionMethod ResolutionMethod { get; set; }
    /// <summary>Names the native side refuses for UpdatedName.</summary>
    public HashSet<string> TakenNames { get; } = new HashSet<string>();
    /// <summary>The pointer native code would hand to the dialog hook.</summary>
    public IntPtr Pointer => System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    readonly System.Runtime.InteropServices.GCHandle m_handle;
    public ComponentNameConflictUI() { m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this); }
    internal static ComponentNameConflictUI From(IntPtr p) => (ComponentNameConflictUI)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
  }
  public static void CRhinoComponentNameConflictUI_GetString(IntPtr pointer, CRhinoComponentNameConflictUIGetString key, IntPtr pString)
    => Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, ComponentNameConflictUI.From(pointer).Strings.TryGetValue(key, out var s) ? s : key.ToString());
  public static bool CRhinoComponentNameConflictUI_SetString(IntPtr pointer, CRhinoComponentNameConflictUIGetString key, string value)
  {
    var ui = ComponentNameConflictUI.From(pointer);
    if (string.IsNullOrEmpty(value) || ui.TakenNames.Contains(value)) return false;
    ui.Strings[key] = value;
    return true;
  }
  public static bool CRhinoComponentNameConflictUI_GetBool(IntPtr pointer, CRhinoComponentNameConflictUIGetBool key)
    => ComponentNameConflictUI.From(pointer).Bools.TryGetValue(key, out var b) && b;
  public static void CRhinoComponentNameConflictUI_SetBool(IntPtr pointer, CRhinoComponentNameConflictUIGetBool key, bool value)
    => ComponentNameConflictUI.From(pointer).Bools[key] = value;
  public static CRhinoComponentNameConflictUIResolutionMethod CRhinoComponentNameConflictUI_DefaultResolutionMethod(IntPtr pointer)
    => ComponentNameConflictUI.From(pointer).DefaultResolutionMethod;
  public static void CRhinoComponentNameConflictUI_SetResolutionMethod(IntPtr pointer, CRhinoComponentNameConflictUIResolutionMethod method)
    => ComponentNameConflictUI.From(pointer).ResolutionMethod = method;

  public enum CRhCopyLinkedBlockDefinitionUIGetString { DialogTitle, Description, NewName }
  public enum CRhCopyLinkedBlockDefinitionUISetString { NewName, SelectedName }
  public enum CRhCopyLinkedBlockDefinitionUIIsValid { Valid = 0, InvalidName, SameName, DuplicateName, Interrupt }

  /// <summary>The native copy-linked-block object a pointer stands for.</summary>
  public class CopyLinkedBlockDefinitionUI
  {
    public Dictionary<CRhCopyLinkedBlockDefinitionUIGetString, string> Strings { get; } = new Dictionary<CRhCopyLinkedBlockDefinitionUIGetString, string>();
    public Dictionary<CRhCopyLinkedBlockDefinitionUISetString, string> Set { get; } = new Dictionary<CRhCopyLinkedBlockDefinitionUISetString, string>();
    public List<string> Names { get; } = new List<string>();
    public IntPtr Pointer => System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    readonly System.Runtime.InteropServices.GCHandle m_handle;
    public CopyLinkedBlockDefinitionUI() { m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this); }
    internal static CopyLinkedBlockDefinitionUI From(IntPtr p) => (CopyLinkedBlockDefinitionUI)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
  }
  public static void CRhCopyLinkedBlockDefinitionUI_GetString(IntPtr pointer, CRhCopyLinkedBlockDefinitionUIGetString key, IntPtr pString)
    => Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, CopyLinkedBlockDefinitionUI.From(pointer).Strings.TryGetValue(key, out var s) ? s : key.ToString());
  public static void CRhCopyLinkedBlockDefinitionUI_SetString(IntPtr pointer, CRhCopyLinkedBlockDefinitionUISetString key, string value)
    => CopyLinkedBlockDefinitionUI.From(pointer).Set[key] = value;
  public static int CRhCopyLinkedBlockDefinitionUI_GetStringCollection(IntPtr pointer, IntPtr pArray)
  {
    var names = CopyLinkedBlockDefinitionUI.From(pointer).Names;
    var array = Rhino.Runtime.InteropWrappers.ClassArrayString.FromPointer(pArray);
    foreach (var n in names) array?.Add(n);
    return names.Count;
  }
  /// <summary>Checks the new name against the selected one and the names in use.</summary>
  public static CRhCopyLinkedBlockDefinitionUIIsValid CRhCopyLinkedBlockDefinitionUI_Validate(IntPtr pointer)
  {
    var ui = CopyLinkedBlockDefinitionUI.From(pointer);
    ui.Set.TryGetValue(CRhCopyLinkedBlockDefinitionUISetString.NewName, out var newName);
    ui.Set.TryGetValue(CRhCopyLinkedBlockDefinitionUISetString.SelectedName, out var selected);
    if (string.IsNullOrWhiteSpace(newName) || newName.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0) return CRhCopyLinkedBlockDefinitionUIIsValid.InvalidName;
    if (string.Equals(newName, selected, StringComparison.OrdinalIgnoreCase)) return CRhCopyLinkedBlockDefinitionUIIsValid.SameName;
    if (ui.Names.Contains(newName, StringComparer.OrdinalIgnoreCase)) return CRhCopyLinkedBlockDefinitionUIIsValid.DuplicateName;
    return CRhCopyLinkedBlockDefinitionUIIsValid.Valid;
  }

  // ---- plot (print) widths ----
  public enum PlotWidtConstruction { Default = 0, Width = 1 }
  static readonly double[] g_plot_widths_mm = { 0.13, 0.18, 0.25, 0.35, 0.5, 0.7, 1.0, 1.4, 2.0 };
  static string PlotWidthText(RhinoPlotWidthType type, double width)
  {
    switch (type)
    {
      case RhinoPlotWidthType.ByLayer: return "By Layer";
      case RhinoPlotWidthType.ByParent: return "By Parent";
      case RhinoPlotWidthType.Varies: return "Varies";
      case RhinoPlotWidthType.Default: return "Default";
      case RhinoPlotWidthType.NoPrint: return "No Print";
      case RhinoPlotWidthType.Hairline: return "Hairline";
      default: return width.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
    }
  }
  /// <summary>0 is the default width, a negative width does not print, a width under 0.001 mm is a hairline.</summary>
  public static RhinoPlotWidthType CRhinoPlotWidth_TypeFromWidth(double width)
    => width == 0.0 ? RhinoPlotWidthType.Default : width < 0.0 ? RhinoPlotWidthType.NoPrint : width < 0.001 ? RhinoPlotWidthType.Hairline : RhinoPlotWidthType.Width;
  public static void CRhinoPlotWidth_Construct(PlotWidtConstruction arg, ref RhinoPlotWidthType type, ref double width, IntPtr pString)
  {
    if (arg == PlotWidtConstruction.Width)
      type = CRhinoPlotWidth_TypeFromWidth(width);
    Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(type, width));
  }
  public static bool CRhinoPlotWidth_FromString(string value, ref RhinoPlotWidthType type, ref double width, IntPtr pString)
  {
    if (string.IsNullOrWhiteSpace(value)) return false;
    var s = value.Trim();
    foreach (RhinoPlotWidthType t in Enum.GetValues(typeof(RhinoPlotWidthType)))
    {
      if (t != RhinoPlotWidthType.Width && string.Equals(PlotWidthText(t, 0), s, StringComparison.OrdinalIgnoreCase))
      {
        type = t;
        Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(t, 0));
        return true;
      }
    }
    if (!double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w) || w < 0.0) return false;
    width = w;
    type = CRhinoPlotWidth_TypeFromWidth(w);
    Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(type, w));
    return true;
  }
  public static RhinoGetPlotWidthArgs CRhinoPlotWidth_AllButBy() => RhinoGetPlotWidthArgs.Default & ~(RhinoGetPlotWidthArgs.IncludeByLayer | RhinoGetPlotWidthArgs.IncludeByParent);
  public static bool CRhinoPlotWidth_GetTypeString(RhinoPlotWidthType type, IntPtr pString)
  {
    Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(type, 0));
    return type != RhinoPlotWidthType.Width;
  }
  public static int CRhinoPlotWidth_GetDefaultWidthsEx(RhinoGetPlotWidthArgs args, bool quietly, IntPtr pTypes, IntPtr pWidths, IntPtr pTexts)
  {
    var types = Rhino.Runtime.InteropWrappers.SimpleArrayInt.FromPointer(pTypes);
    var widths = Rhino.Runtime.InteropWrappers.SimpleArrayDouble.FromPointer(pWidths);
    var texts = Rhino.Runtime.InteropWrappers.ClassArrayString.FromPointer(pTexts);
    var list = new List<Tuple<RhinoPlotWidthType, double>>();
    if ((args & RhinoGetPlotWidthArgs.IncludeByLayer) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.ByLayer, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeByParent) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.ByParent, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeDefault) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.Default, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeNoPrint) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.NoPrint, -1.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeHairline) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.Hairline, 0.0001));
    list.AddRange(g_plot_widths_mm.Select(w => Tuple.Create(RhinoPlotWidthType.Width, w)));
    foreach (var t in list)
    {
      types?.Add((int)t.Item1);
      widths?.Add(t.Item2);
      texts?.Add(PlotWidthText(t.Item1, t.Item2));
    }
    return list.Count;
  }
  /// <summary>Reads one width in millimetres a line; false when the file cannot be read.</summary>
  public static bool CRhinoPlotWidth_ReadPlotWidthFile(string fileName, bool quietly, IntPtr pTypes, IntPtr pWidths, IntPtr pTexts)
  {
    if (!System.IO.File.Exists(fileName)) return false;
    var types = Rhino.Runtime.InteropWrappers.SimpleArrayInt.FromPointer(pTypes);
    var widths = Rhino.Runtime.InteropWrappers.SimpleArrayDouble.FromPointer(pWidths);
    var texts = Rhino.Runtime.InteropWrappers.ClassArrayString.FromPointer(pTexts);
    foreach (var line in System.IO.File.ReadAllLines(fileName))
    {
      if (!double.TryParse(line.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w)) continue;
      var type = CRhinoPlotWidth_TypeFromWidth(w);
      types?.Add((int)type);
      widths?.Add(w);
      texts?.Add(PlotWidthText(type, w));
    }
    return true;
  }
}
