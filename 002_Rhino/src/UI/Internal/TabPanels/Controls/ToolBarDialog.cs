/*
 * Shows a modal dialog for browsing the toolbars of a toolbar file. A drop-down picks the file,
 * and when its selection changes, OnSelectedFileChanged makes that file's view model both the
 * panel's data context and the grid's data store. Bindings then tie the grid selection and the
 * Remove button to that view model. Add runs a wizard and opens the new toolbar in a torn-off
 * panel collection. Remove asks for confirmation, deletes the toolbar from its file and drops it
 * from the grid's list.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Command = Eto.Forms.Command;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Dialog that lists, creates and deletes the toolbars of a toolbar file.
    /// </summary>
    class ToolBarDialog : TabPanelModalDialogPanel
    {
        GridView _toolBarGridView;

        ToolBarFilesDropDown DropDown { get; }

        /// <summary>
        /// The using block disposes the dialog once ShowModal returns, and the modal result is
        /// passed back to the caller.
        /// </summary>
        public static Result Show(Rhino.RhinoDoc doc, Control owner)
        {
            using (var dlg = new TabPanelModalDialog(Localization.LocalizeString("Toolbars", TabPanelUtilities.Assembly, 2557), true, new Size(400, 500), new ToolBarDialog(doc))
            {
                Buttons = CommandDialog.ShowButtons.CloseHelp,
                AutoSize = false,
                Size = new Size(300, 500)
            })
            {
                return dlg.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
            }
        }

        ToolBarDialog(Rhino.RhinoDoc doc)
        {
            DropDown = new ToolBarFilesDropDown(false);
            Document = doc;

            var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
            table.Rows.Add(Localization.LocalizeString("Libraries", 2558));
            table.Rows.Add(DropDown);
            table.Rows.Add(Localization.LocalizeString("Toolbars", 2559));
            // ScaleHeight lets the toolbar grid take the vertical space the other rows leave over.
            table.Rows.Add(new TableRow(new TableCell(ToolBarGridView, true)) { ScaleHeight = true });
            table.Rows.Add(CreateAddRmoveButtons());
            Content = table;

            // The handler is attached before the default file is selected below, so a change
            // raised by that selection reaches OnSelectedFileChanged and fills the grid.
            DropDown.SelectedValueChanged += OnSelectedFileChanged;

            DropDown.ViewModel.SelectedId = RuiIo.RuiDefaultRui.Id;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            DropDown.ViewModel?.Dispose();
        }

        public RhinoDoc Document { get; }

        /// <summary>
        /// Created on first access with three columns: the toolbar image, an editable visibility
        /// check box and an editable name. Each column is bound to a ToolBarViewModel member of its
        /// row.
        /// </summary>
        GridView ToolBarGridView
        {
            get
            {
                if (_toolBarGridView == null)
                {
                    var imageCell = new CustomCell();
                    imageCell.CreateCell += args => {
                        var view = new ImageView {
                            BackgroundColor = TabPanelColors.BackgroundColor
                        };
                        view.BindDataContext(c => c.Image, (ToolBarViewModel m) => m.Image);
                        return view;
                    };

                    _toolBarGridView = new GridView
                    {
                        ShowHeader = false,
                        Border = BorderType.Line,
                        AllowDrop = false,
                        Columns = {
                            new GridColumn
                            {
                                DataCell = imageCell,
                                AutoSize = true,
                                Editable = false,
                                Resizable = false,
                                Width = Drawing.PreviewImageSize.Width
                            },
                            new GridColumn
                            {
                                DataCell = new CheckBoxCell {
                                    Binding = Binding.Property((ToolBarViewModel m) => m.Visible)
                                },
                                AutoSize = true,
                                Resizable = false,
                                Editable = true
                            },
                            new GridColumn()
                            {
                                DataCell = new TextBoxCell()
                                {
                                    Binding = Binding.Property((ToolBarViewModel m) => m.Text)
                                },
                                Expand = true,
                                Editable = true,
                            }
                        }
                    };
                    // SelectedItem is bound to the data context, which OnSelectedFileChanged sets
                    // to a ToolBarFileViewModel, so the grid follows that file's SelectedToolBar.
                    _toolBarGridView.BindDataContext(c => c.SelectedItem, (ToolBarFileViewModel m) => m.SelectedToolBar);
                    // Also pushes the grid's selection straight into the selected file's view
                    // model. Nothing happens while no file is selected.
                    _toolBarGridView.SelectionChanged += (s, e) => {
                        if (s is GridView gridView && DropDown.ViewModel.SelectedFile is { } selectedFile) {
                            DropDown.ViewModel.SelectedFile.SelectedToolBar = gridView.SelectedItem as ToolBarViewModel;
                        }
                    };
                }
                // Reset on every access, not only when the grid is first created.
                _toolBarGridView.Height = 10;
                return _toolBarGridView;
            }
        }

        TableLayout CreateAddRmoveButtons()
        { 
            var layout = new TableLayout();
            layout.Padding = 0;
            layout.Spacing = Size.Empty;
            layout.Rows.Add(new TableRow(null, AddRemoveButtons));
            return layout;
        }

        AddRemoveButton _addRemoveControl;

        /// <summary>
        /// Remove starts out disabled and is then bound to IsToolBarSelected of the data context,
        /// so it is enabled only while a toolbar is selected in the current file.
        /// </summary>
        AddRemoveButton AddRemoveButtons
        {
            get
            {
                if (_addRemoveControl == null)
                {
                    _addRemoveControl = new AddRemoveButton("mac-small")
                    {
                        AddEnabled = true,
                        AddToolTip = Localization.LocalizeString("Create new toolbar", this, 2560),
                        AddCommand = new Command((sender, e) => AddNew()),
                        RemoveEnabled = false,
                        RemoveToolTip = Localization.LocalizeString("Delete selected toolbar", this, 2561),
                        RemoveCommand = new Command((sender, e) => Remove()),
                    };
                    _addRemoveControl.BindDataContext(c => c.RemoveEnabled, Binding.Property((ToolBarFileViewModel m) => m.IsToolBarSelected));
                }
                return _addRemoveControl;
            }
        }

        /// <summary>
        /// Null when no file is selected or the file has no selected toolbar.
        /// </summary>
        ToolBarViewModel GetSelected()
        {
            return DropDown.ViewModel.SelectedFile?.SelectedToolBar;
        }

        /// <summary>
        /// Wizard to create and save a new tool bar.
        /// </summary>
        void AddNew()
        {
            // Goes on only when the wizard succeeds and its result carries a ToolBarController. A
            // cancelled wizard or a missing toolbar does nothing.
            if (NewToolBarWizard.Show(DropDown.ViewModel.SelectedFile.File, ParentWindow, out var result) == Result.Success)
            {
                if (result?.ToolBar is ToolBarController  newToolbar)
                {
                    // The new toolbar gets its own torn-off panel collection named after it.
                    // MakeCollectionNameUnique runs before the toolbar is added and the panel is
                    // created, so the name does not clash with an existing collection.
                    var panel = new TabPanelCollection(Document.RuntimeSerialNumber, TabPanelCollectionType.Anything)
                    {
                        Name = newToolbar.TextString,
                        TornOff = true,
                    };
                    TabPanelCollections.MakeCollectionNameUnique(panel);
                    panel.AddToolBar(newToolbar, result.SideBarFileId, result.SideBarId, result.SideBarCollectionId, false);
                    panel.Create(false);
                    ToolBarFileController.ShowToolBar(Document, newToolbar.FileId, newToolbar.Id);
                }
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes.
        /// </summary>
        bool DeleteWarning(ToolBarViewModel toolbar)
        {
            return YesNoMessageBox.Show(ParentWindow, Localization.LocalizeString("Delete Toolbar", this, 2587), string.Format(Localization.LocalizeString("Delete {0} selected toolbar group(s)?", 3356), toolbar.Text), Localization.LocalizeString("This action can not be undone.", this, 2589), "DeleteToolBarsWarning") == DialogResult.Yes;
        }

        void Remove()
        {
            if (GetSelected() is ToolBarViewModel vm && DeleteWarning(vm))
            {
                // Deletes the toolbar from its file controller first. Its view model is then
                // removed from the list bound to the grid, so the row disappears.
                vm.ToolBar.FileController.ToolBars.Delete(vm.ToolBar, true);
                DropDown.ViewModel.SelectedFile.ToolBars.Remove(vm);
            }
        }

        /// <summary>
        /// A null file clears both the data context and the grid's rows.
        /// </summary>
        private void OnSelectedFileChanged(object s, EventArgs e)
        {
            var file = DropDown.ViewModel.SelectedFile;
            DataContext = file;
            ToolBarGridView.DataStore = file?.ToolBars;
        }
    }
}
