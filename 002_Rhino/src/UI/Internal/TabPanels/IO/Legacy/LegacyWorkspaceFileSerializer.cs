/*
 * Reads a legacy workspace XML document into one LegacyWorkspaceFile owned by the serializer.
 * TryDeserialize finds the RhinoUI root and hands each attribute and child element by name to a
 * handler through DeserializeWithInstructions. Those handlers fill the dock bar register, the dock
 * sites with their bands, the file references and the last-collection-panel register. Dock bars
 * inside bands and panel register entries hold only GUIDs until TryResolveReferences swaps them
 * for registered dock bars, so it must run after TryDeserialize. Problems are written through Log
 * and the shared Result is returned instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  internal class LegacyWorkspaceFileSerializer : LegacyRhinoXmlFileSerializer<LegacyWorkspaceFile>
  {
    /// <summary>
    /// The single object every handler writes into; repeated TryDeserialize calls on the same
    /// instance fill and return this same object.
    /// </summary>
    private LegacyWorkspaceFile Workspace { get; }

    public LegacyWorkspaceFileSerializer() : base()
    {
      Workspace = new LegacyWorkspaceFile();
    }

    public override SerializerResult TryDeserialize(string filePath, XmlDocument doc, out LegacyWorkspaceFile workspaceFile)
    {
      // Assigned before any check so the caller receives the (possibly partly filled) workspace on
      // every return path.
      workspaceFile = Workspace;

      if (doc == null)
      {
        Log("XML doc is null", Severity.Crit);
        return Result;
      }
      FilePath = filePath;
      try
      {
        // Parse Header
        var rhinouiNode = doc.SelectSingleNode("RhinoUI");
        if (rhinouiNode == null)
        {
          Log("RhinoUI XmlNode could not be found in Workspace File", Severity.Crit);
          return Result;
        }

        // Attribute handlers are keyed by attribute name and element handlers by element name;
        // "name" can arrive either way and both forms write Workspace.Name.
        LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(rhinouiNode, new Dictionary<string, Action<XmlAttribute>>()
        {
          {
            "major_ver", n =>
            {
              // major_ver and minor_ver each rebuild Version from its current value, so one keeps
              // the part set by the other. For example, a Version of 7.2 with major_ver="8"
              // becomes 8.2.0.0.
              Workspace.Version = GetMajorVersion(Workspace,n);
            }
          },
          {
            "minor_ver", n =>
            {
              Workspace.Version = GetMinorVersion(Workspace,n);
            }
          },
          {
            "guid",n=> Workspace.Id = XmlUtils.GetGuid(n)
          },
          {
            "name",n=>Workspace.Name = XmlUtils.GetLocaleText(n)
          },
          {
            "created_on_rhino_version",n=>Workspace.CreatedOnRhinoVersion = XmlUtils.GetVersion(n)
          },
          {
            "created_on_platform",n=>Workspace.PlatformCreatedOn = XmlUtils.GetEnum<LegacyXmlFilePlatform>(n)
          },
        }, new Dictionary<string, Action<XmlNode>>()
        {
          {
            "dock_bars",n=> DockBarRegister(Workspace, n)
          },
          {
            "name",n=>Workspace.Name = XmlUtils.GetLocaleText(n)
          },
          {
            "files", n => AddFiles(n, Workspace)
          },
          {
            "last_collection_panel_was_in",n=>LastCollectionPanelWasInRegister(Workspace, n)
          },
          {
            "dock_sites", n=>DockSitesRegister(Workspace, n)
          },
          {
          "referenced_rui_files", n =>DiffsRegister(Workspace, n )
          }
        },new string[]
        {
          "bitmaps",
          "macros"
        });
        return Result;

      }
      catch (Exception ex)
      {
        // Any exception from a handler stops parsing at that point and is logged as critical;
        // whatever was filled before it stays in the returned workspace.
        Log(ex.Message, Severity.Crit);
        return Result;
      }
    }

    /// <summary>
    /// Both steps look up dock bars in DockBarRegister, which is filled only by the dock_bars
    /// element during TryDeserialize; called earlier, nothing resolves.
    /// </summary>
    public override SerializerResult TryResolveReferences()
    {
      ResolveLastCollectionPanelWasIn(Workspace);
      ResolveDockSites(Workspace);
      return Result;
    }

    private void DiffsRegister(LegacyWorkspaceFile workspace, XmlNode node)
    {
    }

    /// <summary>
    /// Reads a referenced RUI entry: guid and source attributes, then the modifications element
    /// passed to LoadDiffs; a source attribute with no value becomes an empty string.
    /// </summary>
    private void LoadReferenced(LegacyReferencedRuiFile referencedRui, XmlNode node)
    {
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>()
                 {
          {
            "guid", n => referencedRui.Id = XmlUtils.GetGuid(n)
          },
          {
            "source", n => referencedRui.Source = n.Value ?? string.Empty
          },
                 }
                    , new Dictionary<string, Action<XmlNode>>()
                    {
                      {
                        "modifications", n => LoadDiffs(referencedRui.DiffData, n)
                      },
                    });
    }

    /// <summary>
    /// Only the first child of the modifications element is parsed, as a RUI diff file, and the
    /// result is added to the given diff data.
    /// </summary>
    private void LoadDiffs(LegacyDiffData diff, XmlNode node)
    {
      var serializer = new LegacyRuiDiffFileSerializer(new LegacyRuiFile());
      var firstChild = node.FirstChild;
      if (firstChild is null)
        return;
      // The parser's messages are relayed before the failure check so a failed parse still records
      // its reasons.
      var result = serializer.TryDeserialize(firstChild, out var file);
      foreach (var message in result.Messages)
      {
        Log(message);
      }
      if (result.IsFailure)
      {
        Log($"Could not Deserialize RuiFile {firstChild}");
        return;
      }
      // A parsed file that the diff data rejects is only logged; nothing else is done with it.
      if (!diff.TryAdd(file))
        Log($"Files not added anywhere!!");

    }
    /// <summary>
    /// Walks Workspace's sites, then bands, then docked bars, replacing each GUID-only reference
    /// with one that points at the registered LegacyDockBar; ids not found are left as they are and
    /// logged.
    /// </summary>
    private void ResolveDockSites(LegacyWorkspaceFile workspace)
    {
      foreach (var site in Workspace.DockSites)
      {
        foreach (var band in site.Bands)
        {
          foreach (var dockbar in band.Docked)
          {
            if (Workspace.DockBarRegister.TryGet(dockbar.Ref.Id, out var register))
            {
              dockbar.Ref = new LegacyRefResource<LegacyDockBar>(register);
            }
            else
            {
              Log($"Could not resolve LegacyDockBar {dockbar.Ref.Id}");
            }
          }
        }
      }
    }

    /// <summary>
    /// Each entry maps a panel id to a dock bar reference; entries whose bar id is Guid.Empty are
    /// skipped, and ids not in the register are left unresolved without a log.
    /// </summary>
    private void ResolveLastCollectionPanelWasIn(LegacyWorkspaceFile workspace)
    {
      foreach (var item in Workspace.LastCollectionPanelWasInRegister)
      {
        var panelId = item.Key;
        var barId = item.Value.Id;

        if (barId == Guid.Empty)
          continue;

        if (Workspace.DockBarRegister.TryGet(barId, out var dockBar))
        {
          item.Value.Value = dockBar;
        };
      }
    }

    /// <summary>
    /// Each child of the files element becomes a LegacyRuiFileReference, added even if it has no
    /// recognised attributes; an element with no children adds nothing.
    /// </summary>
    private void AddFiles(XmlNode node, LegacyWorkspaceFile workspace)
    {
      if (!node.HasChildNodes)
        return;
      foreach (var file in node.ChildNodes.OfType<XmlNode>())
      {
        var fileReference = new LegacyRuiFileReference();
        LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(file, new Dictionary<string, Action<XmlAttribute>>()
        {
           {
            "guid"  ,  n=> fileReference.Id = XmlUtils.GetGuid(n)
           },
           {
             "source"  ,  n=> fileReference.Source = XmlUtils.GetEnum<LegacySource>(n)
           },
        },
        new Dictionary<string, Action<XmlNode>>()
        {
          {
            "#text",n=>fileReference.Path = n.InnerText
          }
        });

        Workspace.Files.Add(fileReference);
      }
    }

    private Version GetMinorVersion(LegacyWorkspaceFile file, XmlAttribute? attribute)
    {
      int minorVersion = 0;
      if (attribute != null)
      {
        minorVersion = XmlUtils.GetInt(attribute);
      }


      return new Version(file.Version.Major, minorVersion, file.Version.Build, file.Version.Revision);
    }

    /// <summary>
    /// A missing attribute gives major 0. Each part is clamped to at least 0 before the new Version
    /// is built, because System.Version reports -1 for parts it was not given.
    /// </summary>
    private Version GetMajorVersion(LegacyWorkspaceFile file, XmlAttribute? attribute)
    {
      int majorVersion = 0;
      if (attribute != null)
      {
        majorVersion = XmlUtils.GetInt(attribute);
      }
      var major = majorVersion < 0 ? 0 : majorVersion;
      // For example, a current Version of 7.2 has Build and Revision -1; with major_ver="8" this
      // produces 8.2.0.0.
      var minor = file.Version.Minor < 0 ? 0 : file.Version.Minor;
      var build = file.Version.Build < 0 ? 0 : file.Version.Build;
      var revision = file.Version.Revision < 0 ? 0 : file.Version.Revision;

      return new Version(major, minor, build, revision);
    }

    /// <summary>
    /// Every item child of the element is turned into one entry of the workspace's
    /// LastCollectionPanelWasInRegister.
    /// </summary>
    private void LastCollectionPanelWasInRegister(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, null, new Dictionary<string, Action<XmlNode>>()
        {
          {
            "item",n=>LoadItem(n, workspaceFile.LastCollectionPanelWasInRegister)
          }
    });
    }
    private void LoadItem(XmlNode node, LegacyLastCollectionPanelWasInRegister register)
    {
      // Defaults let an item missing either attribute still produce an entry, with Guid.Empty or
      // None in place.
      var id = Guid.Empty;
      var dockBar = LegacyRefResource<LegacyDockBar>.None;
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, attribs: new Dictionary<string, Action<XmlAttribute>>()
        {
          {
            "guid",n=>id = XmlUtils.GetGuid(n)
          },
          {
            "dock_bar",n=>dockBar = XmlUtils.GetGuid(n)
          }
    });
      // The TryAdd result is not checked, so a rejected entry disappears without a log.
      register.TryAdd(id, dockBar);
    }

    /// <summary>
    /// Each macro child is parsed by LoadMacro and placed in the workspace's MacroRegister.
    /// </summary>
    private void MacroRegister(LegacyWorkspaceFile workspaceFile, XmlNode macrosNode)
    {

      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(macrosNode,
        null,
        new Dictionary<string, Action<XmlNode>>()
        {
          {
            "macro", n=> LoadMacro(n, workspaceFile)
          }
        });
    }

    /// <summary>
    /// Here major_ver and minor_ver replace the whole Workspace.Version with XmlUtils.GetVersion's
    /// result, unlike the header, which rebuilds one part at a time. Each dock_site child goes to
    /// LoadDockSite.
    /// </summary>
    private void DockSitesRegister(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "major_ver", a=> workspaceFile.Version = XmlUtils.GetVersion(a)
        },
        {
          "minor_ver", a=> workspaceFile.Version = XmlUtils.GetVersion(a)
        },
      }, new Dictionary<string, Action<XmlNode>>()
      {
        {
          "dock_site", n=> LoadDockSite(n, workspaceFile)
        }
      });
    }

    /// <summary>
    /// Builds one dock site with its location, auto-hide flag and bands in document order, then
    /// registers it in the workspace.
    /// </summary>
    private void LoadDockSite(XmlNode node, LegacyWorkspaceFile workspaceFile)
    {
      var site = new LegacyDockSite();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "location", a=> site.Location = XmlUtils.GetEnum<LegacyDockLocation>(a)
        },
        {
          "auto_hide", a=> site.AutoHide = XmlUtils.GetBool(a)
        },
      }, new Dictionary<string, Action<XmlNode>>()
      {
        {
          "band", n=> LoadBands(n, site)
        }
      });

      // A site the register rejects is logged and not kept.
      if (!workspaceFile.DockSites.TryAdd(site))
      {
        Log($"Could not register Dock Site {site} : {site.Location}");
      }
    }

    /// <summary>
    /// A band is added to its site even when it contains no dock_bar children.
    /// </summary>
    private void LoadBands(XmlNode node, LegacyDockSite site)
    {
      var band = new LegacyDockedBand();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "size", a=> band.Size = XmlUtils.GetInt(a, -1)
        },
      }, new Dictionary<string, Action<XmlNode>>()
      {
        {
          "dock_bar", n=>LoadBandDockBar(n, band)
        }
      });
      site.Bands.Add(band);
    }

    /// <summary>
    /// Records one bar's share of a band; the size attribute is read as a double and narrowed to
    /// float for LegacyPercent.
    /// </summary>
    private void LoadBandDockBar(XmlNode node, LegacyDockedBand band)
    {
      var dockBar = new LegacyDockedBarInBand();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "size", a=> dockBar.Size = new LegacyPercent((float)XmlUtils.GetDouble(a))
        },
        {"guid", a=> dockBar.Ref = XmlUtils.GetGuid(a)}
      }, new Dictionary<string, Action<XmlNode>>());
      band.Docked.Add(dockBar);
    }

    /// <summary>
    /// Parses the dock_bars element; each dock_bar child is registered by LoadDockBar, which must
    /// happen before references are resolved.
    /// </summary>
    private void DockBarRegister(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "major_ver", a=> workspaceFile.Version = XmlUtils.GetVersion(a)
        },
        {
          "minor_ver", a=> workspaceFile.Version = XmlUtils.GetVersion(a)
        },
      }, new Dictionary<string, Action<XmlNode>>()
      {
        {
          "dock_bar", n=>LoadDockBar(n, workspaceFile)
        }
      });
    }

    /// <summary>
    /// Public entry to the same dock bar parsing, for a workspace and node that the caller
    /// supplies.
    /// </summary>
    public void DeserializeDockBars(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
      DockBarRegister(workspaceFile, node);
    }

    /// <summary>
    /// Builds one dock bar from its attributes, its placement, its tabs and an optional localized
    /// name, then registers it by Id.
    /// </summary>
    private void LoadDockBar(XmlNode node, LegacyWorkspaceFile workspaceFile)
    {
      var bar = new LegacyDockBar();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>()
      {
        {
          "guid",a=>bar.Id = XmlUtils.GetGuid(a)
        },
        {
          "modified", a => bar.Modified = XmlUtils.GetBool(a)
        },
        {
          "source_guid", a => bar.SourceGuid = XmlUtils.GetGuid(a)
        },
        {
          "source_group_file", a => bar.SourceGroupFile = XmlUtils.GetGuid(a)
        },
        {
          "source_group", a => bar.SourceGroup = XmlUtils.GetGuid(a)
        },
        {
          "unmanaged", a => bar.Unmanaged = XmlUtils.GetBool(a)
        },
        {
          "text", a => bar.Name = new LegacyLocaleText(a.Value, LegacyLocale.English_US)
        },
        {
          "dock_style", a=>bar.DockStyle = XmlUtils.GetEnum<LegacyDockStyle>(a)
        },
      }, new Dictionary<string, Action<XmlNode>>()
      {
        {
          "placement", n=>bar.Placement = LoadPlacement(n)
        },
        {
          "tabs", n=> LoadTab(bar.Tabs, n)
        },
        {
          "name", n =>bar.Name = XmlUtils.GetLocaleText(n)
        }
      });

      // A bar the register rejects is logged and not kept, so references to its id later fail to
      // resolve.
      if (!workspaceFile.DockBarRegister.TryAdd(bar))
      {
        Log($"Could not register Macro {bar} : {bar.Id}");
      }
    }

    /// <summary>
    /// Returns a new placement in which only the attributes present in the element are set.
    /// </summary>
    private LegacyDockBarPlacement LoadPlacement(XmlNode node)
    {
      var placement = new LegacyDockBarPlacement();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, attribs: new Dictionary<string, Action<XmlAttribute>>()
      {
        {"dock_location", a=>placement.DockLocation = XmlUtils.GetEnum<LegacyDockLocation>(a)},
        {"recent_dock_location", a=>placement.RecentDockLocation = XmlUtils.GetEnum<LegacyDockLocation>(a)},
        {"float_point", a=>placement.FloatPoint = XmlUtils.GetPoint(a)},
        {"float_size", a=>placement.FloatSize = XmlUtils.GetSize(a)},
        {"dock_band_size", a=>placement.DockBandSize = XmlUtils.GetSize(a)},
        {"dock_band_item_size", a=>placement.DockBandItemSize = XmlUtils.GetSize(a)},
        {"docked_placement", a=>placement.DockedPlacement = XmlUtils.GetPoint(a)},
        {"visible", a=>placement.Visible = XmlUtils.GetBool(a)},
        {"dock_style", a=>placement.DockStyle = XmlUtils.GetEnum<LegacyDockStyle>(a)},

      });
      return placement;
    }

    /// <summary>
    /// Fills the dock bar's existing tab object; each tool_bar and panel child is appended to it
    /// through LoadToolbars and LoadPanels.
    /// </summary>
    private void LoadTab(LegacyDockBarTab tab, XmlNode node)
    {
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>()
      {
        {
          "name", a => tab.Name = XmlUtils.GetLocaleText(a)
        },
        {
          "selected_item", a=> tab.SelectedItem = XmlUtils.GetGuid(a)
        },
        {
          "type", a=> tab.Type = XmlUtils.GetEnum<LegacyTabType>(a)
        },
        {
          "display_style", a=>tab.DisplayStyle = LegacyRuiFileSerializer.GetDisplayStyle(a)
        },
        {
          "can_be_empty", a=>tab.CanBeEmpty = XmlUtils.GetBool(a)
        },
        {
          "torn_off", a=>tab.TornOff = XmlUtils.GetBool(a)
        },
      }, new Dictionary<string, Action<XmlNode>>
      {
        {
          "tool_bar", n=>LoadToolbars(tab, n)
        },
        {
          "name", n=>
            tab.Name = XmlUtils.GetLocaleText(n)
        },
        {
          "panel", n=> LoadPanels(tab, n)
        },
      });
    }

    /// <summary>
    /// Builds one toolbar reference from GUID attributes and adds it to the tab; a reference the
    /// tab rejects is logged.
    /// </summary>
    private void LoadToolbars(LegacyDockBarTab tab, XmlNode node)
    {
      var reference = new LegacyToolbarReference();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, attribs: new Dictionary<string, Action<XmlAttribute>>
      {
        { "guid", a=> reference.Toolbar = XmlUtils.GetGuid(a)},
        { "file", a=> reference.File = XmlUtils.GetGuid(a)},
        { "side_bar", a=> reference.SideBar = XmlUtils.GetGuid(a)},
        { "side_bar_file", a=> reference.SideBarFile = XmlUtils.GetGuid(a)},
        { "side_bar_colletion", a=> reference.SideBarCollection = XmlUtils.GetGuid(a)},
        { "side_bar_collection", a=> reference.SideBarCollection = XmlUtils.GetGuid(a)},
      });
      if (!tab.TryAddToolbar(reference))
      {
        Log($"Could not Add Toolbar Reference {reference.Toolbar}");
      }
    }
    /// <summary>
    /// Builds one panel reference; a name attribute with no value becomes an empty string. A
    /// reference the tab rejects is logged with its id and plug-in id.
    /// </summary>
    private void LoadPanels(LegacyDockBarTab tab, XmlNode node)
    {
      var reference = new LegacyPanelReference();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(node, attribs: new Dictionary<string, Action<XmlAttribute>>
      {
        { "guid", a=> reference.Id = XmlUtils.GetGuid(a)},
        { "plug_in", a=> reference.PlugInId = XmlUtils.GetGuid(a)},
        { "name", a=> reference.Name = a.Value ?? string.Empty},
      });
      if (!tab.TryAddPanel(reference))
      {
        Log($"Could not Add Panel Reference {reference.Id} : {reference.PlugInId}");
      }
    }

    /// <summary>
    /// Reads one toolbar macro: ids, modified flag and bitmap from attributes, then localized text,
    /// tooltip and menu text plus the raw script from child elements; a macro the register rejects
    /// is logged.
    /// </summary>
    private void LoadMacro(XmlNode macroNode, LegacyWorkspaceFile workspaceFile)
    {
      var macroElement = new LegacyToolbarMacro();
      LegacyRhinoXmlFileSerializer.DeserializeWithInstructions(macroNode, new Dictionary<string, Action<XmlAttribute>>
      {
        {
          "guid", a =>macroElement.Id = XmlUtils.GetGuid(a)
        },
        {
          "modified", a =>macroElement.Modified = XmlUtils.GetBool(a)
        },
        {
          "source_guid", a =>macroElement.SourceGuid = XmlUtils.GetGuid(a)
        },
        {
          "bitmap_guid", a =>macroElement.Bitmap = XmlUtils.GetGuid(a)
        },
      }, new Dictionary<string, Action<XmlNode>>
      {
        {
          "text", n=> macroElement.Name = XmlUtils.GetLocaleText(n)
        },
        {
          "script", n=> macroElement.Script = n.InnerText
        },
        {
          "tooltip", n=>macroElement.ToolTip = XmlUtils.GetLocaleText(n)
        },
        {
          "menu_text", n=>macroElement.MenuText = XmlUtils.GetLocaleText(n)
        }
      });

      if (!workspaceFile.MacroRegister.TryAdd(macroElement))
      {
        Log($"Could not register Macro {macroElement} : {macroElement.Id}");
      }
    }
  }
}
