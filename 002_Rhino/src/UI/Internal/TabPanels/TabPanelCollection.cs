/*
 * Keeps the state of one dock-bar container, which is an ordered list of tab panels and tool bars,
 * and connects it to its dock bar and to the documents it serves. On Windows a single state object
 * serves every document. On macOS the collection lazily builds one state per window, keyed by the
 * window's runtime serial number, and seeds it from the window layout file. The static Create
 * factories follow a fixed order: build the collection, fix its DockBarId, add items, then
 * register the dock bar through TabPanelDockBars. After that point the DockBarId setter ignores
 * new values. Write and ToRui save the collection to layout XML and to RUI tool-bar groups.
 * RemovedItems and a static panel-to-dock-bar map record where items went, so that later code can
 * query it. Document open, close and activate notifications update the current and previous
 * document serial numbers.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Internal;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ExtensionMethods = Rhino.UI.Internal.TabPanels.ExtensionMethods;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The TabPanelCollection class maintains the state of a tabbed dock bar. All tabbed dock bars have a TabPanelCollection instance
  /// using the DockBarId as the key to find the correct collection using static TabPanelCollections.FromDockBarId() method.
  /// </summary>
  internal sealed class TabPanelCollection : ViewModel, IDisposable, IPanel
  {
    #region Classes _____________________________________________________________________________________________________

    /// <summary>
    /// XML element and attribute names used by Write and WriteLastCollectionList; changing a value
    /// changes the names written into layout files.
    /// </summary>
    internal static class Key
    {
      public const string Root                 = "tabs";
      public const string Name                 = "name";
      public const string SelectedItemId       = "selected_item";
      public const string CollectionType       = "type";
      public const string DisplayStyle         = "display_style";
      public const string DisplayStyleFromParent = "display_style_from_parent";
      public const string Panel                = "panel";
      public const string ToolBar              = "tool_bar";
      public const string CanBeEmpty           = "can_be_empty";
      public const string TornOff              = "torn_off";
      public const string LastCollectionList   = "last_collection_panel_was_in";
      public const string LastCollectionItem   = "item";
      public const string LastCollectionItemId = "guid";
      public const string LastCollectionItemDockBar = "dock_bar";
      public const string RemovedItem   = "removed_item";
    }

    #endregion

    #region Members

    /// <summary>
    /// Set to true only by CreateHostedSidebar, on the collection it returns.
    /// </summary>
    public bool IsHostedSidebarView { get; private set; } = false;
    /// <summary>
    /// Static map from panel id to the DockBarId of the collection the panel was last added to,
    /// shared by every collection. It stays null until SetLastCollectionPanelWasIn is first called
    /// with a non-empty panel id.
    /// </summary>
    private static ConcurrentDictionary<Guid, Guid> _lastCollectionPanleWasIn;
    /// <summary>
    /// Style returned by GetDisplayStyle when DisplayStyleFromParent is false, or when no state
    /// exists for the requested document.
    /// </summary>
    private TabControlDisplayStyle _displayStyle;
    /// <summary>
    /// Each instance takes the next value of the static counter, which starts at 200, so the first
    /// collection created gets 201.
    /// </summary>
    private uint _runtimeSerialNumber = ++_nextRuntimeSerialNumber;

    /// <summary>
    /// Set to null by Dispose. NameText recreates it on demand, and until then Name falls back to a
    /// localized default.
    /// </summary>
    private RuiText _nameText = new RuiText();
    public ControlBarDockStyle DockStyle { get; private set; } = ControlBarDockStyle.Any;
    private Guid _dockBarId = Guid.Empty;
    public Guid ControlId { get; private set; } = Guid.Empty;
    public TabPanelCollectionType CollectionType { get; } = TabPanelCollectionType.Anything;
    public Guid NewId { get; set; } = Guid.NewGuid();
    private bool _displayStyleFromParent = true;
    private EventHandler<DocumentEventArgs> _documentClosedHook;
    /// <summary>
    /// The constructor body runs after field initializers and overwrites this with its
    /// docSerialNumber argument.
    /// </summary>
    private uint _documentRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
    /// <summary>
    /// Updated whenever the current document serial changes, so it holds the value from before the
    /// most recent change.
    /// </summary>
    private uint _previousDocumentRuntimeSerialNumber = 0;

    /// <summary>
    /// When a tab-panel or tool-bar is removed it is added to the RemovedItems collection.
    /// </summary>
    private List<Tuple<Guid, Guid>> RemovedItems { get; } = new List<Tuple<Guid, Guid>>();

    /// <summary>
    /// List order is the tab order. AddItem, MoveItem and the Remove methods edit this list
    /// directly.
    /// </summary>
    internal Collection<TabPanelCollectionItem> Items { get; } = new Collection<TabPanelCollectionItem>();

    #endregion

    #region Constructors

    /// <summary>
    /// Exactly one of WinCollectionState and States is non-null after construction. GetStates,
    /// State, StateFromWindowSerialNumber, SupportsDocumentChangedEvents and the close-document
    /// handler choose their platform path by testing which one it is.
    /// </summary>
    public TabPanelCollection(uint docSerialNumber, TabPanelCollectionType collectionType = TabPanelCollectionType.Anything)
    {
      CollectionType = collectionType;
      _documentRuntimeSerialNumber = docSerialNumber;

      if (HostUtils.RunningOnOSX)
      {
        // The macOS dictionary starts empty; StateFromWindowSerialNumber fills it one window at a
        // time.
        States = new ConcurrentDictionary<uint, TabPanelCollectionState>();
      }
      else
      {
        WinCollectionState = new TabPanelCollectionState(this, docSerialNumber);
      }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Writes the collection as a window layout file. A null doc falls back to the active document,
    /// and the method returns false when neither exists. FileMode.Create truncates an existing
    /// file. Any exception is dumped and reported as false.
    /// </summary>
    internal bool Export(RhinoDoc doc, string fullPathToFile)
    {
      try
      {
        if (doc == null)
          doc = RhinoDoc.ActiveDoc;

        if (doc == null)
          return false;

        using (System.IO.FileStream stream = new System.IO.FileStream(fullPathToFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
          WindowLayoutFile.Write(doc, stream, Name, this, false);
        }
        return true;
      }
      catch (Exception e)
      {
        TabPanelUtilities.DumpException(e);
        return false;
      }
    }

    /// <summary>
    /// Returns null for a sidebar collection and for collections holding no old-style
    /// ToolBarTabPanelCollectionItem; new-style tool-bar items are not exported. Otherwise the
    /// method looks up the group this collection was loaded from through SourceToolBarGroupFile and
    /// SourceToolBarGroup. If that group cannot be found, it builds a new group with a fresh id and
    /// sets newGroup.
    /// </summary>
    internal RuiToolBarGroup ToRui(RuiToolBarGroupCollection collection, out bool newGroup)
    {
      newGroup = false;
      if (IsSideBar)
      {
        // Sidebar comes out as comment in a 2012 .rui file
        return null;
      }

      var items = Items.OfType<ToolBarTabPanelCollectionItem>();

      if (!items.Any())
        return null;
      // Null-conditional chaining makes a missing file controller, file or group all lead to the
      // new-group branch below.
      var originalGroup = ToolBarFileController.FromFileId(SourceToolBarGroupFile)?.File?.ToolBarGroups.GetItem(SourceToolBarGroup);

      if (originalGroup == null)
      {
        newGroup = true;
        originalGroup = new RuiToolBarGroup(collection.File, Guid.NewGuid());
        originalGroup.Text.Text = Name;
        SetGroupProperties(originalGroup);
        foreach (ToolBarTabPanelCollectionItem item in items)
        {
          originalGroup.AddItem(item.Id, new RuiToolBarGroupItem(originalGroup, item.Id, item.LocalizedText, item.ToolBar.Id, item.SideBarId));
        }
      }
      else
      {
        // figure out which tool-bars are added, write new file
        SetGroupProperties(originalGroup);

        var originalToolBarMap = new Dictionary<Guid, RuiToolBarGroupItem>();
        // Keying by ToolBarId, not by group item id, lets each collection item be matched to an
        // existing group entry through its tool bar. If two group entries share a tool bar, the
        // later one wins.
        originalGroup.Iterate(delegate(Guid id, RuiToolBarGroupItem groupItem) { originalToolBarMap[groupItem.ToolBarId] = groupItem; });

        foreach (ToolBarTabPanelCollectionItem item in items)
        {
          RuiToolBarGroupItem newItem;
          RuiToolBarGroupItem originalItem;
          // A matched entry is cloned into the group and keeps its original group item id at the
          // AddItem call below, so it replaces that entry. An unmatched tool bar gets a new entry
          // under the collection item's id.
          newItem = originalToolBarMap.TryGetValue(item.ToolBar.Id, out originalItem)
            ? originalItem.Clone(originalGroup)
            : new RuiToolBarGroupItem(originalGroup, item.Id, item.LocalizedText, item.ToolBar.Id, item.SideBarId);
          // The tab's current localized text replaces whatever text the cloned entry carried.
          newItem.Text.Text = item.LocalizedText;
          originalGroup.AddItem(originalItem?.Id ?? newItem.Id, newItem);
        }
      }

      return originalGroup;
    }

    /// <summary>
    /// Copies the live state into the RUI group: the single-tab hiding flag, the dock bar id, the
    /// active tool bar, and the floating position. All of these are read from the state for the
    /// active document.
    /// </summary>
    private void SetGroupProperties(RuiToolBarGroup group)
    {
      var state = State();

      // With no state or no selected item the style is 0, so HideSingleTab ends up false.
      group.HideSingleTab = ((state?.SelectedItem?.PanelStyle ?? 0) & PanelStyles.HideSingleTab) == PanelStyles.HideSingleTab;
      group.DockBarId = DockBarId;
      group.ActiveToolBarId = state?.SelectedItemId ?? Guid.Empty;

      // The float point is taken only when the dock bar has a state for the state's Mac window
      // serial number. Otherwise PointFloating keeps its previous value.
      var point = state == null
        ? null
        : state.DockBar.StateFromSerialNumber(state.MacWindowRuntimeSerialNumber)?.Placement.FloatPoint.ToSystemDrawing();
      if (point != null)
        group.PointFloating = point.Value;
    }

    internal void Write(RhinoDoc doc, XmlWriter writer)
    {
      // Several optional attributes are written only when they differ from their defaults:
      // can_be_empty and torn_off only when true, type only when not Anything, and
      // display_style_from_parent only when false. A reader must therefore assume those defaults
      // when an attribute is absent.
      writer.WriteStartElement(Key.Root);
      writer.WriteAttributeStringIfNotEmpty(Key.Name, Name);
      // A null doc maps to serial 0 here, not to the active document.
      var state = State(doc);

      if (state != null)
        writer.WriteAttributeValue(Key.SelectedItemId, state.SelectedItemId);

      if (CanBeEmpty)
        writer.WriteAttributeValue(Key.CanBeEmpty, CanBeEmpty);
      
      if (TornOff)
        writer.WriteAttributeValue(Key.TornOff, TornOff);
        
      if (CollectionType != TabPanelCollectionType.Anything)
        writer.WriteAttributeString(Key.CollectionType, CollectionType.ToString());

      if (!DisplayStyleFromParent)
        writer.WriteAttributeValue(Key.DisplayStyleFromParent, DisplayStyleFromParent);

      // The value is computed by GetDisplayStyle. For a collection that follows its parent and has
      // a state, it is the style derived from the dock location rather than _displayStyle.
      writer.WriteAttributeString(Key.DisplayStyle, GetDisplayStyle(doc?.RuntimeSerialNumber ?? 0).ToString());
      RuiSerializer.WriteText(writer, _nameText, Key.Name);

      // The removed_item records are written only in old tool-bar mode. Item1 is the file or panel
      // id and Item2 the tool-bar or panel id, matching the tuples built by AddItemToRemovedItems.
      if (!ToolbarSettings.UseNewToolbars)
      {
        if (RemovedItems.Count>0)
        {
          foreach (Tuple<Guid, Guid> tuple in RemovedItems)
          {
            writer.WriteStartElement(Key.RemovedItem);
            writer.WriteAttributeValue("Item1", tuple.Item1);
            writer.WriteAttributeValue("Item2", tuple.Item2);
            writer.WriteEndElement(); // removed_item
          }
        }
      }

      // Each item writes its own element inside the tabs element, in tab order.
      foreach (TabPanelCollectionItem item in Items)
      {
        item.Write(doc, writer);
      }

      writer.WriteEndElement(); // tabs
    }

    /// <summary>
    /// Writes out the collection that each panel guid is docking in
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="writer"></param>
    internal static void WriteLastCollectionList(RhinoDoc doc, XmlWriter writer)
    {
      // Nothing is written when no panel has ever been recorded, so the element is absent rather
      // than empty.
      if (_lastCollectionPanleWasIn != null)
      {
        // make a list and sort it so we write out in a consistent order
        List<KeyValuePair<Guid, Guid>> list = new List<KeyValuePair<Guid, Guid>>(_lastCollectionPanleWasIn);
        list.Sort((a, b) => a.Key.CompareTo(b.Key));

        // One item child is written per panel, holding the panel id in guid and the dock bar id in
        // dock_bar.
        writer.WriteStartElement(Key.LastCollectionList);
        foreach (var item in list)
        {
          writer.WriteStartElement(Key.LastCollectionItem);
          writer.WriteAttributeValue(Key.LastCollectionItemId, item.Key);
          writer.WriteAttributeValue(Key.LastCollectionItemDockBar, item.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    public uint RuntimeSerialNumber => _runtimeSerialNumber;

    /// <summary>
    /// Returns null when the map does not exist yet, when the panel was never recorded, or when
    /// TabPanelCollections.FromDockBarId finds nothing for the stored id.
    /// </summary>
    public static TabPanelCollection LastCollectionPanelWasIn(Guid panelId)
    {
      if (_lastCollectionPanleWasIn != null)
      {
        Guid dockBarGuid;
        if (_lastCollectionPanleWasIn.TryGetValue(panelId, out dockBarGuid))
        {
          return TabPanelCollections.FromDockBarId(dockBarGuid);
        }
      }
      return null;
    }

    /// <summary>
    /// Empty panel ids are ignored, and a repeat call overwrites the previous entry. AddItem calls
    /// this with the collection's DockBarId, which may still be empty at that point.
    /// </summary>
    public static void SetLastCollectionPanelWasIn(Guid panelId, Guid collectionId)
    {
      if (!panelId.IsEmpty())
      {
        if (_lastCollectionPanleWasIn == null)
          _lastCollectionPanleWasIn = new ConcurrentDictionary<Guid, Guid>();

        _lastCollectionPanleWasIn[panelId] = collectionId;
      }
    }

    public string Name
    {
      // The localized fallback is used when _nameText is null, as after Dispose, or when its Text
      // is null.
      get => _nameText?.Text ?? Rhino.UI.Localization.LocalizeString("Container", this, 2073);

      set
      {
        // The ordinal comparison means a case-only change still counts as a change.
        // PropertyChanged is raised only on a real change, and setting through NameText recreates
        // the text object if needed.
        if (!string.Equals(_nameText?.Text, value, StringComparison.Ordinal))
        {
          NameText.Text = value;
          RaisePropertyChanged(nameof(Name));
        }
      }
    }

    internal RuiText NameText => _nameText ?? (_nameText = new RuiText());

    /// <summary>
    /// Floats at the current mouse position with a 400 by 500 size.
    /// </summary>
    public bool Float(uint docSerialNumber) => Float(docSerialNumber, Mouse.Position, new Size(400, 500));

    public bool Float(uint docSerialNumber, Eto.Drawing.PointF point, Size size)
    {
      // An empty Eto size becomes System.Drawing.Size.Empty, which fails the greater-than-2 test
      // below, so the stored float size is left alone.
      return Float(docSerialNumber, point.ToSystemDrawing(), size.IsEmpty ? System.Drawing.Size.Empty : size.ToSystemDrawing());
    }

    /// <summary>
    /// Creates a visible dock bar when none exists, then floats and shows it for the given
    /// document. The return value says whether a dock bar exists.
    /// </summary>
    public bool Float(uint docSerialNumber, System.Drawing.Point point, System.Drawing.Size size)
    {
      TabPanelDockBar floatingDockBar = DockBar;

      if (floatingDockBar == null)
        floatingDockBar = this.Create(true);

      // Both sides must exceed 2 before the stored float size is replaced. For example, a 2 by 300
      // size leaves the placement unchanged, although the size is still passed to Float.
      if (size.Width > 2 && size.Height > 2) {
        var placement = floatingDockBar?.Placement(docSerialNumber);
        if (placement != null) {
          placement.FloatSize = size.ToEto();
        }
      }

      floatingDockBar?.Float(docSerialNumber, point.ToEto(), size.ToEto());
      floatingDockBar?.Show(docSerialNumber, true);

      return floatingDockBar != null;
    }

    public bool Show(RhinoDoc doc, bool show) => Show(doc?.RuntimeSerialNumber ?? 0, show);

    /// <summary>
    /// A dock bar is created only when showing. Hiding a collection that has no dock bar returns
    /// false without creating one.
    /// </summary>
    public bool Show(uint docRuntimeSerialNumber, bool show)
    {
      TabPanelDockBar floatingDockBar = DockBar;
      if (show && floatingDockBar == null)
      {
        this.Create(true);
        floatingDockBar = DockBar;
      }

      if (floatingDockBar == null)
        return false;

      // Visibility is read before the call to Show. The main layout is then recalculated only when
      // Show succeeded, the bar is docked rather than floating, and its visibility actually
      // changed.
      var oldVisible = floatingDockBar.Visible(docRuntimeSerialNumber);

      var ret = TabPanelDockBars.Show(docRuntimeSerialNumber, floatingDockBar.Id, show);

      if (ret
          && floatingDockBar.DockLocation(docRuntimeSerialNumber) != ControlBarDockLocation.Floating
          && oldVisible != show)
      {
        // The recalculation targets Document, the collection's current document, rather than the
        // serial passed in.
        TabPanelDockBars.RecalculateRhinoLayout(Document);
      }
      return ret;
    }

    internal void OnUpdateTabControl()
    {
      if (UpdateTabControl != null)
        UpdateTabControl(this, EventArgs.Empty);
    }

    public event EventHandler UpdateTabControl;

    /// <summary>
    /// For each visible state that has a control, this refreshes the control's content and re-lays
    /// out the first tool bar found inside it, then invalidates the control. Nothing happens before
    /// the dock bar exists.
    /// </summary>
    public void Invalidate(bool recalcLayout)
    {
      if (DockBarCreated)
      {
        foreach (var state in GetStates())
        {
          if (!state.IsVisible)
            continue;
          var control = state.Control;
          if (control == null)
            continue;

          control.SetContent();
          ToolBarControl toolBar = null;
          // Walks down nested Panel.Content until it finds a ToolBarControl or reaches a control
          // that is not a Panel. For example, Panel, then Panel, then ToolBarControl is found on
          // the third step; a non-Panel content with no tool bar ends the walk with null.
          for (Control x = control.ContentPanel.Content; toolBar == null && x != null; x = x is Panel panel ? panel.Content : null)
          {
            toolBar = x as ToolBarControl;
          }

          toolBar?.RecalcLayout();

          state.Control?.Invalidate();
        }
      }
    }

    /// <summary>
    /// Looked up from TabPanelDockBars on every access rather than cached. DockBarCreated and every
    /// Create overload depend on this fresh lookup.
    /// </summary>
    public TabPanelDockBar DockBar => TabPanelDockBars.GetInstance(this);

    /// <summary>
    /// Indicates whether a Floating TabPanelCollectionItem instance has a floating dock-bar associated with it.
    /// </summary>
    public bool DockBarCreated => DockBar != null;

    /// <summary>
    /// Creates the bar without auto-size.
    /// </summary>
    internal TabPanelDockBar Create(bool visible) => this.Create(visible, false);

    /// <summary>
    /// Returns an existing dock bar unchanged. Otherwise it builds a placement from the active
    /// state's dock location, defaulting to Floating when there is no state, together with this
    /// collection's DockStyle.
    /// </summary>
    internal TabPanelDockBar Create(bool visible, bool autoSize)
    {
      var tabPanelDockBar = DockBar;

      if (tabPanelDockBar == null)
      {
        var placement = new TabPanelDockBarPlacement
        {
          DockLocation = State()?.DockLocation ?? ControlBarDockLocation.Floating,
          Visible = visible,
          DockStyle = DockStyle,
          AutoSize = autoSize
        };
        tabPanelDockBar = this.Create(placement);
      }

      return tabPanelDockBar;
    }

    /// <summary>
    /// Fixes identity before registering the dock bar. A sidebar is given the sidebar id and name,
    /// an empty id gets a new Guid, and a blank name gets a localized default that is then made
    /// unique. This order matters because the DockBarId setter ignores changes once the dock bar
    /// exists.
    /// </summary>
    internal TabPanelDockBar Create(TabPanelDockBarPlacement placement)
    {
      var tabPanelDockBar = DockBar;
      if (tabPanelDockBar == null)
      {
        if (IsSideBar)
        {
          // The setter drops this assignment when the collection already has a non-empty id.
          DockBarId = PanelIds.Sidebar;
          Name      = Rhino.UI.Localization.LocalizeString("Rhinoceros Sidebar", GetType().Assembly, 2074);
        }
        if (DockBarId.IsEmpty())
          DockBarId = Guid.NewGuid();
        if (string.IsNullOrWhiteSpace(Name))
          Name = Rhino.UI.Localization.LocalizeString("Container", GetType().Assembly, 2075);
        TabPanelCollections.MakeCollectionNameUnique(this);
        TabPanelDockBars.Create(this, placement);
        tabPanelDockBar = DockBar;
      }
      return tabPanelDockBar;
    }

    /// <summary>
    /// Builds a floating collection holding a single panel, selects that panel, and sizes the bar
    /// to its content when the panel type asks for it. Returns null if no dock bar could be
    /// created.
    /// </summary>
    internal static TabPanelCollection Create(uint documentRuntimeSerialNumber, string name, Guid dockBarId, Guid factoryId)
    {
      var collection = new TabPanelCollection(documentRuntimeSerialNumber)
      {
        Name = name,
        DockBarId = dockBarId.IsEmpty() ? Guid.NewGuid() : dockBarId
      };
      
      // On macOS this call creates the per-window state for the document, so the location and
      // selection set below have somewhere to go.
      var collectionState = collection.State(documentRuntimeSerialNumber);
      if (collectionState != null)
      {
        collectionState.DockLocation = ControlBarDockLocation.Floating;
        collectionState.SelectedItemId = factoryId;
      }

      // The name is made unique before AddTabPanel and before the dock bar is created.
      TabPanelCollections.MakeCollectionNameUnique(collection);
      collection.AddTabPanel(factoryId);
      var dockBar = collection.Create(true, SizesContainerToContent(factoryId));
      return dockBar != null ? collection : null;
    }

    /// <summary>
    /// Reads the first RhinoPanelStyle attribute declared directly on the panel type and reports
    /// whether its style has SizeContentToContainer. A missing definition, type or attribute, or
    /// any exception, yields false.
    /// </summary>
    private static bool SizesContainerToContent(Guid factoryId)
    {
      try
      {
        var type = PanelSystem.Definition(factoryId)?.Type;
        if (type == null)
          return false;

        var attrs = type.GetCustomAttributes(typeof(RhinoPanelStyle), false);
        foreach(var x in attrs)
        {
          if (x is RhinoPanelStyle style)
            return style.PanelStyle.HasFlag(PanelStyles.SizeContentToContainer);
        }
      }
      catch(Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return false;
    }

    /// <summary>
    /// Builds a collection from an RUI tool-bar group. A null doc is allowed only while the
    /// application is initializing. Recording the source file and group ids lets ToRui find this
    /// group again later.
    /// </summary>
    internal static TabPanelCollection Create(RhinoDoc doc, RuiToolBarGroup group)
    {
      if (!UnsafeNativeMethods.CRhinoApp_IsInitializing() && doc == null)
        throw new ArgumentNullException(nameof(doc));
      if (group == null)
        throw new ArgumentNullException(nameof(group));

      // make sure we don't collide with any existing collections
      var id = group.DockBarId;
      // A fresh id replaces the group's dock bar id when another collection already uses it.
      if (TabPanelCollections.DocBarIdInUse(id))
        id = Guid.NewGuid();

      var collection = new TabPanelCollection((doc ?? RhinoDoc.ActiveDoc)?.RuntimeSerialNumber ?? 0)
      {
        SourceToolBarGroupFile = group.File.Id,
        SourceToolBarGroup = group.Id
      };

      // AddToolBarGroup also sets the source ids and DockBarInfo. The dock bar id is assigned
      // afterwards, but still before Create, while the setter will accept it.
      collection.AddToolBarGroup(group);
      collection.DockBarId = id;
      collection.Name = group.Text.Text;
      // Without DockBarInfo the bar is created hidden using the default placement from
      // Create(bool).
      var dockBar = group.DockBarInfo == null ? collection.Create(false) : collection.Create(TabPanelDockBarPlacement.FromRuiDockBarInfo(group.DockBarInfo));

      return dockBar != null ? collection : null;
    }

    /// <summary>
    /// The dock location is set before the panels are added. The selected tab is set after them,
    /// once its item exists.
    /// </summary>
    internal static TabPanelCollection Create(RhinoDoc doc, string name, Guid dockBarId, ControlBarDockLocation location, bool visible, Guid selectedTab, IEnumerable<Guid> panelIds)
    {
      var collection = new TabPanelCollection((doc ?? RhinoDoc.ActiveDoc)?.RuntimeSerialNumber ?? 0)
      {
        Name = name,
        DockBarId = dockBarId
      };

      var state = collection.State(doc);
      if (state != null)
      {
        state.DockLocation = location;
      }

      foreach (Guid idItem in panelIds)
      {
        collection.AddTabPanel(idItem);
      }

      if (state != null)
      {
        state.SelectedItemId = selectedTab;
      }
      
      // FloatSize is 100 by 50 when every item is a tool bar, which also holds for an empty
      // collection (0 equals 0), and 200 by 400 otherwise.
      var placement = new TabPanelDockBarPlacement
      {
        Visible = visible,
        DockLocation = location,
        DockBandSize = new Size(200, 200),
        FloatSize = collection.ToolBarCount == collection.Count ? new Size(100, 50) : new Size(200, 400)
      };

      return collection.Create(placement) != null ? collection : null;
    }

    /// <summary>
    /// Determines whether the sidebar is visible for the specified document.
    /// </summary>
    /// <param name="doc">An instance of a RhinoDoc or null for ActiveDoc.</param>
    /// <returns>true if the sidebar is visible</returns>
    internal static bool IsSidebarVisible(RhinoDoc doc)
    {
      // A null doc falls back to the active document, then to serial 0.
      return IsSidebarVisible((doc ?? RhinoDoc.ActiveDoc)?.RuntimeSerialNumber ?? 0);
    }

    internal static bool IsSidebarVisible(uint docRuntimeSerialNumber) => TabPanelDockBars.IsVisible(docRuntimeSerialNumber, PanelIds.Sidebar);

    /// <summary>
    /// Acts only when the requested visibility differs from the current one. The sidebar is created
    /// before it is shown, and the main layout is recalculated after the change.
    /// </summary>
    internal static void ShowSideBar(uint docRuntimeSerialNumber, bool show)
    {
      if (show != TabPanelDockBars.IsVisible(docRuntimeSerialNumber, PanelIds.Sidebar))
      {
        if (show)
          CreateSideBar(docRuntimeSerialNumber);
        TabPanelDockBars.Show(docRuntimeSerialNumber, PanelIds.Sidebar, show);
        TabPanelDockBars.RecalculateRhinoLayout(docRuntimeSerialNumber);
      }
    }

    internal static void SetDefaultSidebarContent(RhinoDoc doc) => SetDefaultSidebarContent(doc?.RuntimeSerialNumber ?? 0);

    /// <summary>
    /// Looks up the collection attached to the dock bar with the sidebar id. Nothing happens if
    /// there is none.
    /// </summary>
    internal static void SetDefaultSidebarContent(uint documentRuntimeSerialNumber)
    {
      var dockBar   = TabPanelDockBars.FromDockBarId(PanelIds.Sidebar);
      var sidebar = dockBar?.Collection;
      SetDefaultSidebarContent(sidebar, documentRuntimeSerialNumber);
    }

    /// <summary>
    /// Fills only an empty collection. It appends the main tool bar of the default RUI file and
    /// makes it active. AddNewToolBar adds nothing unless new tool bars are enabled.
    /// </summary>
    internal static void SetDefaultSidebarContent(TabPanelCollection collection, uint documentRuntimeSerialNumber)
    {
      if (collection == null)
        return;

      if (collection.Count > 0)
        return;

      collection.AddNewToolBar(IO.RuiFile.DefaultRuiId, RuiDefaultRui.MainToolBarId, Guid.Empty, Guid.Empty, Guid.Empty, -1, true);

      // The control is refreshed only when a visible state exists for the document.
      var state = collection.State(documentRuntimeSerialNumber);
      if (state == null || !state.IsVisible)
        return;

      state.Control?.SetContent();
    }

    /// <summary>
    /// On macOS the hosted sidebar is built; elsewhere the standard one. The result is registered
    /// with TabPanelCollections.
    /// </summary>
    internal static TabPanelCollection CreateSideBar(uint docRuntimeSerialNumber)
    {
      TabPanelCollection collection;
      if (HostUtils.RunningOnOSX)
      {
        collection = CreateHostedSidebar(docRuntimeSerialNumber);
      }
      else
      {
        collection = CreateStandardSideBar(docRuntimeSerialNumber);
      }

      TabPanelCollections.Add(collection);
      return collection;
    }

    /// <summary>
    /// The hosted sidebar is a separate collection from the standard one, built by the same
    /// CreateSidebarCollection, and marked with IsHostedSidebarView.
    /// </summary>
    internal static TabPanelCollection CreateHostedSidebar(uint docRuntimeSerialNumber)
    {
      // If the Standard non-hosted sidebar doesn't exist we still need to create it (its hidden)
      if(TabPanelCollections.FromDockBarId(PanelIds.MacSidebar) == null)
      {
        var sidebarCollection = CreateStandardSideBar(docRuntimeSerialNumber);

        if(sidebarCollection != null)
          TabPanelCollections.Add(sidebarCollection);
      }

      var hostedSidebar = CreateSidebarCollection(docRuntimeSerialNumber);
      if(hostedSidebar == null)
        return null;

      hostedSidebar.IsHostedSidebarView = true;
      return hostedSidebar;
    }

    /// <summary>
    /// When no dock bar has the sidebar id, a new collection is created and docked on the left.
    /// When such a dock bar exists without a collection, a new collection is attached to it, and
    /// the bar is shown again if its placement is floating and visible.
    /// </summary>
    internal static TabPanelCollection CreateStandardSideBar(uint docRuntimeSerialNumber)
    {
      var dockBar = TabPanelDockBars.FromDockBarId(PanelIds.MacSidebar);

      if (dockBar == null)
      {
        var sidebar = CreateSidebarCollection(docRuntimeSerialNumber);
        if (sidebar != null)
        {
          var defaultSize = Drawing.ToolBarButtonSize;

          var placement = new TabPanelDockBarPlacement
          {
            DockLocation = ControlBarDockLocation.Left,
            MostRecentDockLocation = ControlBarDockLocation.Left,
            DockBandSize = defaultSize * 4 + 2,
          };

          placement.FloatSize = new Size(defaultSize.Width * 6, 600);
          sidebar.Create(placement);
        }
        return sidebar;
      }

      if (dockBar.Collection == null)
      {
        dockBar.SetCollection(CreateSidebarCollection(docRuntimeSerialNumber));
        var placement = dockBar.Placement(docRuntimeSerialNumber);
        if (placement != null && placement.IsFloating && placement.Visible)
          dockBar.Show(docRuntimeSerialNumber, true);
      }
      // When the dock bar already had a collection, that collection is returned unchanged.
      return dockBar?.Collection;
    }

    /// <summary>
    /// Prefers the sidebar entry in the document's window layout file, forcing its type to SideBar
    /// before the collection is built. Otherwise it creates an empty sidebar collection. Either way
    /// the name is reset to the localized sidebar name and default content is added if the
    /// collection is empty.
    /// </summary>
    internal static TabPanelCollection CreateSidebarCollection(uint docRuntimeSerialNumber)
    {
      var layoutFile = WindowLayoutFile.Instance(docRuntimeSerialNumber);
      TabPanelCollection collection = null;
      if (layoutFile != null && layoutFile.DockBarsTryGetValue(PanelIds.MacSidebar, out WindowLayoutFileDockBar layoutContainer) && layoutContainer != null)
      {
        if (layoutContainer.TabCollection != null)
          layoutContainer.TabCollection.CollectionType = TabPanelCollectionType.SideBar;
        layoutContainer.CreateCollection(RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber), false, null, out collection);
      }

      if (collection == null)
        collection = new TabPanelCollection(docRuntimeSerialNumber, TabPanelCollectionType.SideBar) { DockBarId = PanelIds.MacSidebar};

      collection.Name = Rhino.UI.Localization.LocalizeString("Rhinoceros Sidebar", 2069);
      SetDefaultSidebarContent(collection, docRuntimeSerialNumber);
      return collection;
    }

    /// <summary>
    /// A new value is accepted only when it differs from the current one, no dock bar exists yet,
    /// and the current id is empty. For example, a fresh collection accepts its first id, and a
    /// later different id is dropped silently.
    /// </summary>
    public Guid DockBarId
    {
      get => _dockBarId;
      internal set
      {
        if (value == _dockBarId)
          return;
        if (DockBarCreated)
          return;
        if (_runtimeSerialNumber > 0 && !_dockBarId.IsEmpty())
          return;
        _dockBarId = value;
      }
    }

    public Guid SourceToolBarGroupFile { get; internal set; }

    private Guid PrivateSourceToolBarGroup { get; set; }

    /// <summary>
    /// Empty values are ignored. A non-empty group id also becomes NewId.
    /// </summary>
    public Guid SourceToolBarGroup
    {
      get => PrivateSourceToolBarGroup;
      internal set
      {
        if (value == Guid.Empty)
          return;
        PrivateSourceToolBarGroup = value;
        NewId = value;
      }
    }

    /// <summary>
    /// A tool-bar-only collection always shows gripper text. A single item docked Left or Top hides
    /// it; docked Right or Bottom, it hides it only when the matching OnlyShowIcon style flag is
    /// set. Otherwise text is shown when any item is not a tool bar, or when the collection is
    /// empty.
    /// </summary>
    public bool ShowGripperText(uint docRuntimeSerailNumber)
    {
      if (CollectionType == TabPanelCollectionType.ToolBar)
        return true;

      if (Count == 1)
      {
        var style = Items[0].PanelStyle;
        var location = State(docRuntimeSerailNumber)?.DockLocation ?? ControlBarDockLocation.Floating;

        if (location == ControlBarDockLocation.Left ||
            (location == ControlBarDockLocation.Right && (style & PanelStyles.OnlyShowIconOnRightDockLocation) !=
             0))
          return false;

        if (location == ControlBarDockLocation.Top ||
            (location == ControlBarDockLocation.Bottom &&
             (style & PanelStyles.OnlyShowIconOnBottomDockLocation) != 0))
          return false;
      }

      foreach (TabPanelCollectionItem item in Items)
      {
        if (!(item is ToolBarTabPanelCollectionItem) && !(item is NewToolBarTabPanelCollectionItem))
          return true;
      }
      return Items.Count < 1;
    }

    public bool CanBeEmpty { get; internal set; }
    public bool TornOff { get; internal set; }

    public bool StillTornOff => (TornOff && Count == 1);

    /// <summary>
    /// A flag test, so combined types that include SideBar also count as sidebars.
    /// </summary>
    public bool IsSideBar => (CollectionType & TabPanelCollectionType.SideBar) == TabPanelCollectionType.SideBar;

    /// <summary>
    /// Returns the first item that is neither kind of tool bar, or null.
    /// </summary>
    public TabPanelCollectionItem FirstPanel => Items.FirstOrDefault(i => !(i is ToolBarTabPanelCollectionItem || i is NewToolBarTabPanelCollectionItem));

    /// <summary>
    /// Searches only for the item kind that matches the current tool-bar mode, so items of the
    /// other kind are never returned.
    /// </summary>
    public IToolBarTabPanelCollectionItem FirstToolBar
    {
      get
      {
        if(ToolbarSettings.UseNewToolbars)
          return Items.FirstOrDefault(i => i is NewToolBarTabPanelCollectionItem) as NewToolBarTabPanelCollectionItem;

        return Items.FirstOrDefault(i => i is ToolBarTabPanelCollectionItem) as ToolBarTabPanelCollectionItem;
      }
    }

    /// <summary>
    /// New tool bars are matched by id; old ones by reference to the same controller.
    /// </summary>
    public IToolBarTabPanelCollectionItem ItemFromToolBar(ToolBarController toolBar)
    {
      if(ToolbarSettings.UseNewToolbars)
        return toolBar == null ? null : Items.FirstOrDefault(i => i is NewToolBarTabPanelCollectionItem modern && modern.ToolBarId == toolBar.Id) as NewToolBarTabPanelCollectionItem;

      return toolBar == null ? null : Items.FirstOrDefault(i => i is ToolBarTabPanelCollectionItem old && old.ToolBar == toolBar) as ToolBarTabPanelCollectionItem;
    }

    /// <summary>
    /// Both tool-bar item kinds implement IToolBarTabPanelCollectionItem, so both are counted.
    /// </summary>
    public int ToolBarCount => Items.Count(i => i is IToolBarTabPanelCollectionItem);

    public bool DisplayStyleFromParent
    {
      get => _displayStyleFromParent;
      set
      {
        if (_displayStyleFromParent != value)
        {
          _displayStyleFromParent = value;
          DisplayStyleChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// When following the parent and a state exists, the dock location picks the style: Left and
    /// Right give vertical, Floating gives floating, and everything else gives horizontal.
    /// Otherwise the stored _displayStyle is returned.
    /// </summary>
    public TabControlDisplayStyle GetDisplayStyle(uint docRuntimeSerialNumber)
    {
      if (DisplayStyleFromParent)
      {
        var state = State(docRuntimeSerialNumber);
        if (state != null)
        {
          switch (state.DockLocation)
          {
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
              return TabPanelSettings.VerticalDisplayStyle;

            case ControlBarDockLocation.Floating:
              return TabPanelSettings.FloatingDisplayStyle;

            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
            default:
              return TabPanelSettings.HorizontalDisplayStyle;
          }
        }
      }
      return _displayStyle;
    }

    /// <summary>
    /// The stored style matters only when GetDisplayStyle does not derive a style from the dock
    /// location. DisplayStyleChanged fires only when the value changes.
    /// </summary>
    public void SetDisplayStyle(TabControlDisplayStyle displayStyle)
    {
      // Setting a style leaves following the parent as it is; the layout readers set that mode
      // before the style.
      if (_displayStyle != displayStyle)
      {
        _displayStyle = displayStyle;
        DisplayStyleChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler DisplayStyleChanged;

    /// <summary>
    /// The checks run in a fixed order and the first match decides. An auto-hide dock site always
    /// hides. Any count other than one never hides. A sidebar using the Eto command UI with the
    /// prompt in tabs uses the sidebar setting even when floating. Any other floating collection
    /// shows its tabs. A sidebar then uses the sidebar setting, the selected item's HideSingleTab
    /// style forces hiding, and the tool-bar setting decides the rest.
    /// </summary>
    public bool HideTabs(uint docRuntimeSerailNumber)
    {
      var state = State(docRuntimeSerailNumber);
      if (state?.DockSite != null && state.DockSite.AutoHide)
        return true;
      if (Items.Count != 1)
        return false;
      if (CommandPanels.UseEtoCommandUI && IsSideBar && CommandPanels.PromptLocation == CommandPromptLocation.Tabs)
        return TabPanelSettings.HideSingleSidebarTab;
      if (state?.IsFloating == true)
        return false;
      if (IsSideBar)
        return TabPanelSettings.HideSingleSidebarTab;
      if ((( (state?.SelectedItem?.PanelStyle ?? 0) & PanelStyles.HideSingleTab)) == PanelStyles.HideSingleTab)
        return true;
      return TabPanelSettings.HideSingleToolBarTab;
    }

    internal void Detach(TabPanelCollectionState state, Control control) => state?.DetachControl(control);

    #endregion

    #region IDisposable Members

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Disposes and clears the items, unhooks deletion of the dock bar, hides the bar in every
    /// state's document, unregisters the collection, disposes all states, and clears the id, name
    /// and serial numbers. After this, Name returns the localized fallback and DockBarId is empty.
    /// </summary>
    public void Dispose()
    {
      IsDisposed = true;
      foreach (TabPanelCollectionItem item in Items)
      {
        item?.Dispose();
      }

      Items.Clear();
      // Must run before _dockBarId is cleared below, because this call and the hide calls all use
      // DockBarId.
      Panels.Service.UnhookDeleteAndDestroyDockBar(DockBarId);

      if (DockBar != null)
      {
        foreach (var state in GetStates())
        { 
          // The main layout is recalculated per document right after each hide, so docked space is
          // released.
          TabPanelDockBars.Show(state.DocumentRuntimeSerialNumber, DockBarId, false);
          TabPanelDockBars.RecalculateRhinoLayout(state.DocumentRuntimeSerialNumber);
        }
      }
      TabPanelCollections.Remove(this);
      TabPanelDockBars.Disposed(this);

      WinCollectionState?.Dispose();
      if (States != null)
      {
        foreach (KeyValuePair<uint, TabPanelCollectionState> kvp in States)
        {
          kvp.Value.Dispose();
        }
        States.Clear();
      }

      _dockBarId = Guid.Empty;
      _nameText = null;
      _documentRuntimeSerialNumber = _previousDocumentRuntimeSerialNumber = 0;

      // The close handler exists only on macOS, after a per-window state was created.
      if (_documentClosedHook != null)
        RhinoDoc.CloseDocument -= OnRhinoCloseDocument;
      _documentClosedHook = null;
      // The flag is static and nothing here sets it back to true, so this block runs at most once
      // per process, on the first collection disposed.
      if (_hookDocTest)
      {
        _hookDocTest = false;

        RhinoDoc.EndOpenDocument += (_, __) => { };
        RhinoDoc.CloseDocument += (_, __) => { };
      }
    }
    
    #endregion

    #region private helper methods ______________________________________________________________________________________

    /// <summary>
    /// Non-null only on Windows: a single state shared by all documents.
    /// </summary>
    private TabPanelCollectionState WinCollectionState { get; }
    /// <summary>
    /// Non-null only on macOS: states keyed by window runtime serial number.
    /// </summary>
    private ConcurrentDictionary<uint, TabPanelCollectionState> States { get; }

    /// <summary>
    /// Gets the current states for all documents.
    /// In OS X, there is a state for each document
    /// In Windows, there is one state and it will update as documents change
    /// </summary>
    /// <returns>The enumeration of states</returns>
    internal IEnumerable<TabPanelCollectionState> GetStates() => WinCollectionState != null ? new[] { WinCollectionState } : States?.Values.ToArray() ?? Enumerable.Empty<TabPanelCollectionState>();
    /// <summary>
    /// Uses the active document's serial, or the collection's own document serial when there is no
    /// active document.
    /// </summary>
    internal TabPanelCollectionState State() => State(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber);
    /// <summary>
    /// Unlike State(), a null doc maps to serial 0, not to the active document.
    /// </summary>
    internal TabPanelCollectionState State(RhinoDoc doc) => State(doc?.RuntimeSerialNumber ?? 0);

    /// <summary>
    /// On Windows the shared state is returned for any serial. On macOS the document serial is
    /// first mapped to its window serial, and that window's state is fetched or created.
    /// </summary>
    internal TabPanelCollectionState State(uint docRuntimeSerialNumber)
    {
      // If this is Windows, we share a state for all documents
      var state = WinCollectionState;
      if (state == null)
      {
        MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(docRuntimeSerialNumber, out uint windowRuntimeSerialNumber);
        state = StateFromWindowSerialNumber(windowRuntimeSerialNumber);
      }

      return state;
    }

    /// <summary>
    /// On macOS a missing state is created, stored, and seeded from the window layout file entry
    /// for this DockBarId, so the dock location and selected item match the saved layout. The first
    /// creation also hooks the document-close handler.
    /// </summary>
    internal TabPanelCollectionState StateFromWindowSerialNumber(uint runtimeSerialNumber)
    {
      var state =  WinCollectionState;
      WindowLayoutFileDockBar docBar = null;
      if (state == null && States != null)
      {
        States.TryGetValue(runtimeSerialNumber, out state);
        if (state == null)
        {
          var newState = false;

          if (state == null)
          {
            state = new TabPanelCollectionState(this, runtimeSerialNumber);
            newState = true;
          }
          States.TryAdd(runtimeSerialNumber, state);

          if (newState)
          {
            // so dock location and selected items are at the right place
            if (WindowLayoutFile.FromRuntimeSerialNumber(runtimeSerialNumber)?.DockBarsTryGetValue(DockBarId, out docBar) == true && docBar != null)
            {
              state.DockLocation = docBar.Placement.DockLocation;
              if (docBar.TabCollection != null)
                state.SelectedItemId = docBar.TabCollection.SelectedItemId;
            }
          }

          if (_documentClosedHook == null)
          {
            // The handler is hooked once per collection; Dispose unhooks it.
            RhinoDoc.CloseDocument += _documentClosedHook = OnRhinoCloseDocument;
          }
        }
      }

      return state;
    }

    /// <summary>
    /// Clears the current document serial if it belongs to the closed document. On macOS it then
    /// finds the window whose state belongs to that document, where the last match wins, removes
    /// that state and, if the state was visible, notifies its selected item. On Windows States is
    /// null, so only the serial is cleared.
    /// </summary>
    private void OnRhinoCloseDocument(object sender, DocumentEventArgs e)
    {
      if (e.DocumentSerialNumber == _documentRuntimeSerialNumber)
      {
        _documentRuntimeSerialNumber =  0;
      }

      uint windowSerialNumber = 0;

      // On macOS a reverting document keeps its window state, because the window search is
      // skipped.
      if (HostUtils.RunningOnWindows || !e.Document.IsReverting)
      {
        if (States != null)
        {
          // We might be closed from a OS X tab close button. Its possible the close in the UI was some
          // window and not the actual document being closed.
          foreach (var pair in States)
          {
            if (pair.Value.DocumentRuntimeSerialNumber == e.DocumentSerialNumber)
            {
              windowSerialNumber = pair.Key;
            }
          }
        }
      }

      if (windowSerialNumber > 0 && States != null)
      {
        States.TryRemove(windowSerialNumber, out var state);
        if (state?.IsVisible == true)
        {
          state?.SelectedItem?.PanelHidden(e.DocumentSerialNumber, ShowPanelReason.Moved);
          state?.SelectedItem?.PanelShown(e.DocumentSerialNumber, ShowPanelReason.Moved);
          state?.SelectedItem?.PanelClosing(e.DocumentSerialNumber, true, false);
        }
      }
    }

    /// <summary>
    /// These three forward to the selected item of the state for the given document; they do
    /// nothing when there is no state or no selection.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      State(documentSerialNumber)?.SelectedItem?.PanelClosing(documentSerialNumber, onCloseDocument, false);
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      State(documentSerialNumber)?.SelectedItem?.PanelHidden(documentSerialNumber, reason);
    }

    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      State(documentSerialNumber)?.SelectedItem?.PanelShown(documentSerialNumber, reason);
    }

    /// <summary>
    /// Adds every tool bar of the group that exists in the group's file, and selects the group's
    /// active tool bar, or the first item when there is none. It also records DockBarInfo and the
    /// source ids that ToRui uses later.
    /// </summary>
    public void AddToolBarGroup(RuiToolBarGroup group)
    {
      if (group == null)
        throw new ArgumentNullException(nameof(group));

      Guid selected = Guid.Empty;
      var file = group.File;
      DockBarInfo = group.DockBarInfo;
      SourceToolBarGroupFile = file.Id;
      SourceToolBarGroup = group.Id;

      group.Iterate(delegate (Guid key, RuiToolBarGroupItem value)
      {
        var tb = file.ToolBars.GetItem(value.ToolBarId);
        if (tb != null)
        {
          // AddToolBar returns null for a tool bar already present, so a group listing the same
          // tool bar twice yields one tab.
          AddToolBar(ToolBarsController.ToolBar(tb), file.Id, value.SideBarId, System.Guid.Empty, false);
          if (key == group.ActiveToolBarId)
          {
            selected = tb.Id;
          }
        }
      });
      
      // For example, a group with no matching active tool bar selects whichever item ended up
      // first.
      if (selected.IsEmpty() && Items.Count > 0)
      {
        selected = Items[0].Id;
      }

      // The selection is stored in the state for the active document, which on macOS is a single
      // window's state.
      var state = State();
      if (state != null)
      {
        state.SelectedItemId = selected;
      }
    }

    internal RuiDockBarInfo DockBarInfo { get; set; }
    
    /// <summary>
    /// A null beforeThisItem moves the item to the end. Nothing happens when the item is missing,
    /// is its own target, is already last, or when the target is not in this collection. ItemMoved
    /// is raised only when the order changes.
    /// </summary>
    internal void MoveItem(TabPanelCollectionItem itemToMove, TabPanelCollectionItem beforeThisItem)
    {
      if (itemToMove != null &&
          ContainsItemRuntimeId(itemToMove.RuntimeId) &&
          itemToMove != beforeThisItem)
      {
        if (beforeThisItem == null)
        {
          if (Items[Items.Count - 1] != itemToMove)
          {
            // For a new-style tool bar, the parent group removes and re-adds the tool bar as well,
            // so the group's own list is updated along with the tab list.
            if (itemToMove is NewToolBarTabPanelCollectionItem nitem &&
                nitem.ToolBar?.Parent is NewToolbarGroup nparent)
            {
              Always.Assert(nparent.TryRemove(nitem.ToolBar));
              Always.Assert(nparent.TryAdd(nitem.ToolBar));
            }
            
            Items.Remove(itemToMove);
            Items.Add(itemToMove);
            OnItemMoved(itemToMove, beforeThisItem);
          }
        }
        else if (Items.Contains(beforeThisItem))
        {
          // Index is read before itemToMove is removed; if itemToMove came earlier in the list,
          // the index is moved back one place so the insert lands before beforeThisItem.
          var index = Items.IndexOf(beforeThisItem);
          if (index >= 0)
          {
            if (Items.IndexOf(itemToMove) < index)
              index--;
            Items.Remove(itemToMove);
            Items.Insert(index, itemToMove);
            OnItemMoved(itemToMove, beforeThisItem);
          }
        }
      }
    }
    
    /// <summary>
    /// The moved item is passed as the sender, and beforeThisItem is not forwarded to handlers.
    /// </summary>
    internal void OnItemMoved(TabPanelCollectionItem itemToMove, TabPanelCollectionItem beforeThisItem)
    {
      ItemMoved?.Invoke(itemToMove, EventArgs.Empty);
    }

    public event EventHandler ItemMoved;

    internal void AddItem(TabPanelCollectionItem item) => AddItem(item, -1);
    internal void AddItem(TabPanelCollectionItem item, int index) => AddItem(item, index, false);

    /// <summary>
    /// An index below 0 or at or past Count appends; for example, index 5 with three items appends.
    /// Adding clears the item's removed-record, records the last collection for panels, raises
    /// ItemAdded, and optionally selects the item in every open document's state.
    /// </summary>
    internal void AddItem(TabPanelCollectionItem item, int index, bool makeActiveItem)
    {
      if (item == null)
        return;
      
      if (index >= 0 && index < Items.Count)
        Items.Insert(index, item);
      else
        Items.Add(item);
      
      // The file part is SourceToolBarGroupFile when set, otherwise the tool bar's file id, or the
      // item id for panels. Tuple equality compares by value, so Remove below finds an equal
      // record even if it is a different instance.
      Guid fileId = SourceToolBarGroupFile.IsEmpty()
        ? item is IToolBarTabPanelCollectionItem tb ? tb.FileId : item.Id
        : SourceToolBarGroupFile;
      
      Guid toolBarId = item is IToolBarTabPanelCollectionItem item1 ? item1.ToolBarId : item.Id;
      var tuple = new Tuple<Guid, Guid>(fileId, toolBarId);

      RemovedItems.Remove(tuple);

      // Only panels are recorded as having been in this collection; tool bars are not.
      if (!(item is ToolBarTabPanelCollectionItem) && !(item is NewToolBarTabPanelCollectionItem))
      {
        SetLastCollectionPanelWasIn(item.Id, DockBarId);
      }

      OnItemAdded(item);

      if (makeActiveItem)
      {
        foreach (var doc in RhinoDoc.OpenDocuments())
        {
          var state = State(doc);

          if (state != null)
            state.SelectedItem = item;
        }
      }
    }

    public TabPanelCollectionItem AddToolBar(ToolBarController toolBar, Guid sidebarFile, Guid sidebarId, Guid sidebarCollectionId, bool isSidebar = false)
    {
      return AddToolBar(toolBar, sidebarFile, sidebarId, sidebarCollectionId, -1, isSidebar);
    }

    public TabPanelCollectionItem AddToolBar(ToolBarController toolBar, Guid sidebarFile, Guid sidebarId, Guid sidebarCollectionId, int index, bool isSidebar = false)
    {
      return AddToolBar(toolBar, sidebarFile, sidebarId, sidebarCollectionId, index, false, isSidebar);
    }

    /// <summary>
    /// Throws on a null tool bar or a TabPanel-only collection. Returns null when the id is already
    /// present, or in new tool-bar mode when the RUI file or tool bar cannot be found.
    /// </summary>
    public TabPanelCollectionItem AddToolBar(ToolBarController toolBar, Guid sidebarFile, Guid sidebarId, Guid sidebarCollectionId, int index, bool makeActive, bool isSidebar = false)
    {
      if (toolBar == null)
        throw new ArgumentNullException(nameof(toolBar));
      
      if (CollectionType == TabPanelCollectionType.TabPanel)
        throw new Exception("Can't add tool-bar to a TabPanelCollection with type of TabPanel");

      if (ContainsItemId(toolBar.Id))
        return null;

      TabPanelCollectionItem item = null;

      if(ToolbarSettings.UseNewToolbars)
      {
        if(RuiCache.GlobalInstance.TryGetRuiFile(toolBar.FileId, out IO.RuiFile file)
          && file.TryGetChild(toolBar.Id, out NewToolBar ntool))
        {
          item = new NewToolBarTabPanelCollectionItem(this, ntool, sidebarFile, sidebarId, sidebarCollectionId, isSidebar) 
            { };
        }
      }
      else
      {
        item = new ToolBarTabPanelCollectionItem(this, toolBar, sidebarFile, sidebarId, sidebarCollectionId);
        NewToolBarTabPanelCollectionItem
          .InformRalsavexOldToolbar();
      }

      if (item == null)
        return null;

      // The item is added without selection; selection is handled below so it applies only after a
      // successful add.
      AddItem(item, index);

      // Selects the new item in the state of every open document.
      if (makeActive)
      {
        foreach (var doc in RhinoDoc.OpenDocuments())
        {
          var state = State(doc);

          if (state != null)
            state.SelectedItem = item;
        }
      }

      return item;
    }

    /// <summary>
    /// Creates an item only in new tool-bar mode and only when the RUI file contains the tool bar;
    /// otherwise it returns null, as it does for duplicates.
    /// </summary>
    public TabPanelCollectionItem AddNewToolBar(Guid fileId, Guid toolbarId, Guid sidebarFile, Guid sidebarId, Guid sidebarCollectionId, int index = -1, bool makeActive = false)
    {
      if (ContainsItemId(toolbarId))
        return null;

      TabPanelCollectionItem item = null;

      if (ToolbarSettings.UseNewToolbars &&
            RuiCache.GlobalInstance.TryGetRuiFile(fileId, out IO.RuiFile file) && file.TryGetChild(toolbarId, out NewToolBar ntool))
      {
        item = new NewToolBarTabPanelCollectionItem(this, ntool, sidebarFile, sidebarId, sidebarCollectionId);
      }

      if (item == null)
        return null;

      AddItem(item, index);

      if (makeActive)
      {
        foreach (var doc in RhinoDoc.OpenDocuments())
        {
          var state = State(doc);

          if (state != null)
            state.SelectedItem = item;
        }
      }

      return item;
    }

    /// <summary>
    /// The panel is identified by the type's GUID.
    /// </summary>
    public bool AddTabPanel(Type type)
    {
      return AddTabPanel(type.GUID);
    }

    /// <summary>
    /// Moves an item from its current collection into this one without disposing it; the old
    /// collection records it as removed. If the old collection is left empty and cannot be empty,
    /// it is removed from the registry.
    /// </summary>
    internal void MoveTabHere(TabPanelCollectionItem item)
    {
      if (item != null && item.Collection != this)
      {
        var collection = item.Collection;
        item.Collection.RemoveTabPanel(item.Id, false);
        item.MoveTo(this);
        AddItem(item);

        if (collection != null && collection.Items.Count < 1)
        {
          if (collection.CanBeEmpty == false)
          {
            TabPanelCollections.Remove(collection);
          }
        }
      }
    }

    public bool AddTabPanel(Guid panelId)
    {
      return AddTabPanel(panelId, -1);
    }

    public bool AddTabPanel(Guid panelId, int index)
    {
      return AddTabPanel(panelId, index, false);
    }

    /// <summary>
    /// Throws for an empty id or a ToolBar-only collection. A managed definition is tried first,
    /// then a native one. The result is whether the count grew, so an unknown id or a duplicate
    /// returns false.
    /// </summary>
    public bool AddTabPanel(Guid panelId, int index, bool makeActivePanel)
    {
      if (panelId == Guid.Empty)
        throw new ArgumentException("panelId Can't be empty", "Panel");
      if (CollectionType == TabPanelCollectionType.ToolBar)
        throw new Exception("Can't add tab panel to ToolBar/SideBar only TabPanelCollection");
      
      if (ContainsItemId(panelId))
        return false;

      int count = Items.Count;
      var definition = PanelSystem.Definition(panelId);
      if(definition != null)
      {
        var item = new ManagedTabPanelCollectionItem(this, definition);
        AddItem(item, index);
      }
      else
      {
        var tabPanelDefinition = TabPanels.Definition(panelId);
        if (tabPanelDefinition != null)
        {
          var item = new UnmanagedTabPanelCollectionItem(this, tabPanelDefinition);
          AddItem(item, index);
        }
      }
      return Items.Count > count;
    }

    /// <summary>
    /// Finds the item by runtime id. Any state that had it selected moves to the first remaining
    /// item; for example, removing selected A from A, B, C selects B, and removing the last item
    /// selects Guid.Empty. The removal is recorded, ItemRemoved is raised, and the item is
    /// optionally disposed.
    /// </summary>
    public void RemoveTabPanelRuntimeId(Guid id, bool shouldDispose)
    {
      var item = ItemFromRuntimeId(id);
      if (item != null)
      {
        foreach (var state in GetStates())
        {
          if (item == state.SelectedItem)
            state.SelectedItemId = Items.FirstOrDefault(e => e != item)?.Id ?? Guid.Empty;
        }
        
        Items.Remove(item);
    
        AddItemToRemovedItems(item, item.Id);
        
        OnItemRemoved(item);
        if (shouldDispose)
          item?.Dispose();
      }
    }

    /// <summary>
    /// Appended as read, without removing duplicates.
    /// </summary>
    internal void OnRemovedItemsRead(IEnumerable<Tuple<Guid, Guid>> items)
    {
      RemovedItems.AddRange(items);
    }

    /// <summary>
    /// Empty ids never match. Both parts of the record must be equal.
    /// </summary>
    public bool WasToolBarRemoved(Guid fileId, Guid toolBarId)
    {
      if (fileId.IsEmpty() || toolBarId.IsEmpty())
        return false;

      return RemovedItems.FirstOrDefault(item => item.Item1 == fileId && item.Item2 == toolBarId) != null;
    }

    /// <summary>
    /// Only Item1 is compared. For panels Item1 is the panel id itself.
    /// </summary>
    public bool WasPanelRemoved(Guid itemId)
    {
      if (itemId.IsEmpty() )
        return false;

      return RemovedItems.FirstOrDefault(item => item.Item1 == itemId) != null;
    }
    
    public void RemoveTabPanel(Guid id, bool shouldDispose)
    {
      RemoveTabPanel(id, shouldDispose, true);
    }

    /// <summary>
    /// Selection moves as in RemoveTabPanelRuntimeId. Here shouldDispose calls PanelClosing for the
    /// current document rather than Dispose, and addToRemovedList can skip the removed-record.
    /// </summary>
    public void RemoveTabPanel(Guid id, bool shouldDispose, bool addToRemovedList)
    {
      var item = ItemFromId(id);
      if (item != null)
      {
        if (addToRemovedList)
        {
          AddItemToRemovedItems(item, id);
        }

        foreach (var state in GetStates())
        {
          if (item == state.SelectedItem)
            state.SelectedItemId = Items.FirstOrDefault(e => e != item)?.Id ?? Guid.Empty;
        }

        Items.Remove(item);
        OnItemRemoved(item);
        if (shouldDispose)
          item.PanelClosing(DocumentRuntimeSerialNumber, false, true);
      }
    }

    /// <summary>
    /// Tool bars are recorded as (file id, id) and panels as (id, id); a record already present is
    /// not added again.
    /// </summary>
    private void AddItemToRemovedItems(TabPanelCollectionItem item, Guid id)
    {
      if (item != null)
      {
        var newItem = item is IToolBarTabPanelCollectionItem tb
          ? new Tuple<Guid, Guid>(tb.FileId, id)
          : new Tuple<Guid, Guid>(id, id);
        if (!RemovedItems.Contains(newItem))
        {
          RemovedItems.Add(newItem);
        }
      }
    }

    public int Count => Items.Count;

    /// <summary>
    /// Returns true for an empty collection.
    /// </summary>
    public bool IsToolbarCollection
    {
      get
      {
        foreach (var item in Items)
        {
          if (!item.IsToolBar)
            return false;
        }
        return true;
      }
    }

    public bool ContainsItemLikeThis(TabPanelCollectionItem item) => ItemFromOtherItem(item) != null;

    public bool ContainsItemId(Guid id) => ItemFromId(id) != null;

    public bool ContainsItemRuntimeId(Guid runtimeId) => ItemFromRuntimeId(runtimeId) != null;

    public int IndexOf(TabPanelCollectionItem item)
    {
      return item != null ? Items.IndexOf(item) : -1;
    }

    public TabPanelCollectionItem ItemFromRuntimeId(Guid runtimeId) => Items.FirstOrDefault(item => item.RuntimeId == runtimeId);

    /// <summary>
    /// Matches with EqualsItem rather than reference equality.
    /// </summary>
    public TabPanelCollectionItem ItemFromOtherItem(TabPanelCollectionItem otherItem)
    {
      if (otherItem == null)
        return null;
      foreach (var item in Items)
      {
        if (item.EqualsItem(otherItem))
          return item;
      }
      return null;
    }

    /// <summary>
    /// Both ids must be non-empty. Both item kinds are matched by file id and tool-bar id.
    /// </summary>
    public IToolBarTabPanelCollectionItem ToolBarItemFromId(Guid fileId, Guid id)
    {
      if (fileId.IsEmpty() || id.IsEmpty())
        return null;

      foreach (var item in Items)
      {
        if (item is IToolBarTabPanelCollectionItem itool)
        {
          if (itool.FileId != fileId)
            continue;
          if (itool.ToolBarId != id)
            continue;
          return itool;
        }
      }
      return null;
    }

    public TabPanelCollectionItem ItemFromId(Guid id)
    {
      if (id.IsEmpty())
        return null;
      foreach (var item in Items)
      {
        if (item.Id == id)
          return item;
      }
      return null;
    }

    /// <summary>
    /// macOS only: drops and disposes the state of a window whose dock sites went away.
    /// </summary>
    internal void DockSitesDisposed(uint windowRuntimeSerialNumber)
    {
      if (States != null && States.ContainsKey(windowRuntimeSerialNumber))
      { 
        if(States.TryRemove(windowRuntimeSerialNumber, out var state))
          state.Dispose();
      }
    }

    /// <summary>
    /// Null when the current document serial is 0 or no longer names an open document.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

    public uint DocumentRuntimeSerialNumber => _documentRuntimeSerialNumber;

    public uint PreviousDocumentRuntimeSerialNumber => _previousDocumentRuntimeSerialNumber;

    private bool SupportsDocumentChangedEvents(uint docRuntimeSerialNumber) => SupportsDocumentChangedEvents(RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber));
    /// <summary>
    /// On macOS this is true only when some window state belongs to the document. On Windows it is
    /// true for any non-null document.
    /// </summary>
    private bool SupportsDocumentChangedEvents(RhinoDoc doc)
    {
      if (doc == null)
        return false;
      if (States != null)
      {
        foreach (var pair in States)
        {
          if (pair.Value.DocumentRuntimeSerialNumber == doc.RuntimeSerialNumber)
            return true;
        }

        return false;
      }

      return WinCollectionState != null;
    }
    
    /// <summary>
    /// Takes the new document as current. If its serial changed and the selected item is a
    /// per-document panel, that panel is hidden for the previous document and the selection is
    /// refreshed. The collection control is then told about the new document.
    /// </summary>
    internal void OnNewDocument(RhinoDoc doc)
    {
      if (SupportsDocumentChangedEvents(doc))
      {
        var prevId = _documentRuntimeSerialNumber;
        _documentRuntimeSerialNumber = doc?.RuntimeSerialNumber ?? 0;
        if (prevId != _documentRuntimeSerialNumber)
        {
          _previousDocumentRuntimeSerialNumber = prevId;
          var state = State(doc?.RuntimeSerialNumber ?? 0);
          if (state?.SelectedItem?.IsPerDocPanel == true)
          {
            state?.SelectedItem?.PanelHidden(prevId, ShowPanelReason.Moved);
            state?.OnSelectionChanged();
          }
        }

        State(doc)?.GetCollectionControl()?.OnNewDocument(doc);
      }
    }

    /// <summary>
    /// The control and every item are notified. The current serial moves to previous only when the
    /// closed document was current.
    /// </summary>
    internal void OnCloseDocument(uint docSerialNumber)
    {
      if (SupportsDocumentChangedEvents(docSerialNumber))
      {
        State(docSerialNumber)?.GetCollectionControl()?.OnCloseDocument(docSerialNumber);
        if (docSerialNumber == _documentRuntimeSerialNumber)
        {
          _previousDocumentRuntimeSerialNumber = _documentRuntimeSerialNumber;
          _documentRuntimeSerialNumber = 0;
        }
        foreach(var item in Items)
        {
          item.OnCloseDocument(docSerialNumber);
        }
      }
    }

    /// <summary>
    /// The control is notified only when the document is supported, but the current and previous
    /// serials are updated either way.
    /// </summary>
    internal void OnActiveDocumentChanged(RhinoDoc doc)
    {
      if (SupportsDocumentChangedEvents(doc))
      {
        State(doc)?.GetCollectionControl()?.OnActiveDocumentChanged(doc);
      }

      var newId = doc?.RuntimeSerialNumber ?? 0;
      if (_documentRuntimeSerialNumber != newId)
      {
        _previousDocumentRuntimeSerialNumber = _documentRuntimeSerialNumber;
        _documentRuntimeSerialNumber = newId;
      }
    }

    /// <summary>
    /// Same serial bookkeeping as OnActiveDocumentChanged, without notifying the control.
    /// </summary>
    internal void OnActiveDocumentChangedFromControl(RhinoDoc doc)
    {
      var newId = doc?.RuntimeSerialNumber ?? 0;
      if (_documentRuntimeSerialNumber != newId)
      {
        _previousDocumentRuntimeSerialNumber = _documentRuntimeSerialNumber;
        _documentRuntimeSerialNumber = newId;
      }
    }
    #endregion

    #region Events _____________________________________________________________________________________________________

    public event EventHandler ItemAdded;
    /// <summary>
    /// ItemAdded and ItemRemoved pass the item as the sender, not the collection.
    /// </summary>
    private void OnItemAdded(TabPanelCollectionItem item)
    {
      if (ItemAdded != null)
        ItemAdded(item, EventArgs.Empty);
    }

    public event EventHandler ItemRemoved;
    private void OnItemRemoved(TabPanelCollectionItem item)
    {
      if (ItemRemoved != null)
        ItemRemoved(item, EventArgs.Empty);
    }

    /// <summary>
    /// Replaces all items with one new-style tool bar. A null item, or one with empty ids, falls
    /// back to the default item. Nothing changes when that tool bar is already the first tool bar,
    /// or when its RUI file or tool bar cannot be found.
    /// </summary>
    internal void SetSideBar(IToolBarTabPanelCollectionItem item)
    {
      if (item == null || item.FileId.IsEmpty() || item.ToolBarId.IsEmpty())
        item = NewToolBarTabPanelCollectionItem.DefaultItem;

      if (item == null)
        return;

      if (FirstToolBar?.ToolBarId == item.ToolBarId && FirstToolBar?.FileId == item.FileId)
        return;

      if (!RuiCache.GlobalInstance.TryGetRuiFile(item.FileId, out IO.RuiFile file))
        return;

      if (!file.TryGet(item.ToolBarId, out NewToolBar ntool))
        return;

      // Iterates over a copy because RemoveTabPanel edits Items.
      var items = Items.ToArray();

      foreach (var itm in items)
      {
        // Removed items are not recorded as removed, and passing true calls PanelClosing on each.
        RemoveTabPanel(itm.Id, true, false);
      }

      // The new tool bar goes in at index 0 and is made active in every open document.
      AddNewToolBar(item.FileId, item.ToolBarId, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId, 0, true);

      SideBarSet?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler SideBarSet;
    #endregion

    /// <summary>
    /// Static and shared by every collection; the first Dispose clears it.
    /// </summary>
    private static bool _hookDocTest = true;
    /// <summary>
    /// Seed of the per-instance runtime serial numbers; the pre-increment makes the first value
    /// 201.
    /// </summary>
    private static uint _nextRuntimeSerialNumber = 200;
  }
}
