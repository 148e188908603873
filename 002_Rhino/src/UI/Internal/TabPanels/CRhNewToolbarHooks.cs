/*
 * Connects native toolbar and menu code to the managed cache of RUI files in
 * RuiCache.GlobalInstance. SetHooks hands managed delegates to rhcommon_c. Native code then calls
 * IntHook or GuidHook with a command id, and each case resolves a file, group, toolbar or macro by
 * id, index, path or alias. The answer comes back as a 1/0 flag, a count, a Guid, or a string
 * written through a native pointer. Commands these switches do not handle go to CRhToolbarHooks.
 * The image hooks find icons by id in ImageCache or the toolbar tree and pass HBITMAPs, PNG bytes,
 * SVG text or macro info back into native arrays.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Newtonsoft.Json;
using Rhino.Geometry;
using Rhino.Collections;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using AssembledSerialization = Rhino.UI.Internal.TabPanels.AssembledSerialization;
using RuiFile = Rhino.UI.Internal.TabPanels.IO.RuiFile;
using RuiFileSerializer = Rhino.UI.Internal.TabPanels.IO.RuiFileSerializer;

namespace Rhino.UI.Internal.TabPanels
{

    static class CRhNewToolbarHooks
    {
        /// <summary>
        /// Every native callback shape is declared here. The meaning of the Guid, pointer and int
        /// arguments of the generic Int/Guid/Void/Size callbacks depends on the commandId each call
        /// carries.
        /// </summary>
        internal delegate int IntCallback(int commandId, Guid uuid1, Guid uuid2, IntPtr stringPointer, int i);
        internal delegate Guid GuidCallback(int commandId, IntPtr stringPointer, Guid uuid1, Guid uuid2, Guid uuid3, int i);
        internal delegate void VoidCallback(int commandId, int i1, int i2);
        internal delegate int SizeCallback(int commandId, int mode, ref Point2d size);
        internal delegate IntPtr BitmapSizesCallback(ref int count);
        internal delegate void RhinoUiPopUpToolBarCallback(IntPtr sToolbar);
        internal delegate void LoadRuiFilesCallback();
        internal delegate void OnLoadPlugInCallback(Guid plugInId, IntPtr plugInFileNamePointer);
        internal delegate void ConvertToolBarFilesCallback(IntPtr fileList, bool loaded);
        internal delegate void UintCallback(uint runtimeSerialNumber);
        internal delegate IntPtr GetBitmapHandleCallback(Guid fileId, Guid bitmapId, int menuBitmap);
        internal delegate int GetMacrosCallback(Guid fileId, uint locale, IntPtr pMacroArray);
        internal delegate int GetImageSvgsCallback(Guid fileId, int darkmode, IntPtr pImageIds, int imageIdCount, IntPtr pSvgArray);
        internal delegate int GetPngCallback(Guid fileId, Guid bitmapId, int darkmode, int size, uint backgroundArgb, IntPtr pByteArray);
        internal delegate void RegisterModifiedCallback(ModifiedCallback callback);
        internal delegate void ModifiedCallback(Guid fileId, Guid itemId, Guid eventId);
        internal delegate void OnMenuWmCommandCallback(Guid fileId, Guid menuId, Guid menuItemId, ulong wParam);
        internal delegate void GetMenuItemMessageCallback(Guid fileId, Guid menuId, Guid menuItemId, ulong id, IntPtr outputOnWString);
        internal delegate void WmInitMenuPopUpCallback(IntPtr hMenu, Guid fileId, Guid menuId, Guid menuItemId, ulong wParam, ulong lParam);
        internal delegate Guid PlugInFromMenuItemCallback(Guid fileId, Guid menuId, Guid menuItemId);

        /// <summary>
        /// Each delegate handed to native code is also kept in a static field. Native code keeps
        /// only a function pointer, so without a managed reference the garbage collector could
        /// collect the delegate and later native calls would jump into freed thunks.
        /// </summary>
        static IntCallback _intCallback;
        static GuidCallback _guidCallback;
        static VoidCallback _voidCallback;
        static SizeCallback _sizeCallback;
        static BitmapSizesCallback _bitmapSizesCallback;
        /// <summary>
        /// Bitmap size table and its pinned handle, built on the first BitmapSizesHook call and
        /// reused after that. Native code reads the table's address directly, so the array must not
        /// move.
        /// </summary>
        static Point2d[] _bitmapSizes;
        static GCHandle _bitmapSizesHandle;
        static RhinoUiPopUpToolBarCallback _popUpToolBar;
        static LoadRuiFilesCallback _loadRuiFilesCallback;
        static OnLoadPlugInCallback _onLoadPlugInCallback;
        static ConvertToolBarFilesCallback _convertToolBarFilesCallback;
        static UintCallback _showCommandDockSiteHook;
        static GetBitmapHandleCallback _getBitmapHandleCallback;
        static GetMacrosCallback _getMacrosCallback;
        static GetImageSvgsCallback _getImageSvgsCallback;
        static GetPngCallback _getPngCallback;
        static RegisterModifiedCallback _registerModified;
        /// <summary>
        /// Native callback received through OnRegisterModified. CallModifiedHook invokes it
        /// whenever an "RuiFile" event is queued, and does nothing while it is still null.
        /// </summary>
        static ModifiedCallback _modifiedCallback;
        static OnMenuWmCommandCallback _onMenuWndCommand;
        static GetMenuItemMessageCallback _onGetMenuItemMessage;
        static WmInitMenuPopUpCallback _onWmInitMenuPopUp;
        static PlugInFromMenuItemCallback _onPlugInFromMenuItem;

        /// <summary>
        /// Registers the menu message handlers: command execution, status-line help text, popup
        /// initialisation and owning plug-in lookup.
        /// </summary>
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBarsCallbacks_SetMenuHooks(
            OnMenuWmCommandCallback menuWmCommand, GetMenuItemMessageCallback getMenuItemMessageString,
            WmInitMenuPopUpCallback wmInitMenuPopUp, PlugInFromMenuItemCallback plugInFromMenuItem);

        /// <summary>
        /// Registers the main RUI file hooks in one call. The argument order must match the native
        /// signature exactly, because the marshaller binds by position.
        /// </summary>
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks(
            IntCallback intCallback, GuidCallback guidCallback, VoidCallback voidCallback, SizeCallback sizeCallback,
            BitmapSizesCallback sizesCallback, RhinoUiPopUpToolBarCallback popUpToolbarCallback,
            LoadRuiFilesCallback loadRuiFilesCallback, OnLoadPlugInCallback onLoadPlugInCallback,
            ConvertToolBarFilesCallback convertCallback, GetBitmapHandleCallback getBitmapHandle,
            RegisterModifiedCallback registerModifiedCallback,
            UintCallback showCommandDockSite);

        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_SetPngHook(GetPngCallback getPng);
        /// <summary>
        /// Copies count bytes from values into the native byte array that GetPngHook received as
        /// its destination.
        /// </summary>
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_SetPngBytes(IntPtr pByteArray, [In] byte[] values, int count);
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_SetImageSvgsHook(GetImageSvgsCallback getImageSvgs);
        /// <summary>
        /// Appends one image id with its SVG text, marshalled as UTF-16, to the native SVG array
        /// passed into GetImageSvgsHook.
        /// </summary>
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_AppendImageSvg(IntPtr pSvgArray, Guid imageId, [MarshalAs(UnmanagedType.LPWStr)] string svg);
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_SetMacrosHook(GetMacrosCallback getMacros);
        /// <summary>
        /// Appends one macro record (id, bitmap id, button text, tooltip) to the native array
        /// passed into GetMacrosHook.
        /// </summary>
        [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CRhCmnToolBars_AppendMacroInfo(IntPtr pMacroArray, Guid macroId, Guid bitmapId, [MarshalAs(UnmanagedType.LPWStr)] string buttonText, [MarshalAs(UnmanagedType.LPWStr)] string tooltip);

        /// <summary>
        /// Must run before native code raises any toolbar query. Each assignment expression stores
        /// the delegate in its static field and passes the same instance to native code, so the
        /// field roots exactly what native code holds.
        /// </summary>
        public static void SetHooks()
        {
            CRhCmnToolBarsCallbacks_SetMenuHooks(
                _onMenuWndCommand = OnMenuWmCommand,
                _onGetMenuItemMessage = OnGetMenuItemMessage,
                _onWmInitMenuPopUp = OnWmInitMenuPopUp,
                _onPlugInFromMenuItem = OnPlugInFromMenuItem);

            CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks(
                _intCallback = IntHook,
                _guidCallback = GuidHook,
                _voidCallback = VoidHook,
                _sizeCallback = SizeHook,
                _bitmapSizesCallback = BitmapSizesHook,
                _popUpToolBar = PopUpToolBar,
                _loadRuiFilesCallback = LoadRuiFilesHook,
                _onLoadPlugInCallback = OnLoadPlugInHook,
                _convertToolBarFilesCallback = ConvertToolBarFilesHook,
                _getBitmapHandleCallback = GetBitmapHandleHook,
                _registerModified = OnRegisterModified,
                _showCommandDockSiteHook = TabPanelDockSites.ShowCommandDockSiteHook);

            CRhCmnToolBars_SetPngHook(_getPngCallback = GetPngHook);
            CRhCmnToolBars_SetMacrosHook(_getMacrosCallback = GetMacrosHook);
            CRhCmnToolBars_SetImageSvgsHook(_getImageSvgsCallback = GetImageSvgsHook);
        }

        /// <summary>
        /// Dispatches integer-returning queries by command id. Most cases return 1 on success and 0
        /// when the file or child cannot be found, and count queries return 0 for an unknown file.
        /// The int argument i is read as a locale, a path/alias selector or a dark-mode flag,
        /// depending on the case.
        /// </summary>
        static int IntHook(int commandId, Guid uuid1, Guid uuid2, IntPtr stringPointer, int i)
        {
            var command = (UnsafeNativeMethods.RuiFileFunctionConsts)commandId;
            switch (command)
            {
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiCount:
                    // Counts every cached file, including read-only ones.
                    return RuiCache.GlobalInstance.Files.Count;
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiFileName:
                    return RuiFileNameHook(uuid1, stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiFileAlias:
                    return RuiFileAliasHook(uuid1, stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiClose:
                    return CloseRuiFile(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiIsOpen:
                    return FileIsOpen(stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiSave:
                    return FileSave(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiSaveAs:
                    return FileSaveAs(uuid1, stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupCount:
                    return GroupCount(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroCount:
                    return MacroCount(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.BitmapCount:
                    return BitmapCount(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupName:
                    return GroupName(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroName:
                    return MacroName(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroToolTip:
                    return MacroToolTip(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroMenuText:
                    return MacroMenuText(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroButtonText:
                    return MacroButtonText(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroHelpText:
                    return MacroHelpText(uuid1, uuid2, stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroScript:
                    return MacroScript(uuid1, uuid2, stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroRunScript:
                    return MacroRunScript(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupIsVisible:
                    return GroupIsVisible(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ShowGroup:
                    return ShowGroup(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupIsDocked:
                    return GroupIsDocked(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupIsFloating:
                    return GroupIsFloating(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupItemCount:
                    return GroupItemCount(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ToolbarCount:
                    return ToolbarCount(uuid1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ToolbarName:
                    return ToolbarName(uuid1, uuid2, stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.SidebarIsVisible:
                    return SidebarIsVisible();
                case UnsafeNativeMethods.RuiFileFunctionConsts.SvgFromId:
                    // Native code passes 1 for dark mode, and any other value selects light mode.
                    return SvgFromId(uuid1, uuid2, stringPointer, i == 1);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ShowToolbar1:
                    return ShowToolBar1(stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ShowToolbar2:
                    return ShowToolBar2(stringPointer, uuid1);
                default:
                    // Command ids not listed above are handled by the older toolbar hook
                    // implementation.
                    return CRhToolbarHooks.IntHook(commandId, uuid1, uuid2, stringPointer, i);
            }
        }
        /// <summary>
        /// Looks the toolbar up by name across all loaded files and shows the first match in the
        /// active document. A blank name or no match returns 0 and shows nothing.
        /// </summary>
        static int ShowToolBar1(IntPtr toolbarNamePointer)
        {
            var toolbarName = StringWrapper.GetStringFromPointer(toolbarNamePointer);
            if (!string.IsNullOrWhiteSpace(toolbarName))
            {
                var tb = ToolBarFileController.FromToolBarName(toolbarName);
                if (tb != null)
                {
                    ToolBarFileController.ShowToolBar(RhinoDoc.ActiveDoc, tb.FileId, tb.Id);

                    return 1;
                }
            }

            return 0;
        }
        /// <summary>
        /// Resolves the file by name in the cache, then checks that toolbarId exists in that file
        /// before showing it. The toolbar instance itself is not used beyond that existence check.
        /// </summary>
        static int ShowToolBar2(IntPtr fileNamePointer, Guid toolbarId)
        {
            var fileName = StringWrapper.GetStringFromPointer(fileNamePointer);

            if (RuiCache.GlobalInstance.TryGetRuiFile(fileName, out var rui) && rui.TryGet(toolbarId, out NewToolBar toolbar))
            {
                ToolBarFileController.ShowToolBar(RhinoDoc.ActiveDoc, rui.Id, toolbarId);

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Searches each toolbar's icon and then its items' icons in order. The first icon whose
        /// matching branch yields non-empty SVG text writes that text to stringPointer and returns
        /// 1.
        /// </summary>
        static int SvgFromId(Guid fileId, Guid svgId, IntPtr stringPointer, bool darkMode)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            foreach (var tb in rui.Toolbars)
            {
                if (TrySetIcon(tb.Icon))
                    return 1;

                foreach (var item in tb.Items)
                {
                    if (TrySetIcon(item.Icon))
                        return 1;
                }
            }

            return 0;

            // In light mode, a match on the top-level id whose light SVG is empty falls through to
            // the second test. Because icon.Id == svgId also passes there, the dark SVG is tried
            // next. In dark mode only the second test can match. Icons that are neither SvgIcon
            // nor SvgResourceIcon yield no text and return false, so the search goes on.
            bool TrySetIcon(ToolbarIcon icon)
            {
                if (!darkMode && (icon.Light.Id == svgId || icon.Id == svgId))
                {
                    var light = icon.Light;
                    var s = light is SvgIcon svgIcon ? svgIcon.Svg : light is SvgResourceIcon resourceIcon ? resourceIcon.Svg : null;
                    if (string.IsNullOrEmpty(s))
                        return false;

                    StringWrapper.SetStringOnPointer(stringPointer, s);
                    return true;
                }

                if ((darkMode && icon.Dark.Id == svgId) || icon.Id == svgId)
                {
                    var dark = icon.Dark;
                    var s = dark is SvgIcon svgIcon ? svgIcon.Svg : dark is SvgResourceIcon resourceIcon ? resourceIcon.Svg : null;
                    if (string.IsNullOrEmpty(s))
                        return false;

                    StringWrapper.SetStringOnPointer(stringPointer, s);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reports 0 when the active document is missing only as serial 0 passed on. Visibility
        /// itself is decided by OldCodeExtensions for that serial.
        /// </summary>
        static int GroupIsVisible(Guid fileId, Guid groupId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            if (!rui.TryGet(groupId, out NewToolbarGroup group))
                return 0;

            return OldCodeExtensions.ToolbarGroupIsVisible(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, group) ? 1 : 0;
        }

        /// <summary>
        /// Showing a group goes through TearOff with an empty rectangle and false as the last
        /// argument. The result of TearOff becomes the 1/0 return.
        /// </summary>
        static int ShowGroup(Guid fileId, Guid groupId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            if (!rui.TryGet(groupId, out NewToolbarGroup group))
                return 0;

            var rect = RectangleF.Empty;
            return OldCodeExtensions.TearOff(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, rui, group, ref rect, false) ? 1 : 0;
        }

        /// <summary>
        /// The dock bar is found through TabPanelCollections by file and group id. A group with no
        /// dock bar returns 0 here and in GroupIsFloating, so it reports neither docked nor
        /// floating.
        /// </summary>
        static int GroupIsDocked(Guid fileId, Guid groupId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            var dockBar = TabPanelCollections.FromGroupId(fileId, groupId)?.DockBar;
            if (dockBar == null)
                return 0;

            // Every dock location other than Floating counts as docked.
            return dockBar.DockLocation(RhinoDoc.ActiveDoc) != ControlBarDockLocation.Floating ? 1 : 0;
        }

        static int GroupIsFloating(Guid fileId, Guid groupId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            var dockBar = TabPanelCollections.FromGroupId(fileId, groupId)?.DockBar;
            if (dockBar == null)
                return 0;

            return dockBar.DockLocation(RhinoDoc.ActiveDoc) == ControlBarDockLocation.Floating ? 1 : 0;
        }

        /// <summary>
        /// Checks the sidebar panel for the active document's serial number, using 0 when no
        /// document is active.
        /// </summary>
        static int SidebarIsVisible() => TabPanelDockBars.IsVisible(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, PanelIds.Sidebar)
            ? 1 : 0;

        /// <summary>
        /// Writes the toolbar name in the default locale, because GetText is called with no locale.
        /// </summary>
        static int ToolbarName(Guid fileId, Guid toolbarId, IntPtr stringPointer)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(toolbarId, out NewToolBar toolbar))
            {
                StringWrapper.SetStringOnPointer(stringPointer, toolbar.Name.GetText());
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Counts toolbars through GetToolbars, which can differ from the Groups collection that
        /// GroupCount uses.
        /// </summary>
        static int ToolbarCount(Guid fileId) => RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) ? rui.GetToolbars().Count() : 0;

        /// <summary>
        /// The group's item count is the number of toolbars it holds. An unknown file or group
        /// yields 0.
        /// </summary>
        static int GroupItemCount(Guid fileId, Guid groupId) => RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                                                                rui.TryGetChild(groupId, out NewToolbarGroup group) ? group.Toolbars.Count : 0;

        /// <summary>
        /// Runs the macro script with the main window focused. %RUIFILE% in the script is replaced
        /// with the file path in double quotes, so a path containing spaces stays one argument; for
        /// example "Open %RUIFILE%" becomes Open "x.rui". A null or empty script is passed on
        /// unchanged.
        /// </summary>
        static int MacroRunScript(Guid fileId, Guid macroId)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                var script = macro.Script;
                if (!string.IsNullOrEmpty(script))
                    script = script.Replace("%RUIFILE%", "\"" + rui.FilePath + "\"");

                RhinoApp.SetFocusToMainWindow();
                SecretMethods.RunToolbarScript(script, macro.TooltipText.GetText());

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// The int argument is cast to Locale to choose which translation of the tooltip to write.
        /// </summary>
        static int MacroToolTip(Guid fileId, Guid macroId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.TooltipText.GetText((Locale) i));
                return 1;
            }

            return 0;
        }
        static int MacroMenuText(Guid fileId, Guid macroId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText.GetText((Locale)i));
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Writes the macro's MenuText in the requested locale.
        /// </summary>
        static int MacroButtonText(Guid fileId, Guid macroId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText.GetText((Locale)i));
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Writes the macro's MenuText in the requested locale.
        /// </summary>
        static int MacroHelpText(Guid fileId, Guid macroId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText.GetText((Locale)i));
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Writes the raw script text with no %RUIFILE% substitution; that substitution happens
        /// only in MacroRunScript.
        /// </summary>
        static int MacroScript(Guid fileId, Guid macroId, IntPtr stringPointer)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.Script);
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Writes the macro's MenuText in the requested locale.
        /// </summary>
        static int MacroName(Guid fileId, Guid macroId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(macroId, out ToolbarMacro macro))
            {
                StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText.GetText((Locale) i));
                return 1;
            }

            return 0;
        }
        static int GroupName(Guid fileId, Guid groupId, IntPtr stringPointer, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(groupId, out NewToolbarGroup group))
            {
                StringWrapper.SetStringOnPointer(stringPointer, group.Name.GetText((Locale) i));
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Counts distinct non-empty top-level icon ids across toolbars and their items. For
        /// example, a toolbar icon A with items A, B and one with an empty id gives 2. Light and
        /// dark sub-icon ids are not counted.
        /// </summary>
        static int BitmapCount(Guid fileId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return 0;

            var seen = new HashSet<Guid>();
            foreach (var tb in rui.GetToolbars())
            {
                AccumulateIcon(tb.Icon, seen);
                foreach (var item in tb.Items)
                {
                    AccumulateIcon(item.Icon, seen);
                }
            }

            return seen.Count;

            static void AccumulateIcon(ToolbarIcon icon, HashSet<Guid> seen)
            {
                if (icon == null)
                    return;
                
                if (icon.Id != Guid.Empty)
                    seen.Add(icon.Id);
            }
        }

        static int MacroCount(Guid fileId) => RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) ? rui.GetMacros().Count() : 0;

        static int GroupCount(Guid fileId) => RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) ? rui.Groups.Count : 0;

        /// <summary>
        /// Returns 0 without writing while settings write-out is blocked or a toolbar reset is in
        /// progress, and also for an unknown file or an empty name.
        /// </summary>
        static int FileSaveAs(Guid fileId, IntPtr stringPointer)
        {
            if (FileSettingsService.PreventSettingsWriteOut || NewCallbacks.IsToolBarReset)
                return 0;

            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                var name = StringWrapper.GetStringFromPointer(stringPointer);
                if (string.IsNullOrEmpty(name))
                    return 0;

                // Forces the .rui extension: "tools.txt" becomes "tools.rui" and "tools" becomes
                // "tools.rui".
                name = Path.ChangeExtension(name, ".rui");
                var serializer = new RuiFileSerializer(rui);
                return serializer.TrySerialize(name) ? 1 : 0;
            }

            return 0;
        }

        /// <summary>
        /// Same guards as FileSaveAs. Serializes to the file's existing path.
        /// </summary>
        static int FileSave(Guid fileId)
        {
            if (FileSettingsService.PreventSettingsWriteOut || NewCallbacks.IsToolBarReset)
                return 0;

            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                var serializer = new RuiFileSerializer(rui);
                return serializer.TrySerialize() ? 1 : 0;
            }

            return 0;
        }

        /// <summary>
        /// toggle 0 matches by full path, 1 matches by alias, and any other value reports not open.
        /// </summary>
        static int FileIsOpen(IntPtr stringPointer, int toggle)
        {
            var s = StringWrapper.GetStringFromPointer(stringPointer);
            var r = toggle == 0 ? GetRuiFromPath(s) : toggle == 1 ? GetRuiFromAlias(s) : null;
            return r == null ? 0 : 1;
        }

        /// <summary>
        /// Linear case-insensitive scan. The first match in cache order wins when several files
        /// share a path.
        /// </summary>
        static RuiFile GetRuiFromPath(string fileName)
        {
            foreach (var rui in RuiCache.GlobalInstance.Files)
            {
                if (string.Equals(rui.FilePath, fileName, StringComparison.OrdinalIgnoreCase))
                    return rui;
            }

            return null;
        }

        /// <summary>
        /// Same as GetRuiFromPath but compares aliases. A null alias matches only a file whose
        /// alias is also null.
        /// </summary>
        static RuiFile GetRuiFromAlias(string alias)
        {
            foreach (var rui in RuiCache.GlobalInstance.Files)
            {
                if (string.Equals(rui.Alias, alias, StringComparison.OrdinalIgnoreCase))
                    return rui;
            }

            return null;
        }

        /// <summary>
        /// The file leaves the cache first. Only when that removal succeeds is its path passed to
        /// OldCodeExtensions.DeleteRuiFile, so a failed removal leaves both intact and returns 0.
        /// </summary>
        static int CloseRuiFile(Guid fileId)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                if (!RuiCache.GlobalInstance.TryRemoveRuiFile(rui, false))
                    return 0;

                OldCodeExtensions.DeleteRuiFile(rui.FilePath);

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Dispatches Guid-returning queries by command id. Any lookup that fails, including an
        /// out-of-range index, returns Guid.Empty, and unhandled ids go to
        /// CRhToolbarHooks.GuidHook.
        /// </summary>
        static Guid GuidHook(int commandId, IntPtr stringPointer, Guid uuid1, Guid uuid2, Guid uuid3, int i)
        {
            var command = (UnsafeNativeMethods.RuiFileFunctionConsts)commandId;
            switch (command)
            {
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiId:
                    return GetRuiFileFromIndex(i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiFilePath:
                    return GetRuiFileFromPath(stringPointer, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.RuiIdFromPath:
                    return GetRuiFileIdFromPath(stringPointer);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupActiveItem:
                    return GetActiveGroupItem(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.SetGroupActiveItem:
                    return SetActiveGroupItem(uuid1, uuid2, uuid3);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupItemId:
                    return GetGroupItemIdFromIndex(uuid1, uuid2, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ToolbarIdFromId:
                    return GetToolbarFromId(uuid1, uuid2, uuid3);
                case UnsafeNativeMethods.RuiFileFunctionConsts.ToolbarId:
                    return GetToolbarIdFromIndex(uuid1, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroBitmapIdFromId:
                    return GetMacroBitmapIdFromId(uuid1, uuid2);
                case UnsafeNativeMethods.RuiFileFunctionConsts.MacroId:
                    return GetMacroIdFromIndex(uuid1, i);
                case UnsafeNativeMethods.RuiFileFunctionConsts.GroupId:
                    return GetGroupIdFromIndex(uuid1, i);
                default:
                    return CRhToolbarHooks.GuidHook(commandId, stringPointer, uuid1, uuid2, uuid3, i);
            }
        }

        /// <summary>
        /// ElementAtOrDefault returns null for a negative or too-large index, which becomes
        /// Guid.Empty. For example, index 5 on a file with three groups returns Guid.Empty.
        /// </summary>
        static Guid GetGroupIdFromIndex(Guid fileId, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                return rui.Groups.ElementAtOrDefault(i)?.Id ?? Guid.Empty;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Works as a load-on-demand step. A path already in the cache just returns its id.
        /// Otherwise the file is deserialized, added to the cache, registered through
        /// OldCodeExtensions, and has its groups shown in the active document. A failed deserialize
        /// leaves file null and returns Guid.Empty, and so does a failed add.
        /// </summary>
        static Guid GetRuiFileIdFromPath(IntPtr stringPointer)
        {
            var fileName = StringWrapper.GetStringFromPointer(stringPointer);
            var file = GetRuiFromPath(fileName);
            if (file == null && AssembledSerialization.TryDeserialize(fileName, out file).IsSuccess)
            {
                if (!RuiCache.GlobalInstance.TryAddRuiFile(file))
                    return Guid.Empty;

                OldCodeExtensions.AddRuiFile(file);
                OldCodeExtensions.ShowToolbarGroups(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, file, null);
            }

            return file?.Id ?? Guid.Empty;
        }

        /// <summary>
        /// Returns uuid3 itself when it names a toolbar inside the given group of the given file,
        /// and Guid.Empty otherwise.
        /// </summary>
        static Guid GetToolbarFromId(Guid fileId, Guid groupId, Guid uuid3)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(groupId, out NewToolbarGroup group) &&
                group.TryGetChild(uuid3, out NewToolBar toolbar))
            {
                return toolbar?.Id ?? Guid.Empty;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Same selector as FileIsOpen (0 path, 1 alias), but returns the matched file's id.
        /// </summary>
        static Guid GetRuiFileFromPath(IntPtr stringPointer, int toggle)
        {
            var s = StringWrapper.GetStringFromPointer(stringPointer);
            var r = toggle == 0 ? GetRuiFromPath(s) : toggle == 1 ? GetRuiFromAlias(s) : null;
            return r?.Id ?? Guid.Empty;
        }

        static Guid GetRuiFileFromIndex(int i) => RuiCache.GlobalInstance.Files.ElementAtOrDefault(i)?.Id ?? Guid.Empty;

        /// <summary>
        /// The index counts over the sequence GetMacros produces, so its order decides which macro
        /// each index names.
        /// </summary>
        static Guid GetMacroIdFromIndex(Guid fileId, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                return rui.GetMacros().ToArray().ElementAtOrDefault(i)?.Id ?? Guid.Empty;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// A macro whose parent is not a ToolbarItem has no bitmap and gives Guid.Empty. Otherwise
        /// the id of the item's light icon is returned.
        /// </summary>
        static Guid GetMacroBitmapIdFromIndex(Guid fileId, int i)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return Guid.Empty;

            if (rui.GetMacros().ToArray().ElementAtOrDefault(i)?.Parent is not ToolbarItem item)
                return Guid.Empty;

            return item.Icon.Light.Id;
        }

        /// <summary>
        /// Looks the macro up by id rather than index. Only the first macro with that id counts,
        /// and the light icon id is used regardless of dark mode.
        /// </summary>
        static Guid GetMacroBitmapIdFromId(Guid fileId, Guid macroId)
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
                return Guid.Empty;

            if (rui.GetMacros().FirstOrDefault(m => m.Id == macroId)?.Parent is not ToolbarItem item)
                return Guid.Empty;

            return item.Icon.Light.Id;
        }

        static Guid GetToolbarIdFromIndex(Guid fileId, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                return rui.GetToolbars().ToArray().ElementAtOrDefault(i)?.Id ?? Guid.Empty;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Indexes the group's Children collection, so the order of Children decides which item
        /// each index names.
        /// </summary>
        static Guid GetGroupItemIdFromIndex(Guid fileId, Guid groupId, int i)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(groupId, out NewToolbarGroup group))
            {
                return group.Children.ElementAtOrDefault(i)?.Id ?? Guid.Empty;
            }

            return Guid.Empty;
        }
        /// <summary>
        /// Returns the requested id once the file and group resolve. SelectedId changes only when a
        /// child with that id exists, so a non-member id leaves the selection as it was.
        /// </summary>
        static Guid SetActiveGroupItem(Guid fileId, Guid groupId, Guid selectedItemId)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(groupId, out NewToolbarGroup group))
            {
                if (group.Children.Any(i => i.Id == selectedItemId))
                {
                    group.SelectedId = selectedItemId;
                }

                return selectedItemId;
            }

            return Guid.Empty;
        }
        /// <summary>
        /// Returns whatever SelectedId holds, which may be Guid.Empty.
        /// </summary>
        static Guid GetActiveGroupItem(Guid fileId, Guid groupId)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui) &&
                rui.TryGetChild(groupId, out NewToolbarGroup group))
            {
                return group.SelectedId;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Handles commands that return nothing. Ids other than ShowSidebar and Save are ignored.
        /// </summary>
        static void VoidHook(int commandId, int i1, int i2)
        {
            switch (commandId)
            {
                case (int)UnsafeNativeMethods.ToolbarFileConstants.ShowSidebar:
                    // i1 == 1 makes this a no-op. Otherwise i2 nonzero shows the sidebar and zero
                    // hides it, and then the main layout is recalculated so the change takes
                    // effect.
                    if (i1 != 1)
                    {
                        TabPanelDockBars.Show(RhinoDoc.ActiveDoc, PanelIds.Sidebar, i2 != 0);

                        TabPanelDockBars.RecalculateRhinoLayout(null);
                    }
                    break;
                case (int)UnsafeNativeMethods.ToolbarFileConstants.Save:
                    // Saves every writable file with a path that has been modified. Each file is
                    // wrapped in its own try block, so one file's exception is reported and the
                    // loop moves on to the next.
                    if (!FileSettingsService.PreventSettingsWriteOut && !NewCallbacks.IsToolBarReset)
                    {
                        foreach (var rui in RuiCache.GlobalInstance.Files)
                        {
                            if (rui.IsReadOnly || string.IsNullOrEmpty(rui.FilePath))
                                continue;

                            try
                            {
                                if (AssembledSerialization.IsUnModified(rui))
                                    continue;

                                var serializer = new RuiFileSerializer(rui);
                                _ = serializer.TrySerialize();
                            }
                            catch (Exception ex)
                            {
                                HostUtils.ExceptionReport(ex);
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Fills the point in place and returns 1 for a recognised command, or 0 and leaves the
        /// point untouched for any other.
        /// </summary>
        static int SizeHook(int commandId, int mode, ref Point2d point)
        {
            switch (commandId)
            {
                case (int)UnsafeNativeMethods.ToolbarFileConstants.ToolBarMenuImageSize:
                    point.X = Drawing.TabIconSize.Width;
                    point.Y = Drawing.TabIconSize.Height;
                    return 1;
                case (int)UnsafeNativeMethods.ToolbarFileConstants.TabIconSize:
                    // Tab icons are forced square using the height; for example, a width of 20 and
                    // a height of 16 give (16, 16).
                    point.X = point.Y = Drawing.TabIconSize.Height;
                    return 1;
                case (int)UnsafeNativeMethods.ToolbarFileConstants.MinTabImageSize:
                    point.X = Drawing.TabIconSize.Width;
                    point.Y = Drawing.TabIconSize.Height;
                    return 1;
                case (int)UnsafeNativeMethods.ToolbarFileConstants.GetImageSize:
                    point.X = point.Y = TabPanelSettings.ToolBarImageSize;
                    return 1;
                case (int)UnsafeNativeMethods.ToolbarFileConstants.SetImageSize:
                    // Point2d holds doubles. The larger dimension is truncated to int, so (24.7,
                    // 32.9) stores 32.
                    TabPanelSettings.ToolBarImageSize = (int)Math.Max(point.X, point.Y);
                    return 1;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Returns the address of a pinned three-entry array (16, 24 and 32 square) and sets count
        /// to 3. The handle is allocated once and never freed, so the address native code receives
        /// stays valid across later calls.
        /// </summary>
        static IntPtr BitmapSizesHook(ref int count)
        {
            if (_bitmapSizes == null)
            {
                _bitmapSizes = new Point2d[]{new Point2d(16,16), new Point2d(24, 24), new Point2d(32,32)};
            }

            count = _bitmapSizes.Length;

            if (!_bitmapSizesHandle.IsAllocated)
                _bitmapSizesHandle = GCHandle.Alloc(_bitmapSizes, GCHandleType.Pinned);
            return _bitmapSizesHandle.AddrOfPinnedObject();
        }

        /// <summary>
        /// With new pop-ups enabled, the toolbar is found by name and popped up at the current
        /// mouse position. A non-blank name with no match shows a localized error. An empty name
        /// fails silently.
        /// </summary>
        static void PopUpToolBar(IntPtr stringPointer)
        {
            var tbName = StringHolder.GetString(stringPointer);
            if (AdvancedSettings.UseNewToolBarPopUps)
            {
                var tb = ToolBarFileController.FromToolBarName(tbName);
                if (tb != null)
                {
                    tb.PopUp(Mouse.Position.ToEtoPoint(), false);
                }
                else if (!string.IsNullOrWhiteSpace(tbName))
                {
                    var asm = typeof(CRhToolbarHooks).Assembly;
                    Dialogs.ShowMessage(
                        string.Format(Localization.LocalizeString("No toolbar named \"{0}\"\nfound to pop-up", asm, 2065), tbName),
                        Localization.LocalizeString("Pop-up Toolbar Error", asm, 2066),
                        ShowMessageButton.OK,
                        ShowMessageIcon.None);
                }
            }
            else
            {
                // Without new pop-ups, the request goes to a named callback with the toolbar name
                // and the active document's serial number (0 when there is none). The event args
                // are disposed when the method returns.
                using var eventArgs = new NamedParametersEventArgs();
                eventArgs.Set("toolBarName", tbName);
                eventArgs.Set("docSN", RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);
                HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.NamedCallbacks.PopUpToolBar", eventArgs);
            }
        }

        static void LoadRuiFilesHook() { }

        static void OnLoadPlugInHook(Guid plugInId, IntPtr plugInFileNamePointer) {}

        static void ConvertToolBarFilesHook(IntPtr fileList, bool loaded) { }

        /// <summary>
        /// Renders the icon at the toolbar image size when menuBitmap is 0, and at the tab icon
        /// size otherwise. The Eto bitmap is round-tripped through PNG into a System.Drawing bitmap
        /// to obtain a GDI HBITMAP, which the caller then owns and must delete. Any failure is
        /// reported and returns IntPtr.Zero.
        /// </summary>
        static IntPtr GetBitmapHandleHook(Guid fileId, Guid bitmapId, int menuBitmap)
        {
            try
            {
                if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var file))
                    return IntPtr.Zero;

                var darkMode = HostUtils.RunningInDarkMode;
                var size = menuBitmap == 0 ? TabPanelSettings.ToolBarImageSize : TabPanelSettings.TabIconSize;
                
                if (!TryGetIcon(file, bitmapId, size, darkMode, out var icon) || icon == null)
                    return IntPtr.Zero;

                var iconFrame = icon.GetFrame(1, new Size(size, size));
                if (iconFrame?.Bitmap == null)
                    return IntPtr.Zero;

                using var s = new MemoryStream();
                iconFrame.Bitmap.Save(s, ImageFormat.Png);
                s.Position = 0;
                // The System.Drawing bitmap is disposed on return, but the HBITMAP made by
                // GetHbitmap is a separate GDI object and stays valid.
                using var g = new System.Drawing.Bitmap(s);
                return g.GetHbitmap();
            }
            catch (Exception e)
            {
                HostUtils.ExceptionReport(e);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Appends one record per macro in GetMacros order and returns the number appended. A macro
        /// id seen again reuses the bitmap id cached the first time, though it is still appended
        /// and counted again.
        /// </summary>
        static int GetMacrosHook(Guid fileId, uint locale, IntPtr pMacroArray)
        {
            try
            {
                if (pMacroArray == IntPtr.Zero)
                    return 0;

                if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var file))
                    return 0;

                var bitmapIdByMacroId = new Dictionary<Guid, Guid>();
                var count = 0;

                foreach (var macro in file.GetMacros())
                {
                    if (!bitmapIdByMacroId.TryGetValue(macro.Id, out var bitmapId))
                    {
                        // Only macros owned by a ToolbarItem get a bitmap, namely the item's light
                        // icon id. Any other parent gets Guid.Empty.
                        bitmapId = macro.Parent is ToolbarItem item ? item.Icon.Light.Id : Guid.Empty;
                        bitmapIdByMacroId[macro.Id] = bitmapId;
                    }

                    CRhCmnToolBars_AppendMacroInfo(
                        pMacroArray,
                        macro.Id,
                        bitmapId,
                        macro.MenuText.GetText((Locale)(int)locale),
                        macro.TooltipText.GetText((Locale)(int)locale));

                    count++;
                }

                return count;
            }
            catch (Exception e)
            {
                HostUtils.ExceptionReport(e);
            }

            return 0;
        }

        /// <summary>
        /// Returns imageIdCount on success. Every requested id gets one appended entry in request
        /// order, and ids with no SVG get an empty string, so the native array lines up one-to-one
        /// with the request.
        /// </summary>
        static int GetImageSvgsHook(Guid fileId, int darkmode, IntPtr pImageIds, int imageIdCount, IntPtr pSvgArray)
        {
            try
            {
                if (pSvgArray == IntPtr.Zero || pImageIds == IntPtr.Zero || imageIdCount < 1)
                    return 0;

                if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var file))
                    return 0;

                var darkMode = darkmode != 0;

                // Copy the requested ids into managed storage before the parallel section.
                var imageIdBytes = new byte[imageIdCount * 16];
                // Each Guid takes 16 bytes in the native buffer. For example, three ids means
                // copying 48 bytes, then slicing them at offsets 0, 16 and 32.
                Marshal.Copy(pImageIds, imageIdBytes, 0, imageIdBytes.Length);
                var imageIds = new Guid[imageIdCount];
                var guidTmp = new byte[16];
                for (var i = 0; i < imageIdCount; i++)
                {
                    Buffer.BlockCopy(imageIdBytes, i * 16, guidTmp, 0, 16);
                    imageIds[i] = new Guid(guidTmp);
                }

                // Index every icon by its id and by its light and dark sub-icon ids, on the calling thread.
                var icons = new Dictionary<Guid, IIcon>();
                void Accumulate(ToolbarIcon icon)
                {
                    if (icon == null) return;
                    var (resolved, _) = icon.GetIIcon(darkMode);
                    // Insertion is skipped whenever the key is already present, so the first icon
                    // found for a given id wins.
                    if (resolved != null && !icons.ContainsKey(icon.Id)) icons[icon.Id] = resolved;
                    if (icon.Light != null && !icons.ContainsKey(icon.Light.Id)) icons[icon.Light.Id] = icon.Light;
                    if (icon.Dark != null && !icons.ContainsKey(icon.Dark.Id)) icons[icon.Dark.Id] = icon.Dark;
                }
                foreach (var tb in file.GetToolbars())
                {
                    Accumulate(tb.Icon);
                    foreach (var item in tb.Items)
                        Accumulate(item.Icon);
                }

                // Populate the image id map on the calling thread before the parallel section reads it.
                _ = ImageResources.ImageIdMap;

                var svgs = new string[imageIdCount];
                // Each iteration writes only its own slot of svgs and only reads the dictionary,
                // so the loop needs no locking. Ids not found leave null in their slot.
                Parallel.For(0, imageIdCount, i =>
                {
                    if (icons.TryGetValue(imageIds[i], out var r))
                        svgs[i] = r is SvgResourceIcon sr ? sr.Svg : r is SvgIcon ssi ? ssi.Svg : null;
                });

                // Appending happens sequentially after the parallel section, in request order,
                // because the native array is filled one entry at a time.
                for (var i = 0; i < imageIdCount; i++)
                {
                    CRhCmnToolBars_AppendImageSvg(pSvgArray, imageIds[i], svgs[i] ?? string.Empty);
                }

                return imageIdCount;
            }
            catch (Exception e)
            {
                HostUtils.ExceptionReport(e);
            }

            return 0;
        }

        /// <summary>
        /// A size below 1 falls back to the toolbar image size. backgroundArgb 0 means no
        /// background fill, and any other value is composited under the image. Returns the byte
        /// count written, or 0 when nothing could be produced.
        /// </summary>
        static int GetPngHook(Guid fileId, Guid bitmapId, int darkmode, int size, uint backgroundArgb, IntPtr ptrByteArray)
        {
            try
            {
                if (ptrByteArray == IntPtr.Zero)
                    return 0;

                if (!RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var file))
                    return 0;

                if (size < 1)
                    size = TabPanelSettings.ToolBarImageSize;

                var darkMode = darkmode != 0;

                byte[] bytes;

                // A cache hit that holds a null icon is treated like a miss and falls through to
                // rendering.
                if (ImageCache.TryGetIcon(bitmapId, size, darkMode, out var cachedIcon) && cachedIcon != null)
                {
                    // Fast path: the icon is already cached.
                    bytes = EncodePng(cachedIcon, size, backgroundArgb);
                }
                else
                {
                    // Render the matching svg once.
                    using (var renderedBitmap = TryRenderOnce(file, bitmapId, size, darkMode))
                    {
                        // A null render means no matching SVG was found. TryGetIcon then searches
                        // ImageCache and the non-SVG icon forms before giving up with 0.
                        if (renderedBitmap != null)
                        {
                            bytes = EncodePng(renderedBitmap, backgroundArgb);
                        }
                        else
                        {
                            // Fall back to the icon lookup.
                            if (!TryGetIcon(file, bitmapId, size, darkMode, out var icon))
                                return 0;
                            bytes = EncodePng(icon, size, backgroundArgb);
                        }
                    }
                }

                // EncodePng returns an empty array when the icon has no frame bitmap, and that
                // case must not be copied into native memory.
                if (bytes.Length < 1)
                    return 0;

                CRhCmnToolBars_SetPngBytes(ptrByteArray, bytes, bytes.Length);
                return bytes.Length;
            }
            catch (Exception e)
            {
                HostUtils.ExceptionReport(e);
            }

            return 0;
        }

        // Encodes the icon's frame at the requested size as PNG.
        static byte[] EncodePng(Icon icon, int size, uint backgroundArgb)
        {
            // Takes the frame at scale 1 with the requested square size.
            var frame = icon.GetFrame(1, new Size(size, size));
            if (frame?.Bitmap == null) return Array.Empty<byte>();
            return EncodePng(frame.Bitmap, backgroundArgb);
        }

        static byte[] EncodePng(Eto.Drawing.Bitmap bitmap, uint backgroundArgb)
        {
            using var output = new MemoryStream();
            // Zero, which is fully transparent, skips compositing and encodes the bitmap as it is.
            if (backgroundArgb == 0u)
            {
                bitmap.Save(output, ImageFormat.Png);
                return output.ToArray();
            }
            // Composite over the requested background color and re-encode.
            using var composite = new Eto.Drawing.Bitmap(bitmap.Size, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(composite))
            {
                // The uint is reinterpreted as a signed ARGB int, so for example 0xFFFFFFFF
                // becomes -1 and still means opaque white.
                g.FillRectangle(Eto.Drawing.Color.FromArgb((int)backgroundArgb), 0f, 0f, bitmap.Width, bitmap.Height);
                g.DrawImage(bitmap, 0f, 0f);
            }
            composite.Save(output, ImageFormat.Png);
            return output.ToArray();
        }

        // Finds the icon whose id matches in the toolbar tree and renders its svg.
        static Eto.Drawing.Bitmap TryRenderOnce(RuiFile file, Guid bitmapId, int size, bool darkMode)
        {
            // Returns the bitmap for the first toolbar whose own icon or one of whose items
            // matches. A toolbar's items are searched only when the toolbar's own icon does not
            // match. A match with empty SVG text returns null rather than continuing the search.
            foreach (var tb in file.GetToolbars())
            {
                var match = MatchIIcon(tb.Icon, bitmapId, darkMode);
                if (match == null)
                {
                    foreach (var item in tb.Items)
                    {
                        match = MatchIIcon(item.Icon, bitmapId, darkMode);
                        if (match != null) break;
                    }
                }
                if (match != null)
                {
                    var svg = match is SvgResourceIcon r ? r.Svg : match is SvgIcon s ? s.Svg : null;
                    if (string.IsNullOrEmpty(svg)) return null;
                    return ImageResources.CreateEtoBitmap(svg, size, size, darkMode);
                }
            }
            return null;
        }

        static IIcon MatchIIcon(ToolbarIcon icon, Guid bitmapId, bool darkMode)
        {
            if (icon == null) return null;
            // Match the top-level icon first, then the light and dark sub-icons.
            if (icon.Id == bitmapId) return icon.GetIIcon(darkMode).Item1;
            if (icon.Light?.Id == bitmapId) return icon.Light;
            if (icon.Dark?.Id == bitmapId) return icon.Dark;
            return null;
        }

        /// <summary>
        /// Checks ImageCache first. A cache entry that returns true but holds a null icon ends the
        /// lookup with false and does not search the tree.
        /// </summary>
        static bool TryGetIcon(RuiFile file, Guid bitmapId, int size, bool darkMode, out Icon icon)
        {
            if (ImageCache.TryGetIcon(bitmapId, size, darkMode, out icon))
                return icon != null;

            foreach (var tb in file.GetToolbars())
            {
                if (TryMatchIcon(tb.Icon, bitmapId, size, darkMode, out icon))
                    return icon != null;

                foreach (var item in tb.Items)
                {
                    if (TryMatchIcon(item.Icon, bitmapId, size, darkMode, out icon))
                        return icon != null;
                }
            }

            icon = null;
            return false;
        }

        static bool TryMatchIcon(ToolbarIcon icon, Guid bitmapId, int size, bool darkMode, out Icon match)
        {
            match = null;
            if (icon == null)
                return false;

            if (icon.Id == bitmapId)
            {
                // A top-level id match picks the dark variant in dark mode and the light variant
                // otherwise. If that variant is missing, the result is false.
                var resolvedIcon = darkMode ? icon.Dark : icon.Light;
                match = resolvedIcon?.GetIcon(size, darkMode);
                return match != null;
            }
            if (icon.Light?.Id == bitmapId)
            {
                match = icon.Light.GetIcon(size, darkMode);
                return match != null;
            }
            if (icon.Dark?.Id == bitmapId)
            {
                match = icon.Dark.GetIcon(size, darkMode);
                return match != null;
            }

            return false;
        }

        /// <summary>
        /// The native callback carries no detail about what changed; all three ids are always
        /// Guid.Empty.
        /// </summary>
        static void CallModifiedHook(object _) => _modifiedCallback?.Invoke(Guid.Empty, Guid.Empty, Guid.Empty);

        /// <summary>
        /// Owner object passed to EventQueue.Listen to identify this class's subscription.
        /// </summary>
        static readonly object Anchor = new object();

        /// <summary>
        /// Stores the native callback, then subscribes to "RuiFile" events with priority 101, so
        /// every such event notifies native code through CallModifiedHook.
        /// </summary>
        static void OnRegisterModified(ModifiedCallback callback)
        {
            _modifiedCallback = callback;

            EventQueue.GlobalInstance.Listen<object>("RuiFile", Anchor, nameof(CRhNewToolbarHooks), CallModifiedHook, 101);
        }

        /// <summary>
        /// Resolves a menu item to its macro through the controller. A missing item or missing
        /// properties yields null.
        /// </summary>
        static MacroController MacroFromMenuItem(Guid fileId, Guid menuId, Guid menuItemId) => ToolBarFileController.MenuItemFromId(fileId, menuId, menuItemId)?.Properties?.Macro;

        /// <summary>
        /// Runs the macro behind the menu item when one exists. Items without a macro are ignored.
        /// </summary>
        static void OnMenuWmCommand(Guid fileId, Guid menuId, Guid menuItemId, ulong wParam)
        {
            if (MacroFromMenuItem(fileId, menuId, menuItemId) is { } macro)
            {
                TabPanelControls.RunScript(null, macro, true);
            }
        }

        /// <summary>
        /// Writes the macro's help text for display as the menu item's message. When there is no
        /// macro the output string is left untouched.
        /// </summary>
        static void OnGetMenuItemMessage(Guid fileId, Guid menuId, Guid menuItemId, ulong id, IntPtr outputOnWString)
        {
            if (MacroFromMenuItem(fileId, menuId, menuItemId) is {} macro)
            {
                StringWrapper.SetStringOnPointer(outputOnWString, macro.HelpText);
            }
        }

        static void OnWmInitMenuPopUp(IntPtr hMenu, Guid fileId, Guid menuId, Guid menuItemId, ulong wParam, ulong lParam) {}

        /// <summary>
        /// Writes the cached file's path to stringPointer. Returns 0 without writing when the id is
        /// unknown.
        /// </summary>
        public static int RuiFileNameHook(Guid fileId, IntPtr stringPointer)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                StringWrapper.SetStringOnPointer(stringPointer, rui.FilePath);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Writes the cached file's alias to stringPointer. Returns 0 without writing when the id
        /// is unknown.
        /// </summary>
        public static int RuiFileAliasHook(Guid fileId, IntPtr stringPointer)
        {
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileId, out var rui))
            {
                StringWrapper.SetStringOnPointer(stringPointer, rui.Alias);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns the plug-in id of the file that owns the menu item, or Guid.Empty when the item
        /// or its file cannot be found.
        /// </summary>
        static Guid OnPlugInFromMenuItem(Guid fileId, Guid menuId, Guid menuItemId) => ToolBarFileController.MenuItemFromId(fileId, menuId, menuItemId)?.File?.PlugInId ?? Guid.Empty;
    }
    #pragma warning restore CS1591
}
