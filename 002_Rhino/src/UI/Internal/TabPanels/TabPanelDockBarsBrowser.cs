/*
 * Builds a modal dialog that lists dock bars as checkboxes so the user can show or hide each one
 * for a given document. Browse wraps a new panel in the dialog, leaves only a Close button and
 * returns the dialog's result. The constructor reads the dock bar list and adds one checkbox per
 * bar, except analysis-mode panels and the command prompt. Toggling a checkbox shows or hides its
 * bar and re-lays out Rhino when that bar is docked.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
    class TabPanelDockBarsBrowser : TabPanelModalDialogPanel
    {
        RhinoDoc Document { get; }

        public static Result Browse(RhinoDoc doc, Control owner)
        {
            using (var dialog = new TabPanelModalDialog(Localization.LocalizeString("Dock Bars", typeof(TabPanelDockBarsBrowser).Assembly, 2081), true, new Eto.Drawing.Size(210, 200), new TabPanelDockBarsBrowser(doc)))
            {
                dialog.ShowHelpButton = false;
                dialog.Buttons = CommandDialog.ShowButtons.Close;
                // The using block disposes the dialog once ShowModal returns.
                return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
            }
        }

        TabPanelDockBarsBrowser(RhinoDoc doc)
        {
            Document = doc;
            var dockbar_list = TabPanelDockBars.GetDockBarList();

            var layout = new TableLayout() { Padding = 2, Spacing = new Size(2, 2) };
            foreach (var it in dockbar_list)
            {
                if (TabPanelUtilities.IsAnalysisModeId(it.Item2)) // skipping adding the checkbox for these panels
                    continue;
                // The command prompt gets no checkbox either, so it cannot be hidden from this
                // list.
                if (it.Item2.Id == PanelIds.CommandPrompt)
                    continue;
                var checkbox = new CheckBox() { Text = it.Item1, Tag = it.Item2 };
                // The starting state is the bar's visibility for this document's runtime serial
                // number.
                checkbox.Checked = it.Item2.Visible(doc.RuntimeSerialNumber);
                checkbox.CheckedChanged += (object s, EventArgs e) =>
                {
                    if (s is CheckBox cb)
                    {
                        if (cb.Tag is TabPanelDockBar dock_bar)
                        {
                            // An indeterminate (null) checked state becomes false, which hides the
                            // bar.
                            dock_bar.Show(doc, cb.Checked.GetValueOrDefault());
                            // Layout is recalculated only for a docked bar; a floating bar skips
                            // it.
                            if (dock_bar.DockLocation(doc) != ControlBarDockLocation.Floating)
                            {
                                TabPanelDockBars.RecalculateRhinoLayout(Document);
                            }
                        }
                    }
                };
                layout.Rows.Add(checkbox);
            }
            layout.Rows.Add(null); // want to eat up any extra space. if there is any at all.

            // Scrolling keeps a long list inside the fixed 210 by 200 size given in Browse.
            var scrollable = new Scrollable()
            {
                BackgroundColor = ThemeSettings.Content.List.Enabled.Background,
                Content = layout,
            };
            Content = new TableLayout()
            {
                Rows =
                {
                    new StaticAlignedLabel()
                    {
                        Text = Localization.LocalizeString("Show or hide dock bars", 2082)
                    },
                    scrollable,
                }
            };
        }
    }
}
