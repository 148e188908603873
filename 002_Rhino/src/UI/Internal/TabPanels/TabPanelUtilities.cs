using System;
using Eto.Forms;
using System.Drawing;
using Rhino.UI.Internal.RuiIo;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
	static class TabPanelUtilities
	{
		private static Assembly _assembly;
		internal static Assembly Assembly {
			get {
				// Lazily cached; this is the assembly used to look up localized strings.
				return _assembly ?? (_assembly = typeof(TabPanelUtilities).Assembly);
			}
		}

		/// <summary>
		/// Gets a value to scale a given value appropriately for a device Dpi other than the
		/// default 96 Dpi.
		/// </summary>
		/// <param name="dpiRead">The Dpi that will define the value</param>
		/// <returns>A value to scale the source with.</returns>        
		internal static float DpiScaleForReading (int dpiRead)
		{
			float scale = Drawing.RhinoDpiScale;
			dpiRead = Math.Max (100, dpiRead);
			// The read Dpi is taken as a percentage with 100 meaning unscaled, so values below 100
			// are raised to 100 and the current scale is only ever divided down. With a Rhino
			// scale of 2.0 and dpiRead 150, the result is 2.0 / 1.5 = 1.333.
			scale /= (dpiRead / 100.0f);
			return scale;
		}

		/// <summary>
		/// Multiplies value with the scale factor and rounds to the nearest integer.
		/// </summary>
		/// <param name="value">Value to scale.</param>
		/// <param name="scale">The scaling factor, obtained with a call to
		/// DpiScaleForReading()</param>
		/// <returns>The value scaled from value.</returns>
		internal static uint ScaleValue (uint value, float scale)
		{
			// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
			return (uint) Math.Round (value * scale);
		}
		/// <summary>
		/// Multiplies value with the scale factor and rounds to the nearest integer.
		/// </summary>
		/// <param name="value">Value to scale.</param>
		/// <param name="scale">The scaling factor, obtained with a call to
		/// DpiScaleForReading()</param>
		/// <returns>The value scaled from value.</returns>
		internal static int ScaleValue (int value, float scale)
		{
			return (int) Math.Round (value * scale);
		}

		/// <summary>
		/// Multiplies value with the scale factor and rounds to the nearest integer.
		/// </summary>
		/// <param name="value">Value to scale.</param>
		/// <param name="scale">The scaling factor, obtained with a call to
		/// DpiScaleForReading()</param>
		/// <returns>The value scaled from value.</returns>
		internal static System.Drawing.Point ScaleValue (System.Drawing.Point value, float scale)
		{
			return new System.Drawing.Point (ScaleValue (value.X, scale), ScaleValue (value.Y, scale));
		}

		/// <summary>
		/// Multiplies value with the scale factor and rounds to the nearest integer.
		/// </summary>
		/// <param name="value">Value to scale.</param>
		/// <param name="scale">The scaling factor, obtained with a call to
		/// DpiScaleForReading()</param>
		/// <returns>The value scaled from value.</returns>
		internal static System.Drawing.Rectangle ScaleValue (System.Drawing.Rectangle value, float scale)
		{
			// Edges are scaled and rounded one by one rather than scaling the size, so the width
			// and height can differ by one pixel from a scaled width or height.
			return System.Drawing.Rectangle.FromLTRB (
				ScaleValue (value.Left, scale),
				ScaleValue (value.Top, scale),
				ScaleValue(value.Right, scale),
				ScaleValue(value.Bottom, scale));
		}


		static System.Drawing.Size _totalVirtualSceenSize = System.Drawing.Size.Empty;
		static System.Drawing.Size _largestScreenSize = System.Drawing.Size.Empty;

		static internal System.Drawing.Size ValidateMruFloatingSize (System.Drawing.Size value)
		{
			// If the floatign window was maximized when closed, the size restored will be the dimensions
			// of all screens, so limit it to something reasonable.
			System.Drawing.Size total = TotalVirtualScreenSize;
			// A width or height more than twice the combined working area is treated as a saved
			// maximized size rather than a user-chosen one; for example, with a 3840x1080 virtual
			// area, a saved width of 8000 takes this branch.
			if (value.Width > (total.Width * 2) || value.Height > (total.Height * 2))
			{
				// Floating was maximized. Use something modest.
				var largestScreenSize = LargestScreenSize;
				// Falls back to a quarter of the largest single screen, so a 2560x1440 monitor
				// yields 640x360.
				return new Size (largestScreenSize.Width / 4, largestScreenSize.Height / 4);
			}
			return ClampToVirtualScreenSize (value);
		}

		/// <summary>
		/// Constrains the value to the total virtual screen size, including when multiple monitors are used.
		/// </summary>
		/// <param name="value">Size to test if it fits in the total virtual screen size.</param>
		/// <returns>Size smaller or equal to input size and fitting in the total virtual screen.</returns>
		/// <remarks>
		/// This method might return a value based on the screen size(s) at the time of the call. If the
		/// screen configuration changes, then this method will calculate a new value based on an updated
		/// virtual screen size.
		/// </remarks>
		static public System.Drawing.Size ClampToVirtualScreenSize(System.Drawing.Size value)
		{
			System.Drawing.Size total = TotalVirtualScreenSize;
			return new System.Drawing.Size(Math.Min(total.Width, value.Width), Math.Min(total.Height, value.Height));
		}

		static internal System.Drawing.Size TotalVirtualScreenSize {
			get {
				// Computed once and cached; the cache is never cleared here, so later monitor
				// changes are not picked up by this property. An empty result, such as when no
				// screens are reported, is recomputed on every call.
				if (_totalVirtualSceenSize.IsEmpty) {
					// The bounds start at the origin, so the union always includes (0,0) even when
					// every working area lies on one side of it.
					float leftmostX = 0.0f;
					float topmostY = 0.0f;
					float rightmostX = 0.0f;
					float bottommostY = 0.0f;
					foreach (var screen in Eto.Forms.Screen.Screens) {
						leftmostX = Math.Min (screen.WorkingArea.Left, leftmostX);
						topmostY = Math.Min (screen.WorkingArea.Top, topmostY);
						rightmostX = Math.Max (screen.WorkingArea.Right, rightmostX);
						bottommostY = Math.Max(screen.WorkingArea.Bottom, bottommostY);
					}

					_totalVirtualSceenSize.Width = (int)(rightmostX - leftmostX);
					_totalVirtualSceenSize.Height = (int)(bottommostY - topmostY);
				}
				return _totalVirtualSceenSize;
			}
		}
		static internal System.Drawing.Size LargestScreenSize{
			get {
				// Cached after the first non-empty result, the same way as the total virtual
				// screen size.
				if (_largestScreenSize.IsEmpty) {
					_largestScreenSize.Width = _largestScreenSize.Height = 0;
					foreach (var screen in Eto.Forms.Screen.Screens) {
						_largestScreenSize.Width = (int)Math.Max(_largestScreenSize.Width, screen.WorkingArea.Width);
						_largestScreenSize.Height = (int)Math.Max(_largestScreenSize.Height, screen.WorkingArea.Height);
					}
				}
				return _largestScreenSize;
			}
		}

		/// <summary>
		/// Gets the screen rectangle of a control in global screen coordinates.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		static public Eto.Drawing.RectangleF ControlRectangleToScreen (this Control control)
		{
			// A null or disposed control yields an empty rectangle instead of throwing.
			if (null == control || control.IsDisposed) {
				return Eto.Drawing.RectangleF.Empty;
			}
			return control.RectangleToScreen (Eto.Drawing.RectangleF.FromSides (0.0f, 0.0f, control.Width, control.Height));
		}

		static internal string GetFileNameToWrite (RuiFile file)
		{
			if (file == null) {
				throw new ArgumentNullException ("file");
			}

			// The imported copy is named from the source file name plus the lowercased id, so two
			// sources with the same id still get separate files. Without a usable source name it
			// falls back to a "rui_" prefix.
			string sourceName = file.Source;
			if (!string.IsNullOrWhiteSpace(sourceName))
				sourceName = Path.GetFileNameWithoutExtension(sourceName);
			if (!string.IsNullOrWhiteSpace(sourceName))
				return Path.Combine(GetUiFolder(true), sourceName + "_" + file.Id.ToString().ToLower() + ".rui");
			return Path.Combine (GetUiFolder (true), "rui_" + file.Id.ToString ().ToLower () + ".rui");
		}

		/// <summary>
		/// Gets the folder where Rui files are imported and searched for.
		/// </summary>
		/// <param name="createIfNotExists">true if the folder must be created if it doesn't exist.</param>
		static internal string GetUiFolder (bool createIfNotExists)
		{
			// Passing createIfNotExists down means the settings and scheme folders are created
			// before the subfolder below them.
			string ruiFileFolder = Path.Combine (GetRoamingProfileFolder (true, createIfNotExists), "imported_rui_files");
			if (createIfNotExists) {
				CreateDirectoryIfNotExists (ruiFileFolder);
			}
			return ruiFileFolder;
		}

		/// <summary>
		/// Gets the eRhino settings folder, which may include the current scheme name.
		/// </summary>
		/// <param name="includeCurrentSchemeName">true if the current scheme name is appended to the folder path.</param>
		/// <param name="createIfNotExists">true if the folder must be created if it doesn't exist.</param>
		static internal string GetRoamingProfileFolder (bool includeCurrentSchemeName, bool createIfNotExists)
		{
			// This is based off of eRhino's CConfigFile::Folder() from ERhino's config_file.cpp,
			// arranged to reside on sink (i.e. .Net wrappers).
			string setting_folder = GetRhinoSettingsFolder ();
			if (createIfNotExists) {
				CreateDirectoryIfNotExists (setting_folder);
			}
			if (includeCurrentSchemeName) {
				// The scheme path is appended only when it is not blank, so schemes get their own
				// subfolder and the default uses the settings folder itself.
				string scheme_regpath = Rhino.PlugInSettings.GetRhinoSchemeRegistryPath ();
				if (!string.IsNullOrWhiteSpace (scheme_regpath)) {
					setting_folder = Path.Combine (setting_folder, scheme_regpath);
					if (createIfNotExists) {
						CreateDirectoryIfNotExists (setting_folder);
					}
				}
			}
			return setting_folder;
		}

		/// <summary>
		/// Gets the Rhino settings folder.
		/// </summary>
		static internal string GetRhinoSettingsFolder ()
		{
			return Rhino.PlugIns.PlugIn.SettingsDirectoryHelper (true, null, Rhino.RhinoApp.CurrentRhinoId);
		}

		/// <summary>
		/// Create a directory if it doesn't already exist.
		/// </summary>
		/// <param name="directory">The directory to test and create if it doesn't exist.</param>
		static internal void CreateDirectoryIfNotExists (string directory)
		{
			// Failures are swallowed after being passed to DumpException, so callers must not
			// assume the folder exists afterwards.
			try {
				if (!System.IO.Directory.Exists(directory)) {
					System.IO.Directory.CreateDirectory(directory);
				}
			}
			catch (Exception ex) {
				DumpException (ex);
			}
		}

		static internal bool DeleteFile (string fileName, bool quietly)
		{
			// A blank name or missing file returns false with no message, the same as a failed
			// delete.
			if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName)) {
				return false;
			}
			try {
				File.Delete(fileName);
			} catch (Exception ex) {
				if (!quietly) {
					Dialogs.ShowMessage (string.Format(Localization.LocalizeString("Unable to delete file\"{0}\"\n\nException: {1}", Assembly), fileName, ex.Message),
						Localization.LocalizeString("Error Deleting File", Assembly),
						ShowMessageButton.OK, ShowMessageIcon.Warning);
				}
				// The exception chain is echoed to the command window only when the user was also
				// shown the message box.
				DumpException (ex, !quietly);
				return false;
			}
			return true;
		}

		static internal void DumpException (Exception exception)
		{
			DumpException (exception, false);
		}

		static internal void DumpException (Exception exception, bool echoToCommandWindow)
		{
			// Walks the whole inner-exception chain. When echoToCommandWindow is false nothing is
			// written.
			for (var ex = exception; null != ex; ex = ex.InnerException) {
				if (echoToCommandWindow) {
					Rhino.RhinoApp.WriteLine (ex.Message);
					Rhino.RhinoApp.WriteLine (ex.StackTrace);
				}
			}
		}

		static internal bool IsPanelFactoryId (Guid panelId)
		{
			return null != TabPanels.Definition (panelId) || null != PanelSystem.Definition (panelId);
		}

		static internal TabPanelCollection GetCollection (Control control)
		{
			var collectionControl = GetCollectionControl (control);
			return collectionControl?.Controller;
		}

		static internal TabPanelCollectionControl GetCollectionControl (Control control)
		{
			// Walks up the parent chain from the control itself, returning the nearest enclosing
			// collection control, or null if there is none.
			for (var testControl = control; null != testControl; testControl = testControl.Parent)
			{
				var collectionControl = testControl as TabPanelCollectionControl;
				if (null != collectionControl)
				{
					return collectionControl;
				}
			}
			return null;
		}

		static internal bool IsAnalysisOrCorePanelId (Guid id)
		{
			return IsAnalysisModeId (id) || IsCorePanel (id);
		}

		static private bool IsAnalysisModeId (Guid id)
		{
			return (UnsafeNativeMethods.RHC_DockBar_IsAnalysisDockBar (id));
		}

		static private bool IsCorePanel (Guid id)
		{
			return (UnsafeNativeMethods.RHC_IsCoreRhinoPanelId (id));
		}

		static internal bool IsAnalysisModeId (TabPanelDockBar dockBar)
		{
			// Passes for core panels as well as analysis dock bars, despite the name.
			return null != dockBar && IsAnalysisOrCorePanelId (dockBar.Id);
		}

		static internal string GetRuiFileAlias(RuiFile file)
		{
			if (ToolbarSettings.UseNewToolbars) {
				return file?.Alias;
			}

			string name = file?.Source;
			if(string.IsNullOrWhiteSpace(name)){
				return Localization.LocalizeString("Unnamed", typeof(TabPanelUtilities).Assembly);
			}
			if (name.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))	{
				// Four characters are removed for ".rui", matched without regard to case.
				name = file.Source.Substring(0, name.Length - 4);
			}
			// A dotted name is only cut to its last segment when the file has an assembly, because
			// such sources are treated as dotted resource names. The index must be greater than
			// zero, so a name that begins with the separator is kept whole.
			int index = (null == file.Assembly ? -1 : name.LastIndexOf('.')); // Might not be able to see assembly from this app domain
			if (0 < index) {
				return name.Substring (index + 1);
			}
			// Forward slashes are tried before backslashes, so for a mixed path only the part
			// after the last forward slash is cut, and a backslash left in it stays.
			index = name.LastIndexOf ('/');
			if (0 < index) {
				return name.Substring (index + 1);
			}
			index = name.LastIndexOf ('\\');
			return (0 < index ? name.Substring (index + 1) : name);
		}

		/// <summary>
		/// Opens a dialog allowing a user to select an SVG file for importing.
		/// </summary>
		/// <param name="owner">The parent control. Supply null to use the main Rhino window as the parent.</param>
		/// <param name="title">The title of the Open File dialog. Supply null to use the default title.</param>
		/// <param name="defaultFileName">A defaulf file name for the Open File dialog.</param>
		/// <param name="fileName">Received the file name selected by the user.</param>
		/// <returns></returns>
		static public bool GetOpenSvgFileName(Eto.Forms.Control owner, string title, string defaultFileName, out string fileName)
		{
			title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString ("SVG File to Import", Assembly) : title;
			var dialog = new Eto.Forms.OpenFileDialog {
				Title = title,
			};
			if (!string.IsNullOrWhiteSpace (defaultFileName)) {
				dialog.FileName = defaultFileName;
			}
			dialog.Filters.Add (
				new FileFilter(Localization.LocalizeString ("Scalable Vector Graphics (*.svg)", Assembly), new[] { ".svg" }));
			dialog.CurrentFilterIndex = 0;

			// ShowDialog(owner) throws invalid cast on winforms and exception on OSX if owner is a panel.
			Eto.Forms.Panel panelOwner = owner as Eto.Forms.Panel;
			// A panel with no parent window stays the owner; only on macOS is it then dropped.
			if (null != panelOwner && null != panelOwner.ParentWindow) {
				owner = panelOwner.ParentWindow;
			}
			// On macOS the dialog is always shown without an owner; elsewhere a missing owner
			// falls back to the main window.
			if (Rhino.Runtime.HostUtils.RunningOnOSX)	{
				owner = null;
			}	else if(null == owner)	{
				owner = Rhino.UI.RhinoEtoApp.MainWindow;
			}
			bool result = (DialogResult.Ok == dialog.ShowDialog (owner));
			if (result) {
				fileName = GetFileName (dialog, "svg");
			}	else {
				fileName = null;
			}
			return result;
		}

		/// <summary>
		/// Opens a dialog allowing a user to select an SVG file for exported.
		/// </summary>
		/// <param name="owner">The parent control. Supply null to use the main Rhino window as the parent.</param>
		/// <param name="includePng">true to optionally allow selecting a png file.</param>
		/// <param name="title">The title of the open file dialog. Supply null to use the default title.</param>
		/// <param name="defaultFileName">A defaulf file name for the Open File dialog.</param>
		/// <param name="fileName">Received the file name selected by the user.</param>
		/// <returns></returns>
		static public bool GetSaveSvgFileName(Eto.Forms.Control owner, bool includePng, string title, string defaultFileName, out string fileName)
		{
			title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString("Export Image File", Assembly) : title;
			var dialog = new Eto.Forms.SaveFileDialog {
				Title = title,
			};
			if (!string.IsNullOrWhiteSpace(defaultFileName)) {
				dialog.FileName = defaultFileName;
			}
			dialog.Filters.Add(
				new FileFilter(Localization.LocalizeString("Scalable Vector Graphics (*.svg)", Assembly), new[] { ".svg" }));
			if (includePng) {
				dialog.Filters.Add(
					new FileFilter(Localization.LocalizeString("Portable Network Graphics (*.png)", Assembly), new[] { ".png" }));
			}
			dialog.CurrentFilterIndex = 0;

			// ShowDialog(owner) throws invalid cast on winforms and exception on OSX if owner is a panel.
			Eto.Forms.Panel panelOwner = owner as Eto.Forms.Panel;
			if (null != panelOwner && null != panelOwner.ParentWindow) {
				owner = panelOwner.ParentWindow;
			}
			if (Rhino.Runtime.HostUtils.RunningOnOSX)	{
				owner = null;
			}	else if(null == owner)	{
				owner = Rhino.UI.RhinoEtoApp.MainWindow;
			}
			bool result = (DialogResult.Ok == dialog.ShowDialog (owner));
			if (result) {
				// The svg extension is appended only when the name matches no filter extension, so
				// a chosen ".png" name is kept as it is.
				fileName = GetFileName (dialog, "svg");
			}	else {
				fileName = null;
			}
			return result;
		}

		/// <summary>
		/// Opens a dialog allowing a user to select a container definition file, ".rhc" to export.
		/// </summary>
		/// <param name="owner">The parent control. Supply null to use the main Rhino window as the parent.</param>
		/// <param name="defaultFileName">A defaulf file name for the Open File dialog.</param>
		/// <param name="fileName">Received the file name selected by the user.</param>
		/// <returns></returns>
		static public bool GetSaveContainerFileName (Eto.Forms.Control owner, string defaultFileName, out string fileName)
		{
			var title = Localization.LocalizeString ("Export Container Definition", Assembly);
			var dialog = new Eto.Forms.SaveFileDialog {
				Title = title
			};
			if (!string.IsNullOrWhiteSpace (defaultFileName)) {
				dialog.FileName = defaultFileName;
			}
			dialog.Filters.Add (GetContainerFileFilter ());

			dialog.CurrentFilterIndex = 0;

			// ShowDialog(owner) throws invalid cast on winforms and exception on OSX if owner is a panel.
			Eto.Forms.Panel panelOwner = owner as Eto.Forms.Panel;
			if (null != panelOwner && null != panelOwner.ParentWindow) {
				owner = panelOwner.ParentWindow;
			}
			if (Rhino.Runtime.HostUtils.RunningOnOSX)	{
				owner = null;
			}	else if(null == owner)	{
				owner = Rhino.UI.RhinoEtoApp.MainWindow;
			}
			bool result = (DialogResult.Ok == dialog.ShowDialog (owner));
			if (result) {
				fileName = GetFileName (dialog, "rhc");
			} else {
				fileName = null;
			}
			return result;
		}

		/// <summary>
		/// Opens a dialog allowing a user to select a container definition file, ".rhc", to import.
		/// </summary>
		/// <param name="owner">The parent control. Supply null to use the main Rhino window as the parent.</param>
		/// <param name="defaultFileName">A defaulf file name for the Open File dialog.</param>
		/// <param name="fileName">Received the file name selected by the user.</param>
		/// <returns></returns>
		static public bool GetOpenContainerFileName (Eto.Forms.Control owner, string defaultFileName, out string fileName)
		{
			var title = Localization.LocalizeString ("Container Definition to Import", Assembly);
			var dialog = new Eto.Forms.OpenFileDialog {
				Title = title
			};
			if (!string.IsNullOrWhiteSpace (defaultFileName)) {
				dialog.FileName = defaultFileName;
			}
			dialog.Filters.Add (GetContainerFileFilter ());
			dialog.CurrentFilterIndex = 0;

			// ShowDialog(owner) throws invalid cast on winforms and exception on OSX if owner is a panel.
			Eto.Forms.Panel panelOwner = owner as Eto.Forms.Panel;
			if (null != panelOwner && null != panelOwner.ParentWindow) {
				owner = panelOwner.ParentWindow;
			}
			if (Rhino.Runtime.HostUtils.RunningOnOSX)	{
				owner = null;
			}	else if(null == owner)	{
				owner = Rhino.UI.RhinoEtoApp.MainWindow;
			}
			bool result = (DialogResult.Ok == dialog.ShowDialog (owner));
			if (result) {
				fileName = GetFileName (dialog, "rhc");
			} else {
				fileName = null;
			}
			return result;
		}

		static private FileFilter GetContainerFileFilter ()
		{
			return new FileFilter (Localization.LocalizeString("Container Definition (*.rhc)", Assembly), new[] {
				".rhc"
			});
		}

		static private string GetFileName(Eto.Forms.FileDialog dialog, string defaultExtensionWithoutDot)
		{
			var fileName = dialog.FileName;
			if (string.IsNullOrWhiteSpace(fileName)) {
				return null;
			}
			foreach (FileFilter filter in dialog.Filters){
				foreach (string ex in filter.Extensions) {
					// Wildcard extensions are skipped so that an "all files" style filter never
					// counts as a match. The comparison ignores case, so "A.SVG" is kept
					// unchanged.
					if (!ex.StartsWith("*") && fileName.EndsWith(ex, StringComparison.OrdinalIgnoreCase)) {
						return fileName;
					}
				}
			}
			// For example, "icon" becomes "icon.svg", while "icon.svg" is returned as it is.
			return fileName + "." + defaultExtensionWithoutDot;
		}

	}
}
