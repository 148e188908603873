/*
 * Maps C# property names to fixed resource path strings for image files: SVG and PNG icons for
 * tabs, license discovery screens, commands, workspaces, layer states and object manager nodes.
 * Each member is a static, get-only, expression-bodied property that returns one string literal.
 * The literal joins the root Rhino.UI.Resources, an optional folder segment (tabs,
 * LicenseDiscovery or svg) and the file name with its extension, all separated by dots. No state
 * is held and nothing here opens, loads or checks a file, so members can be read in any order and
 * from any thread.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// The name is the folder segment with a capital first letter, an underscore, then the file
    /// stem and the extension: tabs plus TabSun.svg gives Tabs_TabSunSvg. These are properties, not
    /// const fields, so a caller's compiled code reads the literal at run time instead of holding a
    /// copy of it.
    /// </summary>
    public static string Tabs_TabSunSvg => "Rhino.UI.Resources.tabs.TabSun.svg";

    public static string Tabs_TabTexturesSvg => "Rhino.UI.Resources.tabs.TabTextures.svg";

    /// <summary>
    /// Default, Info, Serious and Warning notification icons differ only in the stem, and all four
    /// sit in the tabs folder. The Notifications prefix is part of the file stem, not a folder of
    /// its own.
    /// </summary>
    public static string Tabs_NotificationsDefaultSvg => "Rhino.UI.Resources.tabs.NotificationsDefault.svg";

    public static string Tabs_NotificationsInfoSvg => "Rhino.UI.Resources.tabs.NotificationsInfo.svg";

    public static string Tabs_NotificationsSeriousSvg => "Rhino.UI.Resources.tabs.NotificationsSerious.svg";

    public static string Tabs_NotificationsWarningSvg => "Rhino.UI.Resources.tabs.NotificationsWarning.svg";

    /// <summary>
    /// Tabs_PropertiesSvg returns tabs.Properties.svg. PropertiesSvgPropertiesSvg further down
    /// returns the root-level Properties.svg, so the two are distinct paths despite the shared
    /// stem.
    /// </summary>
    public static string Tabs_PropertiesSvg => "Rhino.UI.Resources.tabs.Properties.svg";

    public static string Tabs_TabCalculatorSvg => "Rhino.UI.Resources.tabs.TabCalculator.svg";

    public static string Tabs_TabDisplaySvg => "Rhino.UI.Resources.tabs.TabDisplay.svg";

    public static string Tabs_TabHelpSvg => "Rhino.UI.Resources.tabs.TabHelp.svg";

    public static string Tabs_TabNamedViewsSvg => "Rhino.UI.Resources.tabs.TabNamedViews.svg";

    public static string Tabs_TabNotesSvg => "Rhino.UI.Resources.tabs.TabNotes.svg";

    public static string Tabs_TabRPNCalculatorSvg => "Rhino.UI.Resources.tabs.TabRPNCalculator.svg";

    public static string Tabs_TabTutorialsSvg => "Rhino.UI.Resources.tabs.TabTutorials.svg";

    public static string Tabs_TabWebBrowserSvg => "Rhino.UI.Resources.tabs.TabWebBrowser.svg";

    public static string Tabs_TabObjectManagerSvg => "Rhino.UI.Resources.tabs.TabObjectManager.svg";

    /// <summary>
    /// Hyphenated file names become camelCase in the name, with the extension appended:
    /// another-key.png turns into anotherKey plus Png. The LicenseDiscovery folder segment keeps
    /// its capitals in both the literal and the name.
    /// </summary>
    public static string LicenseDiscovery_anotherKeyPng => "Rhino.UI.Resources.LicenseDiscovery.another-key.png";

    public static string LicenseDiscovery_assignToAccountPng => "Rhino.UI.Resources.LicenseDiscovery.assign-to-account.png";

    public static string LicenseDiscovery_assignToComputerPng => "Rhino.UI.Resources.LicenseDiscovery.assign-to-computer.png";

    public static string LicenseDiscovery_emailIconPng => "Rhino.UI.Resources.LicenseDiscovery.email-icon.png";

    public static string LicenseDiscovery_enterAnotherKey2xPng => "Rhino.UI.Resources.LicenseDiscovery.enter-another-key@2x.png";

    public static string LicenseDiscovery_enterAnotherKey8xPng => "Rhino.UI.Resources.LicenseDiscovery.enter-another-key@8x.png";

    public static string LicenseDiscovery_enterLicenseKeyPng => "Rhino.UI.Resources.LicenseDiscovery.enter-license-key.png";

    public static string LicenseDiscovery_enterPreviousLicenseKeyPng => "Rhino.UI.Resources.LicenseDiscovery.enter-previous-license-key.png";

    public static string LicenseDiscovery_errorIconPng => "Rhino.UI.Resources.LicenseDiscovery.error-icon.png";

    public static string LicenseDiscovery_genericErrorIconPng => "Rhino.UI.Resources.LicenseDiscovery.generic-error-icon.png";

    public static string LicenseDiscovery_invalidLicensePng => "Rhino.UI.Resources.LicenseDiscovery.invalid-license.png";

    public static string LicenseDiscovery_licenseFoundPng => "Rhino.UI.Resources.LicenseDiscovery.license-found.png";

    public static string LicenseDiscovery_licenseInUsePng => "Rhino.UI.Resources.LicenseDiscovery.license-in-use.png";

    public static string LicenseDiscovery_loginPng => "Rhino.UI.Resources.LicenseDiscovery.login.png";

    public static string LicenseDiscovery_notFoundPng => "Rhino.UI.Resources.LicenseDiscovery.not-found.png";

    public static string LicenseDiscovery_previousLicenseArrowPng => "Rhino.UI.Resources.LicenseDiscovery.previous-license-arrow.png";

    public static string LicenseDiscovery_readyToAssignPng => "Rhino.UI.Resources.LicenseDiscovery.ready-to-assign.png";

    public static string LicenseDiscovery_readyToMovePng => "Rhino.UI.Resources.LicenseDiscovery.ready-to-move.png";

    public static string LicenseDiscovery_readyToValidatePng => "Rhino.UI.Resources.LicenseDiscovery.ready-to-validate.png";

    public static string LicenseDiscovery_searchingPng => "Rhino.UI.Resources.LicenseDiscovery.searching.png";

    /// <summary>
    /// sendemail is one lowercase word in the file name, so the name keeps it as sendemail. Compare
    /// email-icon, whose hyphen turns it into emailIcon.
    /// </summary>
    public static string LicenseDiscovery_sendemailPng => "Rhino.UI.Resources.LicenseDiscovery.sendemail.png";

    public static string LicenseDiscovery_wrongEmailPng => "Rhino.UI.Resources.LicenseDiscovery.wrong-email.png";

    public static string LicenseDiscovery_zooIconPng => "Rhino.UI.Resources.LicenseDiscovery.zoo-icon.png";

    /// <summary>
    /// zoo.png and zoo-icon.png are separate files, and each one also has an SVG entry in the block
    /// below.
    /// </summary>
    public static string LicenseDiscovery_zooPng => "Rhino.UI.Resources.LicenseDiscovery.zoo.png";

    public static string LicenseDiscovery_assignToAccountSvg => "Rhino.UI.Resources.LicenseDiscovery.assign-to-account.svg";

    public static string LicenseDiscovery_assignToComputerSvg => "Rhino.UI.Resources.LicenseDiscovery.assign-to-computer.svg";

    public static string LicenseDiscovery_emailIconSvg => "Rhino.UI.Resources.LicenseDiscovery.email-icon.svg";

    public static string LicenseDiscovery_emailSvg => "Rhino.UI.Resources.LicenseDiscovery.email.svg";

    public static string LicenseDiscovery_enterAnotherKeySvg => "Rhino.UI.Resources.LicenseDiscovery.enter-another-key.svg";

    public static string LicenseDiscovery_enterLicenseKeySvg => "Rhino.UI.Resources.LicenseDiscovery.enter-license-key.svg";

    public static string LicenseDiscovery_enterPreviousLicenseKeySvg => "Rhino.UI.Resources.LicenseDiscovery.enter-previous-license-key.svg";

    public static string LicenseDiscovery_errorIconSvg => "Rhino.UI.Resources.LicenseDiscovery.error-icon.svg";

    public static string LicenseDiscovery_genericErrorIconSvg => "Rhino.UI.Resources.LicenseDiscovery.generic-error-icon.svg";

    public static string LicenseDiscovery_invalidLicenseSvg => "Rhino.UI.Resources.LicenseDiscovery.invalid-license.svg";

    public static string LicenseDiscovery_licenseFoundSvg => "Rhino.UI.Resources.LicenseDiscovery.license-found.svg";

    public static string LicenseDiscovery_licenseInUseSvg => "Rhino.UI.Resources.LicenseDiscovery.license-in-use.svg";

    public static string LicenseDiscovery_loginSvg => "Rhino.UI.Resources.LicenseDiscovery.login.svg";

    public static string LicenseDiscovery_notFoundSvg => "Rhino.UI.Resources.LicenseDiscovery.not-found.svg";

    public static string LicenseDiscovery_previousLicenseArrowSvg => "Rhino.UI.Resources.LicenseDiscovery.previous-license-arrow.svg";

    public static string LicenseDiscovery_readyToAssignSvg => "Rhino.UI.Resources.LicenseDiscovery.ready-to-assign.svg";

    public static string LicenseDiscovery_readyToMoveSvg => "Rhino.UI.Resources.LicenseDiscovery.ready-to-move.svg";

    public static string LicenseDiscovery_readyToValidateSvg => "Rhino.UI.Resources.LicenseDiscovery.ready-to-validate.svg";

    public static string LicenseDiscovery_searchingSvg => "Rhino.UI.Resources.LicenseDiscovery.searching.svg";

    public static string LicenseDiscovery_sendemailSvg => "Rhino.UI.Resources.LicenseDiscovery.sendemail.svg";

    public static string LicenseDiscovery_wrongEmailSvg => "Rhino.UI.Resources.LicenseDiscovery.wrong-email.svg";

    public static string LicenseDiscovery_zooIconSvg => "Rhino.UI.Resources.LicenseDiscovery.zoo-icon.svg";

    public static string LicenseDiscovery_zooSvg => "Rhino.UI.Resources.LicenseDiscovery.zoo.svg";

    /// <summary>
    /// These LicenseDiscovery entries follow the SVG block and mix PNG with SVG, so the list is not
    /// sorted by type or stem. Find an icon by its name, not by its position.
    /// </summary>
    public static string LicenseDiscovery_emailPng => "Rhino.UI.Resources.LicenseDiscovery.email.png";

    public static string LicenseDiscovery_removeLicenseKeyPng => "Rhino.UI.Resources.LicenseDiscovery.remove-license-key.png";

    public static string LicenseDiscovery_removeLicenseKeySvg => "Rhino.UI.Resources.LicenseDiscovery.remove-license-key.svg";

    /// <summary>
    /// validation-success exists in both formats, like remove-license-key just above and logout
    /// just below.
    /// </summary>
    public static string LicenseDiscovery_validationSuccessPng => "Rhino.UI.Resources.LicenseDiscovery.validation-success.png";

    public static string LicenseDiscovery_validationSuccessSvg => "Rhino.UI.Resources.LicenseDiscovery.validation-success.svg";

    public static string LicenseDiscovery_enterAnotherKeyPng => "Rhino.UI.Resources.LicenseDiscovery.enter-another-key.png";

    public static string LicenseDiscovery_logoutPng => "Rhino.UI.Resources.LicenseDiscovery.logout.png";

    public static string LicenseDiscovery_logoutSvg => "Rhino.UI.Resources.LicenseDiscovery.logout.svg";

    /// <summary>
    /// Entries in the lowercase svg folder get the Svg_ prefix followed by the file stem as
    /// written, so PackSubDFaces.svg gives Svg_PackSubDFacesSvg.
    /// </summary>
    public static string Svg_PackSubDFacesSvg => "Rhino.UI.Resources.svg.PackSubDFaces.svg";

    public static string Svg_SelDimAngularSvg => "Rhino.UI.Resources.svg.SelDimAngular.svg";

    public static string Svg_SelDimCentermarkSvg => "Rhino.UI.Resources.svg.SelDimCentermark.svg";

    public static string Svg_SelDimLinearSvg => "Rhino.UI.Resources.svg.SelDimLinear.svg";

    public static string Svg_SelDimOrdinateSvg => "Rhino.UI.Resources.svg.SelDimOrdinate.svg";

    public static string Svg_SetPerFaceColorByFacePackSvg => "Rhino.UI.Resources.svg.SetPerFaceColorByFacePack.svg";

    public static string Svg_ArcVisionHelpSvg => "Rhino.UI.Resources.svg.ArcVisionHelp.svg";

    public static string Svg_AvailSvg => "Rhino.UI.Resources.svg.Avail.svg";

    public static string Svg_MassPopulateSvg => "Rhino.UI.Resources.svg.MassPopulate.svg";

    /// <summary>
    /// System.Obsolete with only a message makes any use of this property compile with warning
    /// CS0618 showing that message, not an error. The getter still returns its literal unchanged.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarBooleansSvg => "Rhino.UI.Resources.svg.PlanarBooleans.svg";

    public static string Svg_PluginHelpSvg => "Rhino.UI.Resources.svg.PluginHelp.svg";

    /// <summary>
    /// RPC stems keep their mixed casing from the file names: RPCAbout and RPCMassEdit against
    /// RpcOpenProp. The literal, not a casing rule, gives the exact text.
    /// </summary>
    public static string Svg_RPCAboutSvg => "Rhino.UI.Resources.svg.RPCAbout.svg";

    public static string Svg_RPCMassEditSvg => "Rhino.UI.Resources.svg.RPCMassEdit.svg";

    public static string Svg_RpcOpenPropSvg => "Rhino.UI.Resources.svg.RpcOpenProp.svg";

    public static string Svg_RPCSiteSvg => "Rhino.UI.Resources.svg.RPCSite.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDUnfriendSvg => "Rhino.UI.Resources.svg.SubDUnfriend.svg";

    public static string Svg_MergeMaterialsSvg => "Rhino.UI.Resources.svg.MergeMaterials.svg";

    public static string Svg_RPCAvailAppSvg => "Rhino.UI.Resources.svg.RPCAvailApp.svg";

    public static string Svg_SelFontUseSvg => "Rhino.UI.Resources.svg.SelFontUse.svg";

    /// <summary>
    /// RadiateSvg and RadiateFindSvg point into the svg folder but lack the Svg_ prefix. A name's
    /// prefix therefore doesn't reliably tell which folder its literal names.
    /// </summary>
    public static string RadiateSvg => "Rhino.UI.Resources.svg.Radiate.svg";

    public static string RadiateFindSvg => "Rhino.UI.Resources.svg.RadiateFind.svg";

    /// <summary>
    /// Pin and unpin icons in the tabs folder each come as a Hot and a Normal pair, four entries in
    /// all.
    /// </summary>
    public static string Tabs_PushPinHotSvg => "Rhino.UI.Resources.tabs.PushPinHot.svg";

    public static string Tabs_PushPinNormalSvg => "Rhino.UI.Resources.tabs.PushPinNormal.svg";

    public static string Tabs_PushPinUnpinHotSvg => "Rhino.UI.Resources.tabs.PushPinUnpinHot.svg";

    public static string Tabs_PushPinUnpinNormalSvg => "Rhino.UI.Resources.tabs.PushPinUnpinNormal.svg";

    /// <summary>
    /// The following entries have no folder segment, so the literal is the root plus the file name:
    /// Delete.svg becomes Rhino.UI.Resources.Delete.svg. Many come paired with a Gray variant, such
    /// as Delete with DeleteGray or Open with OpenGray.
    /// </summary>
    public static string DeleteSvg => "Rhino.UI.Resources.Delete.svg";

    public static string DeleteGraySvg => "Rhino.UI.Resources.DeleteGray.svg";

    /// <summary>
    /// This name repeats its stem and extension, yet the literal is the plain root File.svg. The
    /// same holds for HelpSvgHelpSvg, LayerSvgLayerSvg, PropertiesSvgPropertiesSvg and
    /// LockSvgLockSvg.
    /// </summary>
    public static string FileSvgFileSvg => "Rhino.UI.Resources.File.svg";

    public static string HelpSvgHelpSvg => "Rhino.UI.Resources.Help.svg";

    public static string LayerSvgLayerSvg => "Rhino.UI.Resources.Layer.svg";

    public static string LayerStateSvg => "Rhino.UI.Resources.LayerState.svg";

    public static string OpenSvg => "Rhino.UI.Resources.Open.svg";

    public static string OpenGraySvg => "Rhino.UI.Resources.OpenGray.svg";

    public static string PropertiesSvgPropertiesSvg => "Rhino.UI.Resources.Properties.svg";

    public static string RestoreSvg => "Rhino.UI.Resources.Restore.svg";

    public static string RestoreGraySvg => "Rhino.UI.Resources.RestoreGray.svg";

    public static string SaveSvg => "Rhino.UI.Resources.Save.svg";

    public static string SaveGraySvg => "Rhino.UI.Resources.SaveGray.svg";

    public static string CheckSvg => "Rhino.UI.Resources.Check.svg";

    public static string DocumentSvg => "Rhino.UI.Resources.Document.svg";

    public static string DocumentGraySvg => "Rhino.UI.Resources.DocumentGray.svg";

    public static string DocumentsSvg => "Rhino.UI.Resources.Documents.svg";

    public static string DocumentsGraySvg => "Rhino.UI.Resources.DocumentsGray.svg";

    public static string DownSvg => "Rhino.UI.Resources.Down.svg";

    public static string DownGraySvg => "Rhino.UI.Resources.DownGray.svg";

    /// <summary>
    /// HalfLock, HalfOff, Lock, Unlock, On and Off have no Gray counterpart in this list, unlike
    /// the Document, Down, Left, Up and menu icons around them.
    /// </summary>
    public static string HalfLockSvg => "Rhino.UI.Resources.HalfLock.svg";

    public static string HalfOffSvg => "Rhino.UI.Resources.HalfOff.svg";

    public static string LayoutMenuSvg => "Rhino.UI.Resources.LayoutMenu.svg";

    public static string LayoutMenuGraySvg => "Rhino.UI.Resources.LayoutMenuGray.svg";

    public static string LeftSvg => "Rhino.UI.Resources.Left.svg";

    public static string LeftGraySvg => "Rhino.UI.Resources.LeftGray.svg";

    public static string LockSvgLockSvg => "Rhino.UI.Resources.Lock.svg";

    public static string OffSvg => "Rhino.UI.Resources.Off.svg";

    public static string OnSvg => "Rhino.UI.Resources.On.svg";

    public static string ToolsMenuSvg => "Rhino.UI.Resources.ToolsMenu.svg";

    public static string ToolsMenuGraySvg => "Rhino.UI.Resources.ToolsMenuGray.svg";

    public static string UpSvg => "Rhino.UI.Resources.Up.svg";

    public static string UpGraySvg => "Rhino.UI.Resources.UpGray.svg";

    public static string UnlockSvg => "Rhino.UI.Resources.Unlock.svg";

    public static string Svg_BatchRenderNamedViewsSvg => "Rhino.UI.Resources.svg.BatchRenderNamedViews.svg";

    public static string Svg_ExtractOriginalCaptivesSvg => "Rhino.UI.Resources.svg.ExtractOriginalCaptives.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UngroupAllNestedSvg => "Rhino.UI.Resources.svg.UngroupAllNested.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddSnapToSubDObjectSvg => "Rhino.UI.Resources.svg.Add SnapToSubDObject.svg";

    public static string Svg_RemoveSymmetrySvg => "Rhino.UI.Resources.svg.RemoveSymmetry.svg";

    public static string Svg_SetDimensionLayerSvg => "Rhino.UI.Resources.svg.SetDimensionLayer.svg";

    public static string Svg_SubDRevolveSvg => "Rhino.UI.Resources.svg.SubDRevolve.svg";

    /// <summary>
    /// Underscores in file stems are dropped and each following word is capitalized:
    /// Block_Add_missing_block_attribute_keys gives Svg_BlockAddMissingBlockAttributeKeys.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockAddMissingBlockAttributeKeysSvg => "Rhino.UI.Resources.svg.Block_Add_missing_block_attribute_keys.svg";

    public static string Svg_FileOpenSvg => "Rhino.UI.Resources.svg.File_Open.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RenderToolsEdgeSofteningSvg => "Rhino.UI.Resources.svg.Render_Tools_Edge_Softening.svg";

    public static string Svg_RibbonOffsetSvg => "Rhino.UI.Resources.svg.RibbonOffset.svg";

    public static string Svg_ShowSelectedInDetailSvg => "Rhino.UI.Resources.svg.ShowSelectedInDetail.svg";

    /// <summary>
    /// Solid_Boolean_union gives SolidBooleanUnion under the same underscore rule. File_Open above
    /// gives Svg_FileOpenSvg, which is separate from the root Open.svg.
    /// </summary>
    public static string Svg_SolidBooleanUnionSvg => "Rhino.UI.Resources.svg.Solid_Boolean_union.svg";

    public static string Svg_SolidShellSvg => "Rhino.UI.Resources.svg.Solid_Shell.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StandardGrasshopperSvg => "Rhino.UI.Resources.svg.Standard_Grasshopper.svg";

    public static string Svg_TextureMappingUnwrapSvg => "Rhino.UI.Resources.svg.TextureMappingUnwrap.svg";

    public static string Svg_ShowLayersInDetailSvg => "Rhino.UI.Resources.svg.ShowLayersInDetail.svg";

    /// <summary>
    /// The literals deleteX.svg, link.svg and unlink.svg start in lowercase while their names are
    /// capitalized. The casing in the literal and the casing in the name can differ.
    /// </summary>
    public static string DeleteXSvg => "Rhino.UI.Resources.deleteX.svg";

    public static string LinkSvg => "Rhino.UI.Resources.link.svg";

    public static string UnlinkSvg => "Rhino.UI.Resources.unlink.svg";

    /// <summary>
    /// MRToolPaletteAppPref.png is one of the few root-level PNGs. The others are the layer_ files
    /// below.
    /// </summary>
    public static string MRToolPaletteAppPrefPng => "Rhino.UI.Resources.MRToolPaletteAppPref.png";

    public static string Svg_SketchConstraintsSvg => "Rhino.UI.Resources.svg.Sketch_Constraints.svg";

    /// <summary>
    /// The snake_case files restore_workspace, update_workspace and workspaces_panel become
    /// PascalCase names with the extension appended.
    /// </summary>
    public static string RestoreWorkspaceSvg => "Rhino.UI.Resources.restore_workspace.svg";

    public static string UpdateWorkspaceSvg => "Rhino.UI.Resources.update_workspace.svg";

    public static string WorkspacesPanelSvg => "Rhino.UI.Resources.workspaces_panel.svg";

    /// <summary>
    /// The layer state PNGs sit at the root with lowercase snake_case stems. The _persist variants
    /// are separate files, and only unlocked and visible have one. The SVG counterparts are the
    /// ObjectManager_Layer_ entries further down.
    /// </summary>
    public static string LayerCurrentPng => "Rhino.UI.Resources.layer_current.png";

    public static string LayerHiddenPng => "Rhino.UI.Resources.layer_hidden.png";

    public static string LayerLockedPng => "Rhino.UI.Resources.layer_locked.png";

    public static string LayerUnlockedPng => "Rhino.UI.Resources.layer_unlocked.png";

    public static string LayerUnlockedPersistPng => "Rhino.UI.Resources.layer_unlocked_persist.png";

    public static string LayerVisiblePng => "Rhino.UI.Resources.layer_visible.png";

    public static string LayerVisiblePersistPng => "Rhino.UI.Resources.layer_visible_persist.png";

    public static string Svg_ConstraintsAddNewSvg => "Rhino.UI.Resources.svg.Constraints_Add_New.svg";

    /// <summary>
    /// Object manager icons live in the svg folder under an ObjectManager_ stem. The underscores
    /// are removed in the name, so ObjectManager_Blocks_Gray.svg gives
    /// Svg_ObjectManagerBlocksGraySvg. Collection icons such as Blocks, Groups and Layers have a
    /// Gray variant, while single-item icons such as Block or Group have none.
    /// </summary>
    public static string Svg_ObjectManagerApplicationSvg => "Rhino.UI.Resources.svg.ObjectManager_Application.svg";

    public static string Svg_ObjectManagerBlockSvg => "Rhino.UI.Resources.svg.ObjectManager_Block.svg";

    /// <summary>
    /// This returns ObjectManager_BlockInstance.svg.
    /// Svg_ObjectManagerBlockInstanceSvgSvg_ObjectManagerBlockInstanceSvg near the end returns
    /// ObjectManager_Block_instance.svg, which differs by an underscore and a lowercase i, so the
    /// two are separate paths.
    /// </summary>
    public static string Svg_ObjectManagerBlockInstanceSvg => "Rhino.UI.Resources.svg.ObjectManager_BlockInstance.svg";

    public static string Svg_ObjectManagerBlocksSvg => "Rhino.UI.Resources.svg.ObjectManager_Blocks.svg";

    public static string Svg_ObjectManagerBlocksGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Blocks_Gray.svg";

    public static string Svg_ObjectManagerDocumentSvg => "Rhino.UI.Resources.svg.ObjectManager_Document.svg";

    public static string Svg_ObjectManagerEnvironmentsSvg => "Rhino.UI.Resources.svg.ObjectManager_Environments.svg";

    public static string Svg_ObjectManagerEnvironmentsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Environments_Gray.svg";

    public static string Svg_ObjectManagerGroupSvg => "Rhino.UI.Resources.svg.ObjectManager_Group.svg";

    public static string Svg_ObjectManagerGroupMemberSvg => "Rhino.UI.Resources.svg.ObjectManager_GroupMember.svg";

    public static string Svg_ObjectManagerGroupsSvg => "Rhino.UI.Resources.svg.ObjectManager_Groups.svg";

    public static string Svg_ObjectManagerGroupsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Groups_Gray.svg";

    public static string Svg_ObjectManagerLayerSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer.svg";

    public static string Svg_ObjectManagerLayersSvg => "Rhino.UI.Resources.svg.ObjectManager_Layers.svg";

    public static string Svg_ObjectManagerLayersGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Layers_Gray.svg";

    /// <summary>
    /// The layer state suffixes current, hidden, locked, unlocked and visible are lowercase in the
    /// literals but capitalized in the names. Of these, locked, unlocked and visible also have
    /// _gray variants, and those end in lowercase gray, unlike the _Gray of the collection icons.
    /// </summary>
    public static string Svg_ObjectManagerLayerCurrentSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_current.svg";

    public static string Svg_ObjectManagerLayerHiddenSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_hidden.svg";

    public static string Svg_ObjectManagerLayerLockedSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_locked.svg";

    public static string Svg_ObjectManagerLayerLockedGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_locked_gray.svg";

    public static string Svg_ObjectManagerLayerUnlockedSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_unlocked.svg";

    public static string Svg_ObjectManagerLayerUnlockedGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_unlocked_gray.svg";

    public static string Svg_ObjectManagerLayerVisibleSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_visible.svg";

    public static string Svg_ObjectManagerLayerVisibleGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_visible_gray.svg";

    public static string Svg_ObjectManagerLightSvg => "Rhino.UI.Resources.svg.ObjectManager_Light.svg";

    public static string Svg_ObjectManagerLightsSvg => "Rhino.UI.Resources.svg.ObjectManager_Lights.svg";

    public static string Svg_ObjectManagerLightsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Lights_Gray.svg";

    public static string Svg_ObjectManagerMaterialsSvg => "Rhino.UI.Resources.svg.ObjectManager_Materials.svg";

    public static string Svg_ObjectManagerMaterialsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Materials_Gray.svg";

    /// <summary>
    /// NamedViews has no Gray variant, unlike the neighbouring collection icons for Materials,
    /// Objects, Textures and Views.
    /// </summary>
    public static string Svg_ObjectManagerNamedViewsSvg => "Rhino.UI.Resources.svg.ObjectManager_NamedViews.svg";

    public static string Svg_ObjectManagerObjectSvg => "Rhino.UI.Resources.svg.ObjectManager_Object.svg";

    public static string Svg_ObjectManagerObjectsSvg => "Rhino.UI.Resources.svg.ObjectManager_Objects.svg";

    public static string Svg_ObjectManagerObjectsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Objects_Gray.svg";

    public static string Svg_ObjectManagerTexturesSvg => "Rhino.UI.Resources.svg.ObjectManager_Textures.svg";

    public static string Svg_ObjectManagerTexturesGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Textures_Gray.svg";

    public static string Svg_ObjectManagerViewSvg => "Rhino.UI.Resources.svg.ObjectManager_View.svg";

    public static string Svg_ObjectManagerViewsSvg => "Rhino.UI.Resources.svg.ObjectManager_Views.svg";

    public static string Svg_ObjectManagerViewsGraySvg => "Rhino.UI.Resources.svg.ObjectManager_Views_Gray.svg";

    /// <summary>
    /// Svg_ObjectManagerBlockInstanceSvgSvg_ObjectManagerBlockInstanceSvg returns the
    /// Block_instance file. The entries after it use snake_case object-type stems from the same
    /// ObjectManager_ series.
    /// </summary>
    public static string Svg_ObjectManagerBlockInstanceSvgSvg_ObjectManagerBlockInstanceSvg => "Rhino.UI.Resources.svg.ObjectManager_Block_instance.svg";

    /// <summary>
    /// Clipping_plane becomes ClippingPlane in the name, following the underscore rule used
    /// throughout the svg folder.
    /// </summary>
    public static string Svg_ObjectManagerClippingPlaneSvg => "Rhino.UI.Resources.svg.ObjectManager_Clipping_plane.svg";

    public static string Svg_ObjectManagerCurveSvg => "Rhino.UI.Resources.svg.ObjectManager_Curve.svg";

    public static string Svg_ObjectManagerExtrusionSvg => "Rhino.UI.Resources.svg.ObjectManager_Extrusion.svg";

    public static string Svg_ObjectManagerHatchSvg => "Rhino.UI.Resources.svg.ObjectManager_Hatch.svg";

    public static string Svg_ObjectManagerLeaderSvg => "Rhino.UI.Resources.svg.ObjectManager_Leader.svg";

    public static string Svg_ObjectManagerMeshSvg => "Rhino.UI.Resources.svg.ObjectManager_Mesh.svg";

    /// <summary>
    /// A new member follows the same shape: a static get-only property returning the root, the
    /// folder and the file name joined by dots. Two members with the same name fail to compile. Two
    /// members returning the same literal compile without complaint, so check for duplicate text by
    /// hand.
    /// </summary>
    public static string Svg_ObjectManagerPointSvg => "Rhino.UI.Resources.svg.ObjectManager_Point.svg";
  }
}
