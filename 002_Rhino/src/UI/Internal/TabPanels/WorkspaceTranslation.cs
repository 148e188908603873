/*
 * Converts a legacy workspace file into a new WorkspaceData with a fresh id. It returns the
 * SerializerResult that gathers the errors logged along the way. The name and original path are
 * copied, each of the four edge dock sites present in the legacy file is rebuilt band by band, and
 * each dock bar registered as floating becomes its own FloatingDockSite. A docked bar is found
 * from its reference's value or, failing that, by id in the dock bar register. Its tabs then
 * become panel or toolbar references. Lookups or adds that fail are logged, and translation
 * carries on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Legacy;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

internal class WorkspaceTranslation : Translation<LegacyWorkspaceFile, WorkspaceData> {
    public WorkspaceTranslation(LegacyWorkspaceFile legacyFile) : base(legacyFile,
        new WorkspaceData(Guid.NewGuid())) { }

    public override SerializerResult Translate(out WorkspaceData file) {
        // The out parameter is set first, so callers get the empty new file even when there is no
        // legacy file.
        file = NewFile;
        if (LegacyFile is null) {
            return Result;
        }

        NewFile.Name = LegacyFile.Name.FromLegacy();
        NewFile.FilePath = LegacyFile.OriginalPath;

        // An edge site that is absent in the legacy file leaves that side of the new file as
        // constructed.
        if (LegacyFile.DockSites.TryGet(LegacyDockLocation.Left, out var leftSite)) {
            Translate(NewFile.Left, leftSite);
        }

        if (LegacyFile.DockSites.TryGet(LegacyDockLocation.Right, out var rightSite)) {
            Translate(NewFile.Right, rightSite);
        }

        if (LegacyFile.DockSites.TryGet(LegacyDockLocation.Top, out var topSite)) {
            Translate(NewFile.Top, topSite);
        }

        if (LegacyFile.DockSites.TryGet(LegacyDockLocation.Bottom, out var bottomSite)) {
            Translate(NewFile.Bottom, bottomSite);
        }

        LegacyFile.DockSites.TryGet(LegacyDockLocation.Floating, out var floatingSite);
        // Floating bars are found by scanning DockBarRegister for a Floating placement rather than
        // through a dock site's bands.
        foreach (var floatingDockBar in LegacyFile.DockBarRegister
                     .Where(x => x.Placement.DockLocation == LegacyDockLocation.Floating)) {
            // Each floating bar becomes its own floating site, placed by its legacy float point
            // and size, holding one container with the bar's toolbars and panels.
            var floatingSiteNew = new FloatingDockSite(Guid.NewGuid()) {
                Name = floatingDockBar.Tabs.Name.FromLegacy(),
                Placement = new Eto.Drawing.Rectangle(floatingDockBar.Placement.FloatPoint,
                    floatingDockBar.Placement.FloatSize)
            };
            // The container gets the same name as its floating site and keeps the legacy selected
            // tab as SelectedId.
            var container = new ContainerData(Guid.NewGuid()) {
                Name = floatingDockBar.Tabs.Name.FromLegacy(),
                SelectedId = floatingDockBar.Tabs.SelectedItem
            };

            foreach (var nodeInfoContainer in Translate(floatingDockBar)) {
                container.TryAdd((IToolbarNode)nodeInfoContainer);
            }

            floatingSiteNew.TryAdd(container);
            NewFile.TryAddFloatingContainer(floatingSiteNew);
        }

        file = NewFile;
        return Result;
    }

    private void Translate(IOrientatedDockSite orientatedDockSite, LegacyDockSite site) {
        // An empty site returns before AutoHide is copied, so that side keeps its default
        // AutoHide.
        if (site.Bands.Count == 0) {
            return;
        }

        orientatedDockSite.AutoHide = site.AutoHide;
        var totalPixelSize = site.Bands.Sum(b => b.Size);
        for (int i = 0; i < site.Bands.Count; i++) {
            var legacyLongBand = site.Bands[i];

            // Each legacy band becomes one LongBandData of the same size, and each docked
            // reference in it becomes one container.
            var longBand = new LongBandData(legacyLongBand.Size);

            // The index rises once per docked reference, even when its dock bar is missing, so
            // positions follow the legacy order; references a, missing b and c get 0, 1 and 2.
            var toolbarIndex = 0;
            foreach (var reference in legacyLongBand.Docked) {
                var container = new ContainerData(Guid.NewGuid());
                var id = reference.Ref.Id;
                var legacyDockBar = reference.Ref.Value;

                // A reference may carry no resolved value; its id is then looked up in
                // DockBarRegister. If that fails too, an error is logged and the container is
                // still added, with no name or selection set here.
                if (legacyDockBar is null) {
                    LegacyFile.DockBarRegister.TryGet(id, out legacyDockBar);
                }

                if (legacyDockBar is not null) {
                    foreach (var nodeInfoContainer in Translate(legacyDockBar)) {
                        if (!container.TryAdd((IToolbarNode)nodeInfoContainer)) {
                            Result.Log($"Could not Add {nameof(IToolbarOrPanel)} : {legacyDockBar.Id}", Severity.Err);
                        }
                    }

                    container.Name = legacyDockBar.Tabs.Name.FromLegacy();
                    container.SelectedId = legacyDockBar.Tabs.SelectedItem;
                }
                else {
                    Result.Log($"Could not find {nameof(LegacyDockBar)} : {id}", Severity.Err);
                }

                if (!longBand.TryAdd(container, toolbarIndex++, reference.Size.FromLegacy())) {
                    Result.Log(
                        $"Could not add {nameof(ContainerData)} to {nameof(LongBandData)} : {container.Id}", Severity.Err);
                }
            }

            // A band is added even when some of its containers failed; a refused band is only
            // logged.
            if (!orientatedDockSite.TryAdd(longBand)) {
                Result.Log(
                    $"Could not add {nameof(OrientatedDockSite)} to {nameof(LongBandData)} : {longBand.Id}", Severity.Err);
            }
        }
    }

    private List<IReferencedNode<IToolbarOrPanel>> Translate(LegacyDockBar legacyDockBar) {
        var list = new List<IReferencedNode<IToolbarOrPanel>>();
        // A dock bar without tabs yields an empty list, so its container is left with no nodes.
        if (legacyDockBar.Tabs is null) {
            return list;
        }

        foreach (var reference in legacyDockBar.Tabs.ToolbarsAndPanels.Values) {
            // Panels keep their id, plug-in id and name, and toolbars keep their toolbar id and
            // the id of their File; any other reference type maps to null and is dropped below.
            IReferencedNode<IToolbarOrPanel> node = reference switch {
                LegacyPanelReference panel => new ReferencedPanel(panel.Id, panel.PlugInId, panel.Name),
                LegacyToolbarReference toolbar => new ReferencedToolbar(toolbar.Toolbar.Id, toolbar.File.Id),
                _ => null
            };

            if (node is not null) {
                list.Add(node);
            }
        }

        return list;
    }
}
