using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  /// <summary>
  /// Load all differential configuration files in the correct order, but don't actually "overwrite" (try to convert elements
  /// when loading) them. Mapping differentials (diffs) to their 'original' counterparts is useful for reporting and future serialization features.
  /// </summary>
  internal class LegacyRuiDiffFileSerializer : LegacyRuiFileSerializer
  {
    private const int MAX_TRIES = 4;

    #region Properties

    private List<Pending> PendingMacros { get; } = new List<Pending>();

    // Overwrite the LoadDeletedElementsProperties.
    private Dictionary<string, Action<XmlNode, LegacyToolbar>> LoadDeletedToolbarProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbar>>()
    {
      { "delete_item", (XmlNode n, LegacyToolbar toolbarElement) => { toolbarElement.Deleted.Add(XmlUtils.GetGuid(n, "guid", Guid.Empty)); } }
    };

    #endregion Properties

    /// <summary>
    /// All serializers may need these overall process specific definitions.
    /// </summary>
    public LegacyRuiDiffFileSerializer(LegacyRuiFile legacyFile) : base(legacyFile)
    {
      // Extend parsing in diff tool mode.
      ToolbarGroupAttributes.Add("source_guid", GetSetSourceGuid);

      // Extend parsing in diff tool mode.
      ToolbarGroupItemAttributes.Add("source_guid", GetSetSourceGuid);

      // Extend parsing in diff tool mode.
      ToolbarAttributes.Add("source_guid", GetSetSourceGuid);
      // In diff mode, toolbar items are read through LoadToolbarItems, so changes attach to
      // existing items.
      ToolbarProperties.Add("tool_bar_items", LoadToolbarItems);

      // Extend parsing in diff tool mode.
      ToolbarItemAttributes.Add("source_guid", GetSetSourceGuid);
      ToolbarItemAttributes.Add("control_source", (XmlAttribute a, LegacyToolbarItem toolbarItem) => { toolbarItem.ControlSource = XmlUtils.GetEnum<LegacyControlSource>(a, LegacyControlSource.None); });
      ToolbarItemAttributes.Add("source_file_guid", (XmlAttribute a, LegacyToolbarItem toolbarItem) => { toolbarItem.SourceFileGuid = XmlUtils.GetGuid(a, Guid.Empty); });

      // Extend parsing in diff tool mode.
      ToolbarItemProperties.Add("left_macro", (XmlNode n, LegacyToolbarItem toolbarItem) => { toolbarItem.LeftMacro = LoadDiffMacro(n); });
      ToolbarItemProperties.Add("right_macro", (XmlNode n, LegacyToolbarItem toolbarItem) => { toolbarItem.RightMacro = LoadDiffMacro(n); });
      // A link's Id is taken from its source guid, so the link resolves to the original element.
      LinkAttributes.Add("source_guid", (XmlAttribute n, LegacyLink link) => { link.Id = XmlUtils.GetGuid(n, Guid.Empty); });

      // Extend parsing in diff tool mode.
      MacroAttributes.Add("source_guid", GetSetSourceGuid);

      // Extend parsing in diff tool mode.
      SvgIconAttributes.Add("source_guid", GetSetSourceGuid);

      // Extend parsing in diff tool mode.
      LegacyMenuAttributes.Add("source_guid", GetSetSourceGuid);
      MenuItemAttributes.Add("source_guid", GetSetSourceGuid);
      // The menu path is unescaped on read, so ExtendRhinoMenu holds the plain path.
      LegacyMenuAttributes.Add("extend_rhino_menus", (a, menu) => { menu.ExtendRhinoMenu = UnescapeMenuPath(a); });

      // Delete Menu Items
      LegacyMenuProperties.Add("deleted_items", LoadDeletedMenuItems);
      LegacyExtendedMenuProperties.Add("deleted_items", LoadDeletedMenuItems);

      // Delete Toolbars.
      ToolbarProperties.Add("deleted_items", LoadDeletedItems);
      ToolbarRegisterProperties.Add("deleted_items", DeleteToolbar);

      // Delete Macros.
      MacroRegisterProperties.Add("deleted_items", DeleteMacros);
      // Registered macros that reference a source are routed through LoadMacroDiff and deferred
      // rather than loaded directly.
      MacroRegisterProperties.Add("macro", LoadMacroDiff); // Catch defined Macro<->Toolbar getter<->setter during a diff.

      void GetSetSourceGuid<TElement>(XmlAttribute attribute, TElement element) where TElement : ILegacyToolbarElement
      {
        // This uses the GetGuid overload without a default value. It is shared by every element
        // type that carries source_guid.
        element.SourceGuid = XmlUtils.GetGuid(attribute);
      }
    }

    public override SerializerResult TryDeserialize(string diffPath, XmlDocument doc, out LegacyRuiFile ruiFile)
    {
      // ruiFile is assigned before any check, so even on failure the caller receives the file
      // object with whatever was loaded.
      ruiFile = File;
      FilePath = diffPath; // Used in the event of writing serialized RUI document with unknown resources and relative paths.

      if (doc == null)
      {
        Log("XML doc is null", Severity.Crit);
        return Result;
      }
      try
      {
        // A missing RhinoUI root is not checked here. It is passed on to the node overload.
        XmlNode root = doc.SelectSingleNode("RhinoUI");
        return TryDeserialize(root, out ruiFile);
      }
      catch (Exception ex)
      {
        Log(ex);
        return Result;
      }
    }

    /// <summary>
    /// A variation of the base implementation of a <see cref="LegacyRefResource{TResource}"/> deserializer
    /// that's modified to handle the idiosyncracies of Diff files.
    /// </summary>
    private LegacyRefResource<LegacyToolbarMacro> LoadDiffMacro(XmlNode n)
    {
      var id = Guid.Empty;
      var sourceId = Guid.Empty;
      var sourceFileId = Guid.Empty;

      bool modified = false;

      DeserializeWithInstructions(n, attribs: new Dictionary<string, Action<XmlAttribute>>()
      {
        { "guid", a => id = XmlUtils.GetGuid(a) },
        { "source_guid", b => sourceId = XmlUtils.GetGuid(b) },
        { "source_file_guid", c => sourceFileId = XmlUtils.GetGuid(c) },
        { "modified", d => modified = XmlUtils.GetBool(d, false) }
      });

      // A diff reference may carry only a source guid. In that case the reference points at the
      // source macro itself.
      if (id == Guid.Empty) id = sourceId;

      return new LegacyRefResource<LegacyToolbarMacro>(id)
      {
        SourceGuid = sourceId,
        SourceFileGuid = sourceFileId,
        Modified = modified,
      };
    }

    public void Drain<TPending>(List<TPending> pendings, Func<TPending, bool> tryLoad, string kind, Action<TPending> giveUp = null) where TPending : Pending
    {
      // Each failed entry goes to the back of the queue, so other pendings get a chance to load
      // first. An entry is tried at most MAX_TRIES + 1 times (five). It is dropped once
      // AttemptCount reaches 5, so the loop always ends even when nothing resolves.
      while (pendings.Count > 0)
      {
        var p = pendings[0];
        pendings.RemoveAt(0);
        if (p.AttemptCount > MAX_TRIES)
        {
          Log($"Could not resolve {kind} {p.Id} after {p.AttemptCount} attempts.", Severity.Debug);
          giveUp?.Invoke(p);  
          continue;
        }

        if (!tryLoad(p))
        {
          p.AttemptCount++;
          pendings.Add(p);
        }
      }
    }

    private void LoadMacroDiff(XmlNode node)
    {
      // A macro with a source guid is a change to an existing macro and is deferred until that
      // source exists. Without one it is a new macro and is loaded at once.
      var id = XmlUtils.GetSourceGuid(node);
      if (id != Guid.Empty)
        PendingMacros.Add(new Pending(id, node));
      else
        LoadMacro(node, new LegacyToolbarMacro());
    }

    protected override void MacroRegister(XmlNode macrosNode)
    {
      base.MacroRegister(macrosNode);

      // Runs only after the base pass has registered every macro from this file, so diff macros
      // can find their source macro. Any that still can't be resolved are retried, then dropped by
      // Drain.
      Drain(PendingMacros, TryLoadDiffyMacro, "Macro");
    }

    private bool TryLoadDiffyMacro(Pending pending)
    {
      if (!File.MacroRegister.TryGet(pending.Id, out var macro))
        return false;

      // The diff is applied to a copy of the source macro, so the registered original stays
      // unchanged and can still be compared or reported against.
      LoadMacro(pending.Node, macro.ReturnCopy(true));
      return true;
    }

    #region Deleted Elements Getter

    private void LoadDeletedItems(XmlNode toolbarNode, LegacyToolbar toolbarElement)
    {
      DeserializeWithInstructions(toolbarNode, toolbarElement, null, LoadDeletedToolbarProperties);

      // Remove Items as Properties are loaded so they don't have to be kept track of by the caller. Or have to be linked twice.
      foreach (Guid guid in toolbarElement.Deleted)
      {
        // The items are removed here, after every delete_item has been collected, so callers don't
        // track or link them twice.
        toolbarElement.TryRemove(guid);
      }
    }

    protected override void LoadMenuItem(XmlNode itemNode, LegacyMenu menu)
    {
      var updatedId = XmlUtils.GetSourceGuid(itemNode);
      var originalId = XmlUtils.GetGuidFromAttributes(itemNode, "guid");
      // The source guid is preferred because it names the original item being changed. The plain
      // guid is only a fallback. When neither is set, the item is loaded as new.
      var matchId = updatedId != Guid.Empty ? updatedId : originalId;

      var menuItem = matchId == Guid.Empty ? null : menu.OfType<LegacyMenuItem>().FirstOrDefault(i => i.Id == matchId);
      if (menuItem == null)
      {
        base.LoadMenuItem(itemNode, menu);
        return;
      }

      var id = menuItem.Id;
      // source_guid is excluded so the matched item's link to its original is not rewritten.
      DeserializeWithInstructions(itemNode, menuItem, MenuItemAttributes, MenuItemProperties, ["source_guid"]);
      // The Id is restored after deserializing, because attributes in the diff could otherwise
      // replace the Id of the existing item.
      menuItem.Id = id;
    }

    private void LoadDeletedMenuItems(XmlNode node, LegacyMenu menu)
    {
      if (!node.HasChildNodes)
        return;

      foreach (XmlNode item in node.ChildNodes)
      {
        if (item.Name.Equals("delete_item"))
        {
          Guid id = XmlUtils.GetGuid(item, "guid", Guid.Empty);
          // A delete that targets a missing item is logged and skipped, not treated as an error.
          if (!menu.TryDelete(id))
          {
            Log($"Could not delete Menu Item {id}", Severity.Debug);
          }
        }
      }
    }

    /// <summary>
    /// Diff/merge version.
    /// Find and shift toolbarItems instead of re-casting or re-creating them. This way, we don't violate the illusion that these two could ever be the same object.
    /// </summary>
    protected override void OrderToolbarItems(XmlNode toolbarItemsNode, LegacyToolbar toolbar)
    {
      if (!toolbarItemsNode.HasChildNodes)
        return;

      if (!string.Equals(toolbarItemsNode.Name, "tool_bar_items"))
        return;

      var ids = XmlUtils.Nodes(toolbarItemsNode)
        .Select(GetIds)
        .ToList();

      var itemTable = toolbar.ToDictionary<LegacyToolbarItem, Guid, LegacyToolbarItem>(t => t.Id, t => t);

      // In theory, these sorted items are the exact same objects that were already created so we're adding them back in now.
      var originalCount = ids.Count;
      var originalTableCount = itemTable.Count;
      // Existing item objects are re-added in the order the file lists them, not re-created. That
      // keeps each diff item the same object as the one already linked.
      toolbar.Items.Clear();
      foreach (var (id, updatedSourceId) in ids)
      {
        // A mutated item is given a new guid. The guid is tried first, and the source guid is used
        // when no guid is present.
        var matchingId = id != Guid.Empty ? id : updatedSourceId; // Use 'newest' id, which includes 'mutated' toolbarItems as new guids are assigned.
        if (itemTable.TryGetValue(matchingId, out var value) && value != null)
        {
          toolbar.TryAdd(value);
        }

        // Both ids are removed so a matched item is never appended again as a leftover below.
        itemTable.Remove(id);
        itemTable.Remove(updatedSourceId);
      }

      // Remaining items. Unmodified placeholders which serve a purpose during merging.
      if (itemTable.Count == 0)
        return;

      // Items the file did not list are kept and appended after the ordered ones.
      foreach (var pair in itemTable)
      {
        toolbar.TryAdd(pair.Value);
      }

      (Guid Id, Guid SourceId) GetIds(XmlNode node)
      {
        var id = XmlUtils.GetGuidFromAttributes(node, "guid");
        var mutatedSourceId = XmlUtils.GetSourceGuid(node);
        return (id, mutatedSourceId);
      }
    }

    #endregion Deleted Elements Getter

    #region Deleted Commands

    private void DeleteMacros(XmlNode node)
    {
      DeserializeWithInstructions(node, null, new Dictionary<string, Action<XmlNode>>()
      {
        { "delete_item", DeleteMacro }
      });
    }

    private void DeleteMacro(XmlNode node)
    {
      var id = XmlUtils.GetGuid(node, "guid", Guid.Empty);
      // Toolbar items that still point at the deleted macro are reset to an empty reference, so no
      // button refers to a macro that no longer exists.
      if (File.MacroRegister.TryDelete(id))
      {
        // Remove unresolved macros
        foreach (var toolbar in File.ToolbarRegister)
        {
          foreach (var item in toolbar.Items)
          {
            if (item.LeftMacro.Id == id)
              item.LeftMacro = new LegacyRefResource<LegacyToolbarMacro>(Guid.Empty);

            if (item.RightMacro.Id == id)
              item.RightMacro = new LegacyRefResource<LegacyToolbarMacro>(Guid.Empty);
          }
        }
      }
      else
      {
        Log($"Could not delete Macro {id}", Severity.Debug);
      }
    }

    private void DeleteToolbar(XmlNode node)
    {
      foreach (XmlNode item in node.ChildNodes)
      {
        var id = XmlUtils.GetGuid(item, "guid", Guid.Empty);
        // A deleted toolbar is also removed from every group, so groups keep no id without a
        // toolbar behind it.
        if (File.ToolbarRegister.TryDelete(id))
        {
          // Remove unresolved toolbars from referencing groups.
          foreach (var group in File.ToolbarGroupsRegister)
          {
            group.TryRemoveToolbar(id);
          }
        }
        else
        {
          Log($"Could not delete Toolbar {id}", Severity.Debug);
        }
      }
    }

    #endregion Deleted Elements

    public record Pending
    {
      public Guid Id { get; }
      public XmlNode Node { get; }
      public int AttemptCount { get; set; }

      public Pending(Guid id, XmlNode node)
      {
        Id = id;
        Node = node;
      }
    }

    public sealed record PendingItem : Pending
    {
      public LegacyToolbar Toolbar { get; }
      public LegacyToolbarItem Placeholder { get; }

      public PendingItem(Guid id, XmlNode node, LegacyToolbar toolbar, LegacyToolbarItem placeholder) : base(id, node)
      {
        Toolbar = toolbar;
        Placeholder = placeholder;
      }
    }
  }
}
