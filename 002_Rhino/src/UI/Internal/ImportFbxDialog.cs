/*
 * Shows a modal options dialog for FBX or 3DS import whose controls edit the caller's named
 * parameters in place. HookProc builds the panel. The panel wraps those parameters in a view model
 * and sets it as its data context, so each check box and the angle field read and write entries of
 * that same argument object through bindings. The modal result is stored back under "success" next
 * to the edited options. The 3DS flag, read while the panel is built, picks the title, the help
 * page and which rows appear.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
	class ImportFbxDialog : Panel
	{
		/// <summary>
		/// Exposes entries of the argument object as bindable properties. Each property stores its
		/// value under a key equal to its own name, which CallerMemberName supplies.
		/// </summary>
		class ImportFbxViewModel : ViewModel
		{
			public ImportFbxViewModel(NamedParametersEventArgs args)
			{
				Args = args;
			}

			public RhinoDoc Document
			{
				get
				{
					// The Try result is ignored, so a missing key still leads to a document lookup
					// with whatever value the out parameter holds.
					Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out uint sn);
					return RhinoDoc.FromRuntimeSerialNumber(sn);
				}
			}

			public NamedParametersEventArgs Args { get; }

			/// <summary>
			/// Writes only when an entry of that name already exists as a bool and differs from the
			/// new value. In that case it raises the change notification and returns true. A
			/// missing key is never created, so an edit to a property the caller did not supply is
			/// not stored.
			/// </summary>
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
				// The Try result is ignored, so a missing or differently typed entry reads as
				// whatever the out value holds rather than failing.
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

			public bool Is3DS
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool Unweld
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool ImportAsSubdD
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool ImportLights
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool ImportCameras
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool PromptToScale
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}
			public bool YToZ
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}

			public bool ShowSubmitBugReport
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}

			public bool SubmitBugReport
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}

			public bool DontShowDialog
			{
				get => GetBoolProperty();
				set => SetBoolProperty(value);
			}

			public double UnweldAngle
			{
				get => GetDoubleProperty();
				set => SetDoubleProperty(value);
			}
		}

		/// <summary>
		/// Entry point for the import hook. The dialog edits args in place, and the modal result,
		/// cast to int, is stored under "success".
		/// </summary>
		internal static void HookProc(object sender, NamedParametersEventArgs args)
		{
			var dlg = new ImportFbxDialog(args);
			var commandDialog = new CommandDialog
			{
				Content = dlg,
				Title = dlg.ViewModel.Is3DS ? Localization.LocalizeString("3DS Import Options", 1389) : Localization.LocalizeString("FBX Import Options", 1390),
				ShowHelpButton = true
			};
			commandDialog.SetPositionType(dlg.GetType());
			// Help goes through the panel so that its 3DS flag picks the page.
			commandDialog.HelpButtonClick += (sender1, args1) => dlg.ShowHelp();
			args.Set("success", (int)commandDialog.ShowModal(RhinoEtoApp.MainWindow));
		}

		public void ShowHelp()
		{
			if (ViewModel.Is3DS)
				RhinoHelp.Show("FileIO/3DStudio_3DSImportExport.htm");
			else
				RhinoHelp.Show("FileIO/MotionBuilder_fbx_Import_Export.htm");
		}

		TableLayout unweldrow;
		/// <summary>
		/// Puts the Unweld check box, the angle field bound to UnweldAngle and the degrees label in
		/// one row, keeping that inner layout in unweldrow. It returns that layout wrapped in an
		/// unpadded layout with dialog spacing. The trailing null adds an empty cell after the
		/// label.
		/// </summary>
		TableLayout UnWeldRow()
		{
			var cb = new CheckBox
			{
				Text = Localization.LocalizeString("Unweld", 1391),
			};
			cb.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.Unweld);

			var ud = new NumericUpDownWithUnitParsing(true)
			{
				ShowStepper = false,
			};
			ud.ValueBinding.BindDataContext((ImportFbxViewModel m) => m.UnweldAngle);
			((Control)ud).Width = 50;
			ud.MaximumDecimalPlaces = 5;
			unweldrow = new TableLayout
			{
				Spacing = new Size(5, 0),
				Rows =
				{
					new TableRow(cb, ud, new Label{ Text = Localization.LocalizeString("degrees", 1392)}, null),
				}
			};
			return new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog) { Rows = { unweldrow } };
		}

		private ImportFbxViewModel ViewModel { get; }

		ImportFbxDialog(NamedParametersEventArgs args)
		{
			// The view model becomes the data context that every BindDataContext call below binds
			// to. It is also kept in ViewModel for the Is3DS checks.
			DataContext = ViewModel = new ImportFbxViewModel(args);

			var importAsSubd = new CheckBox
			{
				Text = Localization.LocalizeString("Open/Import meshes as SubD surfaces", 1393),
			};
			importAsSubd.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.ImportAsSubdD);

			var importLights = new CheckBox
			{
				Text = Localization.LocalizeString("Import lights", 1394),
			};
			importLights.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.ImportLights);

			var importCameras = new CheckBox
			{
				Text = Localization.LocalizeString("Import cameras", 1395),
			};
			importCameras.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.ImportCameras);

			var promptToScale = new CheckBox
			{
				Text = Localization.LocalizeString("Prompt to scale on import", 1396),
			};
			promptToScale.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.PromptToScale);

			var yToZ = new CheckBox
			{
				Text = Localization.LocalizeString("Map FBX Y to Rhino Z", 1397),
			};
			yToZ.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.YToZ);

			var bugReport = new CheckBox
			{
				Text = Localization.LocalizeString("Submit a bug report if unsupported objects are detected in the file.", 1398),
			};
			bugReport.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.SubmitBugReport);

			var alwaysUseChoice = new CheckBox
			{
				Text = Localization.LocalizeString("Always use these settings. Do not show this dialog again.", 1399),
			};
			alwaysUseChoice.CheckedBinding.BindDataContext((ImportFbxViewModel m) => m.DontShowDialog);

			var tl = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
			tl.Rows.Add(UnWeldRow());
			// SubD import and the Y-to-Z rows are left out for 3DS files, so their entries in args
			// are not touched by this dialog.
			if (!ViewModel.Is3DS)
				tl.Rows.Add(importAsSubd);
			tl.Rows.Add(importLights);
			tl.Rows.Add(importCameras);
			tl.Rows.Add(promptToScale);
			if (!ViewModel.Is3DS)
				tl.Rows.Add(yToZ);
			// The bug-report option appears only for FBX when the caller sets ShowSubmitBugReport.
			// The empty label before it is a spacer row, as is the one before the last check box.
			if (!ViewModel.Is3DS && ViewModel.ShowSubmitBugReport)
			{
				tl.Rows.Add(new Label { Text = "" });
				tl.Rows.Add(bugReport);
			}
			tl.Rows.Add(new Label { Text = "" });
			tl.Rows.Add(alwaysUseChoice);

			Content = tl;
		}
	}
}
