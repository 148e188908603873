using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Rhino.ApplicationSettings;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static Rhino.UI.Internal.TabPanels.IO.Structures.ToolbarNodeExtensions;

namespace Rhino.UI.Internal.TabPanels.IO {
	
	/// <summary>
	/// Represents a RUI file (“Rhino User Interface” file) that can be created and modified via Rhino GUI commands (FileRuiDialog).
	/// </summary>
	internal sealed class RuiFile :IToolbarEquatable<RuiFile>, IEquatable<RuiFile>, IToolbarNode,IGuid {
    /// <inheritdoc cref="DefaultRuiPath"/>
    public bool DefaultRui => IsDefaultRui(FilePath);
    
    /// <summary>
    /// Checks if the specified RUI path is the default RUI file.
    /// </summary>
    /// <param name="path">The path to check.</param>
    /// <returns>True if the path is the default RUI file, False otherwise.</returns>
    public static bool IsDefaultRui(string path)
    {
      // A null or empty path never matches, so files loaded from an embedded resource are never
      // the default.
      if (string.IsNullOrEmpty(path)) return false;
      // Compared case-insensitively because DefaultRuiPath is lower-cased while callers may pass
      // any casing.
      var defaultRuiPath = Path.Combine(Path.Combine(FileSettings.GetDataFolder(true), "UI"), "default.rui");
      return string.Equals(path,defaultRuiPath,StringComparison.OrdinalIgnoreCase);
    }
    
    /// <summary>
    /// Tries to compute a hash of the RuiFile instance.
    /// This will drop any non serializable data from the hash.
    /// </summary>
    /// <param name="hash">Computed hash of the serializable data.</param>
    /// <returns>True if the hash was successfully computed, False otherwise.</returns>
    public bool TryHash(out long hash)
    {
      // -1 is only a placeholder; callers should rely on the return value instead.
      hash = -1;
      using var memoryStream = new MemoryStream();
      var serializer = new RuiFileSerializer(this);
      // The hash covers only what RuiFileSerializer writes, so runtime-only state such as Assembly
      // or IsReadOnly does not change it.
      if (!serializer.TrySerialize(memoryStream)) return false;
      using var sha256 = System.Security.Cryptography.SHA256.Create();
      // GetBuffer can be longer than the written data, so only Length bytes are hashed.
      var hashBytes = sha256.ComputeHash(memoryStream.GetBuffer(), 0, (int)Math.Min(memoryStream.Length, int.MaxValue));
      // Only the first 8 of the 32 SHA-256 bytes are kept, which is enough for change detection
      // but not for identity.
      hash = BitConverter.ToInt64(hashBytes, 0);
      return true;
    }
    
    /// <summary>
    /// The path to the file.
    /// </summary>
    public string FilePath { get; set; }
    
    /// <summary>
    /// Builds a new list on every call, in the order toolbars, groups, workspaces, menus, extended
    /// menus; callers may rely on this order.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children {
      get
      {
        var list = new List<IToolbarNode>();
        list.AddRange(InternalToolbars.Values);
        list.AddRange(InternalGroups.Values);
        list.AddRange(InternalWorkspaces.Values);
        list.AddRange(InternalMenus.Values);
        list.AddRange(InternalExtendedMenus.Values);
        return list;
      }
    }

    public Assembly Assembly { get; set; }
    
    /// <summary>
    /// If true localized strings will be used at runtime. 
    /// </summary>
    public bool Localize { get; set; }
    
    /// <summary>
    /// Represents if the file is Read Only as a result of access modifiers.
    /// </summary>
    public bool IsReadOnly {get;}

    /// <summary>
    /// The default Mac RUI path in the Rhino settings folder.
    /// </summary>
    public static string DefaultMacRuiPath => Path.Combine(FileSettings.GetDataFolder(true), "UI", "defaultmac.rui").ToLowerInvariant();
    
    /// <summary>
    /// The default RUI path in the Rhino settings folder.
    /// </summary>
    public static string DefaultRuiPath => Path.Combine(FileSettings.GetDataFolder(true), "UI", "default.rui").ToLowerInvariant();
    
    /// <summary>
    /// Unique identifier for this RUI file.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// The display name of the RUI file.
    /// </summary>
    public LocaleText Name { get; set; } = LocaleText.Default;

    /// <summary>
    /// The read-only list of workspaces in this file.
    /// </summary>
    public IReadOnlyCollection<WorkspaceData> Workspaces => InternalWorkspaces.ValuesAsList;

    private ListDictionary<WorkspaceData> InternalWorkspaces { get; } = new ListDictionary<WorkspaceData>(0);

    /// <summary>
    /// The read-only list of extended menus in this file.
    /// </summary>
    public IReadOnlyCollection<RhinoMenu> ExtendedMenus => InternalExtendedMenus.ValuesAsList;

    private ListDictionary<RhinoMenu> InternalExtendedMenus { get; } = new ListDictionary<RhinoMenu>(0);

    /// <summary>
    /// The read-only list of menus in this file.
    /// </summary>
    public IReadOnlyCollection<RhinoMenu> Menus => InternalMenus.ValuesAsList;

    private ListDictionary<RhinoMenu> InternalMenus { get; } = new ListDictionary<RhinoMenu>(0);
  
    /// <summary>
    /// The read-only list of toolbars in this file.
    /// </summary>
    public IReadOnlyCollection<NewToolBar> Toolbars => InternalToolbars.ValuesAsList;
    private ListDictionary<NewToolBar> InternalToolbars { get; } = new ListDictionary<NewToolBar>(0);
    
    /// <summary>
    /// The read-only list of toolbar groups in this file.
    /// </summary>
    public IReadOnlyCollection<NewToolbarGroup> Groups => InternalGroups.ValuesAsList;
    private ListDictionary<NewToolbarGroup> InternalGroups { get; } = new ListDictionary<NewToolbarGroup>(0);
    
    
    public bool TryAddMenu(RhinoMenu menu)
    {
      if (menu is null) return false;
      // Ids are unique per collection, so a duplicate menu is rejected and keeps its current
      // parent.
      if (InternalMenus.ContainsKey(menu.Id)) return false;
      InternalMenus.Add(menu.Id, menu);
      menu.Parent = this;
      return true;
    }
    
    /// <summary>
    /// Extended menus are kept apart from normal menus, so one id may appear in both collections.
    /// </summary>
    public bool TryAddExtendedMenu(RhinoMenu menu)
    {
      if (menu is null) return false;
      if (InternalExtendedMenus.ContainsKey(menu.Id)) return false;
      InternalExtendedMenus.Add(menu.Id, menu);
      menu.Parent = this;
      return true;
    }

    /// <summary>
    /// Try to add a workspace to this file.
    /// </summary>
    /// <param name="workspace">The workspace to add.</param>
    /// <returns>True if the workspace was successfully added, False if it already existed in this file.</returns>
    public bool TryAdd(WorkspaceData workspace)
    {
      if (workspace is null) return false;
      if (InternalWorkspaces.ContainsKey(workspace.Id)) return false;
      InternalWorkspaces.Add(workspace.Id, workspace);
      workspace.Parent = this;
      return true;
    }

    /// <summary>
    /// Try to add a toolbar to this file.
    /// </summary>
    /// <param name="toolBar">The toolbar to add.</param>
    /// <returns>True if the toolbar was successfully added, False if it already existed in this file.</returns>
    public bool TryAdd(NewToolBar toolBar)
    {
      if (toolBar is null) return false;
      if (InternalToolbars.ContainsKey(toolBar.Id)) return false;
      InternalToolbars.Add(toolBar.Id, toolBar);
      toolBar.Parent = this;
      return true;
    }

    /// <summary>
    /// Try to get a toolbar from this file.
    /// </summary>
    /// <param name="id">The id of the toolbar to get.</param>
    /// <param name="toolBar">The toolbar if it was found.</param>
    /// <returns>True if the toolbar was found and not null, False otherwise.</returns>
    public bool TryGetToolbar(Guid id, out NewToolBar toolBar) => InternalToolbars.TryGetValue(id, out toolBar);
    
    /// <summary>
    /// Try to get a group from this file.
    /// </summary>
    /// <param name="id">The id of the group to get.</param>
    /// <param name="group">The group if it was found.</param>
    /// <returns>True if the group was found and not null, False otherwise.</returns>
    public bool TryGetGroup(Guid id, out NewToolbarGroup group) => InternalGroups.TryGetValue(id,out group);
    
    /// <summary>
    /// Try to add a group to this file.
    /// </summary>
    /// <param name="group">The group to add.</param>
    /// <returns>True if the group was successfully added, False if it already existed or any part of the group already existed in this file.</returns>
    public bool TryAdd(NewToolbarGroup group)
    {
      if (group is null) return false;
      if (InternalGroups.ContainsKey(group.Id)) return false;
      InternalGroups.Add(group.Id, group);
      // Toolbars inside the group are also registered at file level, with the group as their
      // parent; a toolbar already in the file keeps its existing parent.
      foreach (var toolBar in group.Toolbars) {
        if (TryAdd(toolBar)) {
          toolBar.Parent = group;
        }
      }
      group.Parent = this;
      return true;
    }
    
    /// <inheritdoc cref="IToolbarNodeParentExtensions.TryAdd(IToolbarNodeParent,IToolbarNode)"/>
    public bool TryAdd(IToolbarNode node)
    {
      // Only toolbars and groups can be added through the generic node path; workspaces and menus
      // need their typed overloads.
      return node switch {
        NewToolBar toolBar => TryAdd(toolBar),
        NewToolbarGroup group => TryAdd(group),
        _ => false
      };
    }
    
    /// <summary>
    /// Collections are searched in a fixed order and the first match is removed, so an id shared by
    /// a menu and an extended menu removes only the normal menu.
    /// </summary>
    public bool TryRemove(Guid itemId)
    {
      if (InternalToolbars.TryGetValue(itemId, out var toolbar))
      {
        // The removed item is detached by giving it a placeholder parent rather than null.
        toolbar.Parent = new NonExistantNode();
        return InternalToolbars.Remove(itemId);
      }

      if (InternalGroups.TryGetValue(itemId, out var group))
      {
        group.Parent = new NonExistantNode();
        return InternalGroups.Remove(itemId);
      }

      if (InternalWorkspaces.TryGetValue(itemId, out var workspace))
      {
        workspace.Parent = new NonExistantNode();
        return InternalWorkspaces.Remove(itemId);
      }

      if (InternalMenus.TryGetValue(itemId, out var menu))
      {
        menu.Parent = new NonExistantNode();
        return InternalMenus.Remove(itemId);
      }


      if (InternalExtendedMenus.TryGetValue(itemId, out var eMenu))
      {
        eMenu.Parent = new NonExistantNode();
        return InternalExtendedMenus.Remove(itemId);
      }



      return false;
    }

    public bool TryRemove(IToolbarNode node)
    {
      if (node is null) return false;

      // The node's type picks the collection, so a node whose id exists only under a different
      // type is not removed.
      if (node is NewToolBar && InternalToolbars.TryGetValue(node.Id, out var toolBar) && toolBar is not null)
      {
        InternalToolbars.Remove(node.Id);
        toolBar.Parent = new NonExistantNode();
        return true;
      }

      if (node is NewToolbarGroup && InternalGroups.TryGetValue(node.Id, out var group) && group is not null)
      {
        InternalGroups.Remove(node.Id);
        group.Parent = new NonExistantNode();
        return true;
      }

      if (node is WorkspaceData && InternalWorkspaces.TryGetValue(node.Id, out var workspace) && workspace is not null)
      {
        InternalWorkspaces.Remove(node.Id);
        workspace.Parent = new NonExistantNode();
        return true;
      }

      // Returns true for any menu, even when neither menu collection contained it.
      if (node is RhinoMenu)
      {
        if(InternalMenus.TryGetValue(node.Id, out var menu) && menu is not null)
        {
          InternalMenus.Remove(node.Id);
          menu.Parent = new NonExistantNode();
        }
        else if(InternalExtendedMenus.TryGetValue(node.Id, out var extendedMenu) && extendedMenu is not null)
        {
          InternalExtendedMenus.Remove(node.Id);
          extendedMenu.Parent = new NonExistantNode();
        }
        return true;
      }

      return false;

    }

    public bool TryGet(Guid id, out NewToolBar toolbar)
    {
      toolbar = null;
      if (InternalToolbars.TryGetValue(id, out var tb)) {
        toolbar = tb;
        return toolbar is not null;
      }
      return false;
    }

    public bool TryGet(Guid id, out NewToolbarGroup group)
    {
      group = null;
      if (!InternalGroups.TryGetValue(id, out var foundGroup)) 
        return false;

      group = foundGroup;
      return group is not null;
    }

    public bool TryGet(Guid id, out WorkspaceData data)
    {
      data = null;
      if (!InternalWorkspaces.TryGetValue(id, out var foundData)) 
        return false;

      data = foundData;
      return data is not null;
    }

    /// <summary>
    /// The index is ignored; the node is added without any positioning.
    /// </summary>
    public bool TryInsertAt(IToolbarNode node, int index) => TryAdd(node);

    public string Alias { get; set; } = string.Empty;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    /// <summary>
    /// Represent if this instance has been modified since it was loaded.
    /// </summary>
    public bool ModifiedFlag { get; internal set;} = true;

    /// <summary>
    /// The version of the RUI file.
    /// </summary>
    public Version Version { get; set; } = new Version(5, 0, 0);

    /// <summary>
    /// The default locale to use when loading the RUI file.
    /// </summary>
    public Locale DefaultLocale { get; set; } = Locale.English_US;

    /// <summary>
    /// The locales that are present in this file.
    /// </summary>
    public HashSet<Locale> LocalesInFile { get; } =  new HashSet<Locale>();
    /// <summary>
    /// Name is taken from the file name only when a path is given; otherwise it stays
    /// LocaleText.Default.
    /// </summary>
    private RuiFile(string filePath)
    {
      FilePath = filePath;
      if (!string.IsNullOrEmpty(filePath))
      {
        Name = Path.GetFileName(filePath);
      }
      try {
        // Failures while checking file attributes are swallowed, leaving IsReadOnly false.
        IsReadOnly = File.Exists(filePath) && new FileInfo(FilePath).IsReadOnly; // file exists and is read-only
      }
      catch {
        // ignore
      }
      
    }
    
    public RuiFile(string filePath, Guid id) : this(filePath) {
      Id = id;
    }
    
    /// <summary>
    /// Resource-backed files have an empty path, so they are never treated as the default RUI.
    /// </summary>
    public RuiFile(Assembly assembly, string resourceName, Guid id) : this(string.Empty) {
      Id = id;
      Name = resourceName;
      Assembly = assembly;
    }
    
    
    /// <summary>
    /// Creates a new default RUI file.
    /// </summary>
    /// <param name="filePath">The path of the new file.</param>
    /// <returns>The new RUI File.</returns>
    public static RuiFile CreateNewStarterKit(string filePath)
    {
      // New ids make each starter kit distinct from every other file, including one created at the
      // same path.
      var ruiFile = new RuiFile(filePath, Guid.NewGuid()) {
        DefaultLocale = LocaleText.CurrentLocale,
      };

      var toolBar = new NewToolBar(Guid.NewGuid()) {
        Name = Localization.LocalizeString("My New ToolBar", 5650)
      };
      // Add a "Hello!" item to the tool bar.
      toolBar.TryAdd(new ToolbarItem(Guid.NewGuid()) {
        Name = Localization.LocalizeString("Hello!", 5651)
      });
      ruiFile.TryAdd(toolBar);

      // The default locale is recorded as present so the file lists at least one locale.
      ruiFile.LocalesInFile.Add(ruiFile.DefaultLocale);

      return ruiFile;
    }

    /// <summary>
    /// Returns a copy of this RUI file.
    /// Inherited from <see cref="IReturnCopy"/>.
    /// </summary>
    /// <param name="recursive">Will this copy include any <see cref="IToolbarNode"/> that is a child of this <see cref="RuiFile"/>.</param>
    /// <param name="maintainIds">If true all Ids will be maintained, when false new one well be created for any found <see cref="IToolbarNode"/>.</param>
    /// <returns>The copy.</returns>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
      // Id is kept or replaced according to maintainIds; child ids follow the same rule below.
      var ruiFile = new RuiFile(FilePath, maintainIds ? Id : Guid.NewGuid())
      {
        Name = Name.ReturnCopy(),
        Assembly = Assembly,
        DefaultLocale = DefaultLocale,
        Localize = Localize,
        DpiScale = DpiScale,
        InitialSideBar = InitialSideBar,
        Alias = Alias,
        Version = Version,
        HasUserPermissionToModify = HasUserPermissionToModify,
        ModifiedFlag = ModifiedFlag
      };

      foreach (var locale in LocalesInFile) {
        ruiFile.LocalesInFile.Add(locale);
      }
      
      if (recursive) {
        // Copy Workspaces
        foreach (var workspace in InternalWorkspaces.Values) {
          ruiFile.TryAdd((WorkspaceData) workspace.ReturnCopy(recursive, maintainIds));
        }
        
        // Copy Groups
        foreach (var group in InternalGroups.Values) {
            // Groups are copied before toolbars; the TryAdd(group) overload also registers the
            // toolbars each group copy contains.
            ruiFile.TryAdd((NewToolbarGroup) group.ReturnCopy(recursive, maintainIds));
        }
        
        // Maps each old toolbar id to its copy's id, so references can be rewritten once all
        // copies exist.
        var toolBarIdMap = new Dictionary<Guid, Guid>();
        // Copy Toolbars
        foreach (var toolbar in InternalToolbars.Values) {
          var newToolbar = (NewToolBar) toolbar.ReturnCopy(recursive, maintainIds);
          toolBarIdMap[toolbar.Id] = newToolbar.Id;
          ruiFile.TryAdd(newToolbar);
        }
        
        // Remap Toolbar references if its a copy of a RUI file.
        if (!maintainIds) {
          foreach (var group in ruiFile.Groups) {
            group.RemapToolbarReferences(toolBarIdMap);
          }
          foreach(var toolbar in ruiFile.Toolbars) {
            foreach(var item in toolbar.Items) {
              var toolBarLink = item.Link;
              // Empty links point nowhere and are left unchanged.
              if(toolBarLink.IsEmpty()) continue;
              if(toolBarIdMap.TryGetValue(toolBarLink.Id, out var newId)) {
                toolBarLink.Id = newId;
                // A link to a toolbar that was copied now points at the copy in the new file.
                toolBarLink.SourceFileId = ruiFile.Id;
              }
              // Links naming this file as their target are redirected to the copy; links to other
              // files are left as they are.
              if (toolBarLink.LinkFileId == Id) {
                toolBarLink.LinkFileId = ruiFile.Id;
              }
            }
          }
        } 
        
        // Copy Extended Menus
        foreach (var menu in InternalExtendedMenus.Values) {
          // Extended and normal menus are copied into separate collections, matching how they are
          // stored.
          ruiFile.TryAddExtendedMenu((RhinoMenu) menu.ReturnCopy(recursive, maintainIds));
        }
        
        // Copy Menus
        foreach (var menu in InternalMenus.Values) {
          ruiFile.TryAddMenu((RhinoMenu) menu.ReturnCopy(recursive, maintainIds));
        }
      }

      return ruiFile;
    }
    
    /// <summary>
    /// Clear all menus from this file.
    /// </summary>
    public void ClearMenus() => InternalMenus.Clear();
    
    /// <summary>
    /// Clear all extended menus from this file.
    /// </summary>
    public void ClearExtendedMenus() => InternalExtendedMenus.Clear();
    
    /// <summary>
    /// The id of the side bar shown initially.
    /// </summary>
    public Guid InitialSideBar { get; set; } = Guid.Empty;

    /// <summary>
    /// The DPI scale of this file.
    /// </summary>
    public int DpiScale { get; set; } = 100;

    /// <summary>
    /// Whether the user is allowed to modify this file.
    /// </summary>
    public bool HasUserPermissionToModify { get; set; } = true;

    /// <summary>
    /// Any changes should call this method so its clear this RUI file has been modified.
    /// </summary>
    /// <returns>True if the flag was set, False if this is not the default RUI file.</returns>
    internal bool SetModifiedFlag()
    {
      // Only the file with DefaultRuiId can have its flag set here; any other id leaves
      // ModifiedFlag as it is.
      if (Id != DefaultRuiId)
        return false;
      
      ModifiedFlag = true;
      return true;
    }
    
    /// <summary>
    /// Fixed ids for well-known files, toolbars and groups; they must stay constant because saved
    /// files refer to them.
    /// </summary>
    public static Guid DefaultRuiId { get; } = new Guid("c7da84fc-2991-4824-832a-4f2509bd0ede");
    public static Guid DefaultMacRuiId { get; } = new Guid("3326b0cf-128d-4a74-85b9-6eb33be109ad");
    public static Guid MRUId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");
    public static Guid StandardMainToolBarId { get; } = new Guid("5a336463-f602-418e-a8eb-93f62a40c502");
    public static Guid StandardToolBarId { get; } = new Guid("4bb9c817-d19f-45fd-8af2-39e9805f3e9f");
    public static Guid MainToolBarId { get; } = new Guid("971fdb61-b9c6-4080-b38f-d5c72ce7a577");
    public static Guid MainToolBarGroupId { get; } = new Guid("42b36785-e767-4c66-8704-4d828bcb0225");
    public static Guid StandardToolBarGroupId { get; } = new Guid("ac3566f9-fe75-4258-9210-b1e9c05a5881");

    public override string ToString() => string.Format(Localization.LocalizeString("RUIFile : {0}", 2209), FilePath);

    public bool Equals(RuiFile file)
    {
      return Equals(file, ToolbarEquality.Deep);
    }


    public bool Equals(IToolbarNode node, ToolbarEquality equality)
    {
      return node is RuiFile file && Equals(file, equality);
    }

    public bool Equals(RuiFile file, ToolbarEquality equality)
    {
      if(ReferenceEquals(this, file)) return true;
      if (file is null) return false;
      
      // Paths are compared ordinally and case-sensitively, unlike IsDefaultRui.
      if(!string.Equals(FilePath, file.FilePath)) return false;
      if (!DefaultLocale.Equals(file.DefaultLocale)) return false;
      if (!Localize.Equals(file.Localize)) return false;
      if (!DpiScale.Equals(file.DpiScale)) return false;
      
      // Check Everything that is common in the file.
      if(!this.IsEqualTo(file, equality, StringComparison.Ordinal)) return false;
      return true;
    }


    public bool Equals(IToolbarNode other)
    {
      return other is RuiFile file && Equals(file);
    }


    public override bool Equals(object other)
    {
      return other is RuiFile file && Equals(file);
    }

    public override int GetHashCode()
    {
      // Only Id is hashed, so equal files always share a hash code; files with the same Id but
      // different content can also share one.
      return Id.GetHashCode();
    }
  }
}
