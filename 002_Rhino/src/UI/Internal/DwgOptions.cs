/*
 * Holds a set of drawing-export settings, each stored as an enum, bool or number, with defaults
 * set in the constructor. Each enum choice has a static list that fixes the order of entries in a
 * dropdown, and a matching ...DropdownIndex or ...Index property that converts between a list
 * position and the stored value. Each index getter does a linear search and falls back to 0 when
 * the value is not in the list, while each setter indexes the list directly. The curve lists
 * depend on AcadVersion, so changing the version can change which position a stored choice maps
 * to. The static ...UIName methods supply the localized labels for the enum values.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal
{
  public class DwgOptions : ViewModel
  {
	#region enums

	/// <summary>
	/// Members from vAC15 upward carry values far above 12, so a check such as "ver &gt;
	/// eVersion.vAC12" is true for every member except vAC12 itself.
	/// </summary>
	public enum eVersion
	{
	  vAC12 = 12,
	  vAC13 = 13,
	  vAC14 = 14,
	  vAC15 = 2000,
	  vAC18 = 2004,
	  vAC21 = 2007,
	  vAC24 = 2010,
	  vAC27 = 2013,
	  vAC32 = 2018
  }

	public enum eWriteAs
	{
	  asLines,
	  asArcs,
	  asPolybulges,
	  asPolylines,
	  asSplines,
	  asCurves,
	  asMeshes,
	  as3dFaces,
	  asAcisBody,
	  as3dPolylines
  }

	public enum eFlatten
	{
	  ftNone,
	  ftCplane,
	  ftView
  }

	public enum eColorMethod
	{
	  clrACI,
	  clrRGB
  }

	#endregion

	/// <summary>
	/// Name stays null here, so WriteToSettings returns false until a name is assigned. Of the
	/// three curve limits, only the max-angle test starts enabled, but all three numeric limits
	/// still get values so they are ready if a flag is switched on.
	/// </summary>
	public DwgOptions()
	{
	  SortIndex = -1;
	  Index = -1;
	  Deleted = false;
	  IsDefault = false;
	  AcadVersion = eVersion.vAC21;
	  SimplifyTolerance = 0.05;
	  MinPointDistance = 0.000001;
	  CurveUseMaxAngle = true;
	  CurveUseChordHeight = false;
	  CurveUseSegmentLength = false;

	  CurveMaxAngleDegrees = 2;
	  CurveChordHeight = 0.1;
	  CurveSegmentLength = 1.0;

	  WriteMeshesAs = eWriteAs.asMeshes;
	  WriteSurfacesAs = eWriteAs.asCurves;
	  WriteLinesAs = eWriteAs.asLines;
	  WriteArcsAs = eWriteAs.asArcs;
	  WriteSplinesAs = eWriteAs.asSplines;
	  WritePolylinesAs = eWriteAs.asPolylines;
	  WritePolycurvesAs = eWriteAs.asSplines;
	  Flatten = eFlatten.ftNone;
	  SplitPolycurves = true;
	  SplitSplines = false;
	  Simplify = false;
	  NoDxfHeader = false;
	  FullLayerPath = true;
	  ColorMethod = eColorMethod.clrRGB;
	  PreserveArcNormals = true;
	  UseLwPolylines = false;
	}
	/// <summary>
	/// Any unmatched value, including an out-of-range cast int, falls to the vAC21 label, the same
	/// version the constructor picks as default.
	/// </summary>
	public static string VersionUIName(eVersion input)
	{
	  switch (input)
	  {
		case eVersion.vAC12:
		  return Localization.LocalizeString("Release 12", 1354);
		case eVersion.vAC13:
		  return Localization.LocalizeString("Release 13", 1355);
		case eVersion.vAC14:
		  return Localization.LocalizeString("Release 14", 1356);
		case eVersion.vAC15:
		  return Localization.LocalizeString("Acad 2000", 1357);
		case eVersion.vAC18:
		  return Localization.LocalizeString("Acad 2004", 1358);
		default:
		case eVersion.vAC21:
		  return Localization.LocalizeString("Acad 2007", 1359);
		case eVersion.vAC24:
		  return Localization.LocalizeString("Acad 2010", 1360);
		case eVersion.vAC27:
		  return Localization.LocalizeString("Acad 2013", 1361);
		case eVersion.vAC32:
		  return Localization.LocalizeString("Acad 2018", 1362);
	  }
	}
	/// <summary>
	/// Only five of the nine versions are offered. vAC13, vAC24, vAC27 and vAC32 are left out, so
	/// AcadVersionDropdownIndex reports 0, the vAC12 entry, when one of them is stored.
	/// </summary>
	public static List<eVersion> VersionsList()
	{
	  return new List<eVersion>() { eVersion.vAC12, eVersion.vAC14, eVersion.vAC15, eVersion.vAC18, eVersion.vAC21 };
	}
	/// <summary>
	/// With the default vAC21, the getter returns 4. A setter value outside 0..4 throws
	/// ArgumentOutOfRangeException from the List indexer instead of being clamped.
	/// </summary>
	public int AcadVersionDropdownIndex
	{
	  get {
		eVersion ver = AcadVersion;
		var items = VersionsList();
		for (int i = 0; i < items.Count; i++) {
		  if (ver == items[i]) return i;
		}
		return 0;
	  }
	  set {
		var items = VersionsList();
		AcadVersion = items[value];
	  }
	}
	public eVersion AcadVersion
	{
	  get;
	  set;
	}
	public string Name { get; set; }
	/// <summary>
	/// Labels are looked up with an English fallback string and a numeric localization id, and
	/// unmatched values fall back to "Lines".
	/// </summary>
	public static string WriteAsUIName(eWriteAs input)
	{
	  switch (input)
	  {
		default:
		case eWriteAs.asLines:
		  return Localization.LocalizeString("Lines", 1363);
		case eWriteAs.asArcs:
		  return Localization.LocalizeString("Arcs", 1364);
		case eWriteAs.asPolybulges:
		  return Localization.LocalizeString("Polylines w/bulge arcs", 1366);
		case eWriteAs.asPolylines:
		  return Localization.LocalizeString("Polylines", 1367);
		case eWriteAs.asSplines:
		  return Localization.LocalizeString("Splines", 1368);
		case eWriteAs.asCurves:
		  return Localization.LocalizeString("Curves", 1369);
		case eWriteAs.asMeshes:
		  return Localization.LocalizeString("Meshes", 1370);
		case eWriteAs.as3dFaces:
		  return Localization.LocalizeString("3dFaces", 1371);
		case eWriteAs.asAcisBody:
		  return Localization.LocalizeString("Solids", 1372);
		case eWriteAs.as3dPolylines:
		  return Localization.LocalizeString("3D Polylines", 1373);
	  }
	}
	/// <summary>
	/// asSplines is appended last and only for versions after vAC12, so the first three positions
	/// mean the same thing for every version. With vAC12 the list has 3 entries, otherwise 4.
	/// </summary>
	public static List<eWriteAs> WriteLinesAsList(eVersion ver)
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asLines);
	  rc.Add(eWriteAs.asPolylines);
	  rc.Add(eWriteAs.as3dPolylines);
	  if (ver > eVersion.vAC12) rc.Add(eWriteAs.asSplines);
	  return rc;
	}
	public int WriteLinesAsDropdownIndex
	{
	  // The list is rebuilt from the current AcadVersion, so a stored asSplines under vAC12 is not
	  // found and reports 0 (asLines) without changing WriteLinesAs.
	  get {
		eWriteAs value = WriteLinesAs;
		var items = WriteLinesAsList(AcadVersion);
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  // The list must be built for the same AcadVersion as the getter, or the position chosen in
	  // the UI would map to a different value.
	  set {
		var items = WriteLinesAsList(AcadVersion);
		WriteLinesAs = items[value];
	  }
	}
	public eWriteAs WriteLinesAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// Arc lists add asArcs and asPolybulges to the line choices. The default asArcs sits at
	/// position 1 for every version.
	/// </summary>
	public static List<eWriteAs> WriteArcsAsList(eVersion ver)
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asLines);
	  rc.Add(eWriteAs.asArcs);
	  rc.Add(eWriteAs.asPolylines);
	  rc.Add(eWriteAs.asPolybulges);
	  rc.Add(eWriteAs.as3dPolylines);
	  if (ver > eVersion.vAC12) rc.Add(eWriteAs.asSplines);
	  return rc;
	}
	public int WriteArcsAsDropdownIndex
	{
	  get {
		eWriteAs value = WriteArcsAs;
		var items = WriteArcsAsList(AcadVersion);
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WriteArcsAsList(AcadVersion);
		WriteArcsAs = items[value];
	  }
	}
	public eWriteAs WriteArcsAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// The contents match WriteLinesAsList. Under vAC12, asSplines, the choice that keeps a spline
	/// as a spline, is not offered.
	/// </summary>
	public static List<eWriteAs> WriteSplinesAsList(eVersion ver)
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asLines);
	  rc.Add(eWriteAs.asPolylines);
	  rc.Add(eWriteAs.as3dPolylines);
	  if (ver > eVersion.vAC12) rc.Add(eWriteAs.asSplines);
	  return rc;
	}
	public int WriteSplinesAsDropdownIndex
	{
	  get {
		eWriteAs value = WriteSplinesAs;
		var items = WriteSplinesAsList(AcadVersion);
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WriteSplinesAsList(AcadVersion);
		WriteSplinesAs = items[value];
	  }
	}
	public eWriteAs WriteSplinesAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// The contents are the same as the line and spline lists, again version-dependent only in the
	/// trailing asSplines entry.
	/// </summary>
	public static List<eWriteAs> WritePolylinesAsList(eVersion ver)
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asLines);
	  rc.Add(eWriteAs.asPolylines);
	  rc.Add(eWriteAs.as3dPolylines);
	  if (ver > eVersion.vAC12) rc.Add(eWriteAs.asSplines);
	  return rc;
	}
	public int WritePolylinesAsDropdownIndex
	{
	  get {
		eWriteAs value = WritePolylinesAs;
		var items = WritePolylinesAsList(AcadVersion);
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WritePolylinesAsList(AcadVersion);
		WritePolylinesAs = items[value];
	  }
	}
	public eWriteAs WritePolylinesAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// The constructor default for polycurves is asSplines, which is at position 4 for versions
	/// after vAC12. Under vAC12 it is absent, so the dropdown shows position 0 there.
	/// </summary>
	public static List<eWriteAs> WritePolycurvesAsList(eVersion ver)
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asLines);
	  rc.Add(eWriteAs.asPolylines);
	  rc.Add(eWriteAs.asPolybulges);
	  rc.Add(eWriteAs.as3dPolylines);
	  if (ver > eVersion.vAC12) rc.Add(eWriteAs.asSplines);
	  return rc;
	}
	public int WritePolycurvesAsDropdownIndex
	{
	  get {
		eWriteAs value = WritePolycurvesAs;
		var items = WritePolycurvesAsList(AcadVersion);
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WritePolycurvesAsList(AcadVersion);
		WritePolycurvesAs = items[value];
	  }
	}
	public eWriteAs WritePolycurvesAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// Surface choices do not depend on the version. The default asCurves maps to position 1.
	/// </summary>
	public static List<eWriteAs> WriteSurfacesAsList()
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asAcisBody);
	  rc.Add(eWriteAs.asCurves);
	  rc.Add(eWriteAs.asMeshes);
	  return rc;
	}
	public int WriteSurfacesAsDropdownIndex
	{
	  get {
		eWriteAs value = WriteSurfacesAs;
		var items = WriteSurfacesAsList();
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WriteSurfacesAsList();
		WriteSurfacesAs = items[value];
	  }
	}
	public eWriteAs WriteSurfacesAs
	{
	  get;
	  set;
	}
	/// <summary>
	/// Only two mesh choices exist. The default asMeshes maps to position 0, and any setter value
	/// other than 0 or 1 throws.
	/// </summary>
	public static List<eWriteAs> WriteMeshesAsList()
	{
	  var rc = new List<eWriteAs>();
	  rc.Add(eWriteAs.asMeshes);
	  rc.Add(eWriteAs.as3dFaces);
	  return rc;
	}
	public int WriteMeshesAsDropdownIndex
	{
	  get {
		eWriteAs value = WriteMeshesAs;
		var items = WriteMeshesAsList();
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = WriteMeshesAsList();
		WriteMeshesAs = items[value];
	  }
	}
	public eWriteAs WriteMeshesAs
	{
	  get;
	  set;
	}
	public bool SplitPolycurves
	{
	  get;
	  set;
	}
	public bool SplitSplines
	{
	  get;
	  set;
	}
	public bool CurveUseMaxAngle
	{
	  get;
	  set;
	}
	public double CurveMaxAngleDegrees
	{
	  get;
	  set;
	}
	public bool CurveUseChordHeight
	{
	  get;
	  set;
	}
	public double CurveChordHeight
	{
	  get;
	  set;
	}
	public bool CurveUseSegmentLength
	{
	  get;
	  set;
	}
	public double CurveSegmentLength
	{
	  get;
	  set;
	}
	/// <summary>
	/// Position 0 means true. Any other int, not just 1, sets FullLayerPath to false, so a value of
	/// 5 yields false and the getter then reports 1.
	/// </summary>
	public int FullLayerPathIndex
	{
	  get {
		return FullLayerPath ? 0 : 1;
	  }
	  set {
		FullLayerPath = (value == 0);
	  }
	}
	public bool FullLayerPath
	{
	  get;
	  set;
	}
	public bool NoDxfHeader
	{
	  get;
	  set;
	}
	public bool Simplify
	{
	  get;
	  set;
	}
	public double SimplifyTolerance
	{
	  get;
	  set;
	}
	public double MinPointDistance
	{
	  get;
	  set;
	}
	/// <summary>
	/// Any undefined value gets the "Do not project" label, matching the ftNone default.
	/// </summary>
	public static string FlattenUIName(eFlatten input)
	{
	  switch (input)
	  {
		default:
		case eFlatten.ftNone:
		  return Localization.LocalizeString("Do not project", 1374);
		case eFlatten.ftCplane:
		  return Localization.LocalizeString("CPlane", 1375);
		case eFlatten.ftView:
		  return Localization.LocalizeString("View", 1376);
	  }
	}
	/// <summary>
	/// The order matches the enum declaration, so each position equals the enum's underlying value.
	/// For example, ftView is 2 at position 2.
	/// </summary>
	public static List<eFlatten> FlattenList()
	{
	  return new List<eFlatten>() { eFlatten.ftNone, eFlatten.ftCplane, eFlatten.ftView };
	}
	public int FlattenDropdownIndex
	{
	  get {
		eFlatten value = Flatten;
		var items = FlattenList();
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = FlattenList();
		Flatten = items[value];
	  }
	}
	public eFlatten Flatten { get; set; }
	public bool IsDefault
	{
	  get;
	  set;
	}
	/// <summary>
	/// This uses the same inverted mapping as FullLayerPathIndex: 0 means true, and any other value
	/// means false.
	/// </summary>
	public int PreserveArcNormalsIndex
	{
	  get {
		return PreserveArcNormals ? 0 : 1;
	  }
	  set {
		PreserveArcNormals = (value == 0);
	  }
	}
	public bool PreserveArcNormals
	{
	  get;
	  set;
	}
	public bool UseLwPolylines
	{
	  get;
	  set;
	}
	/// <summary>
	/// The default clrRGB is at position 1, and clrACI is at position 0.
	/// </summary>
	public static List<eColorMethod> ColorMethodList()
	{
	  var rc = new List<eColorMethod>();
	  rc.Add(eColorMethod.clrACI);
	  rc.Add(eColorMethod.clrRGB);
	  return rc;
	}
	public int ColorMethodIndex
	{
	  get {
		eColorMethod value = ColorMethod;
		var items = ColorMethodList();
		for (int i = 0; i < items.Count; i++) {
		  if (value == items[i]) return i;
		}
		return 0;

	  }
	  set {
		var items = ColorMethodList();
		ColorMethod = items[value];
	  }
	}
	public eColorMethod ColorMethod
	{
	  get;
	  set;
	}
	/// <summary>
	/// Returns false when no settings object is passed or Name is null or empty, and true
	/// otherwise.
	/// </summary>
	public bool WriteToSettings(Rhino.PersistentSettings optionsettings)
	{
	  if (null == optionsettings || string.IsNullOrEmpty(Name))
		return false;
	  return true;
	}

	/// <summary>
	/// The same localized "Default" string can be compared against or assigned to Name for the
	/// built-in entry.
	/// </summary>
	public static string LocalizedDefaultName()
	{
	  return Localization.LocalizeString("Default", 1377);
	}

	/// <summary>
	/// Index and SortIndex start at -1 in the constructor, a value that no list position can have,
	/// until a caller assigns them.
	/// </summary>
	public int Index { get; set; }
	public int SortIndex { get; set; }
	public bool Deleted {get;set;}
  }

}
