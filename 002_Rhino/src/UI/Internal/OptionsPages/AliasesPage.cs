/*
 * Lets the user view and edit command aliases. The page builds a search box, a row of
 * New/Delete/Import/Export buttons, the alias grid and an instant-alias delay field, all bound to
 * one AliasViewModel set as the DataContext. The grid holds the working alias list. OnApply pushes
 * that list to ApplicationSettings.CommandAliasList only when the grid reports it modified, while
 * the delay value is written on every apply. Import parses CSV or plain-text files and hands the
 * grid a single batch, export writes either the selection or every alias, and RunScript offers the
 * same operations at the command prompt through the view model.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.OptionsPages
{
	/// <summary>
	/// Options page panel; the host that NewHost creates calls back into the IOptionsPage members
	/// below for apply, cancel, defaults, help and show/hide.
	/// </summary>
	class AliasesPage : Panel, IOptionsPage
	{
		/// <summary>
		/// Created in CreateUi and used by every button, menu item and IOptionsPage callback, so
		/// they must not run before CreateUi.
		/// </summary>
		private AliasesGridView m_alias_grid_view;
		/// <summary>
		/// Shared with the grid and used as the DataContext, so bindings and grid edits read and
		/// write the same instance.
		/// </summary>
		private AliasViewModel m_view_model;

		private OptionsPageHost Host { get; }

		public static OptionsPageHost NewHost()
		{
			return new OptionsPageHost(
				OptionsDialogPage.PageType.Normal,
				Localization.LocalizeString("Aliases", 3723),
				"Aliases",
				ResourceIds.MRAliasAppPrefSvg,
				true,
				false,
				host => new AliasesPage(host));
		}

		private AliasesPage(OptionsPageHost host)
		{
			Host = host;
			DataContext = m_view_model = new AliasViewModel();
			// Seeded from the stored setting before CreateUi binds the numeric box, so the box
			// opens showing the current delay.
			m_view_model.DelayInputValue = ApplicationSettings.CommandAliasList.InstantAliasDelayMilliseconds;
			CreateUi();
		}

		private void CreateUi()
		{
			// Search box
			SearchBox filterSearchBox = new SearchBox
			{
				PlaceholderText = Localization.LocalizeString("Search command macros", 3724)
			};
			// Typing in the search box writes FilterText on the view model, and the grid filters
			// from that value.
			filterSearchBox.BindDataContext(c => c.Text, (AliasViewModel m) => m.FilterText);

			m_alias_grid_view = new AliasesGridView(Host, m_view_model);
			// The context menu and the button row attach the same click handlers, so both routes
			// behave identically.
			m_alias_grid_view.ContextMenu = CreateGridContextMenu();

			// The value is committed to DelayInputValue only on Enter or when focus leaves the
			// box, not on each keystroke. MinValue 0 with no decimals keeps the delay a whole
			// number of milliseconds.
			NumericUpDownWithUnitParsing numeric_up_down = new NumericUpDownWithUnitParsing(true)
			{
				MinValue = 0,
				DecimalPlaces = 0,
				UseDistanceDisplayMode = false,
				ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus,
				WantReturn = true
			};
			numeric_up_down.BindDataContext(c => c.Value, (AliasViewModel m) => m.DelayInputValue);

			// The null third cell adds an empty column after the label and the numeric box.
			RhinoTableLayout bottomTableLayout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPropertiesPage, RhinoLayout.SpacingType.PropertiesPage)
			{
				Rows =
				{
					new TableRow
					{
						Cells =
						{
							new TableCell(new Label{ Text= Localization.LocalizeString("Instant Alias Delay (ms)", 3725) }, false),
							new TableCell(numeric_up_down, false),
							null,
						}
					}
				}
			};

			// Only the grid row has ScaleHeight, so resizing the page gives all extra height to
			// the grid.
			RhinoTableLayout tl = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPropertiesPage, RhinoLayout.SpacingType.PropertiesPage)
			{
				Rows =
				{
					new TableRow
					{
						Cells =
						{
							new TableCell(CreateIconButtonsStackLayout(), false)
						}
					},
					new TableRow
					{
						Cells =
						{
							// search box
							new TableCell(filterSearchBox, false),
						}
					},
					new TableRow
					{
						Cells =
						{
							new TableCell(m_alias_grid_view, true),
						},
						ScaleHeight = true
					},
					new TableRow
					{
						Cells =
						{
							new TableCell(bottomTableLayout, false)
						}
					}
				}
			};

			Content = tl;
		}

		private RhinoButtonRow CreateIconButtonsStackLayout()
		{
			ImageButton newImageButton = new ImageButton(ResourceIds.DocumentUsertextIco, Localization.LocalizeString("New", 1304));
			newImageButton.UseOverlayIcon = true;
			newImageButton.Click += NewButton_Click;

			ImageButton deleteImageButton = new ImageButton(ResourceIds.Svg_namedItemDeleteHotSvg, Localization.LocalizeString("Delete", 1305));
			deleteImageButton.Click += DeleteButton_Click;

			ImageButton importImageButton = new ImageButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, Localization.LocalizeString("Import", 1306));
			importImageButton.Click += ImportButton_Click;

			ImageButton exportImageButton = new ImageButton(ResourceIds.Svg_namedItemSaveHotSvg, Localization.LocalizeString("Export", 1307));
			exportImageButton.Click += ExportButton_Click;

			RhinoButtonRow row = new RhinoButtonRow
			{
				Items =
				{
					newImageButton,
					deleteImageButton,
					importImageButton,
					exportImageButton
				}
			};

			return row;
		}

		/// <summary>
		/// Builds the right-click menu for the grid with 16×16 icons that reuse the button images.
		/// </summary>
		private ContextMenu CreateGridContextMenu()
		{
			var m = new ContextMenu();
			const int iconSide = 16;
			var iconSize = new Size(iconSide, iconSide);
			var mi_new = new ButtonMenuItem
			{
				Text = Localization.LocalizeString("New", 1304),
				Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DocumentUsertextIco, iconSize)
			};
			mi_new.Click += NewButton_Click;

			var mi_delete = new ButtonMenuItem
			{
				Text = Localization.LocalizeString("Delete", 1305),
				Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, iconSize)
			};
			mi_delete.Click += DeleteButton_Click;

			var mi_import = new ButtonMenuItem
			{
				Text = Localization.LocalizeString("Import", 1306),
				Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, iconSize)
			};
			mi_import.Click += ImportButton_Click;

			var mi_export = new ButtonMenuItem
			{
				Text = Localization.LocalizeString("Export", 1307),
				Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemSaveHotSvg, iconSize)
			};
			mi_export.Click += ExportButton_Click;

			m.Items.Add(mi_new);
			m.Items.Add(mi_delete);
			m.Items.Add(mi_import);
			m.Items.Add(mi_export);

			// Delete is enabled again each time the menu opens, and only if at least one row is
			// selected at that moment.
			m.Opening += (s, e) =>
			{
				mi_delete.Enabled = m_alias_grid_view != null && m_alias_grid_view.SelectedRows.Any();
			};

			return m;
		}

		private void NewButton_Click(object sender, EventArgs e)
		{
			m_alias_grid_view.AddNewAlias();
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			m_alias_grid_view.DeleteAlias();
		}

		/// <summary>
		/// Parsing fills a temporary list, and the grid is updated once afterwards. An exception
		/// thrown anywhere in the try block skips OnImport, so a failed read leaves the grid
		/// unchanged.
		/// </summary>
		private void ImportButton_Click(object sender, EventArgs e)
		{
			using (var openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Title = Localization.LocalizeString("Import Aliases", 3726);
				openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("All supported files", 3727), new[] { ".txt", ".csv" }));
				openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Text files (*.txt)", 3728), new[] { ".txt" })); // original rhino 8 format
				openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Comma separated values (*.csv)", 3729), new[] { ".csv" })); // rhino 9 utf8bom csv format

				if (openFileDialog.ShowDialog(this) != DialogResult.Ok)
					return;

				string filePath = openFileDialog.FileName;
				string fileExtension = Path.GetExtension(filePath).ToLowerInvariant();

				List<CommandAlias> newAliases = new List<CommandAlias>();
				List<string> failedLines = new List<string>();

				try
				{
					// Only an extension of ".csv" selects the CSV reader. Any other extension,
					// including ".txt", takes the plain-text path.
					if (string.Equals(fileExtension, ".csv", StringComparison.OrdinalIgnoreCase))
					{
						FileCsvDocument csvDoc = FileCsvDocument.Read(filePath);

						string aliasField = null, macroField = null;

						// In the CSV layout, column 0 is the alias, column 1 is the macro and
						// column 2 is an optional instant flag.
						for (int i = 0; i < csvDoc.RowCount; ++i)
						{
							csvDoc.TryGetString(0, i, ref aliasField);
							csvDoc.TryGetString(1, i, ref macroField);

							string alias = aliasField?.Trim();
							string macro = macroField?.Trim();

							// Ignore empty rows without comments
							if (string.IsNullOrWhiteSpace(alias) || string.IsNullOrWhiteSpace(macro))
							{
								string[] allFields = csvDoc.GetRow(i);
								if (allFields.Any(field => !string.IsNullOrWhiteSpace(field)))
								{
									failedLines.Add(string.Join(",", allFields));
								}
								continue;
							}

							bool instant = false;
							// A missing or unparsable third column yields a non-instant alias
							// rather than rejecting the row.
							if (!csvDoc.TryGetBool(2, i, ref instant))
							{
								instant = false; // Default to false if parsing fails
							}

							newAliases.Add(new CommandAlias(alias, macro, instant));
						}
					}
					else
					{
						string[] lines = File.ReadAllLines(filePath);

						foreach (string line in lines)
						{
							// Trimming the whole line removes leading and trailing whitespace
							// before the tab or space split.
							string trimmedLine = line.Trim();
							if (string.IsNullOrWhiteSpace(trimmedLine) || string.IsNullOrEmpty(trimmedLine))
								continue;

							// In the tab format, the alias is trimmed but the macro is kept as
							// written between the tabs. A third field counts as instant only if
							// bool.TryParse accepts it and it is true, for example "True" or
							// "true".
							if (trimmedLine.Contains('\t'))
							{
								var parts = trimmedLine.Split('\t');
								if (parts.Length < 2)
								{
									failedLines.Add(trimmedLine);
									continue;
								}

								var aliasPart = parts[0].Trim();
								var commandPart = parts[1];
								bool instant = parts.Length > 2 && bool.TryParse(parts[2].Trim(), out bool tmp) && tmp;

								newAliases.Add(new CommandAlias(aliasPart, commandPart, instant));
							}
							else
							{
								// In the space format, repeated spaces are collapsed because empty
								// entries are dropped and the parts are re-joined with single
								// spaces.
								var parts = trimmedLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

								// aliases saved before specifying "Movespaceup = MoveSpaceup" should still import properly
								if (parts.Length >= 2)
								{
									string alias = parts[0];
									// A trailing boolean token is the instant flag. For example,
									// "ms MoveSpace True" splits into 3 parts, numParts = 3 - 2 =
									// 1, and the result is alias "ms", macro "MoveSpace", instant
									// true. "x True" gives numParts 0 and is counted as failed.
									bool lastPartIsBool = bool.TryParse(parts[parts.Length - 1], out bool tmpBool);
									int numParts = parts.Length - (lastPartIsBool ? 2 : 1);

									if (numParts <= 0)
									{
										failedLines.Add(trimmedLine);
										continue;
									}

									string commandPart = string.Join(" ", parts.Skip(1).Take(numParts));
									bool instant = lastPartIsBool && tmpBool;

									newAliases.Add(new CommandAlias(alias, commandPart, instant));
								}
								else if (parts.Length == 1) // empty commands, sometimes saved for aliases that show as immediate
								{
									string alias = parts[0];
									CommandAlias matchingCommandAlias = newAliases.Find(ca => ca.Alias.Equals(alias, StringComparison.OrdinalIgnoreCase));
									if (matchingCommandAlias != null)
									{
										matchingCommandAlias.Instant = true;
									}
								}
								else
								{
									failedLines.Add(trimmedLine);
								}
							}
						}
					}

					// Update the grid once, after all successful parses
					m_alias_grid_view.OnImport(newAliases);

					// Failures take priority: if any line failed, the warning reports only the
					// failed count, not how many aliases succeeded.
					if (failedLines.Any())
					{
						Dialogs.ShowMessage(string.Format(Localization.LocalizeString("Import completed with issues. {0} aliases could not be read.", 3730), failedLines.Count),
							Localization.LocalizeString("Import Warning", 3731), ShowMessageButton.OK, ShowMessageIcon.Warning);
					}
					else
					{
						Dialogs.ShowMessage(string.Format(Localization.LocalizeString("Import successful. {0} aliases imported.", 3732), newAliases.Count),
							Localization.LocalizeString("Import Successful", 3733), ShowMessageButton.OK, ShowMessageIcon.Information);
					}
				}
				catch (Exception ex)
				{
					Dialogs.ShowMessage(string.Format(Localization.LocalizeString("An error occurred while processing the file: {0}", 3734), ex.Message), Localization.LocalizeString("Error", 3735),
						ShowMessageButton.OK, ShowMessageIcon.Error);
				}
			}
		}

		/// <summary>
		/// Writes aliases to CSV or tab-separated text. The format is chosen from the final file
		/// name's extension, not from the selected filter.
		/// </summary>
		private void ExportButton_Click(object sender, EventArgs e)
		{
			using (var saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Title = Localization.LocalizeString("Export Aliases", 3736);
				saveFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Text files (*.txt)", 3737), new[] { ".txt" }));
				saveFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("CSV files (*.csv)", 3738), new[] { ".csv" }));
				saveFileDialog.FileName = Localization.LocalizeString("RhinoCommandAliases", 3739);

				if (saveFileDialog.ShowDialog(this) != DialogResult.Ok)
					return;

				try
				{
					string filePath = saveFileDialog.FileName;
					if (string.IsNullOrEmpty(filePath))
					{
						Dialogs.ShowMessage(Localization.LocalizeString("File name cannot be empty.", 3740), Localization.LocalizeString("Export Error", 3741),
							ShowMessageButton.OK, ShowMessageIcon.Error);
						return;
					}

					// Get the current aliases from the grid view
					List<CommandAlias> allAliases = m_alias_grid_view.CurrentAliasList();
					if (allAliases == null || !allAliases.Any())
					{
						Dialogs.ShowMessage(Localization.LocalizeString("No aliases to export.", 3742), Localization.LocalizeString("Export Error", 3743),
							ShowMessageButton.OK, ShowMessageIcon.Error);
						return;
					}

					// Check if there are any selected rows
					List<CommandAlias> selectedAliases = m_alias_grid_view.SelectedRows
						.Select(rowIndex => allAliases[rowIndex])
						.ToList();

					IEnumerable<CommandAlias> aliasesToExport;

					// If there are selected rows, ask user if they want to export only those
					if (selectedAliases.Any())
					{
						int selectedCount = selectedAliases.Count;
						var result = Dialogs.ShowMessage(
							string.Format(Localization.LocalizeString("Export selected rows only ({0} selected)?\nNo will export all rows.", 3744), selectedCount),
							Localization.LocalizeString("Export Options", 3745),
							ShowMessageButton.YesNoCancel,
							ShowMessageIcon.Question);

						if (result == ShowMessageResult.Cancel)
							return;

						aliasesToExport = (result == ShowMessageResult.Yes) ? selectedAliases : allAliases;
					}
					else
					{
						aliasesToExport = allAliases;
					}

					if (filePath.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
					{
						// Writes three columns per alias (alias, macro, "True"/"False") in the
						// same column order the CSV import reads.
						FileCsvDocument doc = new FileCsvDocument(3);
						int rowIndex = 0;
						foreach (CommandAlias alias in aliasesToExport)
						{
							doc.SetRow(rowIndex++, new string[]
							{
								alias.Alias,
								alias.Macro,
								alias.Instant ? "True" : "False"
							});
						}

						doc.Save(filePath);
					}
					else
					{
						// Write aliases to file with original rhino format
						List<string> lines = new List<string>();
						// A tab-separated line gets a third "True" field only for instant aliases.
						// The tab branch of the import reads this back, treating a missing third
						// field as false.
						foreach (CommandAlias alias in aliasesToExport)
						{
							string a = alias.Instant ?
								alias.Alias + "\t" + alias.Macro + "\t" + "True" :
								alias.Alias + "\t" + alias.Macro;

							lines.Add(a);
						}

						// UTF8Encoding(true) writes a byte-order mark at the start of the file.
						File.WriteAllLines(filePath, lines, new UTF8Encoding(true));
					}

					// aliasesToExport is either a list or selectedAliases, so Count() returns the
					// number of entries just written.
					Dialogs.ShowMessage(string.Format(Localization.LocalizeString("Export successful. {0} aliases saved.", 3746), aliasesToExport.Count()),
						Localization.LocalizeString("Export Successful", 3747), ShowMessageButton.OK, ShowMessageIcon.Information);
				}
				catch (UnauthorizedAccessException)
				{
					Dialogs.ShowMessage(Localization.LocalizeString("You do not have permission to write to this location.", 3748),
						Localization.LocalizeString("Export Error", 3749), ShowMessageButton.OK, ShowMessageIcon.Error);
				}
				catch (IOException ioEx)
				{
					Dialogs.ShowMessage(string.Format(Localization.LocalizeString("File I/O error: {0}", 3750), ioEx.Message), Localization.LocalizeString("Export Error", 3751),
						ShowMessageButton.OK, ShowMessageIcon.Error);
				}
				catch (Exception ex)
				{
					Dialogs.ShowMessage(string.Format(Localization.LocalizeString("An unexpected error occurred: {0}", 3752), ex.Message), Localization.LocalizeString("Export Error", 3753),
						ShowMessageButton.OK, ShowMessageIcon.Error);
				}
			}
		}

		#region IOptionsPage implementation

		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool OnApply()
		{
			// Skipping the update when nothing changed leaves the stored alias list untouched on
			// apply.
			if (m_alias_grid_view.Modified)
			{
				// Update the user scope using the modified local copy
				ApplicationSettings.CommandAliasList.Update(
					m_alias_grid_view.CurrentAliasList(),
					true
				);
			}

			// Written on every apply, whether or not the alias list changed.
			ApplicationSettings.CommandAliasList.InstantAliasDelayMilliseconds = m_view_model.DelayInputValue;

			return true;
		}

		public void OnCancel()
		{
			// No cancel operations needed for the AliasesPage
		}

		/// <summary>
		/// Delegates to the grid. The stored settings are written only when OnApply runs.
		/// </summary>
		public void OnDefaults()
		{
			m_alias_grid_view.UseDefaults();
		}

		public void OnHelp()
		{
			RhinoHelp.Show("Options/Aliases.htm");
		}

		/// <summary>
		/// On macOS, hiding the page runs OnApply, so changes are saved when the page is left.
		/// Other platforms only return true.
		/// </summary>
		public bool OnHidePage()
		{
			if (HostUtils.RunningOnOSX)
			{
				OnApply();
			}
			return true;
		}

		public bool OnShowPage()
		{
			return true;
		}

		#endregion


		#region Script aliases methods (with command prompt)

		/// <summary>
		/// Command-line counterpart of the page. It loops on prompts until the user presses Enter,
		/// cancels, or an operation returns false.
		/// </summary>
		public Result RunScript(RhinoDoc doc, RunMode mode)
		{
			// Guard that creates a view model if none exists, so the Script* calls below always
			// have an instance to work on.
			if (m_view_model == null)
			{
				m_view_model = new AliasViewModel();
			}

			var go = new GetOption();
			go.SetCommandPrompt(Localization.LocalizeString("Choose command aliases option", 3754));
			go.AcceptNothing(true);
			go.AcceptString(false);

			go.AddOption(Localization.LocalizeCommandOptionName("List", 3778));
			go.AddOption(Localization.LocalizeCommandOptionName("Add", 3779));
			go.AddOption(Localization.LocalizeCommandOptionName("Modify", 3780));
			go.AddOption(Localization.LocalizeCommandOptionName("Delete", 3781));
			go.AddOption(Localization.LocalizeCommandOptionName("Export", 3782));
			go.AddOption(Localization.LocalizeCommandOptionName("Import", 3783));
			go.AddOption(Localization.LocalizeCommandOptionName("RestoreDefaults", 3784));

			// rc is never reassigned, so pressing Enter always returns Result.Nothing.
			Result rc = Result.Nothing;
			while (true)
			{
				GetResult result = go.Get();

				if (result == GetResult.Cancel)
					return Result.Cancel;

				if (result == GetResult.Nothing)
					return rc;

				// Only option clicks are handled. Any other input prints a message and prompts
				// again.
				if (result != GetResult.Option)
				{
					RhinoApp.WriteLine(Localization.LocalizeString("Invalid command option type", 3755));
					continue;
				}

				var option = go.Option();
				if (option == null)
				{
					RhinoApp.WriteLine(Localization.LocalizeString("Error getting command option", 3756));
					continue;
				}

				bool bSuccess = true;  // Track if an operation completed successfully

				// Option indices start at 1 and follow the AddOption order above: List=1 through
				// RestoreDefaults=7.
				switch (option.Index)
				{
				case 1:
					bSuccess = m_view_model.ScriptList();
					break;

				case 2:
					bSuccess = m_view_model.ScriptAdd();
					break;

				case 3:
					bSuccess = m_view_model.ScriptEdit();
					break;

				case 4:
					bSuccess = m_view_model.ScriptDelete();
					break;

				case 5:
					bSuccess = m_view_model.ScriptExport();
					break;

				case 6:
					bSuccess = m_view_model.ScriptImport();
					break;

				case 7:
					bSuccess = m_view_model.ScriptRestoreDefaults();
					break;

				default:
					RhinoApp.WriteLine(Localization.LocalizeString("Invalid option index", 3757));
					continue;
				}

				// A false result from any operation leaves the loop, and the command then reports
				// Result.Cancel.
				if (!bSuccess)
					break;
			}

			return Result.Cancel;
		}

		#endregion
	}
}
