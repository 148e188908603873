/* Stand-in for the CAD host's native core (rhcommon_c), which the library reaches through DllImport.
 *
 * Plain: every hook or callback the library hands over is kept by name (the export's name, a dot and
 * the parameter's name), a later hand-over replaces the earlier one, and the host example can list
 * them and call some of them back through the RhcStandIn_* exports, as the native host would.
 * Values the library writes into the native lists and buffers it is handed are kept and can be read
 * back. Strings handed over as pointers are passed through untouched (the host stand-in's string
 * wrappers are handles, not memory). No windows, no toolbars, no documents. */

#include <stdlib.h>
#include <string.h>

#define RHC_EXPORT __attribute__((visibility("default")))

typedef struct { unsigned int d1; unsigned short d2, d3; unsigned char d4[8]; } rhc_guid;
typedef unsigned short rhc_wchar; /* the library marshals LPWStr as UTF-16 */

/* ---- hooks kept by name ---------------------------------------------------------------------- */

#define RHC_MAX_HOOKS 128
static struct { char name[128]; void *proc; } g_hooks[RHC_MAX_HOOKS];
static int g_hook_count;

static void keep(const char *function, const char *parameter, void *proc)
{
  char name[128];
  int i;
  strncpy(name, function, sizeof(name) - 1);
  name[sizeof(name) - 1] = 0;
  strncat(name, ".", sizeof(name) - strlen(name) - 1);
  strncat(name, parameter, sizeof(name) - strlen(name) - 1);
  for (i = 0; i < g_hook_count; i++)
  {
    if (strcmp(g_hooks[i].name, name) == 0)
    {
      g_hooks[i].proc = proc;
      return;
    }
  }
  if (g_hook_count == RHC_MAX_HOOKS)
    return;
  strcpy(g_hooks[g_hook_count].name, name);
  g_hooks[g_hook_count].proc = proc;
  g_hook_count++;
}

static void *hook(const char *name)
{
  int i;
  for (i = 0; i < g_hook_count; i++)
    if (strcmp(g_hooks[i].name, name) == 0)
      return g_hooks[i].proc;
  return 0;
}

/* ---- what the library's DllImports name ---------------------------------------------------------- */

/* Interop/UnsafeNativeMethods.cs */
RHC_EXPORT void CRhinoUiHooks_SetStatusBarHooks(void *proc, void *distanceProc)
{
  keep("CRhinoUiHooks_SetStatusBarHooks", "proc", proc);
  keep("CRhinoUiHooks_SetStatusBarHooks", "distanceProc", distanceProc);
}

RHC_EXPORT void CRhinoComponentNameConflictUI_SetHooks(void *proc, void *windowsRhinoActivatedProc, void *displayCopyLinkedBlockDefinitionDelegate)
{
  keep("CRhinoComponentNameConflictUI_SetHooks", "proc", proc);
  keep("CRhinoComponentNameConflictUI_SetHooks", "windowsRhinoActivatedProc", windowsRhinoActivatedProc);
  keep("CRhinoComponentNameConflictUI_SetHooks", "displayCopyLinkedBlockDefinitionDelegate", displayCopyLinkedBlockDefinitionDelegate);
}

RHC_EXPORT void CRhinoUiHooks_SetGetDefaultPaintColorHook(void *proc) { keep("CRhinoUiHooks_SetGetDefaultPaintColorHook", "proc", proc); }
RHC_EXPORT void CRhinoUiHooks_SetGetThemeColorHook(void *proc) { keep("CRhinoUiHooks_SetGetThemeColorHook", "proc", proc); }
RHC_EXPORT void CRhinoUiHooks_SetGetFloatingContainersHook(void *proc) { keep("CRhinoUiHooks_SetGetFloatingContainersHook", "proc", proc); }

/* the window-handle list that the floating-containers hook fills */
#define RHC_MAX_HANDLES 256
typedef struct { int count; void *handles[RHC_MAX_HANDLES]; } rhc_handle_list;

RHC_EXPORT void CRhinoUiHooks_AddFloatingContainerToList(void *handle, void *list)
{
  rhc_handle_list *l = (rhc_handle_list *)list;
  if (l && l->count < RHC_MAX_HANDLES)
    l->handles[l->count++] = handle;
}

RHC_EXPORT void CRhCmnCallbacks_SetAddSystemPropertiesPanelPagesHook(void *hook) { keep("CRhCmnCallbacks_SetAddSystemPropertiesPanelPagesHook", "hook", hook); }
RHC_EXPORT void CRhCmnCallbacks_SetAddSystemOptionsPagesHook(void *hook) { keep("CRhCmnCallbacks_SetAddSystemOptionsPagesHook", "hook", hook); }
RHC_EXPORT void RHC_SetEventLoggingCallback(void *cb) { keep("RHC_SetEventLoggingCallback", "cb", cb); }

RHC_EXPORT void RHC_SetObjectManagerCallbacks(void *addSections, void *usedBy, void *count, void *info)
{
  keep("RHC_SetObjectManagerCallbacks", "addSections", addSections);
  keep("RHC_SetObjectManagerCallbacks", "usedBy", usedBy);
  keep("RHC_SetObjectManagerCallbacks", "count", count);
  keep("RHC_SetObjectManagerCallbacks", "info", info);
}

/* DialogPanels/NavigationController.cs */
RHC_EXPORT void RhinoPanelsIInterop_SetNavigationPanelHooks(void *createManagedNavigationControl, void *destroyManagedNavigationControl,
  void *updateManagedNavigationControl, void *currentPanelManagedNavigationControl)
{
  keep("RhinoPanelsIInterop_SetNavigationPanelHooks", "createManagedNavigationControl", createManagedNavigationControl);
  keep("RhinoPanelsIInterop_SetNavigationPanelHooks", "destroyManagedNavigationControl", destroyManagedNavigationControl);
  keep("RhinoPanelsIInterop_SetNavigationPanelHooks", "updateManagedNavigationControl", updateManagedNavigationControl);
  keep("RhinoPanelsIInterop_SetNavigationPanelHooks", "currentPanelManagedNavigationControl", currentPanelManagedNavigationControl);
}

/* Internal/DockBars/CommandLine.cs */
RHC_EXPORT void CRhCommandPromptWatcher_SetCallback(void *callback) { keep("CRhCommandPromptWatcher_SetCallback", "callback", callback); }

/* Internal/TabPanels/CRhNewToolbarHooks.cs and CRhToolbarHooks.cs */
RHC_EXPORT void CRhCmnToolBarsCallbacks_SetMenuHooks(void *menuWmCommand, void *getMenuItemMessageString, void *wmInitMenuPopUp, void *plugInFromMenuItem)
{
  keep("CRhCmnToolBarsCallbacks_SetMenuHooks", "menuWmCommand", menuWmCommand);
  keep("CRhCmnToolBarsCallbacks_SetMenuHooks", "getMenuItemMessageString", getMenuItemMessageString);
  keep("CRhCmnToolBarsCallbacks_SetMenuHooks", "wmInitMenuPopUp", wmInitMenuPopUp);
  keep("CRhCmnToolBarsCallbacks_SetMenuHooks", "plugInFromMenuItem", plugInFromMenuItem);
}

RHC_EXPORT void CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks(void *intCallback, void *guidCallback, void *voidCallback, void *sizeCallback,
  void *sizesCallback, void *popUpToolbarCallback, void *loadRuiFilesCallback, void *onLoadPlugInCallback,
  void *convertCallback, void *getBitmapHandle, void *registerModifiedCallback, void *showCommandDockSite)
{
  const char *f = "CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks";
  keep(f, "intCallback", intCallback);
  keep(f, "guidCallback", guidCallback);
  keep(f, "voidCallback", voidCallback);
  keep(f, "sizeCallback", sizeCallback);
  keep(f, "sizesCallback", sizesCallback);
  keep(f, "popUpToolbarCallback", popUpToolbarCallback);
  keep(f, "loadRuiFilesCallback", loadRuiFilesCallback);
  keep(f, "onLoadPlugInCallback", onLoadPlugInCallback);
  keep(f, "convertCallback", convertCallback);
  keep(f, "getBitmapHandle", getBitmapHandle);
  keep(f, "registerModifiedCallback", registerModifiedCallback);
  keep(f, "showCommandDockSite", showCommandDockSite);
}

RHC_EXPORT void CRhCmnToolBars_SetPngHook(void *getPng) { keep("CRhCmnToolBars_SetPngHook", "getPng", getPng); }
RHC_EXPORT void CRhCmnToolBars_SetImageSvgsHook(void *getImageSvgs) { keep("CRhCmnToolBars_SetImageSvgsHook", "getImageSvgs", getImageSvgs); }
RHC_EXPORT void CRhCmnToolBars_SetMacrosHook(void *getMacros) { keep("CRhCmnToolBars_SetMacrosHook", "getMacros", getMacros); }

/* the byte buffer that the png hook fills */
typedef struct { int count; unsigned char *bytes; } rhc_byte_array;

RHC_EXPORT void CRhCmnToolBars_SetPngBytes(void *pByteArray, const unsigned char *values, int count)
{
  rhc_byte_array *a = (rhc_byte_array *)pByteArray;
  if (!a || count < 0)
    return;
  free(a->bytes);
  a->bytes = (unsigned char *)malloc(count > 0 ? count : 1);
  if (count > 0)
    memcpy(a->bytes, values, count);
  a->count = count;
}

/* the lists that the svg and macro hooks fill: only their length is kept */
typedef struct { int count; } rhc_counted_list;

RHC_EXPORT void CRhCmnToolBars_AppendImageSvg(void *pSvgArray, rhc_guid imageId, const rhc_wchar *svg)
{
  (void)imageId; (void)svg;
  if (pSvgArray)
    ((rhc_counted_list *)pSvgArray)->count++;
}

RHC_EXPORT void CRhCmnToolBars_AppendMacroInfo(void *pMacroArray, rhc_guid macroId, rhc_guid bitmapId, const rhc_wchar *buttonText, const rhc_wchar *tooltip)
{
  (void)macroId; (void)bitmapId; (void)buttonText; (void)tooltip;
  if (pMacroArray)
    ((rhc_counted_list *)pMacroArray)->count++;
}

/* ---- what the host example uses: list the hooks, call some of them back ------------------------------ */

RHC_EXPORT int RhcStandIn_HookCount(void) { return g_hook_count; }
RHC_EXPORT const char *RhcStandIn_HookName(int index) { return index >= 0 && index < g_hook_count ? g_hooks[index].name : 0; }
RHC_EXPORT void *RhcStandIn_GetHook(const char *name) { return hook(name); }

typedef rhc_guid (*rhc_guid_callback)(int commandId, void *stringPointer, rhc_guid uuid1, rhc_guid uuid2, rhc_guid uuid3, int i);
typedef int (*rhc_int_callback)(int commandId, rhc_guid uuid1, rhc_guid uuid2, void *stringPointer, int i);
typedef void (*rhc_add_pages_hook)(void *collection, int pageArgument, unsigned int rhinoDocRuntimeSerialNumber);
typedef int (*rhc_log_event_callback)(void *category, void *action, void *label, unsigned int value);

/* The RUI file hooks of the toolbar system (GuidCallback, IntCallback); a zero id and 0 when none is kept. */
RHC_EXPORT rhc_guid RhcStandIn_CallRuiGuidHook(int commandId, void *stringPointer, rhc_guid uuid1, rhc_guid uuid2, rhc_guid uuid3, int i)
{
  rhc_guid empty = { 0 };
  rhc_guid_callback cb = (rhc_guid_callback)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.guidCallback");
  return cb ? cb(commandId, stringPointer, uuid1, uuid2, uuid3, i) : empty;
}

RHC_EXPORT int RhcStandIn_CallRuiIntHook(int commandId, rhc_guid uuid1, rhc_guid uuid2, void *stringPointer, int i)
{
  rhc_int_callback cb = (rhc_int_callback)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.intCallback");
  return cb ? cb(commandId, uuid1, uuid2, stringPointer, i) : 0;
}

/* The toolbar system's VoidCallback (ShowSidebar, Save); 0 when none is kept. */
typedef void (*rhc_void_callback)(int commandId, int i1, int i2);
RHC_EXPORT int RhcStandIn_CallRuiVoidHook(int commandId, int i1, int i2)
{
  rhc_void_callback cb = (rhc_void_callback)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.voidCallback");
  if (!cb)
    return 0;
  cb(commandId, i1, i2);
  return 1;
}

/* The toolbar system's SizeCallback: point is an (x, y) pair of doubles read or written; 0 when none is kept. */
typedef int (*rhc_size_callback)(int commandId, int mode, double *point);
RHC_EXPORT int RhcStandIn_CallRuiSizeHook(int commandId, int mode, double *point)
{
  rhc_size_callback cb = (rhc_size_callback)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.sizeCallback");
  return cb ? cb(commandId, mode, point) : 0;
}

/* The Options dialog and the Properties panel asking the library for its pages; 0 when no hook is kept. */
RHC_EXPORT int RhcStandIn_CallAddSystemOptionsPagesHook(void *collection, int isDocPropPage, unsigned int rhinoDocRuntimeSerialNumber)
{
  rhc_add_pages_hook cb = (rhc_add_pages_hook)hook("CRhCmnCallbacks_SetAddSystemOptionsPagesHook.hook");
  if (!cb)
    return 0;
  cb(collection, isDocPropPage, rhinoDocRuntimeSerialNumber);
  return 1;
}

RHC_EXPORT int RhcStandIn_CallAddSystemPropertiesPanelPagesHook(void *collection, int defaultPage, unsigned int rhinoDocRuntimeSerialNumber)
{
  rhc_add_pages_hook cb = (rhc_add_pages_hook)hook("CRhCmnCallbacks_SetAddSystemPropertiesPanelPagesHook.hook");
  if (!cb)
    return 0;
  cb(collection, defaultPage, rhinoDocRuntimeSerialNumber);
  return 1;
}

/* A usage event from the core; -1 when no callback is kept. */
RHC_EXPORT int RhcStandIn_CallEventLoggingCallback(void *category, void *action, void *label, unsigned int value)
{
  rhc_log_event_callback cb = (rhc_log_event_callback)hook("RHC_SetEventLoggingCallback.cb");
  return cb ? cb(category, action, label, value) : -1;
}

/* The core's own "a RUI file changed" callback, handed to the library through the registerModifiedCallback
 * hook; it counts the calls and keeps the file id of the last one. 0 when no hook is kept. */
typedef void (*rhc_modified_callback)(rhc_guid fileId, rhc_guid itemId, rhc_guid eventId);
typedef void (*rhc_register_modified_hook)(rhc_modified_callback callback);
static int g_rui_modified_count;
static rhc_guid g_rui_modified_file_id;

static void on_rui_modified(rhc_guid fileId, rhc_guid itemId, rhc_guid eventId)
{
  (void)itemId; (void)eventId;
  g_rui_modified_count++;
  g_rui_modified_file_id = fileId;
}

RHC_EXPORT int RhcStandIn_RegisterRuiModifiedCallback(void)
{
  rhc_register_modified_hook cb = (rhc_register_modified_hook)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.registerModifiedCallback");
  if (!cb)
    return 0;
  cb(on_rui_modified);
  return 1;
}

RHC_EXPORT int RhcStandIn_RuiModifiedCount(void) { return g_rui_modified_count; }
RHC_EXPORT rhc_guid RhcStandIn_LastRuiModifiedFileId(void) { return g_rui_modified_file_id; }

/* The core popping up a toolbar by name (the string pointer is passed through); 0 when no hook is kept. */
typedef void (*rhc_popup_toolbar_callback)(void *sToolbar);
RHC_EXPORT int RhcStandIn_CallPopUpToolBarHook(void *sToolbar)
{
  rhc_popup_toolbar_callback cb = (rhc_popup_toolbar_callback)hook("CRhCmnToolBarsCallbacks_SetRhinoUiFileHooks.popUpToolbarCallback");
  if (!cb)
    return 0;
  cb(sToolbar);
  return 1;
}
