/*
 * Panel for editing a toolbar macro's script, with a MacroEditorViewModel as its data context.
 * Each text area it creates binds its Text to the view model's MacroScript, so they all show and
 * edit the same script. ChooseNewGhFile lets the user pick a Grasshopper file and hands the path
 * to the view model, which turns it into an open-file macro.
 */
using System;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

using Rhino.UI.Internal.Extensions;
using Eto.Drawing;
using Eto.Forms;
using Eto;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
internal sealed class MacroEditor : Panel
{
	public MacroEditorViewModel Model => base.DataContext as MacroEditorViewModel;

	public MacroEditor()
	{
		base.DataContext = new MacroEditorViewModel();
		InitializeComponent();
	}

	public void InitializeComponent()
	{
		TabControl tabControl = new TabControl();
		tabControl.Pages.Add(CreateMacroPage());
		tabControl.Pages.Add(CreatePythonPage());
		tabControl.Pages.Add(CreateGrasshopperPage());
		base.Content = GetTextArea();
	}

	private TabPage CreateMacroPage()
	{
		return new TabPage
		{
			Text = "Macro",
			Content = GetTextArea()
		};
	}

	/// <summary>
	/// Returns a new TextArea on each call. Tabs and returns are typed into the script, and drops,
	/// text replacements and spell check are off so the text stays as typed.
	/// </summary>
	private static TextArea GetTextArea()
	{
		TextArea textArea = new TextArea
		{
			AcceptsReturn = true,
			AcceptsTab = true
		};
		textArea.AllowDrop = false;
		textArea.TextAlignment = TextAlignment.Left;
		textArea.TextReplacements = TextReplacements.None;
		textArea.SpellCheck = false;
		TextArea textControl = textArea;
		textControl.BindDataContext((TextArea t) => t.Text, (MacroEditorViewModel m) => m.MacroScript);
		return textControl;
	}

	private TabPage CreatePythonPage()
	{
		return new TabPage
		{
			Text = "Python",
			Content = GetTextArea()
		};
	}

	private void OpenScriptEditor(object sender, EventArgs e)
	{
	}

	private TabPage CreateGrasshopperPage()
	{
		return new TabPage
		{
			Text = "Grasshopper",
			Content = GetTextArea()
		};
	}

	public void ChooseNewGhFile(object a, EventArgs __)
	{
		// The dialog starts in the folder of the current script text. If that text gives no
		// directory the Uri constructor accepts, an empty one for example, the dialog starts on
		// the Desktop instead.
		Uri directory;
		try
		{
			directory = new Uri(System.IO.Path.GetDirectoryName(Model.MacroScript) ?? string.Empty);
		}
		catch
		{
			directory = new Uri(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
		}
		// Two filters share one label, one for .gh and one for .ghx. Index 0 makes .gh the first
		// choice.
		OpenFileDialog openFileDialog = new OpenFileDialog
		{
			Directory = directory,
			Filters = 
			{
				new FileFilter("Grasshopper Script", "*.gh"),
				new FileFilter("Grasshopper Script", "*.ghx")
			},
			CurrentFilterIndex = 0,
			MultiSelect = false
		};
		if (openFileDialog.ShowDialog(this) == DialogResult.Ok)
		{
			Model.GrasshopperScriptPath = openFileDialog.FileName;
		}
	}
}
