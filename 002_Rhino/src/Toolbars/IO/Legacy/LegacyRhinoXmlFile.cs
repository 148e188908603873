/*
 * Plain data models for legacy Rhino XML files: a shared base with identity, version, platform and
 * name; an .rui file with per-kind registers; and a workspace file with registers plus its file
 * references. Every register and list is created per instance and exposed get-only, so readers
 * fill them in place rather than replacing them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Rhino.Toolbars.IO.Legacy;

internal abstract class LegacyRhinoXmlFile
{
	public Guid Id { get; set; } = Guid.Empty;

	public Version Version { get; set; } = new Version(0, 0, 0, 0);

	public LegacyXmlFilePlatform PlatformCreatedOn { get; set; } = LegacyXmlFilePlatform.None;

	public Version CreatedOnRhinoVersion { get; set; } = new Version(0, 0, 0, 0);

	public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

	public string OriginalPath { get; set; } = string.Empty;
}

internal class LegacyRuiFile : LegacyRhinoXmlFile
{
	public Guid SidebarOne { get; set; }
	public Guid PlugInId { get; set; }

	/// <summary>
	/// Shows only the file name part of OriginalPath; the fallback text appears only when
	/// GetFileName returns null.
	/// </summary>
	public override string ToString() => Path.GetFileName(OriginalPath) ?? "<Unknown>";

	public LegacyExtendedMenuRegister ExtendedMenuRegister { get; } = new ();
	public LegacyMenuRegister MenuRegister { get; } = new ();
	public LegacyToolbarRegister ToolbarRegister { get; } = new ();
	public LegacyToolbarGroupRegister ToolbarGroupsRegister { get; } = new ();
	public LegacyIconRegister IconRegister { get; } = new ();
	public LegacyMacroRegister MacroRegister { get; } = new ();
	public LegacyScriptRegister ScriptRegister { get; }= new ();

	public bool Localize {get;set;} = false;

	public LegacyLocale DefaultLanguage {get;set;} = LegacyLocale.English_US;
	public int DpiScale {get;set;} = 100;
}


internal class LegacyWorkspaceFile : LegacyRhinoXmlFile
{
	public LegacyExtendedMenuRegister ExtendedMenuRegister { get; }= new ();
	public LegacyMenuRegister MenuRegister { get; }= new ();
	public LegacyIconRegister IconRegister { get; }= new ();
	public LegacyMacroRegister MacroRegister { get; }= new ();
	public LegacyDockBarRegister DockBarRegister { get; }= new ();
	public LegacyLastCollectionPanelWasInRegister LastCollectionPanelWasInRegister { get; }= new ();
	/// <summary>
	/// Files lists the referenced .rui files by Id, source and path.
	/// </summary>
	public List<LegacyRuiFileReference> Files { get; }= new ();
	public LegacyDockSitesRegister DockSites { get; }= new ();
	public List<LegacyReferencedRuiFile> ReferencedFiles { get; }= new ();
}

/// <summary>
/// One entry in a workspace's file list: the referenced file's Id, where it came from, and its
/// path, which is empty by default.
/// </summary>
internal class LegacyRuiFileReference
{
	public Guid Id { get; set; }
	public LegacySource Source { get; set; } = LegacySource.None;
	public string Path { get; set; } = string.Empty;
}
