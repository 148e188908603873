/*
 * Registers managed callbacks with the native rhcommon_c library so native toolbar and menu code
 * can query and drive the managed toolbar file system. SetHooks passes each delegate to one of two
 * native setter functions, storing it in a static field first so it stays reachable while native
 * code holds its function pointer. Native calls then reach dispatcher methods such as IntHook and
 * GuidHook, which switch on a command id, find a file, macro, toolbar or dock bar by Guid, index
 * or name, and return a count, a 1/0 flag or a Guid, or write a string through a native pointer.
 * Menu callbacks map a menu item to its macro to run it or supply its help text. None of these
 * hooks can be reached from native code until SetHooks has run.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using Rhino.Geometry;
using RM = System.Reflection.MethodInfo;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  internal static class CRhToolbarHooks
  {
    #region HOOKS
    /// <summary>
    /// Native entry point that receives the four menu callbacks. The argument order and delegate
    /// types must match the native declaration exactly, because the pointers are passed
    /// positionally with the Cdecl convention.
    /// </summary>
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void CRhCmnToolBarsCallbacks_SetMenuHooks(OnMenuWmCommandCallback menuWmCommand, GetMenuItemMessageCallback getMenuItemMessageString, WmInitMenuPopUpCallback wmInitMenuPopUp, PlugInFromMenuItemCallback plugInFromMenuItem);
    /// <summary>
    /// Native entry point that receives the twelve RUI file callbacks in a fixed positional order.
    /// Reordering or retyping any parameter here would make native code call the wrong managed
    /// method or misread its arguments.
    /// </summary>
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks(
      IntCallback intCallback,
      GuidCallback guidCallback,
      VoidCallback voidCallback,
      SizeCallback sizeCallback,
      BitmapSizesCallback sizesCallback,
      RhinoUiPopUpToolBarCallback popUpToolbarCallback,
      LoadRuiFilesCallback loadRuiFilesCallback,
      OnLoadPlugInCallback onLoadPlugInCallback,
      ConvertToolBarFilesCallback convertCallback,
      GetBitmapHandleCallback getBitmapHandle,
      RegisterModifiedCallback registerModifiedCallback,
      UintCallback showCommandDockSite
      );

    /// <summary>
    /// These fields are the only managed references to the delegates handed to native code. Without
    /// them the garbage collector could reclaim a delegate and leave native code with a dangling
    /// function pointer.
    /// </summary>
    private static IntCallback _intCallback;
    private static GuidCallback _guidCallback;
    private static VoidCallback _voidCallback;
    private static SizeCallback _sizeCallback;
    private static BitmapSizesCallback _bitmapSizesCallback;
    /// <summary>
    /// Built lazily by BitmapSizesHook and then reused, so native code always reads the same array.
    /// </summary>
    private static Point2d[] _bitmapSizes;
    /// <summary>
    /// Pins _bitmapSizes so the address returned to native code stays valid even when the garbage
    /// collector compacts the heap.
    /// </summary>
    private static GCHandle _bitmapSizesHandle;
    private static RhinoUiPopUpToolBarCallback _popUpToolBar;
    private static LoadRuiFilesCallback _loadRuiFilesCallback;
    private static OnLoadPlugInCallback _onLoadPlugInCallback;
    private static ConvertToolBarFilesCallback _convertToolBarFilesCallback;
    private static UintCallback _showCommandDockSiteHook;
    private static GetBitmapHandleCallback _getBitmapHandleCallback;
    private static RegisterModifiedCallback _registerModified;
    /// <summary>
    /// Callback supplied by native code through OnRegisterModified and invoked by CallModifiedHook.
    /// It stays null until native code registers one.
    /// </summary>
    private static ModifiedCallback _modifiedCallback;
    private static OnMenuWmCommandCallback _onMenuWndCommand;
    private static GetMenuItemMessageCallback _onGetMenuItemMessage;
    private static WmInitMenuPopUpCallback _onWmInitMenuPopUp;
    private static PlugInFromMenuItemCallback _onPlugInFromMenuItem;
    #endregion

    /// <summary>
    /// Each assignment expression stores the delegate in its field and passes that same instance to
    /// native code, so the instance that native code calls is the one being kept alive.
    /// </summary>
    internal static void SetHooks()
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
    }

    /// <summary>
    /// Returns the open RUI file with this id. Callers treat a null result as not found.
    /// </summary>
    static RuiFile GetFile(Guid fileId)
    {
      return RuiFile.GetOpenFile(fileId);
    }

    static ToolBarFileController GetFileController(Guid fileId)
    {
      return ToolBarFileController.FromFileId(fileId);
    }

    /// <summary>
    /// Returns null unless a controller exists for the file and its file contains the group. Only
    /// then does it look up the tab panel collection for the group and return that collection's
    /// dock bar, which may also be null.
    /// </summary>
    static TabPanelDockBar GetDockBar(Guid fileId, Guid toolBarGroupId)
    {
      var tbfc = GetFileController(fileId);
      if (tbfc?.File?.ToolBarGroups.GetItem(toolBarGroupId) == null)
        return null;
      return TabPanelCollections.FromGroupId(fileId, toolBarGroupId)?.DockBar;
    }

    /// <summary>
    /// Finds the controller at a zero-based position in Iterate order by counting each visited
    /// file. For example, index 2 matches the third file visited. A negative or too large index
    /// never matches and returns null.
    /// </summary>
    static ToolBarFileController GetFileController(int index)
    {
      int currentIndex = 0;
      ToolBarFileController found = null;
      ToolBarFileController.Iterate((id, file) =>
      {
        if (index == currentIndex)
          found = file;
        currentIndex++;

        // Once found is set, the lambda returns false and iteration stops early.
        return found == null;  // stop iterating when found
      });

      return found;
    }

    /// <summary>
    /// A nonzero i makes the string an alias, and zero makes it a source string. When no file
    /// matches, Guid.Empty is passed to FromFileId.
    /// </summary>
    static ToolBarFileController GetFileController(IntPtr stringPointer, int i)
    {
      var source = StringWrapper.GetStringFromPointer(stringPointer);
      var file = i != 0 ? RuiFile.FromAlias(source) : RuiFile.FromSourceString(source);
      return ToolBarFileController.FromFileId(file?.Id ?? Guid.Empty);
    }

    /// <summary>
    /// Dispatcher for native queries that return an int. Results are counts or 1/0 success flags.
    /// uuid1 is mostly the file id and uuid2 an item id, such as a group, macro or toolbar.
    /// Depending on the command, i is a text index, a show flag or the alias flag. Strings are
    /// returned by writing through stringPointer. Unknown commands return 0.
    /// </summary>
    public static int IntHook(int commandId, Guid uuid1, Guid uuid2, IntPtr stringPointer, int i)
    {
      switch ((ToolBarCommandIdType)commandId)
      {
        case ToolBarCommandIdType.FilesCount:
          return ToolBarFileController.FilesCount;

        // Writes the source only when the file is open, and the return value reports whether
        // anything was written.
        case ToolBarCommandIdType.FileSource: {
            var file = GetFile(uuid1);
            if (file != null)
              StringWrapper.SetStringOnPointer(stringPointer, file.Source);
            return file != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileAlias: {
            var file = GetFile(uuid1);
            if (file != null)
              StringWrapper.SetStringOnPointer(stringPointer, file.Alias);
            return file != null ? 1 : 0;
          }
        case ToolBarCommandIdType.UnlinkFile: {
            bool unlinked = false;
            var file = GetFile(uuid1);
            if (file != null)
            {
              // Only files whose source is File or PlugInFolder can be unlinked. Any other source
              // leaves unlinked false, so the result is 0.
              if (file.FileSource == RuiFileSource.File || file.FileSource == RuiFileSource.PlugInFolder)
                unlinked = ToolBarFileController.UnlinkFile(file.Id);
            }
            return unlinked ? 1 : 0;
          }
        case ToolBarCommandIdType.IsFileLinked: {
            var file = GetFileController(stringPointer, i);
            return file != null ? 1 : 0;
          }
        case ToolBarCommandIdType.UpdateRuiFile: {
            bool updated = false;

            var file = GetFileController(uuid1);
            // Only File-sourced RUI files are written back to their source. Others report 0
            // without any change.
            if (file != null && file.File.FileSource == RuiFileSource.File)
            {
              file.UpdateSourceFile();
              updated = true;
            }

            return updated ? 1 : 0;
          }
        case ToolBarCommandIdType.WriteRuiFile: {
            bool written = false;

            var file = GetFileController(uuid1);
            var path = StringWrapper.GetStringFromPointer(stringPointer);
            if (file != null && !string.IsNullOrEmpty(path))
            {
              // The caller's extension is replaced so the output is always an .rui file. For
              // example, "tools.tb" becomes "tools.rui".
              var ruiPath = Path.ChangeExtension(path, ".rui");
              written = file.WriteRui(ruiPath);
            }

            return written ? 1 : 0;
          }
        case ToolBarCommandIdType.GetFileMacroCount: {
            int count = 0;

            var file = GetFileController(uuid1);
            // Counts only macros supported on this platform, so the total can be smaller than the
            // number of macros in the file.
            file?.Macros.Iterate(true, (id, m) => count += m.IsSupportedOnThisPlatform ? 1 : 0);

            return count;
          }
        case ToolBarCommandIdType.FileIconImageCount: {
            int count = 0;

            var file = GetFileController(uuid1);
            // Counts every icon the file's icon collection iterates, with no platform filter.
            file?.Icons.Iterate((id, img) => count++);
            return count;
          }
        case ToolBarCommandIdType.FileToolBarGroupName: {
            var file = GetFileController(uuid1);
            if (file != null)
            {
              var group = TabPanelCollections.FromGroupId(file.FileId, uuid2);
              if (group != null)
                StringWrapper.SetStringOnPointer(stringPointer, group.NameText.GetText(i));
              return group != null ? 1 : 0;
            }
            return 0;
          }
        case ToolBarCommandIdType.FileMacroName: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
            {
              // Try to get the translated name first, then the string name
              var name = macro.Text?.GetText(i);
              // IsNullOrWhiteSpace means a localized name that is empty or only spaces also falls
              // back to TextString.
              if (string.IsNullOrWhiteSpace(name))
                name = macro.TextString;
              StringWrapper.SetStringOnPointer(stringPointer, name);
            }
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileMacroHelpText: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
              StringWrapper.SetStringOnPointer(stringPointer, macro.HelpText);
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileMacroTooltip: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
              StringWrapper.SetStringOnPointer(stringPointer, macro.ToolTip);
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileMacroMenuText: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
              StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText);
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileMacroButtonText: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
              StringWrapper.SetStringOnPointer(stringPointer, macro.MenuText);
            return macro != null ? 1 : 0;
          }

        case ToolBarCommandIdType.RunFileMacroScript: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            // Reports 1 whenever the macro exists. The result of running the script is not part of
            // the return value.
            if (macro != null)
              TabPanelControls.RunScript(null, macro, false);
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.FileMacroScript: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var macro = file.Macros.GetItem(uuid2);
            if (macro != null)
              StringWrapper.SetStringOnPointer(stringPointer, macro.Script);
            return macro != null ? 1 : 0;
          }
        case ToolBarCommandIdType.ShowToolBarGroup: {
            var tabDock = GetDockBar(uuid1, uuid2);
            if (tabDock != null)
            {
              // Passes i > 0 as the flag, so 0 and negative values both pass false.
              tabDock.Show(RhinoDoc.ActiveDoc, i > 0);
              return 1;
            }
            return 0;
          }
        case ToolBarCommandIdType.IsToolBarGroupVisible: {
            var tabDock = GetDockBar(uuid1, uuid2);
            return tabDock != null && tabDock.Visible(RhinoDoc.ActiveDoc) ? 1 : 0;
          }
        case ToolBarCommandIdType.IsToolBarGroupDocked: {
            var tabDock = GetDockBar(uuid1, uuid2);
            // Any location other than Floating counts as docked. A missing dock bar yields 0 here
            // and in the floating check alike.
            return tabDock != null && tabDock.DockLocation(RhinoDoc.ActiveDoc) != ControlBarDockLocation.Floating ? 1 : 0;
          }
        case ToolBarCommandIdType.IsToolBarGroupFloating: {
            var tabDock = GetDockBar(uuid1, uuid2);
            return tabDock != null && tabDock.DockLocation(RhinoDoc.ActiveDoc) == ControlBarDockLocation.Floating ? 1 : 0;
          }
        case ToolBarCommandIdType.ToolBarGroupVisibleToolBarCount: {
            // A missing dock bar or collection at any step yields 0.
            return GetDockBar(uuid1, uuid2)?.Collection?.ToolBarCount ?? 0;
          }
        case ToolBarCommandIdType.FileToolBarCount: {
            int count = 0;

            var file = GetFileController(uuid1);
            file?.ToolBars.IterateToolBars(true, (id, tb) => count += tb.IsSupportedOnThisPlatform ? 1 : 0);

            return count;
          }
        case ToolBarCommandIdType.FileToolBarName: {
            var file = GetFileController(uuid1);
            if (file == null)
              return 0;
            var tb = file.ToolBars.GetItem(uuid2);
            if (tb != null)
              StringWrapper.SetStringOnPointer(stringPointer, tb.TextString);
            return tb != null ? 1 : 0;
          }
        case ToolBarCommandIdType.IsToolBarShown: {
            // Ignores both Guids and reports whether the Sidebar panel is visible for the active
            // document. Serial number 0 is used when there is no active document.
            return TabPanelDockBars.IsVisible(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, PanelIds.Sidebar) ? 1 : 0;
          }
        case ToolBarCommandIdType.ShowNamedToolBar: {
            var name = StringWrapper.GetStringFromPointer(stringPointer);
            // A blank or whitespace name returns 0 without any lookup.
            if (!string.IsNullOrWhiteSpace(name))
            {
              var tbController = ToolBarFileController.FromToolBarName(name);
              if (tbController != null)
              {
                ToolBarFileController.ShowToolBar(RhinoDoc.ActiveDoc, tbController.FileId, tbController.Id);
                return 1;
              }
            }
            return 0;
          }
        case ToolBarCommandIdType.ShowFileToolBar: {
            // The string here is a file name, and uuid1 is the toolbar id within that file.
            var file = ToolBarFileController.FromFileName(StringWrapper.GetStringFromPointer(stringPointer));
            if (file != null)
            {
              var tbController = file.ToolBars.GetItem(uuid1);
              if (tbController != null)
              {
                ToolBarFileController.ShowToolBar(RhinoDoc.ActiveDoc, tbController.FileId, tbController.Id);
                return 1;
              }
            }
            return 0;
          }
        default: return 0;
      }
    }

    /// <summary>
    /// Dispatcher for native queries that return a Guid. Guid.Empty means not found or not handled,
    /// and several commands always answer Guid.Empty. Depending on the command, i is a file, macro
    /// or toolbar index or the alias flag.
    /// </summary>
    public static Guid GuidHook(int commandId, IntPtr stringPointer, Guid uuid1, Guid uuid2, Guid uuid3, int i)
    {
      switch ((ToolBarCommandIdType)commandId)
      {
        case ToolBarCommandIdType.IdFromIndex:
          // Uses the same counting walk as GetFileController(int), so indexes follow Iterate
          // order.
          return GetFileController(i)?.FileId ?? Guid.Empty;
        case ToolBarCommandIdType.FileId: {
            return GetFileController(stringPointer, i)?.FileId ?? Guid.Empty;
          }
        case ToolBarCommandIdType.LinkToFile: {
            var path = StringWrapper.GetStringFromPointer(stringPointer);
            // Linking happens only for a path that exists on disk. Otherwise Guid.Empty is
            // returned without calling LinkToFile.
            if (!File.Exists(path))
              return Guid.Empty;
            return ToolBarFileController.LinkToFile(Guid.Empty, path)?.FileId ?? Guid.Empty;
          }
        case ToolBarCommandIdType.LinkDroppedFile:
          return Guid.Empty;
        case ToolBarCommandIdType.FileMacroId: {
            var file = GetFileController(uuid1);
            if (file == null)
              return Guid.Empty;
            // Here i is a position within the macro collection rather than a Guid lookup.
            var macro = file.Macros.ItemFromIndex(i);
            return macro?.Id ?? Guid.Empty;
          }
        case ToolBarCommandIdType.FileMacroBitmapId: {
            var file = GetFileController(uuid1);
            if (file == null)
              return Guid.Empty;
            var macro = file.Macros.GetItem(uuid2);
            return macro?.BitmapId ?? Guid.Empty;
          }
        case ToolBarCommandIdType.FileIconImageId:
          return Guid.Empty;
        case ToolBarCommandIdType.FileToolBarGroupId:
          return Guid.Empty;
        case ToolBarCommandIdType.FileToolBarIdFromIndex:
          return Guid.Empty;
        case ToolBarCommandIdType.FileToolBarId:
          return Guid.Empty;

        case ToolBarCommandIdType.FileToolBarIdByToolBarIndex: {
            var file = GetFileController(uuid1);
            if (file == null)
              return Guid.Empty;
            // Resolves the toolbar by its position within the file. An out of range index gives
            // Guid.Empty.
            var tbar = file.ToolBarFromIndex(i);
            return tbar?.Id ?? Guid.Empty;
          }

        default: return Guid.Empty;
      }
    }

    /// <summary>
    /// Dispatcher for native commands that return nothing. i1 and i2 carry command-specific values.
    /// </summary>
    private static void VoidHook(int commandId, int i1, int i2)
    {
      switch ((ToolBarVoidCommands)commandId)
      {
        case ToolBarVoidCommands.ShowSidebarPanel:
          if (i1 == 1)
            return; // We want the group to be shown/hidden in the new API.

          // For any i1 other than 1, shows the sidebar when i2 is nonzero and hides it when i2 is
          // zero, then requests a layout recalculation.
          TabPanelDockBars.Show(RhinoDoc.ActiveDoc, PanelIds.Sidebar, i2 != 0);
          TabPanelDockBars.RecalculateRhinoLayout(null);
          break;

        case ToolBarVoidCommands.RegenerateToolBars:
          break;
      }
    }

    /// <summary>
    /// Returns sizes by writing into the ref point and returns 1 when the command is handled.
    /// Unknown commands return 0 and leave point untouched.
    /// </summary>
    static int SizeHook(int commandId, int mode, ref Point2d point)
    {
      switch ((ToolBarSizeCommands)commandId)
      {
        case ToolBarSizeCommands.ScaledTabIconButtonSize:
          point.X = Drawing.TabIconSize.Width;
          point.Y = Drawing.TabIconSize.Height;
          return 1;
        case ToolBarSizeCommands.ScaledTabIconSize:
          // Both components take the height, giving a square size.
          point.X = point.Y = Drawing.TabIconSize.Height;
          return 1;
        case ToolBarSizeCommands.ScaledToolBarButtonSize:
          point.X = Drawing.TabIconSize.Width;
          point.Y = Drawing.TabIconSize.Height;
          return 1;
        case ToolBarSizeCommands.GetToolBarImageSize:
          // A single stored value fills both components, so the image size is always square.
          point.X = point.Y = TabPanelSettings.ToolBarImageSize;
          return 1;
        case ToolBarSizeCommands.SetToolBarImageSize:
          // Stores the larger component truncated to int. For example, (24, 32.7) is stored as 32.
          TabPanelSettings.ToolBarImageSize = (int)Math.Max(point.X, point.Y);
          return 1;
      }
      return 0;
    }

    /// <summary>
    /// Sets count to the number of entries, currently three, and returns the address of the pinned
    /// Point2d array. Native code reads count pairs of doubles from that address. The array and
    /// handle are created on the first call and reused afterward, so every call returns the same
    /// pointer.
    /// </summary>
    static IntPtr BitmapSizesHook(ref int count)
    {
      if (_bitmapSizes == null)
        _bitmapSizes = new[]
        {
          new Point2d(16,16),
          new Point2d(24,24),
          new Point2d(32,32)
        };

      count = _bitmapSizes.Length;
      if (!_bitmapSizesHandle.IsAllocated)
        _bitmapSizesHandle = GCHandle.Alloc(_bitmapSizes, GCHandleType.Pinned);
      return _bitmapSizesHandle.AddrOfPinnedObject();
    }

    /// <summary>
    /// AdvancedSettings chooses the path. One shows the toolbar with the new framework, and the
    /// other forwards the request to a named callback.
    /// </summary>
    static void PopUpToolBar(IntPtr stringPointer)
    {
      var name = StringHolder.GetString(stringPointer);
      if (AdvancedSettings.UseNewToolBarPopUps)
      {
        // Try to do it using the new toolbar framework
        var tbController = ToolBarFileController.FromToolBarName(name);
        if (tbController != null)
          tbController.PopUp(Eto.Forms.Mouse.Position.ToEtoPoint(), false);
        else if (!string.IsNullOrWhiteSpace(name))
        {
          var assembly = typeof(CRhToolbarHooks).Assembly;
          Dialogs.ShowMessage(string.Format(Localization.LocalizeString("No toolbar named \"{0}\"\nfound to pop-up", assembly, 2065), name),
            Localization.LocalizeString("Pop-up Toolbar Error", assembly, 2066));
        }
      }
      else
      {
        // Packs the toolbar name and the active document's serial number, 0 when there is none,
        // into named parameters. The using block disposes the arguments once the callback returns.
        using (var e = new NamedParametersEventArgs())
        {
          e.Set("toolBarName", name);
          e.Set("docSN", RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);
          HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.NamedCallbacks.PopUpToolBar", e);
        }
      }
    }

    static void LoadRuiFilesHook()
    {
      // All toolbars are now always loaded when appropriate, so nothing needs to be done here anymore.
    }

    static void OnLoadPlugInHook(Guid plugInId, IntPtr plugInFileNamePointer)
    {
      // All toolbars are always loaded by the platform when appropriate, so nothing needs to be done here anymore.
    }

    static void ConvertToolBarFilesHook(IntPtr fileList, bool loaded)
    {
      // We can't do anything since we can't even read the ToolBar files.
    }

    /// <summary>
    /// Renders a macro bitmap as a GDI HBITMAP for native code. A menuBitmap of 0 selects the
    /// toolbar image size, and any other value selects the tab icon size. The icon follows dark
    /// mode. Returns IntPtr.Zero when the file, icon or frame is missing.
    /// </summary>
    static IntPtr GetBitmapHandleHook(Guid fileId, Guid bitmapId, int menuBitmap)
    {
      try
      {
        var handle = IntPtr.Zero;

        var fileController = GetFileController(fileId);
        if (fileController == null)
          return handle;

        var iconSize = menuBitmap == 0 ? TabPanelSettings.ToolBarImageSize : TabPanelSettings.TabIconSize;
        var icon = PreviewImage.CreateIcon(fileController, bitmapId, iconSize, HostUtils.RunningInDarkMode);
        if (icon == null)
          return handle;

        // Requests the frame at scale 1 and the chosen square size.
        var iconFrame = icon.GetFrame(1, new Eto.Drawing.Size(iconSize, iconSize));
        if (iconFrame?.Bitmap == null)
          return handle;

        using (var stream = new MemoryStream())
        {
          // The Eto bitmap is converted to a System.Drawing bitmap by way of an in-memory PNG. The
          // stream is rewound so the decoder starts reading at the first byte.
          iconFrame.Bitmap.Save(stream, Eto.Drawing.ImageFormat.Png);
          stream.Position = 0;
          var bitmap = new Bitmap(stream);
          if (bitmap != null)
          {
            // GetHbitmap creates a separate GDI object, so the managed Bitmap can be disposed at
            // once. The returned handle is not released here and is left to the native caller.
            handle = bitmap.GetHbitmap();
            bitmap.Dispose();
          }
          return handle;
        }
      }
      catch
      {
      }
      // Reached only when an exception was caught, so any failure during rendering returns
      // IntPtr.Zero to native code.
      return IntPtr.Zero;
    }

    /// <summary>
    /// Signature of the native notification that reports a change to an item in a file, identified
    /// by file, item and event Guids.
    /// </summary>
    internal delegate void ModifiedCallback(Guid fileId, Guid itemId, Guid eventId);

    /// <summary>
    /// Does nothing until native code has registered a callback through OnRegisterModified.
    /// </summary>
    private static void CallModifiedHook(Guid fileId, Guid itemId, Guid actionId)
    {
      _modifiedCallback?.Invoke(fileId, itemId, actionId);
    }

    /// <summary>
    /// Replaces any earlier registration. A null callback turns CallModifiedHook back into a no-op.
    /// </summary>
    private static void OnRegisterModified(ModifiedCallback callback)
    {
      _modifiedCallback = callback;
    }

    /// <summary>
    /// Returns null when the menu item, its properties or its macro is missing.
    /// </summary>
    static MacroController MacroFromMenuItem(Guid fileId, Guid menuId, Guid menuItemId)
    {
      var menuItem = ToolBarFileController.MenuItemFromId(fileId, menuId, menuItemId);
      return menuItem?.Properties?.Macro;
    }

    /// <summary>
    /// Runs the macro linked to the chosen menu item with true as the last RunScript argument,
    /// where RunFileMacroScript passes false. Items without a macro do nothing.
    /// </summary>
    static void OnMenuWmCommand(Guid fileId, Guid menuId, Guid menuItemId, ulong wParam)
    {
      var macro = MacroFromMenuItem(fileId, menuId, menuItemId);
      if (macro != null)
        TabPanelControls.RunScript(null, macro, true);
    }

    /// <summary>
    /// Writes the macro's help text as the menu item's message. Nothing is written when the item
    /// has no macro.
    /// </summary>
    static void OnGetMenuItemMessage(Guid fileId, Guid menuId, Guid menuItemId, ulong id, IntPtr outputOnWString)
    {
      var macro = MacroFromMenuItem(fileId, menuId, menuItemId);
      if (macro != null)
        StringWrapper.SetStringOnPointer(outputOnWString, macro.HelpText);
    }

    static void OnWmInitMenuPopUp(IntPtr hMenu, Guid fileId, Guid menuId, Guid menuItemId, ulong wParam, ulong lParam)
    {
    }

    /// <summary>
    /// Returns the plug-in id of the file that owns the menu item, or Guid.Empty when the item or
    /// its file is not found.
    /// </summary>
    static Guid OnPlugInFromMenuItem(Guid fileId, Guid menuId, Guid menuItemId)
    {
      var menuItem = ToolBarFileController.MenuItemFromId(fileId, menuId, menuItemId);
      return menuItem?.File?.PlugInId ?? Guid.Empty;
    }

    #region DELEGATES
    /// <summary>
    /// Each delegate's parameter list must match the function pointer type the native side calls
    /// through. Changing one here requires the same change on the native side.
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
    /// <summary>
    /// Native code passes its own ModifiedCallback through this delegate. That callback is kept in
    /// _modifiedCallback.
    /// </summary>
    internal delegate void RegisterModifiedCallback(ModifiedCallback callback);
    internal delegate void OnMenuWmCommandCallback(Guid fileId, Guid menuId, Guid menuItemId, ulong wParam);
    internal delegate void GetMenuItemMessageCallback(Guid fileId, Guid menuId, Guid menuItemId, ulong id, IntPtr outputOnWString);
    internal delegate void WmInitMenuPopUpCallback(IntPtr hMenu, Guid fileId, Guid menuId, Guid menuItemId, ulong wParam, ulong lParam);
    internal delegate Guid PlugInFromMenuItemCallback(Guid fileId, Guid menuId, Guid menuItemId);
    #endregion
  }
}
