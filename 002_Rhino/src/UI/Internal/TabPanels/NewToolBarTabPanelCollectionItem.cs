/*
 * Presents one toolbar from the toolbar cache as an item in a tab-panel collection. It builds a
 * FlexiContainer for each open document on demand and keeps it only through a weak reference keyed
 * by the document's runtime serial number. The item listens to the global event queue for cache
 * and reload events. UpdateToolBar then re-reads the toolbar, pushes it into every container,
 * recomputes the file and sidebar links and refreshes the sidebars of all open documents. Sidebar
 * links resolve through a chain of fallbacks that ends at the main toolbar of the default file,
 * and the item can also write itself to XML, size itself to its buttons and show an error-report
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels;

internal class NewToolBarTabPanelCollectionItem : TabPanelCollectionItem, IToolBarTabPanelCollectionItem
{
    /// <summary>
    /// Static, so the dark-mode handler is attached once per process no matter how many items are
    /// built.
    /// </summary>
    private static bool RedrawOnSettingsChangedRegistered { get; set; } = false;

    public NewToolBar ToolBar { get; private set; }

    public Guid FileId { get; private set; }
    public string FilePath { get; private set; }

    /// <summary>
    /// Holds a set id, but the public getter returns it only while ToolBar is null, because a
    /// loaded toolbar's own Id takes precedence.
    /// </summary>
    private Guid PrivateToolBarId { get; set; }

    public Guid ToolBarId
    {
        get => ToolBar?.Id ?? PrivateToolBarId;
        set => PrivateToolBarId = value;
    }

    /// <summary>
    /// Set by PanelShown and cleared by PanelHidden and PanelClosing; UpdateToolBar repaints
    /// containers only while it is true.
    /// </summary>
    public bool Shown
    {
        get; set;
    }

    public Guid SideBarCollectionId { get; private set; }

    public Guid SideBarFileId { get; private set; }
    public Guid SideBarId { get; private set; }

    public bool IsSideBar { get;  }

    /// <summary>
    /// Containers per document runtime serial number, held weakly. An entry under key 0 is handed
    /// to the first document that asks for a container in TryEnsureContainer.
    /// </summary>
    private Dictionary<uint, WeakReference<FlexiContainer>> Flexis { get; } = new();

    internal NewToolBarTabPanelCollectionItem(TabPanelCollection collection, NewToolBar toolbar, Guid sidebarFileId, Guid sidebarId, Guid sidebarCollectionId, bool isSidebar = false)
        : base(collection)
    {
        // With a null argument the item still holds a toolbar: a placeholder named Error with an
        // empty id, which makes ToolBarId and Id empty.
        ToolBar = toolbar ?? new(Guid.Empty) { Name = "Error" };

        SideBarFileId = sidebarFileId;
        SideBarId = sidebarId;
        SideBarCollectionId = sidebarCollectionId;
        IsSideBar = isSidebar;

        // Resolves which cache file owns the toolbar, then reconciles the sidebar links between
        // the toolbar and this item.
        SetFileId();
        SyncSidebar();

        // Both the cache event and the reload event rerun UpdateToolBar for this item, so changes
        // to cached files reach its containers.
        EventQueue
            .GlobalInstance.Listen<NewToolBarTabPanelCollectionItem>(
                "RuiCache",
                this,
                UpdateToolBar,
                1);

        EventQueue.GlobalInstance.Listen<NewToolBarTabPanelCollectionItem>("Reload", this, UpdateToolBar, 1);

        RegisterForRedrawOnSettingsChanged();
    }

    /// <summary>
    /// Merges the sidebar link stored on the toolbar with the one held here, preferring the
    /// toolbar's non-empty values, and writes the result back to both. Example: if the toolbar's
    /// sidebar item id is empty and this item holds id S, both end up with S; if the file id is
    /// still empty after that, the cache files are scanned.
    /// </summary>
    public void SyncSidebar()
    {
        if (ToolBar == null) return;

        var finalGuid = ToolBar.SideBarItemId == Guid.Empty ? SideBarId : ToolBar.SideBarItemId;
        var fileId = ToolBar.SideBarFileId == Guid.Empty ? SideBarFileId : ToolBar.SideBarFileId;

        // Find it if the file is undefined.
        if (fileId == Guid.Empty && finalGuid != Guid.Empty)
        {
            // The first file that contains a toolbar or group under SideBarId supplies the file
            // id; if no file does, the id stays empty.
            foreach (var file in RuiCache.GlobalInstance.Files)
            {
                if (!file.TryGet(SideBarId, out NewToolBar _) &&
                    !file.TryGet(SideBarId, out NewToolbarGroup _))
                    continue;

                fileId = file.Id;
                break;
            }
        }

        ToolBar.SideBarItemId = finalGuid;
        SideBarId = finalGuid;
        ToolBar.SideBarFileId = fileId;
        SideBarFileId = fileId;
    }

    /// <summary>
    /// Only the first item built attaches the handler; every later call returns at the flag.
    /// </summary>
    private void RegisterForRedrawOnSettingsChanged()
    {
        if (RedrawOnSettingsChangedRegistered)
            return;

        RedrawOnSettingsChangedRegistered = true;

        ThemeSettings.DarkModeChanged += RedrawIcons;
    }

    /// <summary>
    /// Static and tied to no item, so the single subscription refreshes icons for every toolbar
    /// when dark mode changes.
    /// </summary>
    private static void RedrawIcons(object _, EventArgs __)
    {
        OldCodeExtensions.RefreshIcons();
    }

    /// <summary>
    /// Acts only on the GearMenu callback whose first argument is a PointF, opening the navigation
    /// options form at that point with the collection's state for the callback's document; all
    /// other callbacks are ignored.
    /// </summary>
    private void ShowGearMenu(object sender, FlexiContainer.CustomCallbackEventArgs args)
    {
        if (args.Name != "GearMenu")
            return;

        PointF point;

        if (args.Args.FirstOrDefault() is PointF item)
            point = item;
        else return;

        if (sender is not Eto.Forms.Control control)
            return;


        TabPanelCollectionNavigationOptionsForm.Display(
            control,
            Collection.State(args.Instance.DocumentSerialNumber),
            false,
            point
        );
    }

    /// <summary>
    /// Static so the event queue can call it with the listening item. The toolbar is looked up
    /// first in the item's own file, and all files are searched by id only when that file is not in
    /// the cache. If nothing is found the old toolbar stays, but containers, file id and sidebar
    /// links are refreshed anyway.
    /// </summary>
    public static void UpdateToolBar(NewToolBarTabPanelCollectionItem item)
    {
        var targetId = item.ToolBarId;

        if (targetId == Guid.Empty)
        {
            // An empty id falls back to the toolbar's own id; if that is empty too, there is
            // nothing to look up.
            targetId = item.ToolBarId = item.ToolBar?.Id ?? Guid.Empty;
            if (targetId == Guid.Empty)
                return;
        }

        if (RuiCache.GlobalInstance.TryGetRuiFile(item.FileId, out var file))
        {
            if (file.TryGet(targetId, out NewToolBar toolbar))
            {
                item.ToolBar = toolbar;
                item.ToolBarId = item.ToolBar.Id;
            }
        }
        else if (RuiCache.GlobalInstance.TryGetChild(targetId, out NewToolBar tb))
        {
            item.ToolBar = tb;
            item.ToolBarId = item.ToolBar.Id;
        }

        // Controls creates a container for any open document that lacks one, so after this loop
        // every open document has a container showing the current toolbar.
        foreach (var flexiContainer in item.Controls)
        {
            flexiContainer.SetChild(item.ToolBar);

            // Hidden panels receive the new child but are not repainted.
            if (item.Shown) flexiContainer.Invalidate(true, true);
        }

        item.SetFileId();
        item.SyncSidebar();

        // Refresh sidebars.
        foreach (var openDocument in RhinoDoc.OpenDocuments(false))
        {
            TabPanelCollections.RefreshSideBar(openDocument.RuntimeSerialNumber);
        }
    }

    /// <summary>
    /// Reads the owning file from the toolbar's parent; with no RuiFile parent, FileId becomes
    /// empty and FilePath null. The cache lookup by ToolBarId runs only when ToolBar is null.
    /// </summary>
    private void SetFileId()
    {
        if (ToolBar != null)
        {
            ToolBar.TryGetParent(out RuiFile file);
            FileId = file?.Id ?? Guid.Empty;
            FilePath = file?.FilePath;
        }
        else if (RuiCache.GlobalInstance.TryGetChild(ToolBarId, out NewToolBar tb))
        {
            tb.TryGetParent(out RuiFile file);

            FileId = file?.Id ?? Guid.Empty;
            FilePath = file?.FilePath;
        }
    }

    public override void Dispose()
    {
        // NOP, controls are handled via GC.
    }

    public override void DockSiteChanged(uint documentRuntimeSerialNumber)
    {
        UpdateOrientation(documentRuntimeSerialNumber);
    }

    /// <summary>
    /// Does nothing for a document that has no container entry yet. Otherwise it maps the
    /// collection's dock location to the container's orientation, and any location other than the
    /// four edges gives Floating.
    /// </summary>
    private void UpdateOrientation(uint documentRuntimeSerialNumber)
    {
        if (!Flexis.ContainsKey(documentRuntimeSerialNumber))
            return;

        UIInstance.TryGetNewOrExistingInstance(documentRuntimeSerialNumber, out var inst);

        var dock = Collection.State(inst.Doc);

        if (dock == null)
            return;

        // The key was checked above, but if its weak reference has expired, Control builds a fresh
        // container here.
        var container = Control(documentRuntimeSerialNumber);

        container.Orientation = dock?.DockLocation switch
        {
            ControlBarDockLocation.Left => RhinoWorkspacePosition.Left,
            ControlBarDockLocation.Top => RhinoWorkspacePosition.Top,
            ControlBarDockLocation.Right => RhinoWorkspacePosition.Right,
            ControlBarDockLocation.Bottom => RhinoWorkspacePosition.Bottom,

            _ => RhinoWorkspacePosition.Floating,
        };
    }


    /// <summary>
    /// Writes one tool_bar element with the toolbar id and the file id, including the file id when
    /// it is empty. The three sidebar attributes appear only when non-empty, and nothing is written
    /// without a toolbar.
    /// </summary>
    internal override void Write(RhinoDoc doc, XmlWriter writer)
    {
        if (ToolBar == null)
            return;

        writer.WriteStartElement("tool_bar");
        writer.WriteAttributeValue(Key.Id, ToolBar.Id);

        writer.WriteAttributeValue(Key.ToolBarFile, FileId);
        if (!SideBarId.IsEmpty())
            writer.WriteAttributeValue(Key.SideBarId, SideBarId);

        if (!SideBarFileId.IsEmpty())
            writer.WriteAttributeValue(Key.SideBarFileId, SideBarFileId);

        if (!SideBarCollectionId.IsEmpty())
            writer.WriteAttributeValue(Key.SideBarCollectionId, SideBarCollectionId);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Tries, in order, the dock bar collection, a toolbar in the sidebar file, a group in that
    /// file, and the first toolbar of the sidebar collection; it ends at DefaultItem, which can
    /// itself be null.
    /// </summary>
    public IToolBarTabPanelCollectionItem SideBarItem
    {
        get
        {
            if (SideBarId == Guid.Empty)
                return DefaultItem; // Always fallback to Rhino MainToolbar

            if (SideBarFileId == Guid.Empty)
                SyncSidebar(); // Try get if file is empty.

            return TabPanelCollections.ItemFromDockBarId(SideBarCollectionId) ??
                   TabPanelCollections.ItemFromToolbarId(SideBarFileId, SideBarId) ??
                   TabPanelCollections.ItemFromGroupId(SideBarFileId, SideBarId) ??
                   SideBarCollection?.FirstToolBar ??
                   DefaultItem; // Panel or rui file has been deleted, return default
        }
    }

    /// <summary>
    /// Matches first by dock bar collection id, then by the sidebar group; the result is null when
    /// neither is found.
    /// </summary>
    public TabPanelCollection SideBarCollection
    {
        get
        {
            return TabPanelCollections.FromDockBarId(SideBarCollectionId) 
                   ?? TabPanelCollections.FromGroupId(SideBarFileId, SideBarId);
        }
    }

    /// <summary>
    /// Builds a new temporary item on every read, pointing at the main toolbar of the default file.
    /// It returns null when that file or that toolbar is absent from the cache.
    /// </summary>
    public static IToolBarTabPanelCollectionItem DefaultItem
    {
        get
        {
            if (!RuiCache.GlobalInstance.TryGetRuiFile(RuiFile.DefaultRuiId, out var file))
                return null;

            if (!file.TryGet(Rhino.UI.Internal.RuiIo.RuiDefaultRui.MainToolBarId, out NewToolBar _))
                return null;

            return new TemporaryToolBarTabPanelCollectionItem(
                RuiFile.DefaultRuiId,
                Rhino.UI.Internal.RuiIo.RuiDefaultRui.MainToolBarId,
                Guid.Empty,
                Guid.Empty,
                Guid.Empty);
        }
    }


    protected override void MovedTo(TabPanelCollection from)
    {
    }

    /// <summary>
    /// Purges the cached icon of the toolbar and of each of its items, so they are rendered again
    /// the next time they are used.
    /// </summary>
    public override void ClearCachedImage()
    {
        if (ToolBar == null)
            return;

        ImageCache.PurgeIcon(ToolBar.Icon.Id);

        foreach (var item in ToolBar.Items)
        {
            ImageCache.PurgeIcon(item.Icon.Id);
        }
    }


    public override Guid Id => ToolBar?.Id ?? Guid.Empty;

    /// <summary>
    /// Items match on toolbar id alone, so two placeholder items with empty ids compare equal.
    /// </summary>
    public override bool EqualsItem(TabPanelCollectionItem otherItem)
    {
        if (otherItem is not NewToolBarTabPanelCollectionItem other)
            return false;

        return other.Id == Id;
    }

    /// <summary>
    /// Falls back to a fixed caption when there is no toolbar or no name.
    /// </summary>
    public override string EnglishText => ToolBar?.Name?.GetText() ?? "UnNamed Toolbar";

    public override string LocalizedText => ToolBar?.Name?.GetText((Locale)Localization.CurrentLanguageId) ?? "UnNamed Toolbar";


    public override Icon Image
    {
        get
        {
            // Icon size comes from the tab settings, and the variant from the current dark-mode
            // state.
            return ToolBar?.GetIconOrChildIcon(ToolbarSettings.Instance.Tabs.TabIconSize, Rhino.Runtime.HostUtils.RunningInDarkMode);
        }
    }

    /// <summary>
    /// Returns the container for a document, creating one when none is alive. An entry under key 0
    /// is first moved to the requested document, a live weak reference is reused, and an expired
    /// one is dropped. A new container is the instance's shared sidebar when IsSideBar is set,
    /// otherwise a new FlexiContainer, and it gets the gear-menu handler and the toolbar before it
    /// is stored.
    /// </summary>
    private FlexiContainer TryEnsureContainer(uint docSerialNumber)
    {
        if (Flexis.TryGetValue(0, out var flexiPanContainer))
        {
            Flexis.Remove(0);
            if (flexiPanContainer != null && flexiPanContainer.TryGetTarget(out var container) && container != null)
            {
                Flexis[docSerialNumber] = new WeakReference<FlexiContainer>(container);
                return container;
            }
        }

        if (Flexis.TryGetValue(docSerialNumber, out var weakReference))
        {
            if (weakReference != null && weakReference.TryGetTarget(out var container) && container != null)
            {
                return container;
            }
            else // expired
            {
                Flexis.Remove(docSerialNumber);
            }
        }

        UIInstance.TryGetNewOrExistingInstance(docSerialNumber, out var inst);
        var flexiContainer = IsSideBar ? inst.SideBar : new FlexiContainer(inst);

        flexiContainer.CustomCallback += (s, e) => ShowGearMenu(flexiContainer, e);
        flexiContainer.SetChild(ToolBar);

        UpdateOrientation(docSerialNumber);

        Flexis[docSerialNumber] = new WeakReference<FlexiContainer>(flexiContainer);
        return flexiContainer;
    }

    public FlexiContainer Control(uint docSerialNumber) => TryEnsureContainer(docSerialNumber);

    /// <summary>
    /// Lazy. Each step creates the container for an open document if it is missing, so enumerating
    /// this property changes Flexis.
    /// </summary>
    private IEnumerable<FlexiContainer> Controls
    {
        get
        {
            foreach (var doc in RhinoDoc.OpenDocuments(false))
            {
                uint docSerial = doc.RuntimeSerialNumber;
                var control = TryEnsureContainer(docSerial);
                yield return control;
            }
        }
    }

    public override Eto.Forms.Control Content(uint docSerialNumber, bool poppedUp)
    {
        return Control(docSerialNumber);
    }

    /// <summary>
    /// Reports false even though containers are still kept per document in Flexis.
    /// </summary>
    public override bool IsPerDocPanel
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Drops only this item's map entry; the container itself is not disposed here.
    /// </summary>
    public override void OnCloseDocument(uint docSerialNumber)
    {
        Flexis.Remove(docSerialNumber);
    }

    public void OnActiveDocumentChanged(RhinoDoc doc)
    {
        // nop
    }

    public override void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
        Shown = true;
    }

    public override void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
        Shown = false;
    }

    /// <summary>
    /// Shown is one flag for all documents, so closing in any document clears it; only that
    /// document's container entry is dropped.
    /// </summary>
    public override void PanelClosing(uint documentSerialNumber, bool onCloseDocument, bool disposing)
    {
        Shown = false;
        Flexis.Remove(documentSerialNumber);
    }

    public override void Help(uint documentSerialNumber)
    {
        RhinoHelp.Show("toolbarmap/file_toolbar.htm");
    }

    public override bool IsToolBar => true;

    public override string ToString()
    {
        return ToolBar?.Name.GetText() ?? "Error";
    }


    /// <summary>
    /// Lays the buttons out in a near-square grid: the sides are the ceiling and the floor of the
    /// square root of the item count, each times the total button size. Example: 10 items give a
    /// root of 3.16, so 4 by 3 buttons, which is 120 by 90 with a button size of 30. Without a
    /// toolbar it returns the hint size, or 200 by 200.
    /// </summary>
    internal Size CalculateSizeToContent(bool addFloatingPadding, Size? hintSize)
    {
        if (ToolBar == null)
            return hintSize ?? new Size(200, 200);

        var count = ToolBar.Items.Count;
        var worthSqrt = Math.Pow(count, 0.5);

        var buttonSize = ToolbarSettings.Instance.Buttons.TotalButtonSize;

        var dim1 = (int)Math.Ceiling(worthSqrt);
        var dim2 = (int)Math.Floor(worthSqrt);

        return new Size(buttonSize * dim1, buttonSize * dim2);
    }

    /// <summary>
    /// Modal dialog with a button that opens a prefilled issue form through the shell, a text area
    /// listing the given log messages with their stack traces, and a close button.
    /// </summary>
    private class InformRalsavexDialog : Dialog
    {
        public InformRalsavexDialog(string message, IEnumerable<LogMessage> messages)
        {
            Title = "TOOLBAR ERROR PLEASE REPORT TO RALSAVEX";
            Maximizable = false;
            Minimizable = false;
            Resizable = true;

            Width = 400;
            Height = 400;
            Padding = 8;

            InitLayout(message, messages);
        }

        /// <summary>
        /// Builds one line per stack frame with the method name, the file name and, when known, the
        /// line and column; frames whose method name contains the dialog's name are skipped.
        /// </summary>
        static private string GetLocalStackTrace()
        {
            var stackTrace = string.Empty;
            var t = new System.Diagnostics.StackTrace(true);
            if (t != null)
            {
                foreach (var frame in t.GetFrames())
                {
                    if (frame != null)
                    {
                        var methodName = frame.GetMethod()?.Name;
                        if (!string.IsNullOrEmpty(methodName) && !methodName.Contains("InformRalsavex"))
                        {
                            var line = frame.GetFileLineNumber();
                            var col = frame.GetFileColumnNumber();
                            stackTrace += methodName;
                            stackTrace += " in file : " + System.IO.Path.GetFileName(frame.GetFileName());
                            if (line > 0)
                            {
                                stackTrace += $" @ Line : {line},";
                                stackTrace += $" Col : {col}";
                            }

                            stackTrace += "\n";
                        }
                    }
                }
            }

            return stackTrace;
        }

        /// <summary>
        /// Joins the message, stack trace and system info as Markdown sections and percent-encodes
        /// them with EscapeDataString before appending them as the description parameter.
        /// </summary>
        static private string YouTrackURL(string message)
        {
            var urlEncodedTxt = Uri.EscapeDataString(
                "# Error Message \n " + message + "\n\n" +
                "# Reproduce Steps \n If you don't fill this out I will return to sender!\n\n" +
                "# Stack Trace \n " + "```\n" + GetLocalStackTrace() + "```\n\n" +
                "# System Info \n " + "```\n" + GetSysInfo() + "\n```");
            
            return "https://issues.example/youtrack/newIssue?" +
                   "project=RH" +
                   "&description="             + urlEncodedTxt +
                   "&c=RhFeature+RF-121" +
                   "&c=visible+to+Developers" +
                   "&c=add+Board+Rhino+9.0" +
                   "&c=add+Board+Rhino+6+9.0" + 
                   "&c=add+Board+My+Schedule" +
                   "&c=Release+target+9.0" +
                   "&c=Subsystem+Toolbar+%28New%29" +
                   "&c=Assignee+ralsavex";
        }

        static private string GetSysInfo()
        {
            var osInfo = "OS : " + Current.OS + "\n";
            var rhInfo = "VERS : " + Rhino.RhinoApp.Version + "\n";
            var netInfo = "NET : " + System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription;
            return osInfo + rhInfo + netInfo;
        }

        private void InitLayout(string message, IEnumerable<LogMessage> messages)
        {
            var startZoomzButton = new Eto.Forms.Button
            {
                Text = "Click to create a YouTrack"
            };
            startZoomzButton.Click += (_, __) =>
            {
                System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo(
                        YouTrackURL(message))
                    {
                        UseShellExecute = true
                    });
            };

            var closeButton = new Eto.Forms.Button
            {
                Text = "Close"
            };
            closeButton.Click += (_, __) =>
            {
                Close();
            };

            var text = new TextArea();

            foreach (var msg in messages)
            {
                text.Text += msg;
                text.Text += "\n";

                text.Text += msg.StackTrace;
                text.Text += "\n";
            }

            var layout = new DynamicLayout();
            layout.BeginVertical(padding: 4, spacing: new Size(4, 8), xscale: true, yscale: true);

            layout.Add(startZoomzButton, xscale: true, yscale: false);

            // The label and text area are added only when at least one log message produced text.
            if (!string.IsNullOrEmpty(text.Text))
            {
                layout.Add(new Label
                {
                    Text = "Please copy the below information into a comment on the ticket",
                    TextAlignment = Eto.Forms.TextAlignment.Center
                }, xscale: true, yscale: false);

                layout.Add(text, xscale: true, yscale: false);
            }

            layout.Add(closeButton, xscale: true, yscale: false);

            layout.EndVertical();

            Content = layout;
        }
    }

    /// <summary>
    /// Time of the last dialog shown; it starts at zero ticks, so the first call is never
    /// throttled.
    /// </summary>
    private static DateTime TimeSince { get; set; } = new DateTime(0);

    public static void InformRalsavexOldToolbar()
    {
        InformRalsavex("For some reason there was an OLD toolbar. How did you get here? Write down your steps into a YouTrack please!");
    }

    /// <summary>
    /// Shows the report dialog only when the login check passes, new toolbars are enabled and at
    /// least 5000 ms have passed since the last dialog. Example: a call 3 seconds after the
    /// previous dialog closed returns without showing anything.
    /// </summary>
    public static void InformRalsavex(string txt, params LogMessage[] messages)
    {
        if (!RhinoApp.IsLoggedInAsTelteRaUser)
            return;

        if (!ToolbarSettings.UseNewToolbars)
            return;

        if ((DateTime.UtcNow - TimeSince).TotalMilliseconds < 5000)
            return;

        new InformRalsavexDialog(txt, messages).ShowModal(RhinoEtoApp.MainWindow);
        // Stamped after ShowModal returns, so the 5-second window counts from the moment the
        // dialog closed.
        TimeSince = DateTime.UtcNow;
    }

    /// <summary>
    /// Size for a floating panel: the container's corrected content size plus the tab strip height
    /// for this document's display style, plus fixed padding of 4 by 6 on Windows and 2 by 4
    /// elsewhere. Example: content of 100 by 40 with a tab height of 20 on Windows gives 104 by 66.
    /// </summary>
    public Size ComputeSizeToContent(uint serialNumber)
    {
        var cont = Control(serialNumber);
        var floatingContentSize = CascadePanel.GetCorrectSize(cont, cont.Size);

        var tabHeight = BaseTabControl.CalculateTabHeight(
            (Collection.GetDisplayStyle(serialNumber)));

        var height = floatingContentSize.Height + tabHeight;

        int width_correction;

        if (Current.OS == Rhino.UI.Internal.TabPanels.IO.OS.Windows)
            width_correction = 4;
        else width_correction = 2;

        int height_correction;

        if (Current.OS == Rhino.UI.Internal.TabPanels.IO.OS.Windows)
            height_correction = 6;
        else height_correction = 4;


        return new Size(floatingContentSize.Width + width_correction, height + height_correction);
    }
}
