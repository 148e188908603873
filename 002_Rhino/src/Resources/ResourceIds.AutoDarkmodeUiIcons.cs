/*
 * Maps readable property names to fixed resource-name strings for SVG icons whose file names end
 * in "_auto-darkmode.svg", as one part of the static partial class ResourceIds. Each member is a
 * static get-only property whose body returns a verbatim string literal, so nothing is computed,
 * cached or shared between members, and calls can come in any order. Most members carry the
 * Obsolete attribute, which the System import brings in, while the Lock entry and the
 * LicenseDiscovery run do not. Every string begins with "Rhino.UI.Resources." followed by an
 * optional dotted folder segment and the file name.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {

    #region ResourceIds
    /// <summary>
    /// Obsolete is given only a message and no error flag, so code that still reads this property
    /// compiles with a warning showing that message and still gets the same string back at run
    /// time. These are properties rather than const fields, so callers in other assemblies read the
    /// string when they run instead of copying it in at build time. Editing a literal here
    /// therefore changes what every caller receives.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DownGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.DownGray_auto-darkmode.svg";

    /// <summary>
    /// DownGray and Down are separate entries pointing at separate files, and nothing here falls
    /// back from a Gray name to its plain one or the other way. Each string must match its own
    /// file. The same plain and Gray pairing recurs for Forward, Home, LayoutMenu, Open, Refresh,
    /// Restore, Save, ToolsMenu and Up.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DownAutoDarkmodeSvg => @"Rhino.UI.Resources.Down_auto-darkmode.svg";

    /// <summary>
    /// The file stem here is lowercase ("ellipse") while the property name is Pascal-cased. The
    /// string keeps the file's own casing, so changing the casing inside the literal produces a
    /// different string, whereas the property's spelling can change freely.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseAutoDarkmodeSvg => @"Rhino.UI.Resources.ellipse_auto-darkmode.svg";

    /// <summary>
    /// This string has an extra ".svg." segment after "Rhino.UI.Resources.", unlike its neighbours,
    /// so the folder part differs from entry to entry. Nothing derives it from a shared prefix, and
    /// moving a file between folders means editing its literal by hand. File, Help and Layer use
    /// that segment without the Svg_ prefix that the later entries carry.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.File_auto-darkmode.svg";

    /// <summary>
    /// The four FilterMenu entries differ only by the colour word in the middle. That word sits in
    /// the same place in both the property name and the file name, so FilterMenuRedAutoDarkmodeSvg
    /// returns the string ending in "FilterMenuRed_auto-darkmode.svg".
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilterMenuBlueAutoDarkmodeSvg => @"Rhino.UI.Resources.FilterMenuBlue_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilterMenuGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.FilterMenuGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilterMenuGreenAutoDarkmodeSvg => @"Rhino.UI.Resources.FilterMenuGreen_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilterMenuRedAutoDarkmodeSvg => @"Rhino.UI.Resources.FilterMenuRed_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ForwardGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.ForwardGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ForwardAutoDarkmodeSvg => @"Rhino.UI.Resources.Forward_auto-darkmode.svg";

    /// <summary>
    /// GearHot and Gear are two distinct strings. "Hot" is part of the file name itself, not a
    /// state that this code selects.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GearHotAutoDarkmodeSvg => @"Rhino.UI.Resources.GearHot_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GearAutoDarkmodeSvg => @"Rhino.UI.Resources.Gear_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HalfLockAutoDarkmodeSvg => @"Rhino.UI.Resources.HalfLock_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HalfOffAutoDarkmodeSvg => @"Rhino.UI.Resources.HalfOff_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HelpAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Help_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HomeGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.HomeGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HomeAutoDarkmodeSvg => @"Rhino.UI.Resources.Home_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string KeyboardShortcutsAutoDarkmodeSvg => @"Rhino.UI.Resources.KeyboardShortcuts_auto-darkmode.svg";

    /// <summary>
    /// Worked example of the naming rule used across the Layer run: the file
    /// "LayerPerViewportOff_auto-darkmode.svg" becomes the property
    /// LayerPerViewportOffAutoDarkmodeSvg. The stem is kept as is, and "_auto-darkmode.svg" turns
    /// into "AutoDarkmodeSvg". Following the same rule when adding an entry keeps property names
    /// findable from file names.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerChangeToCurrentGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerChangeToCurrentGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerLockPersistAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerLockPersist_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerLockAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerLock_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerOffGlobalAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerOffGlobal_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerOffPersistAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerOffPersist_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerOffAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerOff_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerOnAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerOn_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerPerViewportOffAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerPerViewportOff_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerPerViewportOnAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerPerViewportOn_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerPerViewportPersistAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerPerViewportPersist_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerStateAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerState_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerUnlockAutoDarkmodeSvg => @"Rhino.UI.Resources.LayerUnlock_auto-darkmode.svg";

    /// <summary>
    /// Layer points into the ".svg." folder, while the other Layer entries above sit directly under
    /// "Rhino.UI.Resources.". Similar property names therefore do not imply the same folder.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Layer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayoutMenuGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.LayoutMenuGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayoutMenuAutoDarkmodeSvg => @"Rhino.UI.Resources.LayoutMenu_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LineAutoDarkmodeSvg => @"Rhino.UI.Resources.line_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinkAutoDarkmodeSvg => @"Rhino.UI.Resources.link_auto-darkmode.svg";

    /// <summary>
    /// This is the only entry from DownGray through WorkspacesPanel without Obsolete, so reading it
    /// raises no compiler warning. Adding the attribute here would start warnings at every place
    /// that reads it.
    /// </summary>
    public static string LockAutoDarkmodeSvg => @"Rhino.UI.Resources.Lock_auto-darkmode.svg";

    /// <summary>
    /// "Mac" is simply part of the file stem. The property checks no platform and only returns the
    /// string.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string MacStatusBarHistoryAutoDarkmodeSvg => @"Rhino.UI.Resources.MacStatusBarHistory_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string OffAutoDarkmodeSvg => @"Rhino.UI.Resources.Off_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string OnAutoDarkmodeSvg => @"Rhino.UI.Resources.On_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string OpenGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.OpenGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string OpenAutoDarkmodeSvg => @"Rhino.UI.Resources.Open_auto-darkmode.svg";

    /// <summary>
    /// Hyphens in a file stem are dropped and the next letter is capitalized in the property name.
    /// For example, "paint-bucket_auto-darkmode.svg" becomes PaintBucketAutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string PaintBucketAutoDarkmodeSvg => @"Rhino.UI.Resources.paint-bucket_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string PencilAutoDarkmodeSvg => @"Rhino.UI.Resources.pencil_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string PropertiesAutoDarkmodeSvg => @"Rhino.UI.Resources.Properties_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RectangleAutoDarkmodeSvg => @"Rhino.UI.Resources.rectangle_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RefreshGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.RefreshGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RefreshAutoDarkmodeSvg => @"Rhino.UI.Resources.Refresh_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RestoreGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.RestoreGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RestoreAutoDarkmodeSvg => @"Rhino.UI.Resources.Restore_auto-darkmode.svg";

    /// <summary>
    /// Underscores inside the stem are handled the same way: "restore_workspace_auto-darkmode.svg"
    /// becomes RestoreWorkspaceAutoDarkmodeSvg. UpdateWorkspace and WorkspacesPanel below follow
    /// the same pattern.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RestoreWorkspaceAutoDarkmodeSvg => @"Rhino.UI.Resources.restore_workspace_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SaveGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.SaveGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SaveAutoDarkmodeSvg => @"Rhino.UI.Resources.Save_auto-darkmode.svg";

    /// <summary>
    /// The seven Status_Bar entries keep the file's mixed casing, such as "Grid_snap", in the
    /// string, while the property names capitalize every word, as in StatusBarGridSnap.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarGridSnapAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Grid_snap_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarObjectSnapAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Object_snap_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarOrthoAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Ortho_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarPlanarAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Planar_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarRecordHistoryAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Record_history_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarSelectionFilterAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Selection_filter_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string StatusBarSmartTrackAutoDarkmodeSvg => @"Rhino.UI.Resources.Status_Bar_Smart_track_auto-darkmode.svg";

    /// <summary>
    /// The SVG_Editor entries keep the upper-case "SVG" from the file name, so their properties
    /// start with SVGEditor. That is unrelated to the Svg_ prefix used further down, and these
    /// strings sit directly under "Rhino.UI.Resources." rather than in the ".svg." folder.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorEllipseAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Ellipse_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorEyeDropperAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_EyeDropper_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorLineAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Line_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorPencilAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Pencil_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorRectangleAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Rectangle_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorRedoAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Redo_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SVGEditorUndoAutoDarkmodeSvg => @"Rhino.UI.Resources.SVG_Editor_Undo_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ToolsMenuGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.ToolsMenuGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ToolsMenuAutoDarkmodeSvg => @"Rhino.UI.Resources.ToolsMenu_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string UnlinkAutoDarkmodeSvg => @"Rhino.UI.Resources.unlink_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string UnlockAutoDarkmodeSvg => @"Rhino.UI.Resources.Unlock_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string UpdateWorkspaceAutoDarkmodeSvg => @"Rhino.UI.Resources.update_workspace_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string UpGrayAutoDarkmodeSvg => @"Rhino.UI.Resources.UpGray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string UpAutoDarkmodeSvg => @"Rhino.UI.Resources.Up_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string WorkspacesPanelAutoDarkmodeSvg => @"Rhino.UI.Resources.workspaces_panel_auto-darkmode.svg";

    /// <summary>
    /// The LicenseDiscovery entries carry no Obsolete attribute, so reading them raises no warning.
    /// Their strings include a "LicenseDiscovery." folder segment, and the property keeps that
    /// segment followed by an underscore before the stem. For example,
    /// "assign-to-account_auto-darkmode.svg" gives LicenseDiscovery_assignToAccountAutoDarkmodeSvg,
    /// with hyphens removed and the stem left in lower camel case.
    /// </summary>
    public static string LicenseDiscovery_assignToAccountAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.assign-to-account_auto-darkmode.svg";

    public static string LicenseDiscovery_assignToComputerAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.assign-to-computer_auto-darkmode.svg";

    /// <summary>
    /// email-icon and email are distinct files whose properties differ only by "Icon". Mixing them
    /// up still compiles, since both are plain strings. The same holds for zoo-icon and zoo further
    /// down.
    /// </summary>
    public static string LicenseDiscovery_emailIconAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.email-icon_auto-darkmode.svg";

    public static string LicenseDiscovery_emailAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.email_auto-darkmode.svg";

    /// <summary>
    /// enter-another-key, enter-license-key and enter-previous-license-key are three separate files
    /// converted by the same hyphen-to-camel-case rule, so the last one becomes
    /// enterPreviousLicenseKey.
    /// </summary>
    public static string LicenseDiscovery_enterAnotherKeyAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.enter-another-key_auto-darkmode.svg";

    public static string LicenseDiscovery_enterLicenseKeyAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.enter-license-key_auto-darkmode.svg";

    public static string LicenseDiscovery_enterPreviousLicenseKeyAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.enter-previous-license-key_auto-darkmode.svg";

    public static string LicenseDiscovery_errorIconAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.error-icon_auto-darkmode.svg";

    public static string LicenseDiscovery_genericErrorIconAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.generic-error-icon_auto-darkmode.svg";

    public static string LicenseDiscovery_invalidLicenseAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.invalid-license_auto-darkmode.svg";

    public static string LicenseDiscovery_licenseFoundAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.license-found_auto-darkmode.svg";

    public static string LicenseDiscovery_licenseInUseAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.license-in-use_auto-darkmode.svg";

    public static string LicenseDiscovery_loginAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.login_auto-darkmode.svg";

    public static string LicenseDiscovery_logoutAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.logout_auto-darkmode.svg";

    public static string LicenseDiscovery_notFoundAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.not-found_auto-darkmode.svg";

    public static string LicenseDiscovery_previousLicenseArrowAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.previous-license-arrow_auto-darkmode.svg";

    public static string LicenseDiscovery_readyToAssignAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.ready-to-assign_auto-darkmode.svg";

    public static string LicenseDiscovery_readyToMoveAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.ready-to-move_auto-darkmode.svg";

    public static string LicenseDiscovery_readyToValidateAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.ready-to-validate_auto-darkmode.svg";

    public static string LicenseDiscovery_removeLicenseKeyAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.remove-license-key_auto-darkmode.svg";

    public static string LicenseDiscovery_searchingAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.searching_auto-darkmode.svg";

    /// <summary>
    /// "sendemail" has no separator in the file stem, so the property keeps it as one lowercase
    /// word, unlike emailIcon above.
    /// </summary>
    public static string LicenseDiscovery_sendemailAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.sendemail_auto-darkmode.svg";

    public static string LicenseDiscovery_validationSuccessAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.validation-success_auto-darkmode.svg";

    public static string LicenseDiscovery_wrongEmailAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.wrong-email_auto-darkmode.svg";

    public static string LicenseDiscovery_zooIconAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.zoo-icon_auto-darkmode.svg";

    public static string LicenseDiscovery_zooAutoDarkmodeSvg => @"Rhino.UI.Resources.LicenseDiscovery.zoo_auto-darkmode.svg";

    /// <summary>
    /// Every Svg_ entry from here on points into the ".svg." folder. The prefix also keeps these
    /// identifiers legal, since a C# name cannot begin with a digit and many of these stems do.
    /// Long hex-style stems are copied into the property with their hyphens removed, and
    /// "_dark_auto-darkmode" becomes "DarkAutoDarkmode". Search for the literal, not the property
    /// name, to find a given file.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_06360c6970484f29Be12752b2b3d72cbDarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.06360c69-7048-4f29-be12-752b2b3d72cb_dark_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_1393bc195b124187Bb9a7ab18cba9540DarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.1393bc19-5b12-4187-bb9a-7ab18cba9540_dark_auto-darkmode.svg";

    /// <summary>
    /// This entry and the next share one stem. This one has no "_dark" part and the next one does,
    /// so they are two files and two strings.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_23ffffa84e7942baA33a401e4d2ab4a3AutoDarkmodeSvg => @"Rhino.UI.Resources.svg.23ffffa8-4e79-42ba-a33a-401e4d2ab4a3_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_23ffffa84e7942baA33a401e4d2ab4a3DarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.23ffffa8-4e79-42ba-a33a-401e4d2ab4a3_dark_auto-darkmode.svg";

    /// <summary>
    /// "3-D_Digitizing" here and "3D_Digitizing" below both map to the property prefix
    /// Svg_3DDigitizing, so the hyphen in the file name does not show in the property. Check the
    /// literal to see which spelling a given entry uses.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3-D_Digitizing_auto-darkmode.svg";

    /// <summary>
    /// The lowercase "d" in "3dFace" is kept in the property name, Svg_3dFaceSubDAppend, unlike the
    /// 3DDigitizing run.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3dFaceSubDAppendAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3dFace_SubD_Append_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingCalibrateDigitizerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Calibrate_digitizer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingCurveDrawingCurveInterpolatePointsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Curve_Drawing_Curve_interpolate_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingCurveInterpolateOnSurfaceAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Curve_Interpolate_on_surface_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingDigitizePlanarSectionCurveAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Digitize_planar_section_curve_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingDigLineAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Dig_line_auto-darkmode.svg";

    /// <summary>
    /// The digit in "Main2" stays in place, and only the underscores are dropped, so
    /// "Main2_Point_Main_Multiple_points" becomes Main2PointMainMultiplePoints.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingMain2PointMainMultiplePointsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Main2_Point_Main_Multiple_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingPauseDigitizerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Pause_digitizer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingPickAPointWithDigitizerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Pick_a_point_with_digitizer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingSetDigitizerScaleAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Set_digitizer_scale_auto-darkmode.svg";

    /// <summary>
    /// Nothing shortens long stems, so the property name grows with the file name. Here the stem
    /// "Set_View_Render_Sidebar_Place_camera_and_target" yields an equally long identifier.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingSetViewRenderSidebarPlaceCameraAndTargetAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Set_View_Render_Sidebar_Place_camera_and_target_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingSetViewRenderSidebarPlaceTargetAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Set_View_Render_Sidebar_Place_Target_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingToolsConnectDigitizerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Tools_Connect_digitizer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DDigitizingToolsDisconnectDigitizerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3D_Digitizing_Tools_Disconnect_digitizer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3f33af61Df32483c917d0218d278a361DarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.3f33af61-df32-483c-917d-0218d278a361_dark_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_52e4c70f81604954B5d2998950d8e08bDarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.52e4c70f-8160-4954-b5d2-998950d8e08b_dark_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_6e6045ca69d94f12Bc6fEf510ed721b9DarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.6e6045ca-69d9-4f12-bc6f-ef510ed721b9_dark_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_8d41fcf87e0d4836Ad7eE30a0bbbeed5DarkAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.8d41fcf8-7e0d-4836-ad7e-e30a0bbbeed5_dark_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddSnapToSubDObjectAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Add SnapToSubDObject_auto-darkmode.svg";

    /// <summary>
    /// AddMissingBlockAttributeKeys has no separators in its stem, so its property is just Svg_
    /// plus the stem plus AutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddMissingBlockAttributeKeysAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.AddMissingBlockAttributeKeys_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignBottomAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Align_and_Distribute_Align_bottom_auto-darkmode.svg";

    /// <summary>
    /// The group's base file "Align_and_Distribute_auto-darkmode.svg" has no action suffix, while
    /// its neighbours add one, such as "Align_bottom". It is listed between them rather than first,
    /// and declaration order has no effect on any value.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Align_and_Distribute_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignCentersAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Align_and_Distribute_Align_centers_auto-darkmode.svg";

    /// <summary>
    /// "Align_horizontal_centers" becomes AlignHorizontalCenters. New entries placed inside the
    /// region become members of the same static partial class as every other part of ResourceIds.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignHorizontalCentersAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Align_and_Distribute_Align_horizontal_centers_auto-darkmode.svg";
    #endregion
  }
}
