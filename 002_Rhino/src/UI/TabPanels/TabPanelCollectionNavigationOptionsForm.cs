/*
 * Shows borderless pop-up forms that choose which tabs a TabPanelCollection shows. Display sends
 * toolbar collections straight to ToolBarPopUp. Other collections get the main form, which lists
 * panel definitions from TabPanels and PanelSystem as check boxes. Collections whose type is not
 * TabPanel also get a "Toolbars..." link that opens the toolbar pop-up. Every check box and
 * drop-down key is a lowercased Guid string, so ticking or unticking parses the keys back to ids
 * and reconciles the collection with AddTabPanel, AddToolBar and RemoveTabPanel. The toolbar
 * pop-up rebuilds its toolbar list each time the chosen RUI file changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto;
using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
    class TabPanelCollectionNavigationOptionsForm : BorderlessPopUpForm
    {
        class ToolBarPopUp : BorderlessPopUpForm
        {
            /// <summary>
            /// The location is truncated to whole pixels, and the owner falls back to the main
            /// window when the control is null or has no parent window.
            /// </summary>
            public static void Display(Control control, PointF location, TabPanelCollection collection)
            {
                var form = new ToolBarPopUp(collection)
                {
                    Location = new Point((int)location.X, (int)location.Y),
                    Owner = control?.ParentWindow ?? RhinoEtoApp.MainWindow
                };
                form.Show(Rhino.RhinoDoc.ActiveDoc);
            }

            /// <summary>
            /// Holds the toolbar check list of the chosen file; it is replaced on every file change
            /// and cleared when no file matches.
            /// </summary>
            Panel ContentPanel { get; } = new Panel { Padding = 0 };

            public ToolBarPopUp(TabPanelCollection collection)
            {
                Controller = collection;

                // The form is not forced on screen when loading completes; the file-change handler
                // does this itself once the form is loaded and new content is set.
                CallForceOnScreenInLoadComplete = false;

                InitializeControls();
            }

            TabPanelCollection Controller { get; }

            private void InitializeControls()
            {
                var dropDown = createDropDown();
                // The handler is attached before the key is assigned, so the change made by the
                // next line can build the first toolbar list.
                dropDown.SelectedKeyChanged += onSelectedFileKeyChanged;
                dropDown.SelectedKey = $"{RuiDefaultRui.File?.Id ?? Guid.Empty}".ToLower();
                
                var pnlDialog = new RhinoDialogPanel
                {
                    Content = new TableLayout
                    {
                        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
                        Rows =
                    {
                        LOC.STR("RUI Files", this),
                        new TableRow(new TableCell(dropDown, true)),
                        LOC.STR("Toolbars"),
                        TabPanelCollectionNavigationOptionsForm.CreateSeparator(),
                        new TableRow(new TableCell(ContentPanel, true)) { ScaleHeight = true }
                    }
                    },
                    BackgroundColor = RuiControls.BackgroundColor
                };

                Content = RuiControls.StyleEtoControls(pnlDialog);
            }

            /// <summary>
            /// The RUI file whose toolbars are listed; onSelectedFileKeyChanged sets it and
            /// PanelsListChecked reads it to limit which tabs it touches.
            /// </summary>
            private RuiFile File { get; set; }

            private void onSelectedFileKeyChanged(object sender, EventArgs e)
            {
                if (sender is DropDown dropDown)
                {
                    // Reset first, so an unparsable key or an id not found in RuiDefaultRui.Files
                    // leaves no stale file and empties the panel.
                    File = null;

                    if (Guid.TryParse(dropDown.SelectedKey, out Guid fileId))
                    {
                        foreach (var file in RuiDefaultRui.Files)
                        {
                            if (file.Id == fileId)
                            {
                                File = file;
                                break;
                            }
                        }
                    }

                    if (File == null)
                    {
                        ContentPanel.Content = null;
                        return;
                    }

                    var checkBoxList = new CheckBoxList
                    {
                        Orientation = Orientation.Vertical
                    };

                    // Toolbars without text get a numbered name. Because + binds before ??, the
                    // counter only advances for them: two unnamed toolbars become "unnamed toolbar
                    // 1" and "unnamed toolbar 2", while named ones keep their text.
                    int n = 0;
                    var sorted_list = new SortedList<string, Guid>();
                    foreach (var pair in File.ToolBars.Collection)
                        sorted_list.Add(pair.Value.Text?.Text ?? LOC.STR("unnamed toolbar", this) + $" {++n}", pair.Key);

                    foreach (var pair in sorted_list)
                        checkBoxList.Items.Add(pair.Key, $"{pair.Value}".ToLower());

                    // Pre-ticks the toolbars of this file that already have a tab in the
                    // collection.
                    var selectedKeys = new List<string>();

                    foreach (var item in Controller.Items)
                    {
                        if (item is ToolBarTabPanel && File.ToolBars.Collection.ContainsKey(item.Id))
                            selectedKeys.Add($"{item.Id}".ToLower());
                    }

                    if (selectedKeys.Count > 0)
                        checkBoxList.SelectedKeys = selectedKeys;

                    // Subscribed after the initial ticks are set, so pre-ticking does not trigger
                    // adds or removes.
                    checkBoxList.SelectedKeysChanged += PanelsListChecked;

                    ContentPanel.Content = new Scrollable
                    {
                        Border = BorderType.None,
                        Content = checkBoxList
                    };

                    // The pop-up is repositioned only once loaded, since the new list can change
                    // its size.
                    if (Loaded)
                        ForceOnScreen();
                }
            }

            DropDown createDropDown()
            {
                var dropDown = new DropDown();

                foreach (var file in RuiDefaultRui.Files)
                {
                    // Only files with at least one toolbar are offered. Files ending in mac.rui
                    // are skipped on Windows and files ending in win.rui are skipped on macOS.
                    if (file.ToolBars.Collection.Count >= 1)
                    {
                        if ((HostUtils.RunningOnWindows && file.Source.EndsWith("mac.rui", StringComparison.OrdinalIgnoreCase)) ||
                            (HostUtils.RunningOnOSX && file.Source.EndsWith("win.rui", StringComparison.OrdinalIgnoreCase)))
                        {
                            continue;
                        }
                        dropDown.Items.Add(System.IO.Path.GetFileName(file.Source), $"{file.Id}".ToLower());
                    }
                }

                return dropDown;
            }

            /// <summary>
            /// Reconciles the collection with the ticks, but only for toolbars of the shown file.
            /// </summary>
            private void PanelsListChecked(object sender, EventArgs e)
            {
                if (sender is CheckBoxList clist)
                {
                    var selected = new List<Guid>();
                    foreach (var key in clist.SelectedKeys)
                    {
                        if (Guid.TryParse(key, out Guid id))
                            selected.Add(id);
                    }

                    // Ids are gathered first and removed afterwards, so Controller.Items is not
                    // changed while it is being enumerated.
                    var removeIds = new List<Guid>();
                    foreach (var item in Controller.Items)
                    {
                        // Toolbar tabs of the shown file that are not ticked are removed; toolbars
                        // from other files stay.
                        if (item is ToolBarTabPanel && File.ToolBars.Collection.ContainsKey(item.Id) && !selected.Contains(item.Id))
                            removeIds.Add(item.Id);
                    }

                    foreach (var id in removeIds)
                    {
                        Controller.RemoveTabPanel(id);
                    }

                    // Only ids without an existing tab are added.
                    foreach (var id in selected)
                    {
                        if (Controller.ItemFromId(id) == null)
                        {
                            // TryGetValue leaves toolBar null for an id missing from the file, so
                            // that id is skipped.
                            File.ToolBars.Collection.TryGetValue(id, out RuiToolBar toolBar);
                            if (toolBar != null)
                                Controller.AddToolBar(toolBar, Guid.Empty, Guid.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both pop-ups open at the bottom-left corner of the control in screen coordinates. For
        /// example, a 30×20 control at screen (100, 200) opens the form at (100, 220).
        /// </summary>
        public static void Display(Control control, TabPanelCollection collection)
        {
            var controlDrawingRectangle = control.RectangleToScreen(RectangleF.FromSides(0.0f, 0.0f, control.Width, control.Height));

            switch (collection.CollectionType)
            {
                case TabPanelCollecitonType.ToolBar:
                    ToolBarPopUp.Display(control, new PointF((int)controlDrawingRectangle.Left, (int)controlDrawingRectangle.Bottom), collection);
                    break;
                default:
                    { 
                        var form = new TabPanelCollectionNavigationOptionsForm(control, collection)
                        {
                            Location = new Point((int)controlDrawingRectangle.Left, (int)controlDrawingRectangle.Bottom),
                            Owner = control?.ParentWindow ?? RhinoEtoApp.MainWindow
                        };
                        form.Show(Rhino.RhinoDoc.ActiveDoc);
                    }
                    break;
            }
        }

        TabPanelCollectionNavigationOptionsForm(Control control, TabPanelCollection controller)
        {
            ParentControl = control;
            Controller = controller;
            InitializeControls();
        }

        TabPanelCollection Controller { get; }

        /// <summary>
        /// Kept so the toolbar pop-up opened from the link gets the same owner window as this form.
        /// </summary>
        Control ParentControl { get; }

        void InitializeControls()
        {
            var panelList = createCheckBoxList();

            panelList.SelectedKeysChanged += PanelsListChecked;

            var checkBox = new CheckBox()
            {
                Text = LOC.STR("Show label text", this)
            };

            HyperLink toolBarsLink = null;
            // Display never builds this form for toolbar collections, so the link only appears for
            // types other than TabPanel and ToolBar.
            if (Controller.CollectionType != TabPanelCollecitonType.TabPanel)
            {
                toolBarsLink = new HyperLink
                {
                    Text = LOC.STR("Toolbars...", this)
                };
                // MouseDown supplies the click position relative to the link, which
                // OnToolBarsClicked converts to screen coordinates.
                toolBarsLink.MouseDown += OnToolBarsClicked;
            }

            var closeButton = new HyperLink()
            {
                Text = LOC.STR("Close", this)
            };

            var layout = new TableLayout()
            {
                Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
                Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
                Rows =
                {
                    checkBox,CreateSeparator()
                }
            };

            if (toolBarsLink != null)
            {
                layout.Rows.Add(toolBarsLink);
                layout.Rows.Add(CreateSeparator());
            }

            layout.Rows.Add(LOC.STR("Panels", this));

            layout.Rows.Add(new Scrollable()
            {
                Border = BorderType.None,
                Content = panelList
            });

            layout.Rows.Add(CreateSeparator());
            layout.Rows.Add(closeButton);

            var panel = new Panel()
            {
                Content = layout,
                BackgroundColor = RuiControls.BackgroundColor,
            };

            Content = RuiControls.StyleEtoControls(panel);
        }

        void OnToolBarsClicked(object sender, MouseEventArgs e)
        {
            // The toolbar pop-up opens at the click point in screen coordinates rather than below
            // the control.
            ToolBarPopUp.Display(ParentControl, (sender as Control).PointToScreen(e.Location), Controller);
        }

        /// <summary>
        /// Reconciles the non-toolbar tabs with the ticked panel ids, and adds AddTabPanel entries
        /// for ticked ids that have no tab yet.
        /// </summary>
        void PanelsListChecked(object sender, EventArgs e)
        {
            if (sender is CheckBoxList clist)
            {
                var selected = new List<Guid>();
                foreach (var key in clist.SelectedKeys)
                {
                    if (Guid.TryParse(key, out Guid id))
                        selected.Add(id);
                }

                var removeIds = new List<Guid>();
                foreach (var item in Controller.Items)
                {
                    // Toolbar tabs are left alone here because the toolbar pop-up manages them.
                    if (!(item is ToolBarTabPanel) && !selected.Contains(item.Id))
                        removeIds.Add(item.Id);
                }

                // Removal happens after the scan, so the collection is not modified during
                // enumeration.
                foreach (var id in removeIds)
                {
                    Controller.RemoveTabPanel(id);
                }

                foreach (var id in selected)
                {
                    if (Controller.ItemFromId(id) == null)
                    {
                        Controller.AddTabPanel(id);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a full-width row holding a 3-pixel divider, shared by both forms.
        /// </summary>
        static Control CreateSeparator()
        {
            return new TableRow(new TableCell(new Divider { Height = 3 }, true));
        }

        CheckBoxList createCheckBoxList()
        {
            var list = new CheckBoxList
            {
                Orientation = Orientation.Vertical
            };

            // PanelSystem definitions are added to the list from TabPanels; keys are display names
            // and values are ids, and the merged list is walked in its own order.
            var sorted_list = TabPanels.GetSortedDefinitionList();
            foreach (var pair in PanelSystem.GetSortedDefinitionList())
                sorted_list.Add(pair.Key, pair.Value);

            foreach (var pair in sorted_list)
                list.Items.Add(pair.Key, $"{pair.Value}".ToLower());

            // Every item in the collection is pre-ticked by its lowercased id, including toolbar
            // tabs.
            var selectedKeys = new List<string>();
            foreach (var item in Controller.Items)
                selectedKeys.Add($"{item.Id}".ToLower());

            if (selectedKeys.Count > 0)
                list.SelectedKeys = selectedKeys;

            return list;
        }
    }
}
