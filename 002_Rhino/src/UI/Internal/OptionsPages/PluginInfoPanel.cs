/*
 * Shows one plug-in's details in two forms: an embedded Eto panel, and a separate modal "Plug-in
 * Properties" dialog. The panel's labels, icon, description and file-type list get their values
 * through DataContext bindings to a PluginInformation, and the panel itself never sets that
 * DataContext. The command grid is filled only when Refresh copies PluginInfo.CommandList into it.
 * The dialog is built from PluginInfo by four section builders, either on an existing panel or on
 * a temporary one created by the static overload from a plug-in Guid. Its link buttons run
 * ICommand properties that the constructor assigns first. Those commands open web or mail links,
 * copy the GUID or registry path to the clipboard, or reveal the plug-in file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Eto.Forms;
using Rhino.PlugIns;
using Eto.Drawing;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Internal.OptionsPages
{
    /// <summary>
    /// Panel that holds the bound header and lists; it also hosts the dialog builders and link
    /// handlers, which read PluginInfo rather than the DataContext.
    /// </summary>
    class PluginInfoPanel : Panel
    {
        /// <summary>
        /// The grid's DataStore is the only copy of the command list the panel shows. Refresh
        /// writes it, and SelectCommand and both copy actions read it back through
        /// CommandListItems.
        /// </summary>
        private readonly GridView m_lst_commands;
        /// <summary>
        /// Localized suffix written to the command line after the GUID or registry path is put on
        /// the clipboard.
        /// </summary>
        private readonly string m_cliptext;
        public PluginInfoPanel()
        {
            m_cliptext = Localization.LocalizeString("was successfully copied to clipboard", 1367);

            #region initialize members
            {
                // Assigns every link ICommand before anything else, so that each instance has
                // non-null commands when the dialog builders attach them to LinkButtons. This
                // includes the temporary instance made by the static ShowPluginPropertiesDialog.
                PropertiesDialogButtonHandlers();

                // The text comes from Name on whatever PluginInformation the caller sets as
                // DataContext; until then the label stays empty.
                Label lblName = new Label()
                {
                    Font = Rhino.Resources.EtoFonts.BoldHeadingFont,
                    TextAlignment = TextAlignment.Center,
                    Wrap = WrapMode.Word,
                }.BindDataContext(c =>
                    c.Text,
                    (PluginInformation m) => m.Name);

                // A double-click reveals the plug-in file through PluginInfo, not the DataContext,
                // so both should describe the same plug-in.
                lblName.MouseDoubleClick += (sender, args) => MenuOpenContainingFolder_Click();

                Label desc = new Label()
                {
                    Font = Rhino.Resources.EtoFonts.NormalFont,
                    Wrap = WrapMode.Word,
                    TextAlignment = TextAlignment.Center
                }.BindDataContext(c =>
                    c.Text,
                    (PluginInformation m) => m.Organization);

                Label version = new Label() { TextAlignment = TextAlignment.Center }
                    .BindDataContext(c =>
                    c.Text,
                    (PluginInformation m) => m.Version);

                // The literal Text is only the starting value; once a DataContext is set, the
                // binding replaces it with PackageManagerText.
                Label lblPackageMgr = new Label()
                {
                    Text = Localization.LocalizeString("Installed by Package Manager", 2200),
                    TextColor = Colors.DarkGreen,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                }.BindDataContext(c =>
                        c.Text,
                    (PluginInformation m) => m.PackageManagerText);

                // Binds to the 2x icon image from the DataContext.
                ImageView pluginImage = new ImageView().BindDataContext(c =>
                        c.Image, (PluginInformation m) =>
                    m.IconImage2X);

                pluginImage.MouseDoubleClick += (sender, args) => MenuOpenContainingFolder_Click();

                // Stacks name, organization, version and package-manager text vertically under the
                // icon.
                TableLayout header =
                    new TableLayout()
                    {
                        Padding = new Padding(2, 2),
                        Spacing = new Size(4, 4),
                        Rows =
                        {
                            new TableRow(lblName),
                            new TableRow(desc),
                            new TableRow(version),
                            new TableRow(lblPackageMgr)
                        }
                    };

                // Outer header: the icon in the first row and the text block below it.
                TableLayout pluginHeader =
                new TableLayout()
                    {
                        Padding = new Padding(2,4),
                        Spacing = new Size(4,4),
                        Rows =
                        {
                            new TableRow(new TableCell(pluginImage)),
                            new TableRow(header),
                        }
                    };


                TextArea pluginDescription = new TextArea
                {
                    ReadOnly = true
                }.BindDataContext(c =>
                        c.Text,
                    (PluginInformation m) => m.Info.Description);
                // Gives the read-only description box the header's background so it reads as text
                // rather than an input field.
                pluginDescription.BackgroundColor = pluginHeader.BackgroundColor;


                Panel commandsPanel = new Panel()
                {
                    Padding = new Padding(5, 5),
                    Content = new TableLayout()
                    {
                        Spacing = new Size(4, 4),
                    }
                };

                // Icons for the Commands and File Types titles, looked up by resource id.
                var iconCmds = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CommandsPng);
                var iconFiles = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.ImportPng);
                

                // Single-column grid with no header. Multiple selection lets Copy take several
                // rows. CommandListItems expects the DataStore to be a List<string>.
                m_lst_commands = new GridView()
                {
                    ShowHeader = false,
                    AllowMultipleSelection = true,
                    Columns =
                    {
                        new GridColumn()
                        {
                            // Each row item is the command string itself, so the cell binding is
                            // the identity delegate.
                            Editable = false,
                            Expand = true,
                            DataCell = new TextBoxCell { Binding = Binding.Delegate<string,string>(s=>s)},
                        },
                    }
                };

                // Copy uses the platform's common modifier plus C, the same chord that
                // M_lst_commands_KeyDown checks.
                var mnuCopy = new ButtonMenuItem()
                {
                    Text = Localization.LocalizeString("Copy", 3691),
                    Shortcut = Application.Instance.CommonModifier | Keys.C,
                    Command = new RelayCommand<object>(obj => CopySelectedCommands())
                };

                var mnuCopyAll = new ButtonMenuItem()
                {
                    Text = Localization.LocalizeString("Copy All", 1406), Command = new RelayCommand<object>(obj => CopyAllCommands()),
                };

                m_lst_commands.ContextMenu = new ContextMenu(mnuCopy, mnuCopyAll);
                // Copy is re-enabled or disabled each time the menu opens, based on the current
                // selection. Copy All stays enabled, and CopyAllCommands does nothing when the
                // list is empty.
                m_lst_commands.ContextMenu.Opening += (sender, args)
                    => mnuCopy.Enabled = m_lst_commands.SelectedRows.Any();
                // Handles the copy chord when the grid has keyboard focus.
                m_lst_commands.KeyDown += M_lst_commands_KeyDown;

                // The list items come from FileTypeDescriptionsList on the DataContext, and its
                // background is taken from a plain panel.
                ListBox fileTypes = new ListBox()
                {
                    BackgroundColor = commandsPanel.BackgroundColor
                }.BindDataContext(c => c.DataStore,
                    (PluginInformation m) => m.FileTypeDescriptionsList);


                // Only on macOS do the three boxes get fixed heights; on other platforms their
                // size comes from the ScaleHeight rows.
                if (Rhino.Runtime.HostUtils.RunningOnOSX)
                {
                    pluginDescription.Height = 50;
                    m_lst_commands.Height = 100;
                    fileTypes.Height = 80;
                }

                Label lblCommands = new Label()
                {
                    Text = Localization.LocalizeString("Commands", 1359),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = TextAlignment.Left,
                };

               
                // Title row: the commands icon beside the "Commands" label.
                TableLayout commandsTable = new TableLayout()
                {
                    Spacing = new Size(4, 4),
                    Padding = new Padding(0, 4, 0, 0),
                    Rows =
                    {
                        new TableRow(
                            new TableCell(iconCmds),
                            new TableCell(lblCommands)
                        ),
                    }
                };

                TableLayout commandsListTable = new TableLayout()
                {
                    Rows =
                    {
                        new TableRow(
                            new TableCell(m_lst_commands))
                        {
                            // ScaleHeight lets the grid take all height left in this table.
                            ScaleHeight = true,
                        }
                    }
                };

                // The title row stays at its natural height, and the grid row below it scales.
                TableLayout commandsSectionTable = new TableLayout()
                {
                    Spacing = new Size(4, 4),
                    Rows =
                    {
                        commandsTable,
                        new TableRow(
                            new TableCell(commandsListTable)
                        )
                        {
                            ScaleHeight = true,
                        }
                    }
                };


                // Body rows in top-to-bottom order: description caption, description, commands
                // section. The file types section and details link are appended afterward, so they
                // appear below in the order added.
                TableLayout allParts = new TableLayout()
                {
                    Padding = new Padding(5),
                    Spacing = new Size(0, 4),
                    Rows =
                    {
                        new TableRow(
                            new TableCell(new Label()
                            {
                                Text = Localization.LocalizeString("Description:", 1477), TextAlignment = TextAlignment.Left,
                            })),

                        new TableRow(
                            new TableCell(pluginDescription))
                            { ScaleHeight = true},

                        new TableRow(
                            new TableCell(commandsSectionTable, true))
                            { ScaleHeight = true},
                    }
                };

                Label fileTypesLabel = new Label()
                {
                    Text = Localization.LocalizeString("File Types", 1360),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = TextAlignment.Left,
                };

                // Nested tables give the file-type title its own padding while the list row below
                // scales in height.
                var fileTypesTitleTable = new TableLayout()
                {
                    Spacing =  new Size(4,4),
                    Rows =
                    {
                        new TableLayout()
                        {
                            Spacing =  new Size(4,4),
                            Padding = new Padding(0,4,0,0),
                            Rows =
                            {
                                new TableRow(new TableCell(iconFiles), new TableCell(fileTypesLabel)),
                            }
                        },

                        new TableLayout()
                        {
                            Rows =
                            {
                                new TableRow(
                                    new TableCell(fileTypes))
                                { ScaleHeight = true},
                            }
                        },
                    }
                };

                // Added after the commands row, so the file types section sits under it and shares
                // the spare height.
                allParts.Rows.Add(new TableRow(new TableCell(fileTypesTitleTable, true))
                {
                    ScaleHeight = true
                });


                // The "details" link opens the modal properties dialog for PluginInfo; when
                // PluginInfo is null, the click does nothing.
                var tmp = new LinkButton { Text = Localization.LocalizeString("details", 1561), Font = Rhino.Resources.EtoFonts.NormalFont, };
                tmp.Click += M_btn_properties_Click;

                allParts.Rows.Add(tmp);

                // Final layout: header, divider, then the body, which takes the remaining height.
                Content = new TableLayout()
                {
                    Rows =
                    {
                        new TableRow(pluginHeader),
                        new TableRow(new TableCell(new UI.Controls.Divider(), true)),
                        new TableRow(new TableCell(allParts))
                        {
                            ScaleHeight = true
                        }
                    }
                };
            }

            #endregion

            // On macOS the panel gets a fixed height of 600 and a Label style that sets left text
            // alignment.
            if (Rhino.Runtime.HostUtils.RunningOnOSX)
            {
                Height = 600;
                Styles.Add<Label>(null, l => l.TextAlignment = TextAlignment.Left);
            }
        }

        /// <summary>
        /// Write-only for callers. It feeds Refresh, the properties dialog and every link handler,
        /// and it is independent of the DataContext used by the bindings.
        /// </summary>
        public PluginInformation PluginInfo { private get; set; }

        /// <summary>
        /// Call after setting PluginInfo so the grid shows its commands. The DataStore is cleared
        /// first, so a null PluginInfo leaves an empty grid rather than the previous plug-in's
        /// list.
        /// </summary>
        public void Refresh()
        {
            m_lst_commands.DataStore = null;
            if (PluginInfo == null)
                return;
            m_lst_commands.DataStore = PluginInfo.CommandList;
        }

        /// <summary>
        /// Returns the DataStore as a List&lt;string&gt;, or a new empty list when it is null or
        /// another type. Callers never get null, but additions to the empty list are not kept.
        /// </summary>
        private List<string> CommandListItems => (m_lst_commands.DataStore as List<string>) ?? new List<string>();

        /// <summary>
        /// Finds the first row equal to command, ignoring case with the invariant culture; "line"
        /// would select a row "Line". When nothing matches, the current selection is left as it
        /// was.
        /// </summary>
        public void SelectCommand(string command)
        {
            int index = CommandListItems
                .FindIndex((x)=> string.Equals(x, command,StringComparison.InvariantCultureIgnoreCase));
            if (index >= 0)
            {
                // Replaces any earlier selection with this single row.
                m_lst_commands.SelectedRows = new[] {index};
            }
        }

        /// <summary>
        /// KeyData includes the modifiers, so only the exact modifier+C chord matches. Shift added
        /// to it, for example, falls through to normal handling.
        /// </summary>
        private void M_lst_commands_KeyDown(object sender, KeyEventArgs args)
        {
            if (args.KeyData != (Application.Instance.CommonModifier | Keys.C))
            {
                return;
            }
            // Marks the key as handled so the chord is not processed further after copying.
            args.Handled = true;
            CopySelectedCommands();
        }

        private void CopySelectedCommands()
        {
            var commands = CommandListItems;
            // Drops selected indices outside the current list, then sorts the rest. Rows picked as
            // 3 then 0 are therefore copied as commands[0] followed by commands[3], matching list
            // order.
            var selectedCommands = m_lst_commands.SelectedRows
                .Where(i => i >= 0 && i < commands.Count)
                .OrderBy(i => i)
                .Select(i => commands[i])
                .ToList();
            // Leaves the clipboard untouched when nothing valid is selected.
            if (selectedCommands.Count == 0)
            {
                return;
            }

            var cb = new Clipboard();
            // Setting Text on a new Clipboard puts the text on the system clipboard: one command
            // per line, with no trailing newline.
            cb.Text = string.Join(Environment.NewLine, selectedCommands);
        }

        /// <summary>
        /// Copies every command in list order. An empty list returns early, so the clipboard keeps
        /// its old contents.
        /// </summary>
        private void CopyAllCommands()
        {
            var commands = CommandListItems;
            if (commands.Count == 0)
            {
                return;
            }

            var cb = new Clipboard();
            cb.Text = string.Join(Environment.NewLine, commands);
        }

        private void M_btn_properties_Click(object sender, EventArgs e)
        {
            ShowPluginPropertiesDialog();
        }

        /// <summary>
        /// Builds a PluginInformation for a plug-in id and shows the dialog. It returns silently
        /// when no info exists for the id. Only the fields the dialog builders read are filled: Id,
        /// Info, Name, Type, sorted Commands and a 16x16 type icon.
        /// </summary>
        internal static void ShowPluginPropertiesDialog(Guid id, Window owner)
        {
            var info = PlugIn.GetPlugInInfo(id);
            if (info == null)
            {
                return;
            }

            var pluginInfo = new PluginInformation
            {
                Id = id,
                Info = info,
                Name = info.Name,
                Type = info.PlugInType,
                Commands = PlugIn.GetEnglishCommandNames(id)
                    .OrderBy(c => c)
                    .ToList(),
                IconTypeImage = PluginInformation.PluginTypeIcon(info.PlugInType, new Size(16, 16)),
            };
            // A temporary panel that is never shown; it only supplies the instance dialog builder
            // and its link commands.
            var pluginInfoPanel = new PluginInfoPanel
            {
                PluginInfo = pluginInfo,
            };

            pluginInfoPanel.ShowPluginPropertiesDialog(owner);
        }

        /// <summary>
        /// Does nothing without PluginInfo. Otherwise it loads the plug-in icon, builds the four
        /// dialog sections from the same PluginInformation and shows them modally.
        /// </summary>
        public void ShowPluginPropertiesDialog(Window owner = null)
        {
            if (PluginInfo == null)
            {
                return;
            }
            var plug = PluginInfo;

            // With no main window the scale is 1. The icon is requested at 75 logical pixels
            // converted to device pixels: a scale of 2 gives 150. A scale of 1.5 gives 112,
            // because Math.Round rounds 112.5 to the even neighbour.
            float logicalPixelSize = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1;
            int iconPixelWidth = (int)Math.Round(75 * logicalPixelSize);
            System.Drawing.Bitmap imgPlugin1X = plug.Info.Icon(new System.Drawing.Size(
                iconPixelWidth, iconPixelWidth));

            // The resource icon is the fallback. When the plug-in returns its own bitmap, it is
            // wrapped with the same scale so it still displays at 75 logical pixels.
            Icon imgPlugin = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.RhpFile75pxPng, new Size(75, 75));
            if (imgPlugin1X != null)
            {
                var bitmap = imgPlugin1X.ToEto();

                imgPlugin = new Icon(logicalPixelSize, bitmap);

            }


            // Fixed 558x700 dialog that cannot be resized, with only a Close button. Its sections,
            // top to bottom, are header, contact information, commands with file types, and
            // technical information.
            CommandDialog pluginDialog = new CommandDialog()
            {
                Title = Localization.LocalizeString("Plug-in Properties", 1348),
                Buttons = CommandDialog.ShowButtons.Close,
                Size = new Size(558, 700),
                MinimumSize = new Size(558, 700),
                Resizable = false,
                ShowHelpButton = false,
                Content = new TableLayout()
                {
                    Rows =
                    {
                        new TableRow(PropertiesHeaderStackLayout(ref imgPlugin, ref plug)),
                        new TableRow(PropertiesContactInfoScrollable(ref plug)),
                        new TableRow(PropertiesCommandsAndFileTypesStackLayout(ref plug)),
                        new TableRow(PropertiesTechnicalInfo(ref plug))
                    }
                }
            };
            // Blocks until the user closes the dialog. The owner falls back to the main window.
            pluginDialog.ShowModal(owner ?? RhinoEtoApp.MainWindow);
        }

        // Header part
        StackLayout PropertiesHeaderStackLayout(ref Icon imgPlugin, ref PluginInformation plug)
        {
            // Horizontal header: the plug-in icon, then a vertical block with name, version and
            // type, and load time.
            StackLayout propHeader = new StackLayout()
            {
                Padding = new Padding(0, 10),
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Items =
                {
                    imgPlugin
                }
            };

            // The type icon is read from PluginInfo while the other values come from plug; both
            // refer to the same PluginInformation here.
            propHeader.Items.Add(new StackLayout()
            {
                Orientation = Orientation.Vertical,
                Padding = new Padding(10, 0),
                Spacing = 4,
                Items =
                {
                    new Label()
                    {
                        Font =  Rhino.Resources.EtoFonts.HeadingFont,
                        Text = plug.Name
                    },
                    new StackLayout()
                    {
                        Padding = new Padding(0, 4),
                        Orientation = Orientation.Horizontal,
                        Spacing = 35,
                        Items =
                        {
                            new Label() { Text = Localization.LocalizeString("Version: ",1349) + plug.Info.Version},
                            new StackLayout()
                            {
                                Orientation = Orientation.Horizontal,
                                Padding = 0,
                                Spacing = 4,
                                Items =
                                {
                                    new StackLayoutItem(PluginInfo.IconTypeImage, VerticalAlignment.Bottom),
                                    new StackLayoutItem(string.Format(Localization.LocalizeString("{0} Plug-in", 5580),plug.Type), VerticalAlignment.Top),

                                }
                            }
                        }
                    },
                    new Label()
                    {
                        Text = Localization.LocalizeString("Load Time: ",1351) +  PluginLoadTimeToString(plug.Info.PlugInLoadTime)
                    }
                }
            });

            return propHeader;
        }

        TableLayout PropertiesContactInfoScrollable(ref PluginInformation plug)
        {
            // Outer table holding the publisher block, an empty spacer cell and the description
            // block in one row.
            TableLayout contactInfoScrollableTable = new TableLayout();

            TableLayout pubInfoScrollableTable = new TableLayout();

            pubInfoScrollableTable.Rows.Add(
                new TableRow(
                    new TableCell(PublisherInfo(ref plug)),
                    new TableCell(),
                    new TableCell(Description(ref plug))
                ));

            // On macOS the content is framed by a padded GroupBox and the method returns early.
            // Other platforms use a bordered Scrollable instead.
            if (Rhino.Runtime.HostUtils.RunningOnOSX)
            {
                var group = new GroupBox {Padding = new Padding(20, 20), Content = pubInfoScrollableTable, Text = string.Empty};

                contactInfoScrollableTable.Rows.Add(new TableRow(group));
                return contactInfoScrollableTable;
            }

            // The Scrollable lets the publisher and description block scroll when it is taller
            // than its row.
            Scrollable pubScrollable = new Scrollable
            {
                Padding = new Padding(0, 10),
                Border = BorderType.Line,
                Content = pubInfoScrollableTable
            };

            contactInfoScrollableTable.Rows.Add(pubScrollable);
            return contactInfoScrollableTable;
        }

        /// <summary>
        /// Read-only description box under a "Description:" caption. It reads plug.Info.Description
        /// directly instead of using the panel's binding.
        /// </summary>
        private static Panel Description(ref PluginInformation plug)
        {

            TextArea textarea = new TextArea()
            {
                ReadOnly = true,
                Text = plug.Info.Description
            };
            Panel descriptionPanel = new Panel()
            {
                Padding = new Padding(5, 5),
                Content = new TableLayout()
                {
                    Spacing = new Size(4, 4),
                    Rows =
                    {
                        new TableRow(new TableCell(new Label()
                        {
                            Text= Localization.LocalizeString("Description:",1477),
                            TextAlignment = TextAlignment.Left,
                        })),

                        new TableRow(new TableCell(textarea))
                    }
                }
            };
            // Set after the panel exists so its default background can be copied, the same way the
            // panel's own description box gets its color.
            textarea.BackgroundColor = descriptionPanel.BackgroundColor;

            return descriptionPanel;
        }

        /// <summary>
        /// Publisher, address, country, phone, email, update and web-site rows. Long URLs are
        /// shortened only for display: the tooltips show the full address, and the commands open
        /// the full value from PluginInfo.
        /// </summary>
        Panel PublisherInfo(ref PluginInformation plug)
        {
            string webUrlText = plug.Info.WebSite;
            // When WebSite is null, ?.Length is null and the comparison is false, so null passes
            // through unchanged. A 40-character URL is shown as its first 35 characters plus
            // "...".
            if (webUrlText?.Length > 35)
            {
                webUrlText = webUrlText.Substring(0, 35) + "...";
            }

            string updateUrlText = plug.Info.UpdateUrl;
            // Same 35-character display limit for the update URL.
            if (updateUrlText?.Length > 35)
            {
                updateUrlText = updateUrlText.Substring(0, 35) + "...";
            }

            Panel panel = new Panel()
            {
                Content = new StackLayout()
                {
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    Items =
                    {
                        new TableLayout()
                        {
                            // Right-aligned captions with left-aligned values; the empty TableRows
                            // act as vertical spacers. Each "&" in the organization is doubled so
                            // the label shows it as an ampersand.
                            Padding = new Padding(10, 5),
                            Spacing = new Size(4, 4),
                            Width = 300,
                            Rows =
                            {
                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Publisher:", 1352), TextAlignment = TextAlignment.Right }),
                                    new TableCell(new Label { Text = plug.Info.Organization.Replace("&", "&&"), TextAlignment = TextAlignment.Left })),

                                new TableRow(),

                                new TableRow(new TableCell(new Label() { Text =Localization.LocalizeString("Address:",1353), TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Top }), 
                                    new TableCell(new Label() { Text = plug.Info.Address, Width = 100, TextAlignment = TextAlignment.Left, Wrap =  WrapMode.None })),

                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Country:",1354), TextAlignment = TextAlignment.Right }), 
                                    new TableCell(new Label { Text = plug.Info.Country, TextAlignment = TextAlignment.Left })),

                                new TableRow(),

                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Phone:",1355), TextAlignment = TextAlignment.Right }),
                                    new TableCell(new Label { Text = plug.Info.Phone, TextAlignment = TextAlignment.Left })),

                                new TableRow(),

                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Email:",1357), TextAlignment = TextAlignment.Right }),
                                    new TableCell(new LinkButton { Text = plug.Info.Email, Command = EmailLinkBtn, ToolTip = Localization.LocalizeString("Send email",1380) })),

                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Updates:",1478), TextAlignment = TextAlignment.Right }),
                                    new TableCell(
                                        new LinkButton
                                        {
                                            Text = updateUrlText, 
                                            Command = UpdateUrlBtn,
                                            ToolTip = Localization.LocalizeString("Open website",1381) + " " + plug.Info.UpdateUrl
                                        })),

                                new TableRow(
                                    new TableCell(new Label { Text = Localization.LocalizeString("Web site:",1358), TextAlignment = TextAlignment.Right }),
                                    new TableCell(
                                        new LinkButton
                                        {
                                            Text = webUrlText, 
                                            Command = WebLinkBtn,
                                            ToolTip = Localization.LocalizeString("Open website",1381) +  " " + plug.Info.WebSite
                                        })),
                            }
                        },
                    }
                }
            };

           return panel;
        }

        /// <summary>
        /// Maps each load-time value to localized text. Any value not listed gives an empty string,
        /// so the header shows "Load Time: " with nothing after it.
        /// </summary>
        private static string PluginLoadTimeToString(PlugInLoadTime pluginlt)
        {
            string str;
            switch (pluginlt)
            {
                case PlugInLoadTime.AtStartup:
                    str = Localization.LocalizeString("At Startup",1369); break;
                case PlugInLoadTime.Disabled:
                    str = Localization.LocalizeString("Disabled",1370); break;
                case PlugInLoadTime.WhenNeeded:
                    str = Localization.LocalizeString("When Needed",1371); break;
                case PlugInLoadTime.WhenNeededIgnoreDockingBars:
                    str = Localization.LocalizeString("When Needed Ignore Docking Bars",1372); break;
                case PlugInLoadTime.WhenNeededOrOptionsDialog:
                    str = Localization.LocalizeString("When Needed or Options Dialog",1373); break;
                case PlugInLoadTime.WhenNeededOrTabbedDockBar:
                    str = Localization.LocalizeString("When Needed or Tabbed Dock Bar",1374); break;
                default:
                    str = string.Empty; break;
            }
            return str;
        }

        // Commands and File Types part
        StackLayout PropertiesCommandsAndFileTypesStackLayout(ref PluginInformation plug)
        {
            // One command per line through AppendLine, so the text ends with a newline. An empty
            // command list leaves the box blank.
            var cmdsTextArea = new TextArea() { ReadOnly = true, Width = 250, Height = 150 };

            var sb = new StringBuilder();
            foreach (var c in plug.Commands)
            {
                sb.AppendLine(c);
            }

            cmdsTextArea.Text = sb.ToString();

            var fileTypesTextArea = new TextArea() { ReadOnly = true, Width = 250, Height = 150 };
            var ftSb = new StringBuilder();
            // File types come from plug.Info.FileTypeDescriptions, not from the
            // FileTypeDescriptionsList the panel binds to.
            foreach (var f in plug.Info.FileTypeDescriptions)
            {
                ftSb.AppendLine(f);
            }

            fileTypesTextArea.Text = ftSb.ToString();

            var iconCmds = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CommandsPng);
            // The dialog uses the open-folder icon for File Types, while the panel uses the import
            // icon.
            var iconFiles = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FolderopenPng);

            // Two equal columns side by side, commands on the left and file types on the right,
            // each with an icon title above its box.
            return new StackLayout
            {
                Orientation = Orientation.Horizontal,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Padding = new Padding(0, 10),
                Spacing = 20,
                Items =
                    {
                        new StackLayout
                        {
                            Orientation = Orientation.Vertical,
                            VerticalContentAlignment = VerticalAlignment.Stretch,
                            Items =
                            {
                                new StackLayout
                                {
                                    Padding = new Padding(0, 4), Spacing = 4, Orientation = Orientation.Horizontal,
                                    Items =
                                    {
                                        new StackLayoutItem(iconCmds, VerticalAlignment.Bottom),
                                        new StackLayoutItem(new Label(){Text=Localization.LocalizeString("Commands",1359), VerticalAlignment = VerticalAlignment.Top}, VerticalAlignment.Top),
                                    }
                                },
                                cmdsTextArea
                            }
                        },
                        new StackLayout
                        {
                            Orientation = Orientation.Vertical,
                            VerticalContentAlignment = VerticalAlignment.Stretch,
                            Items =
                            {
                                // file types


                                new StackLayout
                                {
                                    Padding = new Padding(0, 4), Spacing = 4, Orientation = Orientation.Horizontal,
                                    Items =
                                    {
                                        new StackLayoutItem(iconFiles, VerticalAlignment.Bottom),
                                        new StackLayoutItem(new Label()
                                        {
                                            Text=Localization.LocalizeString("File Types",1360),
                                            VerticalAlignment = VerticalAlignment.Top
                                        }, VerticalAlignment.Top),
                                    }
                                },

                                fileTypesTextArea
                            }
                        }
                    }
            };
        }

        /// <summary>
        /// Technical section: a GUID link that copies to the clipboard and a file-name link that
        /// reveals the file. On Windows only, a registry-path link that copies the path is added.
        /// </summary>
        StackLayout PropertiesTechnicalInfo(ref PluginInformation plug)
        {
            string clipText = Localization.LocalizeString("Copy to clipboard", 1382);
            string regPath = plug.Info.RegistryPath;
            string unavailable =Localization.LocalizeString("Unavailable", 1383);
            // A null registry path is shown as the localized "Unavailable". A path over 50
            // characters is shown as its first 50 plus "...". The tooltip still uses the raw
            // RegistryPath.
            if (regPath == null)
                regPath = unavailable;
            else if (regPath.Length > 50)
                regPath = regPath.Substring(0, 50) + "...";

            // The file name is shortened for display the same way; the tooltip and the reveal
            // action use the full path.
            string fileString = plug.Info.FileName;
            if (fileString.Length > 50)
                fileString = fileString.Substring(0, 50) + "...";

            string explorerPath = Localization.LocalizeString("Open containing folder",1384);

            // Captions sit in the first column and links in the second; the empty rows separate
            // the entries.
            var table = new TableLayout()
            {
                Padding = new Padding(6, 6, 2, 0),
                Spacing = new Size(10, 4),
                Rows =
                {
                    new TableRow(
                        new TableCell(new Label() { Text = Localization.LocalizeString("GUID ID:",1362), TextAlignment = TextAlignment.Right }),
                        new TableCell(new LinkButton { Text = plug.Id.ToString(), Command = GuidLinkBtn, ToolTip = $"{clipText} {plug.Id.ToString()}",}, false)),
                    new TableRow(),

                    new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("File Name:",1363), TextAlignment = TextAlignment.Right }),
                        new TableCell(new LinkButton { Text = fileString, Command = MenuOpenContaingFolder, Width =390, ToolTip = explorerPath + " " + plug.Info.FileName })),
                    new TableRow()
                }
            };

#pragma warning disable 1717
            // The registry row is added only on Windows, after the file-name row.
            if (HostUtils.RunningOnWindows == true)
                table.Rows.Add(new TableRow(
                    new TableCell(new Label() { Text =Localization.LocalizeString("Registry Path:",1364), TextAlignment = TextAlignment.Right }),
                    new TableCell(new LinkButton { Text = regPath, Command = RegPathLinkBtn, Width =390, ToolTip = clipText + " " + plug.Info.RegistryPath })));
#pragma warning restore 1717

            // The section title and a full-width divider sit above the table.
            var technicalInfoStackLayout = new StackLayout
            {
                Padding = new Padding(0, 10),
                Orientation = Orientation.Vertical,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Items =
                {
                    new StackLayoutItem(new Label() { Text =Localization.LocalizeString("Technical Information",1361), TextAlignment = TextAlignment.Left }, HorizontalAlignment.Left),
                    new StackLayoutItem(new UI.Controls.Divider(), HorizontalAlignment.Stretch, true),
                    table
                }
            };

            return technicalInfoStackLayout;
        }

        /// <summary>
        /// Each link command is assigned once by PropertiesDialogButtonHandlers and only read
        /// afterwards.
        /// </summary>
        private ICommand EmailLinkBtn { get; set; }
        private ICommand WebLinkBtn { get; set; }
        private ICommand UpdateUrlBtn { get; set; }
        private ICommand GuidLinkBtn { get; set; }
        private ICommand RegPathLinkBtn { get; set; }
        private ICommand MenuOpenContaingFolder { get; set; }

        /// <summary>
        /// Opens the update URL. On macOS, /usr/bin/open receives the address as its argument;
        /// elsewhere shell execution opens it with the default handler for that address.
        /// </summary>
        private void UpdateURLBtn_Click()
        {
            var address = PluginInfo.Info.UpdateUrl;
            // A one-character address is treated as no address and nothing is started.
            if (address.Length == 1)
                return;

            var sInfo = new System.Diagnostics.ProcessStartInfo();

            if (HostUtils.RunningOnOSX)
            {
                sInfo.FileName = "/usr/bin/open";
                sInfo.Arguments = address;
            }
            else
            {
                sInfo.FileName = address;
                sInfo.UseShellExecute = true;
            }
            System.Diagnostics.Process.Start(sInfo);
        }

        /// <summary>
        /// Starts a new message to the publisher's email address by building a mailto: address and
        /// handing it to the system.
        /// </summary>
        void LinkBtn_Click()
        {
            var address = PluginInfo.Info.Email;
            if (address.Length == 1)
                return;

            var sInfo = new System.Diagnostics.ProcessStartInfo();

            if (HostUtils.RunningOnOSX)
            {
                sInfo.FileName = "/usr/bin/open";
                // On macOS, open receives the mailto: address and passes it to the default mail
                // client.
                sInfo.Arguments = "mailto:" + address;
            }
            else
            {
                // UseShellExecute hands the mailto address to the default mail handler, because
                // it is not an executable that can be started directly.
                sInfo.FileName = "mailto:" + address;
                sInfo.UseShellExecute = true;
            }

            System.Diagnostics.Process.Start(sInfo);
        }

        /// <summary>
        /// Opens the publisher web site the same way UpdateURLBtn_Click opens the update URL.
        /// </summary>
        void WebLinkBtn_Click()
        {
            var address = PluginInfo.Info.WebSite;
            if (address.Length == 1)
                return;

            var sInfo = new System.Diagnostics.ProcessStartInfo();

            if (HostUtils.RunningOnOSX)
            {
                sInfo.FileName = "/usr/bin/open";
                sInfo.Arguments = address;
            }
            else
            {
                sInfo.FileName = address;
                sInfo.UseShellExecute = true;
            }
            System.Diagnostics.Process.Start(sInfo);
        }

        /// <summary>
        /// Copies the plug-in GUID to the clipboard and echoes it with the localized suffix on the
        /// command line. A null PluginInfo returns early.
        /// </summary>
        private void GuidLinkBtn_Click()
        {
            var str = PluginInfo?.Id.ToString();
            if (string.IsNullOrEmpty(str))
                return;
            var clipboard = new Clipboard {Text = str};

            RhinoApp.WriteLine($"{PluginInfo.Id} {m_cliptext}");
        }

        /// <summary>
        /// Copies the full registry path, not the shortened display text. A null or empty path
        /// returns early, so "Unavailable" is never copied.
        /// </summary>
        private void RegPathLinkBtn_Click()
        {
            var str = PluginInfo?.Info.RegistryPath;
            if (string.IsNullOrEmpty(str))
                return;

            var clipboard = new Clipboard {Text = str};

            RhinoApp.WriteLine(PluginInfo.Info.RegistryPath + " " + m_cliptext);
        }

        /// <summary>
        /// Wraps each click handler in a RelayCommand that ignores its parameter. This method must
        /// run before any dialog section is built.
        /// </summary>
        private void PropertiesDialogButtonHandlers()
        {
            EmailLinkBtn = new RelayCommand<object>(obj => LinkBtn_Click());
            WebLinkBtn = new RelayCommand<object>(obj => WebLinkBtn_Click());
            GuidLinkBtn = new RelayCommand<object>(obj => GuidLinkBtn_Click());
            RegPathLinkBtn = new RelayCommand<object>(obj => RegPathLinkBtn_Click());
            UpdateUrlBtn = new RelayCommand<object>(obj => UpdateURLBtn_Click());
            MenuOpenContaingFolder = new RelayCommand<object>(obj => MenuOpenContainingFolder_Click());
        }

        /// <summary>
        /// Reveals the plug-in file in the system file browser. On Windows the file must exist, and
        /// explorer's /select highlights it. On macOS "open -R" reveals it without that check. On
        /// other platforms nothing happens.
        /// </summary>
        void MenuOpenContainingFolder_Click()
        {
            var path = PluginInfo.Info.FileName;
            if (HostUtils.RunningOnWindows)
            {
                if (!File.Exists(path))
                {
                    RhinoApp.WriteLine(Localization.LocalizeString("Plug-in path not found", 1347));
                    return;
                }

                // The path is wrapped in quotes so a path with spaces is passed as one argument.
                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + path + "\"");
                return;
            }
            if (HostUtils.RunningOnOSX)
            {
                System.Diagnostics.Process.Start("/usr/bin/open", "-R \"" + path + "\"");
            }
        }
    }
}
