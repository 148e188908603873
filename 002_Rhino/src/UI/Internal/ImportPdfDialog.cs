/*
 * Shows the modal import options dialog for PDF, AI, EPS and AI read as PDF, editing the caller's
 * named parameters in place. HookProc creates the dialog, whose constructor builds a DialogPanel.
 * The panel wraps the arguments in a view model that becomes its data context, so every control
 * binding reads and writes entries of that argument object. The file type, read from the
 * arguments, picks the title, the help page, the label beside the scale fields and whether the
 * line weight, fill, text and font options appear. The modal result is then written back under
 * "success".
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
	class ImportPdfDialog : CommandDialog
	{
		class DialogPanel : Panel
		{
			/// <summary>
			/// Each property maps to an entry named after it. Setters replace only an existing
			/// entry of the same type whose value differs, raising a change notification when they
			/// do. Getters ignore the Try result, so a missing key reads as whatever the out value
			/// holds.
			/// </summary>
			public class ImportPdfViewModel : ViewModel
			{
				public ImportPdfViewModel(NamedParametersEventArgs args)
				{
					Args = args;
				}

				public RhinoDoc Document
				{
					get
					{
						Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out uint sn);
						return RhinoDoc.FromRuntimeSerialNumber(sn);
					}
				}

				public NamedParametersEventArgs Args { get; }

				bool SetBoolProperty(bool value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					bool rc = false;
					if (Args.TryGetBool(propertyName, out bool oldValue) && oldValue != value)
					{
						rc = true;
						Args.Set(propertyName, value);
						RaisePropertyChanged(propertyName);
					}
					return rc;
				}

				bool GetBoolProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					Args.TryGetBool(propertyName, out bool rc);
					return rc;
				}

				bool SetIntProperty(int value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					bool rc = false;
					if (Args.TryGetInt(propertyName, out int oldValue) && oldValue != value)
					{
						rc = true;
						Args.Set(propertyName, value);
						RaisePropertyChanged(propertyName);
					}
					return rc;
				}

				int GetIntProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					Args.TryGetInt(propertyName, out int rc);
					return rc;
				}

				bool SetDoubleProperty(double value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					bool rc = false;
					if (Args.TryGetDouble(propertyName, out double oldValue) && oldValue != value)
					{
						rc = true;
						Args.Set(propertyName, value);
						RaisePropertyChanged(propertyName);
					}
					return rc;
				}

				double GetDoubleProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
				{
					Args.TryGetDouble(propertyName, out double rc);
					return rc;
				}

				public enum FileTypeId
				{
					Pdf,
					AI,
					Eps,
					AiAsPdf
				}

				public bool LoadText
				{
					get => GetBoolProperty();
					set => SetBoolProperty(value);
				}
				public bool ShowMissingFontsDialog
				{
					get => GetBoolProperty();
					set => SetBoolProperty(value);
				}
				public bool LineWeights
				{
					get => GetBoolProperty();
					set => SetBoolProperty(value);
				}
				public bool DontShowDialog
				{
					get => GetBoolProperty();
					set => SetBoolProperty(value);
				}
				public int Units
				{
					get => GetIntProperty();
					set => SetIntProperty(value);
				}
				public int PreserveUnits
				{
					get => GetIntProperty();
					set => SetIntProperty(value);
				}
				public int BoundaryCurves
				{
					get => GetIntProperty();
					set => SetIntProperty(value);
				}
				public FileTypeId FileType
				{
					get
					{
						// Stored values outside the enum fall back to Pdf: a stored 3 reads as
						// AiAsPdf, while 7 or -1 reads as Pdf. As a result, switches on FileType
						// only ever see the four named values.
						var rc = GetIntProperty();
						if (Enum.IsDefined(typeof(FileTypeId), rc))
						{
							return (FileTypeId)rc;
						}
						return FileTypeId.Pdf;
					}
					set => SetIntProperty((int)value);
				}
				public double ImportScale
				{
					get => GetDoubleProperty();
					set => SetDoubleProperty(value);
				}
				public double RhinoScale
				{
					get => GetDoubleProperty();
					set => SetDoubleProperty(value);
				}
			}

			public ImportPdfViewModel ViewModel { get; }
			RadioButtonList preserveUnits;
			/// <summary>
			/// Shared between ScaleGroup, which builds it, and PreserveUnitsChanged, which enables
			/// or disables its cells.
			/// </summary>
			TableRow scaleLine;

			void PreserveUnitsChanged(object sender, EventArgs e)
			{
				// The scale row is enabled only when PreserveUnits is 1, the second radio item.
				// Index 0, "Fit to default screen", or any other value disables it. The handler
				// reads the view model rather than the list, so it relies on the binding having
				// stored the new index first.
				bool enabled = 1 == ViewModel.PreserveUnits;
				for (int i = 0, count = scaleLine.Cells.Count; i < count; i++)
					scaleLine.Cells[i].Control.Enabled = enabled;
			}

			RhinoGroupBox ScaleGroup()
			{
				var box = new RhinoGroupBox(RhinoLayout.SpacingType.Dialog)
				{
					Text = Localization.LocalizeString("Scale", 1400),
				};

				preserveUnits = new RadioButtonList()
				{
					Orientation = Orientation.Vertical,
				};
				preserveUnits.Items.Add(Localization.LocalizeString("Fit to default screen", 1401));
				preserveUnits.Items.Add(Localization.LocalizeString("Preserve units", 1402));
				// The selected index is the stored value: 0 fits to the default screen, 1
				// preserves units.
				preserveUnits.SelectedIndexBinding.BindDataContext((ImportPdfViewModel m) => m.PreserveUnits);
				preserveUnits.SelectedIndexChanged += PreserveUnitsChanged;

				var importScale = new NumericStepper { MaximumDecimalPlaces = 3 };
				importScale.ValueBinding.BindDataContext((ImportPdfViewModel m) => m.ImportScale);

				var rhinoScale = new NumericStepper { MaximumDecimalPlaces = 3 };
				rhinoScale.ValueBinding.BindDataContext((ImportPdfViewModel m) => m.RhinoScale);

				var rhinoUnits = new DropDown();
				rhinoUnits.Items.Add(Localization.LocalizeString("inch", 1403));
				rhinoUnits.Items.Add(Localization.LocalizeString("cm", 1404));
				rhinoUnits.Items.Add(Localization.LocalizeString("mm", 1405));
				rhinoUnits.Items.Add(Localization.LocalizeString("point", 1406));
				// Units holds the selected index in the order the items were added: 0 inch, 1 cm,
				// 2 mm, 3 point.
				rhinoUnits.SelectedIndexBinding.BindDataContext((ImportPdfViewModel m) => m.Units);

				CheckBox lineWeights = null;

				Label importedIn;
				// Pdf and the default branch build the same label and line weight check box.
				// Because FileType only returns defined values, the default branch is reached only
				// for AiAsPdf. AI and EPS leave lineWeights null, so no line weight option is
				// shown for them.
				switch (ViewModel.FileType)
				{
					case ImportPdfViewModel.FileTypeId.Pdf:
						importedIn = new Label() { Text = Localization.LocalizeString("in PDF", 1407), };

						lineWeights = new CheckBox
						{
							Text = Localization.LocalizeString("Import line weights from PDF", 1408),
						};
						break;
					case ImportPdfViewModel.FileTypeId.AI:
						importedIn = new Label() { Text = Localization.LocalizeString("in AI", 1409), };
						break;
					case ImportPdfViewModel.FileTypeId.Eps:
						importedIn = new Label() { Text = Localization.LocalizeString("in EPS", 1410), };
						break;
					default:
						importedIn = new Label() { Text = Localization.LocalizeString("in PDF", 1407), };

						lineWeights = new CheckBox
						{
							Text = Localization.LocalizeString("Import line weights from PDF", 1408),
						};
						break;
				}

				// A TableLayout assigned to this TableRow field goes through an implicit
				// conversion. So scaleLine is a row whose cell holds this nested layout, and those
				// are the cells PreserveUnitsChanged walks.
				scaleLine = new TableLayout
				{
					Padding = Padding.Empty,
					Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
					Rows =
					{
						new TableRow
						{
							Cells =
							{
								importScale,
								rhinoUnits,
								importedIn,
								rhinoScale,
								new Label() { Text = Localization.LocalizeString("Rhino unit", 1411), },
							},
						},
					},
				};

				var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
				{
					Rows =
					{
						new TableRow(preserveUnits),
						scaleLine
					}
				};
				// Bound and added only in the Pdf and AiAsPdf cases that created it.
				if (lineWeights != null)
				{
					lineWeights.CheckedBinding.BindDataContext((ImportPdfViewModel m) => m.LineWeights);
					layout.Rows.Add(lineWeights);
				}
				// Called once here, after scaleLine exists, to give the row its initial enabled
				// state from the stored PreserveUnits. Before scaleLine is assigned, the handler
				// would dereference null.
				PreserveUnitsChanged(null, null);
				box.Content = layout;
				return box;
			}

			RhinoGroupBox FillGroup()
			{
				var box = new RhinoGroupBox(RhinoLayout.SpacingType.Dialog)
				{
					Text = Localization.LocalizeString("Import fills as", 1412),
				};
				var boundaryCurves = new RadioButtonList()
				{
					Orientation = Orientation.Vertical,
				};
				boundaryCurves.Items.Add(Localization.LocalizeString("Hatches", 1413));
				boundaryCurves.Items.Add(Localization.LocalizeString("Boundary curves", 1414));
				// BoundaryCurves holds the selected index: 0 for hatches, 1 for boundary curves.
				boundaryCurves.SelectedIndexBinding.BindDataContext((ImportPdfViewModel m) => m.BoundaryCurves);

				box.Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
				{
					Rows =
					{
						new TableRow(boundaryCurves),
					}
				};
				return box;
			}

			public DialogPanel(NamedParametersEventArgs args)
			{
				DataContext = ViewModel = new ImportPdfViewModel(args);

				var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
				layout.Rows.Add(ScaleGroup());

				// Fill, text and missing font options appear only for Pdf and AiAsPdf. AI and EPS
				// show just the scale group and the final check box.
				if (ImportPdfViewModel.FileTypeId.Pdf == ViewModel.FileType || ViewModel.FileType == ImportPdfViewModel.FileTypeId.AiAsPdf)
				{
					layout.Rows.Add(FillGroup());
					var loadText = new CheckBox
					{
						Text = Localization.LocalizeString("Load text", 1415),
					};
					loadText.CheckedBinding.BindDataContext((ImportPdfViewModel m) => m.LoadText);
					layout.Rows.Add(loadText);

					var showMissingFontsDialog = new CheckBox
					{
						Text = Localization.LocalizeString("Show missing fonts dialog", 2329),
					};
					showMissingFontsDialog.CheckedBinding.BindDataContext((ImportPdfViewModel m) => m.ShowMissingFontsDialog);
					layout.Rows.Add(showMissingFontsDialog);
				}

				var alwaysUseChoice = new CheckBox
				{
					Text = Localization.LocalizeString("Always use these settings. Do not show this dialog again.", 1416),
				};
				alwaysUseChoice.CheckedBinding.BindDataContext((ImportPdfViewModel m) => m.DontShowDialog);
				layout.Rows.Add(alwaysUseChoice);

				Content = layout;
			}
		}

		internal static void HookProc(object sender, NamedParametersEventArgs args)
		{
			var dlg = new ImportPdfDialog(args);
			// The options are edited in args through the bindings. The modal result, cast to int,
			// is added under "success".
			args.Set("success", (int)dlg.ShowModal(RhinoEtoApp.MainWindow));
		}
		private ImportPdfDialog(NamedParametersEventArgs args)
		{
			ShowHelpButton = true;
			// The panel is built first because the title and help page depend on the file type its
			// view model reads.
			var dlg = new DialogPanel(args);
			this.SetPositionType(GetType());
			// Each enum value has a case, and FileType only returns those values, so a title and
			// help handler are always set.
			switch (dlg.ViewModel.FileType)
			{
				case DialogPanel.ImportPdfViewModel.FileTypeId.Pdf:
					{
						Title = Localization.LocalizeString("PDF Import Options", 1417);
						HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/portable_document_format_pdf_import_export.htm");
						break;
					}
				case DialogPanel.ImportPdfViewModel.FileTypeId.AI:
					{
						Title = Localization.LocalizeString("AI Import Options", 1418);
						HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/ai_ai_import_export.htm");
						break;
					}
				case DialogPanel.ImportPdfViewModel.FileTypeId.Eps:
					{
						Title = Localization.LocalizeString("EPS Import Options", 1419);
						HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/encapsulated_postscript_eps_import.htm");
						break;
					}
				case DialogPanel.ImportPdfViewModel.FileTypeId.AiAsPdf:
					{
						// AI read as PDF shares the PDF help page.
						Title = Localization.LocalizeString("AI(pdf) Import Options", 1420);
						HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/portable_document_format_pdf_import_export.htm");
						break;
					}
			}
			Content = dlg;
		}
	}
}
