// Stand-in for the CAD host's native core functions (global UnsafeNativeMethods): plain in-memory versions that keep and return what they are given.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;

/// <summary>
/// No member here calls native code: state lives in static fields for the whole process and is
/// shared by every document. In RhinoCommon each of these functions is an extern call into the
/// native core, and the IntPtr values there address native objects; here they are counters or
/// GCHandles.
/// </summary>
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
    // For an unknown serial number no flag is set and the ref arguments keep whatever the caller
    // passed in.
    if (doc == null)
      return flags;
    // The selection is read once, and each Check below compares one attribute across it; with zero
    // or one object Distinct leaves at most one value, so no flag can be set.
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
    // Tuples compare field by field, so the same red coming once from the layer and once from the
    // object counts as varying.
    Check(SelectedObjectVariesFlags.CP_DISPLAY_COLOR, o => (o.Attributes.ColorSource, o.Attributes.ObjectColor.ToArgb()));
    Check(SelectedObjectVariesFlags.CP_PRINT_COLOR, o => (o.Attributes.PlotColorSource, o.Attributes.PlotColor.ToArgb()));
    Check(SelectedObjectVariesFlags.CP_LAYER, o => o.Attributes.LayerIndex);
    Check(SelectedObjectVariesFlags.CP_LINETYPE, o => (o.Attributes.LinetypeSource, o.Attributes.LinetypeIndex));
    // The short description is compared by object type alone.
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

  /// <summary>Ids of the toolbar file queries the native core sends to the toolbar hooks.</summary>
  public enum RuiFileFunctionConsts
  {
    RuiCount = 0,
    RuiFileName = 1,
    RuiFileAlias = 2,
    RuiClose = 3,
    RuiIsOpen = 4,
    RuiSave = 5,
    RuiSaveAs = 6,
    GroupCount = 7,
    MacroCount = 8,
    BitmapCount = 9,
    GroupName = 10,
    MacroName = 11,
    MacroToolTip = 12,
    MacroMenuText = 13,
    MacroButtonText = 14,
    MacroHelpText = 15,
    MacroScript = 16,
    MacroRunScript = 17,
    GroupIsVisible = 18,
    ShowGroup = 19,
    GroupIsDocked = 20,
    GroupIsFloating = 21,
    GroupItemCount = 22,
    ToolbarCount = 23,
    ToolbarName = 24,
    SidebarIsVisible = 25,
    SvgFromId = 26,
    ShowToolbar1 = 27,
    RuiId = 28,
    RuiFilePath = 29,
    RuiIdFromPath = 30,
    GroupActiveItem = 31,
    SetGroupActiveItem = 32,
    GroupItemId = 33,
    ToolbarIdFromId = 34,
    ToolbarId = 35,
    MacroBitmapIdFromId = 36,
    MacroId = 37,
    GroupId = 38,
    ShowToolbar2 = 39,
  }
  /// <summary>Ids of the toolbar settings commands the native core sends to the toolbar hooks.</summary>
  public enum ToolbarFileConstants
  {
    ShowSidebar = 0,
    Save = 1,
    ToolBarMenuImageSize = 2,
    TabIconSize = 3,
    MinTabImageSize = 4,
    SetImageSize = 5,
    GetImageSize = 6,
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
    // The 16 MD5 bytes of the UTF-8 text become the Guid, so a name gives the same id on every
    // run; in RhinoCommon these section and node ids come from the native core.
    using (var md5 = System.Security.Cryptography.MD5.Create())
      return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
  }

  public static Guid RhinoObjectManager_Node_GetSectionId(RhinoObjectManager_Node_SectionIds section) => IdFromName("section:" + section);

  public static Guid RhinoObjectManager_GetNodeId(ObjectManager_NodeIds node) => IdFromName("node:" + node);

  /// <summary>
  /// No node yields an object here; RhinoCommon asks the native core for the node's object.
  /// </summary>
  public static IntPtr RhinoObjectManager_INode_Object(IntPtr pNode) => IntPtr.Zero;

  /// <summary>The transform helpers: a transform kept as scale, rotation (radians, applied X then Y then Z) and translation.</summary>
  sealed class XformHelper
  {
    /// <summary>
    /// Scale holds signed factors: a negative X scale marks a mirror, as New2 sets it.
    /// </summary>
    public double[] Scale = { 1, 1, 1 }, Rotation = { 0, 0, 0 }, Translation = { 0, 0, 0 };
    /// <summary>
    /// Valid false means the matrix could not be split, and ToXform then refuses to build from it.
    /// </summary>
    public bool Valid = true, Mirror, Shearing;
  }
  static readonly Dictionary<IntPtr, XformHelper> g_xform_helpers = new Dictionary<IntPtr, XformHelper>();
  static long g_next_xform_helper = 1;

  public static IntPtr RhinoObjectManager_XformHelper_New()
  {
    // The handle counts up from 1 and is only a key into g_xform_helpers, never reused after
    // Delete; in RhinoCommon it points to a native helper object.
    var pointer = new IntPtr(g_next_xform_helper++);
    g_xform_helpers[pointer] = new XformHelper();
    return pointer;
  }

  public static IntPtr RhinoObjectManager_XformHelper_New2(ref Rhino.Geometry.Transform xform)
  {
    var pointer = RhinoObjectManager_XformHelper_New();
    var h = g_xform_helpers[pointer];
    // Columns c0, c1 and c2 of the 3x3 part are the images of the X, Y and Z axes, and their
    // lengths are the scales. Example: a scale by 2 with a 90 degree turn about Z gives c0 =
    // (0,2,0), c1 = (-2,0,0), c2 = (0,0,2), so Scale = (2,2,2).
    h.Translation = new[] { xform.M03, xform.M13, xform.M23 };
    var c0 = new[] { xform.M00, xform.M10, xform.M20 };
    var c1 = new[] { xform.M01, xform.M11, xform.M21 };
    var c2 = new[] { xform.M02, xform.M12, xform.M22 };
    double Len(double[] v) => Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
    double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
    h.Scale = new[] { Len(c0), Len(c1), Len(c2) };
    // Determinant of the matrix with columns c0, c1 and c2, expanded along its first row; for the
    // example above it is 8, and a negative value means the transform flips handedness.
    var det = c0[0] * (c1[1] * c2[2] - c1[2] * c2[1]) - c1[0] * (c0[1] * c2[2] - c0[2] * c2[1]) + c2[0] * (c0[1] * c1[2] - c0[2] * c1[1]);
    // A zero-length column (a flattening scale) or a non-zero bottom row (a perspective part)
    // makes the helper invalid; Scale and Translation are already filled by then, while Mirror,
    // Shearing and Rotation keep their defaults.
    h.Valid = h.Scale[0] > 0 && h.Scale[1] > 0 && h.Scale[2] > 0 && xform.M30 == 0 && xform.M31 == 0 && xform.M32 == 0;
    if (!h.Valid)
      return pointer;
    h.Mirror = det < 0;
    // The mirror goes on the X scale only, so the columns divided by the signed scales form a
    // proper rotation: a mirror across YZ, c0 = (-1,0,0), gives Scale X = -1 and r00 = 1.
    if (h.Mirror) h.Scale[0] = -h.Scale[0];
    // Columns whose dot product exceeds 1e-9 in size count as shear; the angles are still read
    // below.
    h.Shearing = Math.Abs(Dot(c0, c1)) > 1e-9 || Math.Abs(Dot(c0, c2)) > 1e-9 || Math.Abs(Dot(c1, c2)) > 1e-9;
    // rotation matrix columns
    double r00 = c0[0] / h.Scale[0], r10 = c0[1] / h.Scale[0], r20 = c0[2] / h.Scale[0];
    double r21 = c1[2] / h.Scale[1], r22 = c2[2] / h.Scale[2];
    // The angles undo R = Rz·Ry·Rx as ToXform builds it: r20 = -sin(Y), r21 and r22 give X, and
    // r10 and r00 give Z. Clamping keeps Asin defined when rounding pushes r20 just past ±1. At Y
    // = ±90 degrees both Atan2 calls get near-zero arguments, and X and Z are not recovered.
    h.Rotation[1] = Math.Asin(Math.Max(-1, Math.Min(1, -r20)));
    h.Rotation[0] = Math.Atan2(r21, r22);
    h.Rotation[2] = Math.Atan2(r10, r00);
    return pointer;
  }

  public static void RhinoObjectManager_XformHelper_Delete(IntPtr pHelper) => g_xform_helpers.Remove(pHelper);

  /// <summary>
  /// An unknown or deleted handle gives a fresh invalid helper, so the getters read scale 1,
  /// rotation 0, translation 0 and IsValid false, and the rotation and translation setters change
  /// only that throwaway object.
  /// </summary>
  static XformHelper Helper(IntPtr pHelper) => g_xform_helpers.TryGetValue(pHelper, out var h) ? h : new XformHelper { Valid = false };

  public static bool RhinoObjectManager_XformHelper_IsValid(IntPtr pHelper) => Helper(pHelper).Valid;
  public static bool RhinoObjectManager_XformHelper_IsMirror(IntPtr pHelper) => Helper(pHelper).Mirror;
  public static bool RhinoObjectManager_XformHelper_IsShearing(IntPtr pHelper) => Helper(pHelper).Shearing;
  public static double RhinoObjectManager_XformHelper_GetScaleX(IntPtr pHelper) => Helper(pHelper).Scale[0];
  public static double RhinoObjectManager_XformHelper_GetScaleY(IntPtr pHelper) => Helper(pHelper).Scale[1];
  public static double RhinoObjectManager_XformHelper_GetScaleZ(IntPtr pHelper) => Helper(pHelper).Scale[2];
  static bool SetScale(IntPtr pHelper, int i, double value)
  {
    // Zero or an unknown handle gives false; a negative value is stored as given, and Mirror is
    // left as it was.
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
    // An unknown or invalid helper returns false and leaves xform untouched.
    if (!g_xform_helpers.TryGetValue(pHelper, out var h) || !h.Valid) return false;
    double cx = Math.Cos(h.Rotation[0]), sx = Math.Sin(h.Rotation[0]), cy = Math.Cos(h.Rotation[1]), sy = Math.Sin(h.Rotation[1]), cz = Math.Cos(h.Rotation[2]), sz = Math.Sin(h.Rotation[2]);
    // r is Rz·Ry·Rx written out, so X turns first, then Y, then Z. Each column is then multiplied
    // by its scale, giving T·R·S with the bottom row 0, 0, 0, 1 from the default struct and M33.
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
    /// <summary>
    /// The normal GCHandle keeps this object alive and lets From map Pointer back to it; in
    /// RhinoCommon the pointer names a native dialog object.
    /// </summary>
    public ComponentNameConflictUI() { m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this); }
    internal static ComponentNameConflictUI From(IntPtr p) => (ComponentNameConflictUI)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
  }
  public static void CRhinoComponentNameConflictUI_GetString(IntPtr pointer, CRhinoComponentNameConflictUIGetString key, IntPtr pString)
    => Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, ComponentNameConflictUI.From(pointer).Strings.TryGetValue(key, out var s) ? s : key.ToString());
  public static bool CRhinoComponentNameConflictUI_SetString(IntPtr pointer, CRhinoComponentNameConflictUIGetString key, string value)
  {
    var ui = ComponentNameConflictUI.From(pointer);
    // Empty values and names in TakenNames give false and leave Strings unchanged; the check
    // applies to every key, not only UpdatedName.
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
    // Names go into the wrapper only when pArray maps to one, but Names.Count is returned either
    // way.
    foreach (var n in names) array?.Add(n);
    return names.Count;
  }
  /// <summary>Checks the new name against the selected one and the names in use.</summary>
  public static CRhCopyLinkedBlockDefinitionUIIsValid CRhCopyLinkedBlockDefinitionUI_Validate(IntPtr pointer)
  {
    var ui = CopyLinkedBlockDefinitionUI.From(pointer);
    ui.Set.TryGetValue(CRhCopyLinkedBlockDefinitionUISetString.NewName, out var newName);
    ui.Set.TryGetValue(CRhCopyLinkedBlockDefinitionUISetString.SelectedName, out var selected);
    // An absent, blank or whitespace name, or one holding a double quote, carriage return or line
    // feed, is InvalidName; this check comes first, so it wins over SameName.
    if (string.IsNullOrWhiteSpace(newName) || newName.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0) return CRhCopyLinkedBlockDefinitionUIIsValid.InvalidName;
    // Both checks ignore case: with SelectedName Door the new name DOOR is SameName, and with
    // another selection and door in Names it is DuplicateName.
    if (string.Equals(newName, selected, StringComparison.OrdinalIgnoreCase)) return CRhCopyLinkedBlockDefinitionUIIsValid.SameName;
    if (ui.Names.Contains(newName, StringComparer.OrdinalIgnoreCase)) return CRhCopyLinkedBlockDefinitionUIIsValid.DuplicateName;
    return CRhCopyLinkedBlockDefinitionUIIsValid.Valid;
  }

  // ---- plot (print) widths ----
  /// <summary>What a container tells the host about a panel (71, hide, is the value the tree passes as a literal).</summary>
  public enum RhCmnPanelShowMessage : uint { PanelShown = 70, PanelHidden = 71, PanelClosingKeepUiElements = 72, PanelClosingDeleteContents = 73, PanelCloseAndDocCloseDeleteContents = 74 }
  public enum PlotWidtConstruction { Default = 0, Width = 1 }
  /// <summary>
  /// Widths in millimetres, listed after the special entries by GetDefaultWidthsEx.
  /// </summary>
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
      // Width text uses the invariant culture with at most three decimals: 0.35 gives 0.35, 0.1234
      // gives 0.123, 1.0 gives 1.
      default: return width.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
    }
  }
  /// <summary>0 is the default width, a negative width does not print, a width under 0.001 mm is a hairline.</summary>
  public static RhinoPlotWidthType CRhinoPlotWidth_TypeFromWidth(double width)
    => width == 0.0 ? RhinoPlotWidthType.Default : width < 0.0 ? RhinoPlotWidthType.NoPrint : width < 0.001 ? RhinoPlotWidthType.Hairline : RhinoPlotWidthType.Width;
  public static void CRhinoPlotWidth_Construct(PlotWidtConstruction arg, ref RhinoPlotWidthType type, ref double width, IntPtr pString)
  {
    // With Default the type passed in is kept and only its text is written; with Width the type
    // follows the width, so 0 becomes Default and -1 NoPrint.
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
      // Names match the display texts without regard to case, so "no print" gives NoPrint; Width
      // is skipped because its text would be the number 0.
      if (t != RhinoPlotWidthType.Width && string.Equals(PlotWidthText(t, 0), s, StringComparison.OrdinalIgnoreCase))
      {
        type = t;
        Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(t, 0));
        return true;
      }
    }
    // Otherwise the text must be an invariant number of at least 0: "0.5" gives Width 0.5 and "0"
    // gives Default, while "-1" and "0,5" give false with type and width unchanged.
    if (!double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w) || w < 0.0) return false;
    width = w;
    type = CRhinoPlotWidth_TypeFromWidth(w);
    Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(type, w));
    return true;
  }
  /// <summary>
  /// Leaves IncludeDefault, IncludeNoPrint and IncludeHairline, value 4 + 8 + 16 = 28.
  /// </summary>
  public static RhinoGetPlotWidthArgs CRhinoPlotWidth_AllButBy() => RhinoGetPlotWidthArgs.Default & ~(RhinoGetPlotWidthArgs.IncludeByLayer | RhinoGetPlotWidthArgs.IncludeByParent);
  public static bool CRhinoPlotWidth_GetTypeString(RhinoPlotWidthType type, IntPtr pString)
  {
    Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, PlotWidthText(type, 0));
    // False for Width, whose text here is the number 0 rather than a name.
    return type != RhinoPlotWidthType.Width;
  }
  public static int CRhinoPlotWidth_GetDefaultWidthsEx(RhinoGetPlotWidthArgs args, bool quietly, IntPtr pTypes, IntPtr pWidths, IntPtr pTexts)
  {
    var types = Rhino.Runtime.InteropWrappers.SimpleArrayInt.FromPointer(pTypes);
    var widths = Rhino.Runtime.InteropWrappers.SimpleArrayDouble.FromPointer(pWidths);
    var texts = Rhino.Runtime.InteropWrappers.ClassArrayString.FromPointer(pTexts);
    // The order is fixed, and SortByWidth, UseLinetype and quietly are not used: the chosen
    // special entries come first (NoPrint as -1, Hairline as 0.0001), then the nine widths. With
    // Default that is 5 + 9 = 14 entries.
    var list = new List<Tuple<RhinoPlotWidthType, double>>();
    if ((args & RhinoGetPlotWidthArgs.IncludeByLayer) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.ByLayer, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeByParent) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.ByParent, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeDefault) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.Default, 0.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeNoPrint) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.NoPrint, -1.0));
    if ((args & RhinoGetPlotWidthArgs.IncludeHairline) != 0) list.Add(Tuple.Create(RhinoPlotWidthType.Hairline, 0.0001));
    list.AddRange(g_plot_widths_mm.Select(w => Tuple.Create(RhinoPlotWidthType.Width, w)));
    foreach (var t in list)
    {
      // Each wrapper is filled only when its pointer maps to one; the count includes entries that
      // were not written.
      types?.Add((int)t.Item1);
      widths?.Add(t.Item2);
      texts?.Add(PlotWidthText(t.Item1, t.Item2));
    }
    return list.Count;
  }
  /// <summary>Reads one width in millimetres a line; false when the file cannot be read.</summary>
  public static bool CRhinoPlotWidth_ReadPlotWidthFile(string fileName, bool quietly, IntPtr pTypes, IntPtr pWidths, IntPtr pTexts)
  {
    // Lines that are not invariant numbers are skipped, so a file with none still returns true and
    // adds nothing; negative and zero lines are kept as NoPrint and Default.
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

  // ---- splash screen, alias defaults, accelerator keys ----
  public static bool BootSplashDismissed { get; private set; }
  public static void CRhinoSkin_DismissBootSplash() => BootSplashDismissed = true;
  /// <summary>Restores the default alias list (the stand-in's defaults are a few common aliases).</summary>
  public static void CRhinoAppAliasList_SetToDefaults()
  {
    // Every alias is cleared first, user aliases included, then exactly C, M and L are added.
    Rhino.ApplicationSettings.CommandAliasList.Clear();
    Rhino.ApplicationSettings.CommandAliasList.Add("C", "'_Copy");
    Rhino.ApplicationSettings.CommandAliasList.Add("M", "'_Move");
    Rhino.ApplicationSettings.CommandAliasList.Add("L", "'_Line");
  }
  /// <summary>Accelerator keys the host handled, newest last (key, flags).</summary>
  public static List<Tuple<int, int>> AcceleratorKeysDown { get; } = new List<Tuple<int, int>>();
  public static bool RHC_AcceleratorKeyDown(int key, int unused, int flags)
  {
    AcceleratorKeysDown.Add(Tuple.Create(key, flags));
    return false;
  }
  /// <summary>Selects the objects on the given layers (a SimpleArrayInt of layer indices); returns how many were selected.</summary>
  public static int CRhinoLayerUtilities_ExpandSelectObjectlayers(uint docSerialNumber, IntPtr pLayerIndices) { var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber); var layers = Rhino.Runtime.InteropWrappers.SimpleArrayInt.FromPointer(pLayerIndices)?.ToArray(); if (doc == null || layers == null) return 0; var ids = doc.Objects.Where(o => Array.IndexOf(layers, o.Attributes.LayerIndex) >= 0).Select(o => o.Id).ToArray(); return doc.Objects.Select(ids, true); }
  /// <summary>The custom render mesh settings dialog of the host; the headless host shows none.</summary>
  public static void RHC_RhObjectPropertiesCustomMesh(uint docSerialNumber, IntPtr pObjectIds) { }

  // ---- layer panel, layer filter, worksession, bridge, markup and panel natives ----
  static Rhino.Runtime.InteropWrappers.SimpleArrayInt IntArray(IntPtr p) => Rhino.Runtime.InteropWrappers.SimpleArrayInt.FromPointer(p);
  /// <summary>
  /// Deleted layers are left out; an unknown document gives an empty array.
  /// </summary>
  static Layer[] DocLayers(uint doc) => RhinoDoc.FromRuntimeSerialNumber(doc)?.Layers.Where(l => !l.IsDeleted).ToArray() ?? new Layer[0];
  /// <summary>
  /// Every value is counted even when the pointer maps to no wrapper, so the count can exceed what
  /// was written.
  /// </summary>
  static int Fill(IntPtr array, IEnumerable<int> values) { var a = IntArray(array); int n = 0; foreach (var v in values) { a?.Add(v); n++; } return n; }

  /// <summary>Adds a layer with the next unused name "Layer NN" beside (or, for a sublayer, under) the layer at index; returns its index.</summary>
  public static int CRhinoLayerUtilities_NewLayerAt(uint docSerialNumber, int layerIndex, bool createSublayer, int argb)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    if (doc == null) return -1;
    var at = doc.Layers[layerIndex];
    string name;
    // Takes the first free two-digit name counting from 1: with Layer 01 and Layer 02 in use the
    // new layer is Layer 03; from 100 on the names have three digits.
    for (int i = 1; ; i++) { name = "Layer " + i.ToString("00"); if (doc.Layers.FindName(name) == null) break; }
    var layer = new Layer { Name = name, Color = System.Drawing.Color.FromArgb(argb) };
    // An unknown layerIndex gives a root layer; otherwise a sibling of that layer, or its child
    // when createSublayer is set.
    if (at != null) layer.ParentLayerId = createSublayer ? at.Id : at.ParentLayerId;
    return doc.Layers.Add(layer);
  }
  /// <summary>
  /// Deletes the layers and their sublayers and writes the indices it deleted; the current layer
  /// and its parents stay. Returns the number deleted.
  /// </summary>
  public static int CRhinoLayerUtilities_DeleteLayers2(uint docSerialNumber, IntPtr layerIndices, IntPtr deletedLayerIndices)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var indices = IntArray(layerIndices)?.ToArray() ?? new int[0];
    int deleted = 0;
    foreach (var index in indices)
    {
      var layer = doc?.Layers[index];
      var current = doc?.Layers.CurrentLayer;
      if (layer == null || layer.IsDeleted) continue;
      // Skipping the current layer's ancestor skips its whole subtree, so that layer's other
      // children stay as well.
      if (current != null && (current.Index == index || current.IsChildOf(layer))) continue;
      // Children are deleted before their parent, so the output lists a layer's children ahead of
      // it.
      foreach (var child in layer.GetChildren(true))
        if (doc.Layers.Delete(child.Index, true)) { IntArray(deletedLayerIndices)?.Add(child.Index); deleted++; }
      if (doc.Layers.Delete(index, true)) { IntArray(deletedLayerIndices)?.Add(index); deleted++; }
    }
    return deleted;
  }
  /// <summary>
  /// Roots are layers with no parent id, ordered by SortIndex and then by table index.
  /// </summary>
  public static int CRhinoLayerUtilities_GetRootLayers(uint docSerialNumber, IntPtr layerIndices)
    => Fill(layerIndices, DocLayers(docSerialNumber).Where(l => l.ParentLayerId == Guid.Empty).OrderBy(l => l.SortIndex).ThenBy(l => l.Index).Select(l => l.Index));
  public static int CRhinoLayerUtilities_GetChildLayers(uint docSerialNumber, int layerIndex, bool allChildren, IntPtr layerIndices)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var parent = doc?.Layers[layerIndex];
    if (parent == null) return 0;
    // allChildren uses IsChildOf; otherwise only layers whose ParentLayerId is this layer's id are
    // listed.
    return Fill(layerIndices, DocLayers(docSerialNumber).Where(l => allChildren ? l.IsChildOf(parent) : l.ParentLayerId == parent.Id).Select(l => l.Index));
  }
  public static int CRhinoLayerUtilities_GetSiblingLayers(uint docSerialNumber, int layerIndex, IntPtr layerIndices)
  {
    var layer = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber)?.Layers[layerIndex];
    if (layer == null) return 0;
    // Siblings share ParentLayerId, so for a root layer they are the other root layers; the layer
    // itself is left out.
    return Fill(layerIndices, DocLayers(docSerialNumber).Where(l => l.ParentLayerId == layer.ParentLayerId && l.Index != layerIndex).Select(l => l.Index));
  }
  /// <summary>Drops the layers whose parent is also in the list.</summary>
  public static int CRhinoLayerUtilities_CullChildLayers(uint docSerialNumber, IntPtr layerIndices, IntPtr culledLayerIndices)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var layers = (IntArray(layerIndices)?.ToArray() ?? new int[0]).Select(i => doc?.Layers[i]).Where(l => l != null).ToArray();
    // A layer is kept only when no other listed layer is among its parents: from Walls,
    // Walls::Doors and Roof the result is Walls and Roof.
    return Fill(culledLayerIndices, layers.Where(l => !layers.Any(p => p != l && l.IsChildOf(p))).Select(l => l.Index));
  }
  public static bool CRhinoLayerUtilities_LayerHasObjects(uint docSerialNumber, int layerIndex)
    => RhinoDoc.FromRuntimeSerialNumber(docSerialNumber)?.Objects.Any(o => o.Attributes.LayerIndex == layerIndex) == true;
  /// <summary>Turns every layer off but the one at index (and its parents).</summary>
  public static void CRhinoLayerUtilities_OneLayerOn(uint docSerialNumber, int layerIndex)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var keep = doc?.Layers[layerIndex];
    if (keep == null) return;
    foreach (var l in DocLayers(docSerialNumber))
    {
      // Layers stay on only when they are the chosen layer or one of its parents, so the chosen
      // layer's own sublayers go off.
      bool on = l.Index == layerIndex || keep.IsChildOf(l);
      if (l.IsVisible != on) { var copy = l.Duplicate(); copy.IsVisible = on; doc.Layers.Modify(copy, l.Index, true); }
    }
  }
  public static void CRhinoLayerUtilities_UpdateSortIndices2(uint docSerialNumber, IntPtr layerIndices, bool recordUndo)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var indices = IntArray(layerIndices)?.ToArray() ?? new int[0];
    // Each layer gets its position in the list as SortIndex: indices 5, 2 and 7 get 0, 1 and 2.
    // recordUndo is not used.
    for (int i = 0; i < indices.Length; i++) { var l = doc?.Layers[indices[i]]; if (l != null) l.SortIndex = i; }
  }
  public static void CRhinoLayerUtilities_SetColor(uint docSerialNumber, IntPtr layerIndices, int argb, Guid viewportId)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    foreach (var i in IntArray(layerIndices)?.ToArray() ?? new int[0])
    {
      var l = doc?.Layers[i];
      if (l == null) continue;
      var copy = l.Duplicate();
      copy.Color = System.Drawing.Color.FromArgb(argb);
      doc.Layers.Modify(copy, i, true);
    }
  }
  public static void CRhinoLayerUtilities_SetColors(uint docSerialNumber, IntPtr layerIndices, IntPtr colors, Guid viewportId)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var indices = IntArray(layerIndices)?.ToArray() ?? new int[0];
    var argbs = IntArray(colors)?.ToArray() ?? new int[0];
    // Indices and colours pair up by position; extra entries in the longer list are ignored.
    for (int k = 0; k < indices.Length && k < argbs.Length; k++)
    {
      var l = doc?.Layers[indices[k]];
      if (l == null) continue;
      var copy = l.Duplicate();
      copy.Color = System.Drawing.Color.FromArgb(argbs[k]);
      doc.Layers.Modify(copy, indices[k], true);
    }
  }
  public static void CRhinoLayerUtilities_CopyLayerProperties(uint docSerialNumber, int sourceLayerIndex, IntPtr layerIndices)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var src = doc?.Layers[sourceLayerIndex];
    if (src == null) return;
    foreach (var i in IntArray(layerIndices)?.ToArray() ?? new int[0])
    {
      var l = doc.Layers[i];
      if (l == null) continue;
      var copy = src.Duplicate();
      // Everything but the name, parent and id comes from the source, so each target keeps its
      // place in the tree.
      copy.Name = l.Name; copy.ParentLayerId = l.ParentLayerId; copy.Id = l.Id;
      doc.Layers.Modify(copy, i, true);
    }
  }
  /// <summary>Duplicates the layers (with sublayers when asked) and writes the new indices.</summary>
  public static int CRhinoLayerUtilities_DuplicateLayersUi(uint docSerialNumber, IntPtr layerIndices, bool duplicateSubLayers, IntPtr newLayerIndices)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    int n = 0;
    foreach (var i in IntArray(layerIndices)?.ToArray() ?? new int[0])
    {
      var l = doc?.Layers[i];
      if (l == null) continue;
      var copy = l.Duplicate();
      // The copy is named with " 001" appended and stays beside the original; duplicateSubLayers
      // is not used, so sublayers are not copied. Each pair written is the old index and the new
      // one.
      copy.Name = l.Name + " 001";
      Rhino.Runtime.InteropWrappers.SimpleArray2dex.FromPointer(newLayerIndices)?.Add(new IndexPair(i, doc.Layers.Add(copy)));
      n++;
    }
    return n;
  }
  /// <summary>The layer-manager commands run in the host; the stand-in records them by name.</summary>
  public static List<string> LayerCommands { get; } = new List<string>();
  /// <summary>
  /// The arguments of these layer-manager calls are not used; only the command name is recorded.
  /// </summary>
  public static void CRhinoLayerUtilities_LayerManagerSelLayerCommand(uint docSerialNumber, IntPtr layerIndices) => LayerCommands.Add("SelLayer");
  public static void CRhinoLayerUtilities_LayerManagerChangeLayerCommand(uint docSerialNumber, int layerIndex, IntPtr layerIndices) => LayerCommands.Add("ChangeLayer");
  public static void CRhinoLayerUtilities_LayerManagerCopyToLayerCommand(uint docSerialNumber, IntPtr layerIndices, IntPtr ids) => LayerCommands.Add("CopyToLayer");
  public static void CRhinoLayerUtilities_LayerVisibleInDetailAllLayouts(uint docSerialNumber, bool visible, IntPtr layerIndices, IntPtr detailIds) { }
  public static void CRhinoLayerUtilities_LayerVisibleInDetailThisLayout(uint docSerialNumber, bool visible, IntPtr layerIndices, IntPtr detailIds, uint viewSerialNumber) { }
  /// <summary>
  /// Per document serial number; saving again replaces the earlier state, a layer that cannot be
  /// found is stored as -1, and Distinct keeps ToDictionary from throwing on repeated indices.
  /// </summary>
  static readonly Dictionary<uint, Dictionary<int, int>> g_section_style_state = new Dictionary<uint, Dictionary<int, int>>();
  /// <summary>Keeps the section style index of each given layer (layer index to style index).</summary>
  public static void CRhinoLayerUtilities_SaveSectionStyleState(uint docSerialNumber, IntPtr layerIndices)
    => g_section_style_state[docSerialNumber] = (IntArray(layerIndices)?.ToArray() ?? new int[0]).Distinct().ToDictionary(i => i, i => RhinoDoc.FromRuntimeSerialNumber(docSerialNumber)?.Layers[i]?.SectionStyleIndex ?? -1);
  /// <summary>Puts the kept section style indices back on their layers.</summary>
  public static void CRhinoLayerUtilities_RestoreSectionStyleState(uint docSerialNumber)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    if (doc == null || !g_section_style_state.TryGetValue(docSerialNumber, out var saved)) return;
    foreach (var pair in saved)
    {
      var l = doc.Layers[pair.Key];
      // Layers already at their saved index are left alone, and the state is kept after restoring,
      // so a second restore changes nothing unless the layers were edited in between.
      if (l == null || l.SectionStyleIndex == pair.Value) continue;
      var copy = l.Duplicate();
      copy.SectionStyleIndex = pair.Value;
      doc.Layers.Modify(copy, pair.Key, true);
    }
  }
  public static void CRhinoLayerUtilities_SetSectionStyle(uint docSerialNumber, IntPtr layerIndices, IntPtr sectionStyle, int sectionStyleIndex)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    foreach (var i in IntArray(layerIndices)?.ToArray() ?? new int[0])
    {
      var l = doc?.Layers[i];
      if (l == null) continue;
      var copy = l.Duplicate();
      // Only the index is stored; the sectionStyle pointer is not used.
      copy.SectionStyleIndex = sectionStyleIndex;
      doc.Layers.Modify(copy, i, true);
    }
  }
  public static void CRhinoObjectAttributes_SetSectionStyle(uint docSerialNumber, IntPtr attributes, IntPtr sectionStyle, int source, int sectionStyleIndex) { }
  public static bool RHC_RhResetLinkedBlockLayerProperties(uint docSerialNumber, int layerIndex) => false;
  /// <summary>The printer and sheet the host prints to next; the stand-in keeps them.</summary>
  public static string ActivePrinterName, ActivePrinterFormName;
  public static double ActivePrinterWidthMm, ActivePrinterHeightMm;
  public static void RHC_SetActivePrinterForm(string printerName, string formName, double widthMm, double heightMm) { ActivePrinterName = printerName; ActivePrinterFormName = formName; ActivePrinterWidthMm = widthMm; ActivePrinterHeightMm = heightMm; }
  /// <summary>The host's printer property sheet; the headless stand-in shows none and reports no change.</summary>
  public static bool RHC_ShowPrinterProperties(string printerName) => false;
  public static void RHC_SetActivePrinter(string printerName, double widthMm, double heightMm) => RHC_SetActivePrinterForm(printerName, null, widthMm, heightMm);
  public static bool RHC_TriggerDropOnLayerPanel(int layerIndex, IntPtr dataObject, int effects, int x, int y) => false;
  /// <summary>Gives the layer the document's render material with that instance id.</summary>
  public static void Rdk_RenderContent_SetLayerMaterialInstanceId(uint docSerialNumber, int layerIndex, Guid materialInstanceId)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var layer = doc?.Layers[layerIndex];
    if (layer != null) layer.RenderMaterial = doc.RenderMaterials.Find(materialInstanceId);
  }

  // layer filter: name text, filter type and sort kept per filter object
  class LayerFilterState { public uint Doc; public string Text = string.Empty; public uint FilterType = 1; public uint SortType; public bool Ascending = true; }
  /// <summary>
  /// The filter is a normal GCHandle to a managed state object and lives until
  /// CRhinoLayerFilter_Delete frees it; in RhinoCommon it is a native filter object.
  /// </summary>
  public static IntPtr CRhinoLayerFilter_New(uint docSerialNumber) => System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new LayerFilterState { Doc = docSerialNumber }));
  static LayerFilterState Filter(IntPtr p) => p == IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target as LayerFilterState;
  public static void CRhinoLayerFilter_Delete(IntPtr filter) { if (filter != IntPtr.Zero) System.Runtime.InteropServices.GCHandle.FromIntPtr(filter).Free(); }
  public static void CRhinoLayerFilter_Defaults(IntPtr filter) { var f = Filter(filter); if (f != null) { f.Text = string.Empty; f.FilterType = 1; f.SortType = 0; f.Ascending = true; } }
  /// <summary>
  /// Each GetSet stores value only when set is true and returns the current value; a zero pointer
  /// gives the defaults 0, true and 1.
  /// </summary>
  public static uint CRhinoLayerFilter_GetSetSortType(IntPtr filter, bool set, uint value) { var f = Filter(filter); if (f == null) return 0; if (set) f.SortType = value; return f.SortType; }
  public static bool CRhinoLayerFilter_GetSetSortAscending(IntPtr filter, bool set, bool value) { var f = Filter(filter); if (f == null) return true; if (set) f.Ascending = value; return f.Ascending; }
  public static uint CRhinoLayerFilter_GetSetFilterType(IntPtr filter, bool set, uint value) { var f = Filter(filter); if (f == null) return 1; if (set) f.FilterType = value; return f.FilterType; }
  public static void CRhinoLayerFilter_GetSetFilterString(IntPtr filter, bool set, string value, IntPtr stringHolder)
  {
    var f = Filter(filter);
    if (f == null) return;
    if (set) f.Text = value ?? string.Empty;
    else Rhino.Runtime.InteropWrappers.StringHolder.Set(stringHolder, f.Text);
  }
  /// <summary>
  /// Filtering needs a shared bit and rules out type 1, the starting type: with FilterType 3,
  /// asking about 2 is true and asking about 1 is false.
  /// </summary>
  public static bool CRhinoLayerFilter_IsFiltering(IntPtr filter, uint filterType) { var f = Filter(filter); return f != null && (f.FilterType & filterType) != 0 && filterType != 1; }
  /// <summary>
  /// The build, sort and cull calls keep no lists, so PassFilterTest works only from the name text.
  /// </summary>
  public static void CRhinoLayerFilter_BuildSelectedList(IntPtr filter, IntPtr layerIndices) { }
  public static void CRhinoLayerFilter_BuildVisibleList(IntPtr filter) { }
  public static void CRhinoLayerFilter_BuildContainsGeometryList(IntPtr filter) { }
  public static void CRhinoLayerFilter_SortAndCull(IntPtr filter, bool buildContainsGeometryList) { }
  /// <summary>A layer passes when its name holds the filter text (case-insensitive); an empty text passes all.</summary>
  public static bool CRhinoLayerFilter_PassFilterTest(IntPtr filter, int layerIndex)
  {
    var f = Filter(filter);
    var layer = f == null ? null : RhinoDoc.FromRuntimeSerialNumber(f.Doc)?.Layers[layerIndex];
    if (layer == null) return false;
    // With the text wall, the layers Walls and Outer WALL pass and Roof does not; only the layer's
    // own name is searched.
    return string.IsNullOrEmpty(f.Text) || layer.Name.IndexOf(f.Text, StringComparison.OrdinalIgnoreCase) >= 0;
  }
  public static int CRhinoLayerFilter_ExpandUiVisibleParents(IntPtr filter, IntPtr layerIndices) => 0;

  // worksessions: the stand-in document has no attached models
  public static void RHC_RhWorksessionUpdateActiveModelInformation(uint docSerialNumber) { }
  public static bool RHC_RhWorksessionModelUpdateIsAvailable(uint docSerialNumber, IntPtr layerIndices) => false;
  public static void RHC_RhWorksessionSetActiveModel(uint docSerialNumber, uint modelSerialNumber) { }
  public static void RHC_RhWorksessionDetachModel(uint docSerialNumber, IntPtr modelSerialNumbers) { }
  public static void RHC_RhWorksessionRefreshModel(uint docSerialNumber, IntPtr modelSerialNumbers) { }
  public static void RHC_RhWorksessionAttachModel(uint docSerialNumber, int count) { }
  public static uint RHC_RhWorksessionChangeUpdateDocSerialNumber(uint docSerialNumber) => docSerialNumber;

  /// <summary>Values the bridge dialog sent to the native command, newest last, and how it closed (0 OK, 1 cancel).</summary>
  public static List<Tuple<bool, bool, int, double>> BridgeUpdates { get; } = new List<Tuple<bool, bool, int, double>>();
  public static List<int> BridgeCloses { get; } = new List<int>();
  public static void RhBridgeCommandParametersUpdate(bool join, bool crease, int segments, double straightness) => BridgeUpdates.Add(Tuple.Create(join, crease, segments, straightness));
  public static void RhBridgeCommandDialogClose(int result) => BridgeCloses.Add(result);

  public static bool RHC_InGetPointAndAltDown(uint docSerialNumber) => false;
  public static int ON_Markup_viewing_index(uint docSerialNumber) => -1;
  public static bool ON_Markup_WriteToFiles(IntPtr markupIndices, uint docSerialNumber) => false;
  /// <summary>Gives the layout groups at the given indices their position in the list as sort index.</summary>
  public static void CRhinoPageViewGroupTable_UpdateSortIndices(uint docSerialNumber, IntPtr indices, bool recordUndo)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    var list = IntArray(indices)?.ToArray() ?? new int[0];
    // Unknown indices are skipped but still use up a position: 4, 99 and 2 give groups 4 and 2 the
    // sort indices 0 and 2.
    for (int i = 0; i < list.Length; i++) { var g = doc?.PageViewGroups[list[i]]; if (g != null) g.SortIndex = i; }
  }
  public static void PropertiesEditor_SetNavigationPanelRowCount(Guid hostId, int rowCount, bool isPanelHost) { }
  public static void RhinoPanels_DisplayContextMenu(Guid panelId) { }
  public static IntPtr RhinoPanels_GetPanelInfo(Guid panelId, IntPtr localizedCaption, int width, int height, ref bool isSystem) { isSystem = false; return IntPtr.Zero; }
  public static void CRhinoAppearanceSettings_GetNormalFontName(IntPtr stringHolder) => Rhino.Runtime.InteropWrappers.StringHolder.Set(stringHolder, "Segoe UI");
  public static void CRhinoFileUtilities_GetRhinoLocalProfileCurrentLanguageFolder(IntPtr stringWrapper) { }
  public static void CRhinoFileUtilities_GetRhinoProgDataCurrentLanguageFolder(IntPtr stringWrapper) { }
  /// <summary>
  /// Only TabstopSize has a value, 2; every other integer setting reads 0.
  /// </summary>
  public static int CRhAdvancedSettings_GetInt(Rhino.Runtime.AdvancedSetting setting) => setting == Rhino.Runtime.AdvancedSetting.TabstopSize ? 2 : 0;
  /// <summary>The advanced on/off settings the host was started with (none by default).</summary>
  public static readonly HashSet<Rhino.Runtime.AdvancedSetting> AdvancedSettingsOn = new HashSet<Rhino.Runtime.AdvancedSetting>();
  public static bool CRhAdvancedSettings_GetBool(Rhino.Runtime.AdvancedSetting setting) => AdvancedSettingsOn.Contains(setting);
  /// <summary>Whether the display modes are edited on the Eto options page (the stand-in: yes).</summary>
  public static bool RHC_EtoDisplayModes() => true;
  /// <summary>The properties editor hooks, kept by panel id (static hooks under Guid.Empty).</summary>
  static void SetPropertiesEditorHook(string name, Guid runtimeId, bool isStatic, IntPtr hook) => PropertiesEditorHooks[name + ":" + (isStatic ? Guid.Empty : runtimeId)] = hook;
  /// <summary>
  /// A second call for the same hook name and panel replaces the first hook, and all static hooks
  /// of one kind share one entry; the document serial number is not part of the key.
  /// </summary>
  public static void RhCmn_PropertiesEditor_SetLoadPagesHook(uint docSerialNumber, Guid runtimeId, bool isStatic, IntPtr hook) => SetPropertiesEditorHook("LoadPages", runtimeId, isStatic, hook);
  public static void RhCmn_PropertiesEditor_SetLoadPlugInPagesHook(Guid runtimeId, bool isStatic, IntPtr hook) => SetPropertiesEditorHook("LoadPlugInPages", runtimeId, isStatic, hook);
  public static void RhCmn_PropertiesEditor_SetDisplayPageHook(Guid runtimeId, bool isStatic, IntPtr hook) => SetPropertiesEditorHook("DisplayPage", runtimeId, isStatic, hook);
  public static void RhCmn_PropertiesEditor_SetRemovePageHook(Guid runtimeId, bool isStatic, IntPtr hook) => SetPropertiesEditorHook("RemovePage", runtimeId, isStatic, hook);
  public static void RhCmn_PropertiesEditor_SetActivePageHook(Guid runtimeId, bool isStatic, IntPtr hook) => SetPropertiesEditorHook("ActivePage", runtimeId, isStatic, hook);
  /// <summary>The index-th page the library added to the host's page collection (RhinoPageHooks), as the host's page item: id, managed, titles, page type; zero past the end.</summary>
  public static IntPtr RhCmn_PropertiesEditor_GetLoadPageItem(IntPtr pages, int index, ref Guid pageId, ref bool isSystemPage, ref bool isCorePage, ref bool isDotNet, ref bool isStaticPage, IntPtr pName, IntPtr pEnglishName, ref Rhino.UI.PropertyPageType pageType, ref Guid relatedPage)
  {
    var page = Rhino.UI.RhinoPageHooks.PropertiesPageAt(pages, index, out var pointer, out pageId);
    if (page == null) return IntPtr.Zero;
    isSystemPage = false;
    isCorePage = false;
    isDotNet = true;
    isStaticPage = false;
    Rhino.Runtime.InteropWrappers.StringWrapper.SetStringOnPointer(pName, page.LocalPageTitle);
    Rhino.Runtime.InteropWrappers.StringWrapper.SetStringOnPointer(pEnglishName, page.EnglishPageTitle);
    pageType = page.PageType;
    relatedPage = Guid.Empty;
    return pointer;
  }
  public static IntPtr RhCmn_PropertiesEditor_GetLoadPageItemIcon(Guid pageId) => IntPtr.Zero;
  /// <summary>The page activations asked of the host, newest last.</summary>
  public static void RhCmn_PropertiesEditor_CallSetActivePage(uint docSerialNumber, Guid runtimeId, bool isObjectProperties, Guid pageId) => PropertiesEditorActivePageCalls.Add(pageId);
  public static void PropertiesEditor_CallActivated(Guid runtimeId, Guid pageId, bool activated) { }
  public static IntPtr IRhinoPropertiesPanelPage_GetWindowHandle(IntPtr pPage, bool create) => IntPtr.Zero;
  public static readonly Dictionary<string, IntPtr> PropertiesEditorHooks = new Dictionary<string, IntPtr>();
  public static readonly List<Guid> PropertiesEditorActivePageCalls = new List<Guid>();

  // ---- display settings, floating point unit ----
  static int g_msaa_sample_count = 4;
  public static int CRhinoAppSettings_GetMsaaSampleCount() => g_msaa_sample_count;
  public static void CRhinoAppSettings_SetMsaaSampleCount(int count) => g_msaa_sample_count = count;
  public static void RHC_ON_FPU_Init() { }
  public static void CRhinoViewport_SetTargetPoint(IntPtr pViewport, Rhino.Geometry.Point3d targetPoint) { }

  // ---- native panels of the old ribbon and toolbar button clicks ----
  static long g_next_panel_pointer;
  /// <summary>Native panels made by RhinoPanels_NewTab: panel type id and document serial number by pointer.</summary>
  public static readonly Dictionary<IntPtr, Tuple<Guid, uint>> NativePanels = new Dictionary<IntPtr, Tuple<Guid, uint>>();
  public static IntPtr RhinoPanels_NewTab(Guid panelId, uint docSerialNumber)
  {
    // Pointers count up from 1 and are only keys into NativePanels; in RhinoCommon they are native
    // panel objects.
    var pointer = new IntPtr(++g_next_panel_pointer);
    NativePanels[pointer] = Tuple.Create(panelId, docSerialNumber);
    return pointer;
  }
  public static void RhinoPanels_Delete(IntPtr panel) => NativePanels.Remove(panel);
  /// <summary>The window of a native panel: the panel pointer stands for it.</summary>
  public static IntPtr RhinoPanels_CreatePanelWindow(IntPtr panel) => NativePanels.ContainsKey(panel) ? panel : IntPtr.Zero;
  public static readonly HashSet<IntPtr> ShownNativePanels = new HashSet<IntPtr>();
  public static void RhinoPanels_OnShowManagedPanel(IntPtr panel, bool show) { if (show) ShownNativePanels.Add(panel); else ShownNativePanels.Remove(panel); }
  /// <summary>Toolbar button scripts run through the toolbar manager (script, tooltip), newest last.</summary>
  public static readonly List<Tuple<string, string>> ToolBarButtonClicks = new List<Tuple<string, string>>();
  public static bool CRhinoUiToolBarManager_OnToolBarButtonClicked(string script, string tooltip) { ToolBarButtonClicks.Add(Tuple.Create(script, tooltip)); return true; }

  // ---- layer utilities ----
  /// <summary>Adds a layer beside (or, with asChild, under) the layer at sourceIndex; returns its index or -1.</summary>
  public static int CRhinoLayerUtilities_NewLayerAt2(uint docSerialNumber, int sourceIndex, bool asChild, int argb, string layerName)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    if (doc == null) return -1;
    var source = doc.Layers[sourceIndex];
    // A null or empty name falls back to GetUnusedLayerName; an unknown sourceIndex gives a root
    // layer.
    var layer = new Layer { Name = string.IsNullOrEmpty(layerName) ? doc.Layers.GetUnusedLayerName() : layerName, Color = System.Drawing.Color.FromArgb(argb) };
    if (source != null) layer.ParentLayerId = asChild ? source.Id : source.ParentLayerId;
    return doc.Layers.Add(layer);
  }

  // ---- command prompt and drag strength ----
  [Flags]
  public enum AcceptedCommandValue : uint { None = 0, Number = 1, Point = 2, SnapPoint = 4, Vector = 8, StringInput = 16, OptionList = 32 }
  /// <summary>What the running command accepts now (set by the host example or a test).</summary>
  public static AcceptedCommandValue AcceptedCommandValues { get; set; }
  public static AcceptedCommandValue CRhCommandPromptWatcher_GetAcceptedValues() => AcceptedCommandValues;
  /// <summary>Tokens and Enter/Escape events posted to the command line, newest last.</summary>
  public static readonly List<string> PostedTokens = new List<string>();
  public static readonly List<bool> PostedEnterEscape = new List<bool>();
  /// <summary>
  /// Only the token is recorded; echo and isCommand are not kept.
  /// </summary>
  public static void CRhCommandPromptWatcher_PostTokenEvent(string token, bool echo, bool isCommand) => PostedTokens.Add(token);
  public static void CRhCommandPromptWatcher_PostEnterEscapeEvent(bool escape) => PostedEnterEscape.Add(escape);
  /// <summary>The options of a native option array (a GCHandle of a CommandLineOption[] here).</summary>
  static Rhino.Input.Custom.CommandLineOption[] OptionArray(IntPtr options) => options == IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(options).Target as Rhino.Input.Custom.CommandLineOption[];
  /// <summary>
  /// options must be the GCHandle pointer of a CommandLineOption array; any other target reads as
  /// null and the count is 0.
  /// </summary>
  public static int CRhCommandOptionArray_Count(IntPtr options) => OptionArray(options)?.Length ?? 0;
  /// <summary>
  /// Each call makes a new GCHandle for the option; an index out of range, or a pointer that is not
  /// such an array, throws.
  /// </summary>
  public static IntPtr CRhCommandOptionArray_Get(IntPtr options, int index) => System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(OptionArray(options)[index]));
  static double g_drag_strength = 100, g_normal_drag_strength = 100;
  static bool g_drag_strength_enabled, g_normal_drag_strength_enabled;
  /// <summary>Drag strength settings: set when the first argument is true, and the current value returned.</summary>
  public static double CRhDragStrength_DragStrength(bool set, double value) => set ? (g_drag_strength = value) : g_drag_strength;
  public static double CRhDragStrength_NormalDragStrength(bool set, double value) => set ? (g_normal_drag_strength = value) : g_normal_drag_strength;
  public static bool CRhDragStrength_NormalDragStrengthEnabled(bool set, bool value) => set ? (g_normal_drag_strength_enabled = value) : g_normal_drag_strength_enabled;
  public static bool CRhDragStrength_Enabled(bool set, bool value) => set ? (g_drag_strength_enabled = value) : g_drag_strength_enabled;
  public static void RHC_ON_FPU_ClearExceptionStatus() { }
  static bool g_autocomplete_commands = true;
  /// <summary>
  /// With defaults true the default, true, is returned instead of the stored setting;
  /// CRhinoAppSettings_GetFuzzyAutocomplete works the same way.
  /// </summary>
  public static bool CRhinoAppSettings_GetAutocompleteCommands(bool defaults) => defaults ? true : g_autocomplete_commands;
  /// <summary>Command names the autocomplete list offers (none unless added); those starting with the text are returned.</summary>
  public static readonly List<string> AutocompleteCommandNames = new List<string>();
  public static void RHC_GetAutocmpleteEntries(string text, IntPtr classArrayString, ref int indexOfBestCandidate)
  {
    // A null text matches every name, and the first match is reported as best, or -1 with no
    // match: names Line, Loft and Polyline with text l give Line and Loft, best 0.
    var matches = AutocompleteCommandNames.Where(n => n.StartsWith(text ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToList();
    foreach (var m in matches) Rhino.Runtime.InteropWrappers.ClassArrayString.FromPointer(classArrayString)?.Add(m);
    indexOfBestCandidate = matches.Count > 0 ? 0 : -1;
  }
  public static bool CRhinoAutoGumball_IsUvnActive(uint docSerialNumber) => false;
  /// <summary>Texture mapping (the RDK): true when a selected object is of a kind that gets render meshes (surfaces, polysurfaces, SubDs, extrusions, meshes, block instances).</summary>
  public static bool RdkAnySelectedObjectForTextureMapping(uint docSerialNumber)
  {
    const Rhino.DocObjects.ObjectType mappable = Rhino.DocObjects.ObjectType.Surface | Rhino.DocObjects.ObjectType.Brep | Rhino.DocObjects.ObjectType.SubD | Rhino.DocObjects.ObjectType.Extrusion | Rhino.DocObjects.ObjectType.Mesh | Rhino.DocObjects.ObjectType.InstanceReference;
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    return doc != null && doc.Objects.GetSelectedObjects(false, false).Any(o => (o.ObjectType & mappable) != 0);
  }
  public static bool MappingMeshEditor_IsTextureMeshObject(IntPtr pRhinoObject) => false;
  public static bool RdkIsMappingWidget(IntPtr pRhinoObject) => false;
  public static bool RdkIsCustomRenderMeshForObject(IntPtr pRhinoObject, uint docSerialNumber) => false;
  /// <summary>Scripted texture mapping properties: the headless host has no command line, so nothing is done (Result.Nothing).</summary>
  public static int RdkScriptObjectTextureMappingProperties(IntPtr pObjects) => (int)Rhino.Commands.Result.Nothing;
  public static void RdkMakeMappingTexturesEditable(IntPtr pObjects) { }
  /// <summary>Gives the controller the three texture-mapping data sources over one mapping table (channel 1: the surface mapping every object starts with; the mappings source edits the mapping of the selected channels) and returns the back end's handle.</summary>
  public static IntPtr RdkInitializeTextureMappingBackEnd(uint docSerialNumber, IntPtr pViewModel)
  {
    // Only channel 1 exists and is set to a surface mapping before the three sources get the same
    // channels object, so the Mappings source edits the table the Channels source shows.
    var channels = new Rhino.Render.DataSources.TextureMapping_Channels();
    channels.Channels[1] = new Rhino.Render.DataSources.TextureMapping_Channels.Channel();
    Rhino.Render.DataSources.TextureMapping_Channels.SetMappingType(channels.Channels[1], Rhino.Render.DataSources.TextureMapping_Types.SURFACE);
    RdkCmnController_AddDataSource(pViewModel, Rhino.UI.Controls.DataSource.ProviderIds.TextureMapping, new Rhino.Render.DataSources.TextureMapping());
    RdkCmnController_AddDataSource(pViewModel, Rhino.UI.Controls.DataSource.ProviderIds.TextureMapping_Channels, channels);
    RdkCmnController_AddDataSource(pViewModel, Rhino.UI.Controls.DataSource.ProviderIds.TextureMapping_Mappings, new Rhino.Render.DataSources.TextureMapping_Mappings { Channels = channels });
    // The handle is a fresh value from the counter shared with controllers; nothing is stored
    // under it.
    return new IntPtr(++g_rdk_next_handle);
  }

  // ---- render-content controllers (RDK): data sources kept per controller and provider id ----
  static long g_rdk_next_handle;
  static readonly Dictionary<IntPtr, Dictionary<Rhino.UI.Controls.DataSource.ProviderIds, object>> g_rdk_sources = new Dictionary<IntPtr, Dictionary<Rhino.UI.Controls.DataSource.ProviderIds, object>>();
  /// <summary>
  /// Controllers and user interfaces share this map; both take handles from the one counter
  /// g_rdk_next_handle, so their keys never coincide.
  /// </summary>
  static readonly Dictionary<IntPtr, Action<Rhino.UI.Controls.DataSource.ProviderIds, IntPtr>> g_rdk_listeners = new Dictionary<IntPtr, Action<Rhino.UI.Controls.DataSource.ProviderIds, IntPtr>>();
  static readonly Dictionary<IntPtr, IntPtr> g_rdk_ui_controllers = new Dictionary<IntPtr, IntPtr>();
  static readonly Dictionary<IntPtr, string> g_rdk_open_undo = new Dictionary<IntPtr, string>();
  /// <summary>Descriptions of the undo records that were closed, oldest first.</summary>
  public static readonly List<string> RdkUndoRecords = new List<string>();
  /// <summary>A new controller; onDataChanged is called when one of its data sources is committed.</summary>
  public static IntPtr RdkCmnController_New(Action<Rhino.UI.Controls.DataSource.ProviderIds, IntPtr> onDataChanged)
  {
    var p = new IntPtr(++g_rdk_next_handle);
    g_rdk_sources[p] = new Dictionary<Rhino.UI.Controls.DataSource.ProviderIds, object>();
    g_rdk_listeners[p] = onDataChanged;
    return p;
  }
  public static void RdkCmnController_Delete(IntPtr pController) { g_rdk_sources.Remove(pController); g_rdk_listeners.Remove(pController); }
  public static void RdkCmnController_AddDataSource(IntPtr pController, Rhino.UI.Controls.DataSource.ProviderIds id, object source)
  {
    // A source for an unknown controller is dropped; a second source for the same id replaces the
    // first.
    if (g_rdk_sources.TryGetValue(pController, out var sources)) sources[id] = source;
  }
  /// <summary>The controller's data source for the provider id, or null.</summary>
  public static object RdkCmnController_GetData(IntPtr pController, Rhino.UI.Controls.DataSource.ProviderIds id, bool forWrite, bool autoChangeBracket)
    => g_rdk_sources.TryGetValue(pController, out var sources) && sources.TryGetValue(id, out var source) ? source : null;
  /// <summary>Tells the controller and every user interface using it that the provider's data changed.</summary>
  public static void RdkCmnController_Commit(IntPtr pController, Rhino.UI.Controls.DataSource.ProviderIds id)
  {
    // The controller's own callback runs first, then those of every user interface attached to it,
    // each with a zero second argument; ToArray lets a callback change the attachments while the
    // loop runs.
    if (g_rdk_listeners.TryGetValue(pController, out var listener)) listener?.Invoke(id, IntPtr.Zero);
    foreach (var pair in g_rdk_ui_controllers.ToArray())
      if (pair.Value == pController && g_rdk_listeners.TryGetValue(pair.Key, out var ui)) ui?.Invoke(id, IntPtr.Zero);
  }
  public static IntPtr RdkCmnController_BeginUndo(IntPtr pController, string description)
  {
    var p = new IntPtr(++g_rdk_next_handle);
    g_rdk_open_undo[p] = description;
    return p;
  }
  public static void RdkCmnController_EndUndo(IntPtr pUndo)
  {
    // An unknown or already ended handle is ignored, so each record reaches RdkUndoRecords at most
    // once.
    if (g_rdk_open_undo.TryGetValue(pUndo, out var description)) { g_rdk_open_undo.Remove(pUndo); RdkUndoRecords.Add(description); }
  }
  /// <summary>A new user interface with a controller; onDataChanged is called when its controller's data changes.</summary>
  public static IntPtr CRdkCmnUiWithController_New(Action<Rhino.UI.Controls.DataSource.ProviderIds, IntPtr> onDataChanged)
  {
    var p = new IntPtr(++g_rdk_next_handle);
    g_rdk_listeners[p] = onDataChanged;
    return p;
  }
  public static void CRdkCmnUiWithController_Delete(IntPtr pUi) { g_rdk_listeners.Remove(pUi); g_rdk_ui_controllers.Remove(pUi); }
  public static void CRdkCmnUiWithController_SetController(IntPtr pUi, IntPtr pController) { g_rdk_ui_controllers[pUi] = pController; }
  /// <summary>Gives a new-content control's controller its data sources: selection, display list, previews, environments, assignment, editing.</summary>
  public static void IRhRdkNewContentCtrl_AddDataSources(uint docSerialNumber, IntPtr pController, uint kind)
  {
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.ContentSelection, new Rhino.Render.RenderContentCollection());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.ContentDisplayCollection, new Rhino.Render.RenderContentCollection());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.ContentLookup, new Rhino.Render.DataSources.RdkContentLookup());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.PreviewSettings, new Rhino.Render.DataSources.PreviewSettings());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.LinearWorkflow, new Rhino.Render.DataSources.LinearWorkflow());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.ContentPreviewRendered, new Rhino.Render.DataSources.ContentPreviewRendered());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.CurrentEnvironment, new Rhino.Render.DataSources.CurrentEnvironment());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.NewContentControlAssignBy, new Rhino.Render.DataSources.NewContentControlAssignBy());
    RdkCmnController_AddDataSource(pController, Rhino.UI.Controls.DataSource.ProviderIds.RdkEdit, new Rhino.Render.DataSources.RdkEdit());
  }
  /// <summary>The new-content control's view model gets the data sources of the controller it works for.</summary>
  public static void RdkNCCDatasource(int usage, int unused, IntPtr pController, IntPtr pViewModel)
  {
    // With no sources of its own the controller passes nothing on, and the fresh new-content set
    // goes to pViewModel, which AddDataSource keeps only if pViewModel is itself a controller;
    // otherwise the view model gets the controller's own source objects, so both share them.
    if (!g_rdk_sources.TryGetValue(pController, out var sources)) IRhRdkNewContentCtrl_AddDataSources(0, pViewModel, 0);
    else foreach (var pair in sources) RdkCmnController_AddDataSource(pViewModel, pair.Key, pair.Value);
  }
  /// <summary>An environment slot's new-content control in a section: its view model gets a new-content control's data sources.</summary>
  public static void RdkEnvironmentNCCDatasource(int usage, int unused, IntPtr pSection, IntPtr pViewModel, IntPtr pBackEnd) => IRhRdkNewContentCtrl_AddDataSources(0, pViewModel, 2);
  public static IntPtr CRdkCmnUiWithController_Controller(IntPtr pUi) => g_rdk_ui_controllers.TryGetValue(pUi, out var p) ? p : IntPtr.Zero;
  /// <summary>Hands the holder's data sources to the controller (none are kept by the stand-in holder).</summary>
  public static void ExpandableContentUI_CopyDataSourcesTo(IntPtr pExpandableContentUI, IntPtr pController) { }
  static readonly Dictionary<IntPtr, List<IntPtr>> g_expandable_sections = new Dictionary<IntPtr, List<IntPtr>>();
  /// <summary>Keeps the sections added to an expandable content UI (a controller, when given, is not kept).</summary>
  public static void ExpandableContentUI_AddSection(IntPtr pExpandableContentUI, IntPtr pSection)
  {
    if (!g_expandable_sections.TryGetValue(pExpandableContentUI, out var list))
      g_expandable_sections[pExpandableContentUI] = list = new List<IntPtr>();
    list.Add(pSection);
  }
  public static void ExpandableContentUI_AddSectionController(IntPtr pExpandableContentUI, IntPtr pSection, IntPtr pController) => ExpandableContentUI_AddSection(pExpandableContentUI, pSection);
  /// <summary>The core's holder of the sections; the stand-in has none.</summary>
  public static IntPtr ExpandableContentUI_ContentUIHolder(IntPtr pExpandableContentUI) => IntPtr.Zero;

  // ---- interface colours ----
  /// <summary>The grid line colour between a background and a border colour: their average.</summary>
  public static int RhColors_GetGridLinePaintColor(int backgroundArgb, int borderArgb)
  {
    var a = System.Drawing.Color.FromArgb(backgroundArgb);
    var b = System.Drawing.Color.FromArgb(borderArgb);
    // Each channel is averaged with integer division: white and black give (255 + 0) / 2 = 127 in
    // R, G and B, with alpha 255.
    return System.Drawing.Color.FromArgb((a.A + b.A) / 2, (a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2).ToArgb();
  }
  // Display, paint and text-edit natives used by the shared controls and annotation panels.
  public enum PaintManagerExpanderHeaderDefaultColorPart { Header = 0, Border = 1, TextColor = 2, DisabledTextColor = 3, Line = 4, DisabledLine = 5 }
  /// <summary>Default colours of the expander header parts, as ARGB.</summary>
  public static int CRhinoUiPaintManager_DrawExpanderHeaderDefaultColor(PaintManagerExpanderHeaderDefaultColorPart part)
    => part == PaintManagerExpanderHeaderDefaultColorPart.TextColor ? System.Drawing.Color.Black.ToArgb() : part == PaintManagerExpanderHeaderDefaultColorPart.Border ? System.Drawing.Color.DarkGray.ToArgb() : System.Drawing.Color.Gainsboro.ToArgb();
  public static bool AnnotationOverlayEnabled { get; private set; }
  public static void RHC_AnnotationOverlayEnabled(bool enabled) { AnnotationOverlayEnabled = enabled; }
  public static bool HatchOverlayEnabled { get; private set; }
  public static void RHC_HatchOverlayEnabled(bool enabled) { HatchOverlayEnabled = enabled; }
  public static bool RHC_SkipOverlayConduitDrawing() => false;
  public static float RHC_RhinoDpiScale() => 1f;
  /// <summary>
  /// hwnd is not used; the size depends only on small.
  /// </summary>
  public static void RHC_RhinoDpiTreeViewExpandIconSize(System.IntPtr hwnd, ref int width, ref int height, bool small) { width = small ? 9 : 16; height = width; }
  /// <summary>Point size of the text editor font; 0 means none is set.</summary>
  public static int TextEditFontSize { get; set; }
  public static int RHC_TextEditFontSize() => TextEditFontSize;
  public static System.IntPtr CRhinoDib_New() => System.IntPtr.Zero;
  public static void CRhinoDib_Delete(System.IntPtr pDib) { }
  /// <summary>No native images: returns false and leaves the DIBs empty.</summary>
  public static bool RhCmnUiOptionsListCtrl_ExpandCollapseImages(System.IntPtr hwnd, System.IntPtr pExpandDib, System.IntPtr pCollapseDib, bool small) => false;
  public static System.Collections.Generic.List<(uint DocSerial, System.Guid StyleId)> EditDimStylePageRequests { get; } = new System.Collections.Generic.List<(uint, System.Guid)>();
  public static void CRhinoUiHooks_DisplayEditDimStylePropertiesPage(uint docSerialNumber, System.Guid dimStyleId) => EditDimStylePageRequests.Add((docSerialNumber, dimStyleId));
  public static void CRhinoHistoryManager_CheckForBrokenRecords(uint docSerialNumber) { }
  /// <summary>The document's distance display mode (0 decimal, 1 fractional, 2 feet and inches) for the layouts or the model.</summary>
  public static int CRhinoDocProperties_GetDistanceDisplayMode(uint docSerialNumber, bool pageUnits)
  {
    var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    // An unknown document reads as mode 0.
    return doc == null ? 0 : (int)(pageUnits ? doc.PageDistanceDisplayMode : doc.ModelDistanceDisplayMode);
  }
  /// <summary>Gives the hatch object a copy of the hatch (the object pointer is its runtime serial number, the hatch pointer a handle of the hatch).</summary>
  public static void CRhinoHatch_SetHatch(System.IntPtr pHatchObject, System.IntPtr pHatch)
  {
    var obj = Rhino.Runtime.Interop.RhinoObjectFromPointer(pHatchObject);
    var hatch = pHatch == IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(pHatch).Target as Rhino.Geometry.Hatch;
    // Nothing happens when the object cannot be found or pHatch is not a handle to a Hatch.
    if (obj != null && hatch != null) obj.Geometry = hatch.Duplicate();
  }

  // ---- appearance settings kept natively ----
  static bool g_fuzzy_autocomplete = true;
  public static void CRhinoAppSettings_SetAutocompleteCommands(bool value) => g_autocomplete_commands = value;
  public static bool CRhinoAppSettings_GetFuzzyAutocomplete(bool getDefault) => getDefault ? true : g_fuzzy_autocomplete;
  public static void CRhinoAppSettings_SetFuzzyAutocomplete(bool value) => g_fuzzy_autocomplete = value;
  public static bool RhColors_GetDefaultWindowsDarkMode() => false;
  public static void CRhinoWidgetColorSettings_SetToCurrent() { }
  /// <summary>The command prompt font: a null name keeps the face, a size of 0 keeps the size (tenths of a point).</summary>
  public static string CommandPromptFontFaceName { get; private set; } = "Segoe UI";
  public static int CommandPromptFontSizeTenths { get; private set; } = 100;
  public static void CRhinoAppearanceSettings_CommandPromptFontFaceNameSet(string faceName, int sizeTenths)
  {
    if (faceName != null) CommandPromptFontFaceName = faceName;
    if (sizeTenths != 0) CommandPromptFontSizeTenths = sizeTenths;
  }

  // Display modes: a display material is a handle with an edit count (two materials compare equal
  // while both are unedited or edited alike); the lists of realtime engines and registered
  // pipelines are empty (no renderer in the stand-in).
  static readonly Dictionary<IntPtr, int> g_display_materials = new Dictionary<IntPtr, int>();
  static long g_next_display_handle = 1;
  static IntPtr NewDisplayHandle() => new IntPtr(g_next_display_handle++);
  public static IntPtr DisplayAttributeMaterial_New() { var p = NewDisplayHandle(); g_display_materials[p] = 0; return p; }
  public static void DisplayAttributeMaterial_Delete(IntPtr pMaterial) => g_display_materials.Remove(pMaterial);
  /// <summary>
  /// Unknown handles count as 0 edits, so an unknown material equals any unedited one; a material
  /// edited twice and one edited once are unequal.
  /// </summary>
  public static bool DisplayAttributeMaterial_Compare(IntPtr pMaterial, IntPtr pOther)
    => (g_display_materials.TryGetValue(pMaterial, out var a) ? a : 0) == (g_display_materials.TryGetValue(pOther, out var b) ? b : 0);
  public static void CDisplayAttributeMaterial_Edit(IntPtr pMaterial) => g_display_materials[pMaterial] = (g_display_materials.TryGetValue(pMaterial, out var n) ? n : 0) + 1;
  public static int DisplayAttrsMgrListDesc_Order(IntPtr pConstDisplayMode)
  {
    // Built-in modes have order 0, user modes their position in the list.
    var mode = Rhino.Display.DisplayModeDescription.FromPointer(pConstDisplayMode);
    // For a user mode the pointer value itself is returned as the order.
    return mode == null || mode.IsBuiltIn ? 0 : (int)pConstDisplayMode;
  }
  public static void DisplayAttrsMgr_CurrentSceneLights(IntPtr pLightArray) { }
  public static void DisplayAttrsMgr_SaveProfile() { } // the modes are kept in memory already
  public static IntPtr RealtimeDisplayModeList_New() => NewDisplayHandle();
  public static void RealtimeDisplayModeList_Delete(IntPtr pList) { }
  public static int RealtimeDisplayModeList_Count(IntPtr pList) => 0;
  public static Guid RealtimeDisplayModeList_Id(IntPtr pList, int index) => Guid.Empty;
  public static void RealtimeDisplayModeList_Description(IntPtr pList, IntPtr pString, int index) => Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, "");
  public static IntPtr RegisteredPipelineList_New() => NewDisplayHandle();
  public static void RegisteredPipelineList_Delete(IntPtr pList) { }
  public static int RegisteredPipelineList_Count(IntPtr pList) => 0;
  public static Guid RegisteredPipelineList_Id(IntPtr pList, int index) => Guid.Empty;
  public static void RegisteredPipelineList_Description(IntPtr pList, IntPtr pString, int index) => Rhino.Runtime.InteropWrappers.StringHolder.Set(pString, "");
  /// <summary>
  /// Any object at all counts as editable geometry; modelUnits is not used.
  /// </summary>
  public static bool CRhinoDoc_ContainsEditableGeometry(uint docSerialNumber, bool modelUnits) => (RhinoDoc.FromRuntimeSerialNumber(docSerialNumber)?.Objects.Count ?? 0) > 0;

  #region toolbar-file menus (CRuiCreateMenu): a native menu description keeps what it is given
  sealed class RuiCreateMenu
  {
    public readonly Dictionary<int, int> Ints = new Dictionary<int, int>();
    public readonly Dictionary<int, uint> UInts = new Dictionary<int, uint>();
    public readonly Dictionary<int, string> Strings = new Dictionary<int, string>();
    public readonly Dictionary<int, Guid> Guids = new Dictionary<int, Guid>();
    public readonly Dictionary<int, bool> Bools = new Dictionary<int, bool>();
    public readonly List<IntPtr> Items = new List<IntPtr>();
    public IntPtr SubMenu;
    public IntPtr Bitmap;
  }
  /// <summary>
  /// Menus are GCHandle pointers to RuiCreateMenu; a zero pointer, or one to another type, reads as
  /// no menu, and every call below then does nothing or returns its default.
  /// </summary>
  static RuiCreateMenu Menu(IntPtr pointer) => pointer == IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer).Target as RuiCreateMenu;
  public static IntPtr CRuiCreateMenu_New() => System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new RuiCreateMenu()));
  public static void CRuiCreateMenu_Delete(IntPtr menu)
  {
    var m = Menu(menu);
    if (m == null) return;
    // Items and the submenu are deleted first, each by this same call, then this handle is freed;
    // a zero SubMenu stops at the null check.
    foreach (var item in m.Items) CRuiCreateMenu_Delete(item);
    CRuiCreateMenu_Delete(m.SubMenu);
    System.Runtime.InteropServices.GCHandle.FromIntPtr(menu).Free();
  }
  public static void CRuiCreateMenu_SetInt(IntPtr menu, int which, int value) { var m = Menu(menu); if (m != null) m.Ints[which] = value; }
  /// <summary>Index 3 is the number of menu items.</summary>
  public static int CRuiCreateMenu_GetInt(IntPtr menu, int which) { var m = Menu(menu); if (m == null) return 0; if (which == 3) return m.Items.Count; return m.Ints.TryGetValue(which, out var v) ? v : 0; }
  public static void CRuiCreateMenu_SetUInt(IntPtr menu, int which, uint value) { var m = Menu(menu); if (m != null) m.UInts[which] = value; }
  public static uint CRuiCreateMenu_GetUInt(IntPtr menu, int which) { var m = Menu(menu); return m != null && m.UInts.TryGetValue(which, out var v) ? v : 0; }
  public static void CRuiCreateMenu_SetString(IntPtr menu, int which, string value) { var m = Menu(menu); if (m != null) m.Strings[which] = value; }
  public static void CRuiCreateMenu_GetString(IntPtr menu, int which, IntPtr pStringHolder) { var m = Menu(menu); Rhino.Runtime.InteropWrappers.StringHolder.Set(pStringHolder, m != null && m.Strings.TryGetValue(which, out var v) ? v : string.Empty); }
  public static void CRuiCreateMenu_SetGuid(IntPtr menu, int which, Guid value) { var m = Menu(menu); if (m != null) m.Guids[which] = value; }
  public static Guid CRuiCreateMenu_GetGuid(IntPtr menu, int which) { var m = Menu(menu); return m != null && m.Guids.TryGetValue(which, out var v) ? v : Guid.Empty; }
  public static void CRuiCreateMenu_SetBool(IntPtr menu, int which, bool value) { var m = Menu(menu); if (m != null) m.Bools[which] = value; }
  public static bool CRuiCreateMenu_GetBool(IntPtr menu, int which, bool defaultValue) { var m = Menu(menu); return m != null && m.Bools.TryGetValue(which, out var v) ? v : defaultValue; }
  /// <summary>set: stores bitmap; otherwise returns the stored one.</summary>
  public static IntPtr CRuiCreateMenu_Bitmap(IntPtr menu, bool set, IntPtr bitmap) { var m = Menu(menu); if (m == null) return IntPtr.Zero; if (set) m.Bitmap = bitmap; return m.Bitmap; }
  /// <summary>set: stores subMenu; otherwise returns the stored one.</summary>
  public static IntPtr CRuiCreateMenu_SubMenu(IntPtr menu, bool set, IntPtr subMenu) { var m = Menu(menu); if (m == null) return IntPtr.Zero; if (set) m.SubMenu = subMenu; return m.SubMenu; }
  /// <summary>
  /// Each item is a full RuiCreateMenu of its own and is deleted along with its parent.
  /// </summary>
  public static IntPtr CRuiCreateMenu_MenuItems_AppendNew(IntPtr menu) { var m = Menu(menu); if (m == null) return IntPtr.Zero; var item = CRuiCreateMenu_New(); m.Items.Add(item); return item; }
  public static IntPtr CRuiCreateMenu_MenuItems_GetAt(IntPtr menu, int index) { var m = Menu(menu); return m != null && index >= 0 && index < m.Items.Count ? m.Items[index] : IntPtr.Zero; }
  /// <summary>The stand-in host has no native menus: no handles.</summary>
  public static IntPtr CRuiCreateMenu_MenuHandle(IntPtr menu) => IntPtr.Zero;
  public static IntPtr CRuiUpdateUi_GetMenuHandle(IntPtr menu) => IntPtr.Zero;
  /// <summary>The stand-in host has no menu bar: a menu is accepted when given.</summary>
  public static bool CRuiCreateMenu_AddMenuToMenuBar(IntPtr menu) => menu != IntPtr.Zero;
  public static bool CRuiCreateMenu_ModifyMenuBar(Guid idFile, Guid idMenu, IntPtr menu) => menu != IntPtr.Zero;
  public static bool CRuiCreateMenu_ExtendRhinoMenu(IntPtr menu) => menu != IntPtr.Zero;
  /// <summary>The host's own menu items; the stand-in host has none.</summary>
  public static void CRuiCreateMenu_GetRhinoMenuItems(IntPtr menu) { }
  public static IntPtr CRuiCreateMenu_FindExtendMenuItem(string englishMenuPath, Guid idFile, Guid idMenu, Guid idMenuItem, ref int itemIndex) { itemIndex = -1; return IntPtr.Zero; }
  public static IntPtr CRuiCreateMenu_MainMenu() => IntPtr.Zero;
  /// <summary>Old-style toolbar files are not read by the stand-in host.</summary>
  public static bool CRhinoUiToolBarManager_ReadTBFile(string fileName, bool createToolBars, bool recalcLayout, bool showProgressControl) => false;
  #endregion

  #region status bar, panels and app settings used by the tab panel code
  /// <summary>Appearance integer settings, kept by id.</summary>
  static readonly Dictionary<int, int> s_appearanceInts = new Dictionary<int, int>();
  /// <summary>
  /// Unset ids read 0; the second argument is not used.
  /// </summary>
  public static int CRhinoAppAppearanceSettings_GetInt(int which, IntPtr unused) => s_appearanceInts.TryGetValue(which, out var v) ? v : 0;
  public static void CRhinoAppAppearanceSettings_SetInt(int which, int value) => s_appearanceInts[which] = value;
  public static int CRhinoAppSettings_AutoGumballAlignment() => 0;
  public static int CRhinoAppSettings_StatusBarLayerPaneWidth() => 1;
  public static bool CRhinoApp_IsInitializing() => false;
  /// <summary>Non-zero for the host's own plug-in ids; the stand-in host has none.</summary>
  public static int CRhinoApp_IsRhinoUUID(Guid id) => 0;
  static RhinoObject[] SelectedObjects(uint docRuntimeSerialNumber) => RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber)?.Objects.GetSelectedObjects(false, false).ToArray() ?? new RhinoObject[0];
  /// <summary>Selected-object summary for the status bar: the number selected, their types, closed status undefined (-2) and their description.</summary>
  public static uint CRhinoDoc_SelectedObjectInfoPaneData(uint docRuntimeSerialNumber, bool checkSubObjects, ref uint objectType, ref int closedInfo, IntPtr pStringHolder)
  {
    var selected = SelectedObjects(docRuntimeSerialNumber);
    objectType = TypesOf(selected);
    closedInfo = -2;
    if (selected.Length > 0)
      Rhino.Runtime.InteropWrappers.StringHolder.Set(pStringHolder, selected.Select(o => o.ObjectType).Distinct().Count() == 1 ? selected[0].ShortDescription(selected.Length > 1) : "objects");
    return (uint)selected.Length;
  }
  /// <summary>The layer of the selected objects: -1 when they are on different layers, -2 when none is selected.</summary>
  public static int CRhinoDoc_SelectedObjectLayerIndex(uint docRuntimeSerialNumber)
  {
    var layers = SelectedObjects(docRuntimeSerialNumber).Select(o => o.Attributes.LayerIndex).Distinct().ToArray();
    // Two objects on layer 3 give 3; one on 3 and one on 5 give -1.
    return layers.Length == 0 ? -2 : layers.Length == 1 ? layers[0] : -1;
  }
  /// <summary>
  /// The types are combined with OR: a curve and a mesh give Curve | Mesh, and no selection gives
  /// 0; checkSubObjects is not used.
  /// </summary>
  static uint TypesOf(RhinoObject[] objects) => (uint)objects.Aggregate(ObjectType.None, (t, o) => t | o.ObjectType);
  public static uint CRhinoDoc_SelectedObjectTypes(uint docRuntimeSerialNumber, bool checkSubObjects) => TypesOf(SelectedObjects(docRuntimeSerialNumber));
  public static void CRhinoUiPanel_Help(IntPtr panel) { }
  public static bool MRAppGeneralSettings_useCommandOptionsDialog() => false;
  /// <summary>The stand-in host offers no updates.</summary>
  public static void RHC_CRhCheckForUpdatesInfo(ref bool available, IntPtr returnResult, IntPtr info, IntPtr infoUrl, IntPtr downloadUrl, IntPtr buildDate, IntPtr infoUrlSmallPage) { available = false; }
  public static bool RHC_DeleteMenu(IntPtr menu, int index, bool byPosition) => menu != IntPtr.Zero;
  /// <summary>The stand-in host has no native menu bar to redraw.</summary>
  public static void RHC_DrawRhinoMenuBar() { }
  /// <summary>Command-id range of the recent-files menu items; the stand-in host has none (0, 0).</summary>
  public static void RHC_Get_ID_FILE_MRU_FIRST_LAST(ref int first, ref int last) { first = 0; last = 0; }
  public static bool RHC_DockBar_IsAnalysisDockBar(Guid id) => false;
  public static bool RHC_IsCoreRhinoPanelId(Guid id) => false;
  /// <summary>The core rewrites an SVG's custom dark-mode attributes in place; the stand-in makes no adjustment.</summary>
  public static bool ModifySvgForCustomDarkModeAttributes(IntPtr pSvgString) => false;
  public static void RHC_GetStatusBarMessageString(int messageType, IntPtr pStringWrapper) => Rhino.Runtime.InteropWrappers.StringWrapper.SetStringOnPointer(pStringWrapper, string.Empty);
  public static bool RHC_InGetPointAndShiftDown(uint windowRuntimeSerialNumber) => false;
  public static int RHC_RhinoDpiScaleInt(int value) => value;
  public static uint RHC_StatusBarSaveTime() => 0;
  /// <summary>
  /// Only takes the panel off the shown set; its NativePanels entry stays until RhinoPanels_Delete.
  /// </summary>
  public static void RhinoPanels_Destroy(IntPtr panel) => ShownNativePanels.Remove(panel);
  public static void RhinoPanels_OnDockBarPositionChanged(IntPtr panel, uint dockLocation) { }
  public static bool RhinoPanels_OnDockContextStartDrag(IntPtr panel, bool start) => true;
  public static void RhinoPanels_OnShowDockBar(IntPtr panel, uint showArgs) { }
  public static void RhinoPanels_OnStartTracking(IntPtr panel, bool doneTracking) { }
  public static void RhinoPanels_OnToggleDocking(IntPtr panel, bool start) { }
  public static void RhinoPanels_OnShowManagedPanel(IntPtr panel, bool show, Guid dockBarId) => RhinoPanels_OnShowManagedPanel(panel, show);
  #endregion
}
