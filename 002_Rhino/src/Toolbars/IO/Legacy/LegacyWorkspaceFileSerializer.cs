/*
 * Reads a legacy workspace XML document into a LegacyWorkspaceFile in two passes. TryDeserialize
 * finds the RhinoUI root and hands DeserializeWithInstructions two lookup tables, one mapping
 * attribute names and one mapping child element names to lambdas. Each lambda either sets a field
 * or calls a Load or Register method that builds its own tables for the next level down, so the
 * XML tree is walked by nested table dispatch. Parsed objects go into registers on the workspace,
 * while cross links such as dock bar and file ids are kept only as Guids. TryResolveReferences
 * then runs on the same workspace and swaps those Guids for references to the registered objects;
 * problems along the way are passed to Log and parsing continues.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Rhino.Toolbars.Interfaces;
using Rhino.Toolbars.IO.Default;
using XmlUtils = Rhino.Runtime.XmlUtilities.Utilities;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// Each Load method creates a fresh object, fills it through its own handler tables, then offers it
/// to a register; FilePath, Result, Log and DeserializeWithInstructions are used here but live in
/// the base class.
/// </summary>
class LegacyWorkspaceFileSerializer : LegacyRhinoXmlFileSerializer<LegacyWorkspaceFile>
{
    /// <summary>
    /// The out value stays null on every path that returns false; it is set only after the whole
    /// tree has been walked without an exception.
    /// </summary>
    public override LegacySerializerResult TryDeserialize(string filePath, XmlDocument doc, out LegacyWorkspaceFile workspaceFile)
    {
        workspaceFile = null;
        // A null document returns before FilePath is assigned, so FilePath keeps whatever value
        // the previous call left.
        if (doc == null) return false;
        FilePath = filePath;
        // OriginalPath records the given path on the workspace before any content is read.
        var workspace = new LegacyWorkspaceFile { OriginalPath = FilePath };
        try
        {
            // An XPath of a bare name, evaluated on the document, matches only a top-level element
            // called RhinoUI.
            var root = doc.SelectSingleNode("RhinoUI");

            if (root == null)
            {
                Log("RhinoUI XmlNode could not be found in Workspace File");
                return false;
            }

            var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
            {
                {"major_ver", n => workspace.Version = GetMajorVersion(workspace, n)},
                {"minor_ver", n => workspace.Version = GetMinorVersion(workspace, n)},
                {"guid", n => workspace.Id = XmlUtils.GetGuid(n)},
                {"name", n => workspace.Name = XmlUtils.GetLocaleText(n)},
                { "created_on_rhino_version", n => workspace.CreatedOnRhinoVersion = XmlUtils.GetVersion(n)},
                {"created_on_platform", n => workspace.PlatformCreatedOn = XmlUtils.GetEnum<LegacyXmlFilePlatform>(n)}
            };

            // The name key is in both tables, so the workspace name can come from a name attribute
            // or a name child element; whichever handler runs last sets it.
            var tagFunctions = new Dictionary<string, Action<XmlNode>>()
            {
                {"extend_rhino_menus", n => ExtendedMenuRegister(workspace, n)},
                {"menus", n => MenuRegister(workspace, n)},
                {"icons", n => IconRegister(workspace, n)},
                {"dock_bars", n => DockBarRegister(workspace, n)},
                { "name", n => workspace.Name = XmlUtils.GetLocaleText(n) },
                {"files", n => AddFiles(n, workspace)},
                {"last_collection_panel_was_in", n => LastCollectionPanelWasInRegister(workspace, n)},
                {"dock_sites", n => DockSitesRegister(workspace, n)},
                {"referenced_rui_files", n => DiffsRegister(workspace, n)}
            };
            // bitmaps and macros are passed as extra names and have no entry in the tag table, so
            // those sections are not parsed into the workspace here.
            DeserializeWithInstructions(root, attributeFunctions, tagFunctions,
                "bitmaps", "macros");

            // Assigned only after the walk finishes, so an exception part way through leaves the
            // out parameter null.
            workspaceFile = workspace;
            // The return comes from Result rather than a plain true, so the outcome reflects what
            // the base class recorded during the walk.
            return Result.AsResult();
        }
        catch (System.Exception e)
        {
            // The catch takes any exception from the XML API, a parse helper or a handler. It logs
            // only the message and reports failure.
            Log(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Meant to run after TryDeserialize has filled the registers, because every resolve step looks
    /// ids up in DockBarRegister or Files.
    /// </summary>
    public override LegacySerializerResult TryResolveReferences(LegacyWorkspaceFile file)
    {
        // This pass starts from a fresh Result instead of the one left by TryDeserialize.
        Result = new LegacySerializerResult();
        ResolveLastCollectionPanelWasIn(file);
        ResolveDockBarSourceGroupFiles(file);
        // This repeats the lookup of ResolveDockBarSourceGroupFiles. The references already carry
        // the same Ids, so each matched dock bar gets another new LegacyRuiFile with the same
        // path.
        ResolveToolbarFile(file);
        ResolveDockSites(file);
        return Result.AsResult();
    }

    /// <summary>
    /// One referenced file object is created for each rui_file child of a referenced_rui_files
    /// element, and each is added to the workspace.
    /// </summary>
    private void DiffsRegister(LegacyWorkspaceFile workspace, XmlNode node)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"rui_file", n =>
                {
                    var referencedRui = new LegacyReferencedRuiFile();
                    LoadReferenced(referencedRui, n);
                    workspace.ReferencedFiles.Add(referencedRui);
                }
            },
        };
        // An empty attribute table is passed because the container element's own attributes are
        // not read.
        DeserializeWithInstructions(node, new Dictionary<string, Action<XmlAttribute>>(), tagFunctions);
    }

    /// <summary>
    /// Fills one referenced RUI entry from its guid and source attributes; a modifications child is
    /// parsed into the entry's DiffData.
    /// </summary>
    private void LoadReferenced(LegacyReferencedRuiFile referencedRui, XmlNode node)
    {
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {"guid", n => referencedRui.Id = XmlUtils.GetGuid(n)},
            {"source", n => referencedRui.Source = n.Value ?? string.Empty}
        };
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"modifications", n => LoadDiffs(referencedRui.DiffData, n)}
        };
        DeserializeWithInstructions(node, attributeFunctions, tagFunctions);
    }

    private void LoadDiffs(LegacyDiffData diff, XmlNode node)
    {
        var serializer = new LegacyRuiFileSerializer();
        // Only the first child of the modifications element is treated as the RUI document; any
        // later children are not read.
        var ruiDocumentNode = node.FirstChild;
        if (!serializer.TryDeserialize(ruiDocumentNode, out var ruiFile))
        {
            // A failed deserialize is only logged, and control still reaches the TryAdd below with
            // whatever ruiFile the serializer produced.
            Log($"Could not Deserialize RuiFile {ruiDocumentNode}");
        }

        if (!diff.TryAdd(ruiFile))
        {
            Log("Files not added anywhere!!");
        }
    }

    /// <summary>
    /// Walks from site to band to docked bar and replaces each bar's id-only reference with one
    /// holding the registered LegacyDockBar. A bar id with no match in DockBarRegister is logged,
    /// and that reference is left unchanged.
    /// </summary>
    private void ResolveDockSites(LegacyWorkspaceFile workspace)
    {
        foreach (var legacyDockSite in workspace.DockSites)
        {
            foreach (var dockedBand in legacyDockSite.Bands)
            {
                foreach (var dockedBarInBand in dockedBand.Docked)
                {
                    if (workspace.DockBarRegister.TryGet(dockedBarInBand.Ref.Id, out var dockBar))
                    {
                        dockedBarInBand.Ref = new LegacyRefResource<LegacyDockBar>(dockBar, dockBar.Id);
                        continue;
                    }
                    Log($"Could not resolve LegacyDockBar {dockedBarInBand.Ref.Id}");
                }
            }
        }
    }

    private void ResolveToolbarFile(LegacyWorkspaceFile workspace)
    {
        // ToDictionary throws ArgumentException if two file references share an Id, and
        // TryResolveReferences does not catch it.
        var fileDict = workspace.Files.ToDictionary(k => k.Id, v => v.Path);
        foreach (var dockBar in workspace.DockBarRegister)
        {
            if (fileDict.TryGetValue(dockBar.SourceGroupFile.Id, out var value))
            {
                // The new reference wraps a LegacyRuiFile holding only the path and keeps the old
                // Id; the file's content is not loaded here.
                dockBar.SourceGroupFile = new LegacyRefResource<LegacyRuiFile>(new LegacyRuiFile { OriginalPath = value }, dockBar.SourceGroupFile.Id);
                continue;
            }

            // A dock bar whose source group file id is not in Files keeps its id-only reference.
            Log($"Could not resolve Rui file! {dockBar.SourceGroupFile}");
        }
    }

    /// <summary>
    /// A dock bar whose source_group_file id matches an entry read by AddFiles gets a reference to
    /// a LegacyRuiFile carrying that entry's path.
    /// </summary>
    private void ResolveDockBarSourceGroupFiles(LegacyWorkspaceFile workspace)
    {
        var fileDict = workspace.Files.ToDictionary(k => k.Id, v => v.Path);
        foreach (var dockBar in workspace.DockBarRegister)
        {
            if (fileDict.TryGetValue(dockBar.SourceGroupFile.Id, out var value))
            {
                dockBar.SourceGroupFile = new LegacyRefResource<LegacyRuiFile>(new LegacyRuiFile { OriginalPath = value }, dockBar.SourceGroupFile.Id);
                continue;
            }

            // Unmatched dock bars are logged and keep their id-only reference.
            Log($"Could not resolve Rui file! {dockBar.SourceGroupFile}");
        }
    }

    /// <summary>
    /// LoadItem stored each entry with only a dock bar id. This fills in the matching registered
    /// dock bar, and entries with no match are logged and left as they are.
    /// </summary>
    private void ResolveLastCollectionPanelWasIn(LegacyWorkspaceFile workspace)
    {
        foreach (var kv in workspace.LastCollectionPanelWasInRegister)
        {
            var dockBarId = kv.Value.Id;
            if (!workspace.DockBarRegister.TryGet(dockBarId, out var dockBar))
            {
                Log($"Could not Find LegacyDockBar {dockBarId}");
                continue;
            }

            // The existing reference object is updated in place rather than replaced, as it is in
            // ResolveDockSites.
            kv.Value.Value = dockBar;
        }
    }

    /// <summary>
    /// Each child node becomes one LegacyRuiFileReference. Its Path comes from the child's text
    /// node, which XmlNode names #text.
    /// </summary>
    private void AddFiles(XmlNode node, LegacyWorkspaceFile workspace)
    {
        // An element with no children adds nothing.
        if (!node.HasChildNodes) return;
        // OfType<XmlNode> lets every child node kind through, and a reference is added whether or
        // not its guid, source or path were found.
        foreach (var childNode in
                 node.ChildNodes.OfType<XmlNode>())
        {
            var fileReference = new LegacyRuiFileReference();
            var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
            {
                {"guid", n => fileReference.Id = XmlUtils.GetGuid(n)},
                {"source", n => fileReference.Source = XmlUtils.GetEnum<LegacySource>(n)}
            };
            var tagFunctions = new Dictionary<string, Action<XmlNode>>()
            {
                {
                    "#text", n => fileReference.Path = n.InnerText
                }
            };
            DeserializeWithInstructions(childNode, attributeFunctions, tagFunctions);
            workspace.Files.Add(fileReference);
        }
    }

    private System.Version GetMinorVersion(LegacyWorkspaceFile file, XmlAttribute attribute)
    {
        var primary = 0;
        if (attribute != null)
        {
            primary = XmlUtils.GetInt(attribute);
        }

        var version = new System.Version(file.Version.Major, primary, file.Version.Build, file.Version.Revision);
        return version;
    }

    private System.Version GetMajorVersion(LegacyWorkspaceFile file, XmlAttribute attribute)
    {
        var primary = 0;
        if (attribute != null)
        {
            primary = XmlUtils.GetInt(attribute);
        }

        var version = new System.Version(primary, file.Version.Minor, file.Version.Build, file.Version.Revision);
        return version;
    }

    #region ExtendedMenus

    /// <summary>
    /// Menus under extend_rhino_menus are parsed exactly like ordinary menus but go into
    /// ExtendedMenuRegister.
    /// </summary>
    private void ExtendedMenuRegister(LegacyWorkspaceFile workspaceFile, XmlNode manyMenusNode)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"menu", n => LoadExtendedMenu(n, workspaceFile)}
        };
        // null stands in for the attribute table because the container's attributes are not read.
        DeserializeWithInstructions(manyMenusNode, null, tagFunctions);
    }

    private void LoadExtendedMenu(XmlNode menuNode, LegacyWorkspaceFile workspaceFile)
    {
        var menu = DeserializeMenu(menuNode);
        // The TryAdd result is not checked, so a menu the register declines is dropped without a
        // log entry.
        workspaceFile.ExtendedMenuRegister.TryAdd(menu);
    }

    #endregion

    #region Menus

    /// <summary>
    /// Top-level menus go to MenuRegister; each menu child is parsed by DeserializeMenu.
    /// </summary>
    private void MenuRegister(LegacyWorkspaceFile workspaceFile, XmlNode manyMenusNode)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"menu", n => LoadMenu(n, workspaceFile)}
        };
        DeserializeWithInstructions(manyMenusNode, null, tagFunctions);
    }

    private void LoadMenu(XmlNode menuNode, LegacyWorkspaceFile workspaceFile)
    {
        var menu = DeserializeMenu(menuNode);
        workspaceFile.MenuRegister.TryAdd(menu);
    }

    /// <summary>
    /// Recursive: a nested menu child is parsed by another call and stored in the single Menu
    /// property. With several nested menus, each assignment replaces the previous one, while
    /// menu_item children are each offered to the menu through TryAdd.
    /// </summary>
    private LegacyMenu DeserializeMenu(XmlNode menuNode)
    {
        var menu = new LegacyMenu();

        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => menu.Id = XmlUtils.GetGuid(a, "guid"))
            },
            {
                "platforms",
                (Action<XmlAttribute>) (a => menu.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>(a))
            },
            {
                "ExtendRhinoMenu", (Action<XmlAttribute>) (a => menu.ExtendRhinoMenu = a.Value?.ToString() ?? string.Empty)
            }
        };

        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"text", (Action<XmlNode>) (a => menu.Name = XmlUtils.GetLocaleText(a))},
            {"menu", (Action<XmlNode>) (a => menu.Menu = DeserializeMenu(a))},
            {"menu_item", a => LoadMenuItem(a, menu)}
        };
        DeserializeWithInstructions(menuNode, attributeFunctions, functions);

        return menu;
    }

    private void LoadMenuItem(XmlNode itemNode, LegacyMenu menu)
    {
        var menuItem = DeserializeMenuItem(itemNode);
        menu.TryAdd(menuItem);
    }

    /// <summary>
    /// macro_id and macro_lib_id come from child elements rather than attributes and are kept as
    /// Guids; the macros they name are not looked up here.
    /// </summary>
    private LegacyMenuItem DeserializeMenuItem(XmlNode itemNode)
    {
        var item = new LegacyMenuItem();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => item.Id = XmlUtils.GetGuid(a, "guid"))
            },
            {
                "platforms",
                (Action<XmlAttribute>) (a => item.Platforms = XmlUtils.GetEnum<LegacyXmlFilePlatform>(a))
            },
            {
                "item_type",
                (Action<XmlAttribute>) (a => item.ItemType = XmlUtils.GetEnum<LegacyToolbarMenuItemType>(a))
            },
            {
                "ExtendRhinoMenu", (Action<XmlAttribute>) (a => item.ExtendRhinoMenu = a.Value?.ToString() ?? string.Empty)
            }
        };

        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"text", (Action<XmlNode>) (a => item.Name = XmlUtils.GetLocaleText(a))},
            {
                "macro_id",
                (Action<XmlNode>) (a => item.Macro = XmlUtils.GetGuid(a))
            },
            {
                "macro_lib_id",
                (Action<XmlNode>) (a => item.MacroLib = XmlUtils.GetGuid(a))
            }
        };
        DeserializeWithInstructions(itemNode, attributeFunctions, functions);

        return item;
    }
    #endregion

    #region Icons
    /// <summary>
    /// Each icon child becomes one LegacyToolbarSvgIcon offered to IconRegister.
    /// </summary>
    private void IconRegister(LegacyWorkspaceFile workspaceFile, XmlNode manyIconsNode)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"icon", n => LoadIcon(n, workspaceFile)}
        };
        DeserializeWithInstructions(manyIconsNode, null, tagFunctions);
    }

    private void LoadIcon(XmlNode iconNode, LegacyWorkspaceFile workspaceFile)
    {
        var icon = new LegacyToolbarSvgIcon();

        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => icon.Id = XmlUtils.GetGuid(a, "guid"))
            },
            {
                "source_guid",
                (Action<XmlAttribute>) (a => icon.SourceGuid = XmlUtils.GetGuid(a, "guid"))
            },
            {
                "modified",
                (Action<XmlAttribute>) (a => icon.Modified = XmlUtils.GetBool(a, "modified", false))
            },

            {
                "name",
                (Action<XmlAttribute>) (a => icon.SvgName = a.InnerText)
            }
        };

        // dark_svg and light_svg take InnerText, the decoded text without markup, while dark and
        // light take InnerXml, the markup itself. Both pairs write the same properties, so when an
        // icon has both forms the one handled last wins.
        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {
                "dark_svg",
                (Action<XmlNode>) (a => icon.DarkSvg = a.InnerText ?? string.Empty)
            },
            {
                "light_svg",
                (Action<XmlNode>) (a => icon.LightSvg = a.InnerText ?? string.Empty)
            },
            {
                "dark", (Action<XmlNode>) (a => icon.DarkSvg = a.InnerXml ?? string.Empty)
            },
            {
                "light", (Action<XmlNode>) (a => icon.LightSvg = a.InnerXml ?? string.Empty)
            },
            {
                "svg_name",
                (Action<XmlNode>) (a => icon.SvgName = a.InnerText)
            },
            {"png", (Action<XmlNode>) (a => icon.PngBytes.Add(new LegacyRBitmap(a.InnerText)))}
        };
        DeserializeWithInstructions(iconNode, attributeFunctions, functions);

        // A declined add is tried once more, and the log entry is written whatever the second
        // attempt returns.
        if (!workspaceFile.IconRegister.TryAdd(icon))
        {
            workspaceFile.IconRegister.TryAdd(icon);
            Log($"Could not register Icon {icon} : {icon.Id}");
        }
    }
    #endregion

    #region LastCollectionPanelWasIn

    /// <summary>
    /// Each item child adds one entry to LastCollectionPanelWasInRegister. Its dock bar stays an id
    /// until ResolveLastCollectionPanelWasIn fills it in.
    /// </summary>
    private void LastCollectionPanelWasInRegister(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"item", n => LoadItem(n, workspaceFile.LastCollectionPanelWasInRegister)}
        };
        DeserializeWithInstructions(node, null, tagFunctions);
    }

    /// <summary>
    /// The lambdas write to locals captured from this method, so both values are complete when the
    /// walk returns. A missing guid leaves Guid.Empty and a missing dock_bar leaves None, and the
    /// entry is added either way.
    /// </summary>
    private void LoadItem(XmlNode node, LegacyLastCollectionPanelWasInRegister register)
    {
        var nodeId = System.Guid.Empty;
        var dockBar = LegacyRefResource<LegacyDockBar>.None;
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (n => { nodeId = XmlUtils.GetGuid(n); })
            },
            {
                "dock_bar",
                (Action<XmlAttribute>) (n =>
                {
                    // A Guid is assigned to the reference variable, so at this point the reference
                    // carries only the id.
                    dockBar = XmlUtils.GetGuid(n);
                })
            },
        };
        // null stands in for the child table because only attributes are read.
        DeserializeWithInstructions(node, attributeFunctions, null);
        register.TryAdd(nodeId, dockBar);
    }
    #endregion

    #region Macros
    /// <summary>
    /// Maps each macro child of a macros element to LoadMacro, which offers it to MacroRegister.
    /// </summary>
    private void MacroRegister(LegacyWorkspaceFile workspaceFile, XmlNode macrosNode)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"macro", n => LoadMacro(n, workspaceFile)}
        };
        DeserializeWithInstructions(macrosNode, null, tagFunctions);
    }

    #endregion

    #region DockSites
    private void DockSitesRegister(LegacyWorkspaceFile workspaceFile, XmlNode node)
    {
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"dock_site", n => LoadDockSite(n, workspaceFile)}
        };
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {"major_ver", a => workspaceFile.Version = XmlUtils.GetVersion(a)},
            {"minor_ver", a => workspaceFile.Version = XmlUtils.GetVersion(a)},
        };
        DeserializeWithInstructions(node, attributeFunctions, tagFunctions);
    }

    /// <summary>
    /// A site is filled, including all of its bands, before it is offered to DockSites; a declined
    /// site is logged and not kept.
    /// </summary>
    private void LoadDockSite(XmlNode node, LegacyWorkspaceFile workspaceFile)
    {
        var site = new LegacyDockSite();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "location",
                (Action<XmlAttribute>) (a => site.Location = XmlUtils.GetEnum<LegacyDockSiteLocation>(a))
            },
            {
                "auto_hide",
                (Action<XmlAttribute>) (a => site.AutoHide = XmlUtils.GetBool(a))
            }
        };
        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"band", n => LoadBands(n, site)}
        };
        DeserializeWithInstructions(node, attributeFunctions, functions);
        if (!workspaceFile.DockSites.TryAdd(site))
        {
            Log($"Could not register Dock Site {site} : {site.Location}");
        }
    }
    
    /// <summary>
    /// The walk reads the band's dock bars into band.Docked before the band is appended to the
    /// site.
    /// </summary>
    private void LoadBands(XmlNode node, LegacyDockSite site)
    {
        var band = new LegacyDockedBand();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "size",
                (Action<XmlAttribute>) (a => band.Size = XmlUtils.GetInt(a, -1))
            }
        };
        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"dock_bar", (Action<XmlNode>) (n => LoadBandDockBar(n, band))}
        };
        DeserializeWithInstructions(node, attributeFunctions, functions);
        site.Bands.Add(band);
    }

    private void LoadBandDockBar(XmlNode node, LegacyDockedBand band)
    {
        var dockBar = new LegacyDockedBarInBand();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "size",
                (Action<XmlAttribute>) (a => dockBar.Size = new LegacyPercent((float) XmlUtils.GetDouble(a)))
            },
            {
                "guid",
                (Action<XmlAttribute>) (a => dockBar.Ref = XmlUtils.GetGuid(a))
            }
        };
        // An empty child table is passed because only the attributes of a docked bar are read.
        var functions = new Dictionary<string, Action<XmlNode>>();
        DeserializeWithInstructions(node, attributeFunctions, functions);
        band.Docked.Add(dockBar);
    }

    #endregion

    #region DockBars
    private void DockBarRegister(LegacyWorkspaceFile workspaceFile, XmlNode macrosNode)
    {
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {"major_ver", (Action<XmlAttribute>) (a => workspaceFile.Version = XmlUtils.GetVersion(a))},
            {"minor_ver", (Action<XmlAttribute>) (a => workspaceFile.Version = XmlUtils.GetVersion(a))}
        };
        var tagFunctions = new Dictionary<string, Action<XmlNode>>()
        {
            {"dock_bar", n => LoadDockBar(n, workspaceFile)}
        };
        DeserializeWithInstructions(macrosNode, attributeFunctions, tagFunctions);
    }

    private void LoadDockBar(XmlNode node, LegacyWorkspaceFile workspaceFile)
    {
        var bar = new LegacyDockBar();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => bar.Id = XmlUtils.GetGuid(a))
            },
            {
                "modified",
                (Action<XmlAttribute>) (a => bar.Modified = XmlUtils.GetBool(a))
            },
            {
                "source_guid",
                (Action<XmlAttribute>) (a => bar.SourceGuid = XmlUtils.GetGuid(a))
            },
            {
                "source_group_file",
                (Action<XmlAttribute>) (a => bar.SourceGroupFile = XmlUtils.GetGuid(a))
            },
            {
                "source_group",
                (Action<XmlAttribute>) (a => bar.SourceGroup = XmlUtils.GetGuid(a))
            },
            {
                "unmanaged",
                (Action<XmlAttribute>) (a => bar.Unmanaged = XmlUtils.GetBool(a))
            },
            {
                "text",
                (Action<XmlAttribute>) (a => bar.Name = XmlUtils.GetLocaleText(a))
            },
            {
                "dock_style",
                (Action<XmlAttribute>) (a => bar.DockStyle = XmlUtils.GetEnum<LegacyDockStyle>(a))
            }
        };

        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"placement", (Action<XmlNode>) (n => bar.Placement = LoadPlacement(n))},
            {"tabs", (Action<XmlNode>) (n => LoadTab(bar.Tabs, n))},
            {"name", (Action<XmlNode>) (n => bar.Name = XmlUtils.GetLocaleText(n))}
        };

        DeserializeWithInstructions(node, attributeFunctions, functions);
        // A bar the register declines is logged and not kept.
        if (!workspaceFile.DockBarRegister.TryAdd(bar))
        {
            Log($"Could not register Macro {bar} : {bar.Id}");
        }
    }

    /// <summary>
    /// Reads only attributes into a new placement; the point and size values are parsed from the
    /// attribute strings by the XmlUtils helpers.
    /// </summary>
    private LegacyDockBarPlacement LoadPlacement(XmlNode node)
    {
        var placement = new LegacyDockBarPlacement();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "dock_location",
                (Action<XmlAttribute>) (a => placement.DockLocation = XmlUtils.GetEnum<LegacyDockSiteLocation>(a))
            },
            {
                "recent_dock_location",
                (Action<XmlAttribute>) (a => placement.RecentDockLocation = XmlUtils.GetEnum<LegacyDockSiteLocation>(a))
            },
            {
                "float_point",
                (Action<XmlAttribute>) (a => placement.FloatPoint = XmlUtils.GetPoint(a))
            },
            {
                "float_size",
                (Action<XmlAttribute>) (a => placement.FloatSize = XmlUtils.GetSize(a))
            },
            {
                "dock_band_size",
                (Action<XmlAttribute>) (a => placement.DockBandSize = XmlUtils.GetSize(a))
            },
            {
                "dock_band_item_size",
                (Action<XmlAttribute>) (a => placement.DockBandItemSize = XmlUtils.GetSize(a))
            },
            {
                "docked_placement",
                (Action<XmlAttribute>) (a => placement.DockedPlacement = XmlUtils.GetPoint(a))
            },
            {
                "visible",
                (Action<XmlAttribute>) (a => placement.Visible = XmlUtils.GetBool(a))
            },
            {
                "dock_style",
                (Action<XmlAttribute>) (a => placement.DockStyle = XmlUtils.GetEnum<LegacyDockStyle>(a))
            }
        };
        DeserializeWithInstructions(node, attributeFunctions, null);
        return placement;
    }

    /// <summary>
    /// Fills the tab passed in rather than creating one. Name can come from the name attribute or a
    /// name child, and tool_bar and panel children are added through LoadToolbars and LoadPanels.
    /// </summary>
    private void LoadTab(LegacyDockBarTab tab, XmlNode node)
    {
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "name",
                (Action<XmlAttribute>) (a => tab.Name = XmlUtils.GetLocaleText(a))
            },
            {
                "selected_item",
                (Action<XmlAttribute>) (a => tab.SelectedItem = XmlUtils.GetGuid(a))
            },
            {
                "type",
                (Action<XmlAttribute>) (a => tab.Type = XmlUtils.GetEnum<LegacyTabType>(a))
            },
            {
                "display_style",
                (Action<XmlAttribute>) (a => tab.DisplayStyle = XmlUtils.GetEnum<LegacyItemDisplayStyle>(a))
            },
            {
                "can_be_empty",
                (Action<XmlAttribute>) (a => tab.CanBeEmpty = XmlUtils.GetBool(a))
            },
            {
                "torn_off",
                (Action<XmlAttribute>) (a => tab.TornOff = XmlUtils.GetBool(a))
            },
        };
        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"tool_bar", n => LoadToolbars(tab, n)},
            {"name", n => tab.Name = XmlUtils.GetLocaleText(n)},
            {"panel", n => LoadPanels(tab, n)},
        };
        DeserializeWithInstructions(node, attributeFunctions, functions);
    }

    /// <summary>
    /// Stores the toolbar id and the id of the file that holds it, both as Guids; nothing here
    /// checks that either one exists.
    /// </summary>
    private void LoadToolbars(LegacyDockBarTab tab, XmlNode node)
    {
        var reference = new LegacytoolbarTabReference();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => reference.Toolbar = XmlUtils.GetGuid(a))
            },
            {
                "file",
                (Action<XmlAttribute>) (a => reference.File = XmlUtils.GetGuid(a))
            },
        };
        DeserializeWithInstructions(node, attributeFunctions, null);
        // A declined reference is logged and not added.
        if (!tab.TryAddToolbar(reference))
        {
            Log($"Could not Add Toolbar Reference {reference.Toolbar}");
        }
    }

    private void LoadPanels(LegacyDockBarTab tab, XmlNode node)
    {
        var reference = new LegacyPanelReference();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => reference.Id = XmlUtils.GetGuid(a))
            },
            {
                "plug_in",
                (Action<XmlAttribute>) (a => reference.PlugInId = XmlUtils.GetGuid(a))
            },
            {
                "name",
                (Action<XmlAttribute>) (a => reference.Name = a.Value ?? string.Empty)
            },
        };
        DeserializeWithInstructions(node, attributeFunctions, null);
        if (!tab.TryAddPanel(reference))
        {
            Log($"Could not Add Panel Reference {reference.Id} : {reference.PlugInId}");
        }
    }

    #endregion

    private void LoadMacro(XmlNode macroNode, LegacyWorkspaceFile workspaceFile)
    {
        var macroElement = new LegacyToolbarMacro();
        var attributeFunctions = new Dictionary<string, Action<XmlAttribute>>()
        {
            {
                "guid",
                (Action<XmlAttribute>) (a => macroElement.Id = XmlUtils.GetGuid(a))
            },
            {
                "modified",
                (Action<XmlAttribute>) (a => macroElement.Modified = XmlUtils.GetBool(a, false))
            },
            {
                "source_guid",
                (Action<XmlAttribute>) (a => macroElement.SourceGuid = XmlUtils.GetGuid(a))
            },
            {
                "bitmap_guid",
                (Action<XmlAttribute>) (a => macroElement.Bitmap = XmlUtils.GetGuid(a))
            }
        };
        var functions = new Dictionary<string, Action<XmlNode>>()
        {
            {"text", (Action<XmlNode>) (n => macroElement.Name = XmlUtils.GetLocaleText(n))},
            {"script", (Action<XmlNode>) (n => macroElement.Script = n.InnerText)},
            {"tooltip", (Action<XmlNode>) (n => macroElement.ToolTip = XmlUtils.GetLocaleText(n))},
            {"help_text", (Action<XmlNode>) (n => macroElement.HelpText = XmlUtils.GetLocaleText(n))},
            {"menu_text", (Action<XmlNode>) (n => macroElement.MenuText = XmlUtils.GetLocaleText(n))},
            {"button_text", (Action<XmlNode>) (n => macroElement.ButtonText = XmlUtils.GetLocaleText(n))}
        };
        DeserializeWithInstructions(macroNode, attributeFunctions, functions);
        // A macro the register declines is logged and not kept.
        if (!workspaceFile.MacroRegister.TryAdd(macroElement))
        {
            Log($"Could not register Macro {macroElement} : {macroElement.Id}");
        }
    }
}
