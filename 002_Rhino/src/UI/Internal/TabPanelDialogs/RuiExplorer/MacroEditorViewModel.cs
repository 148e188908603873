/*
 * View model for a single ToolbarMacro. MacroScript reads and writes the macro's Script, and
 * GrasshopperScriptPath rewrites that script as a Grasshopper open command.
 */
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class MacroEditorViewModel : SimpleViewModel
{
	private ToolbarMacro PrivateContext { get; set; }

	public ToolbarMacro Context
	{
		get
		{
			return PrivateContext;
		}
		set
		{
			// Setting a different macro raises change events for each dependent property so bound
			// controls re-read them. Setting the same macro raises nothing.
			if (PrivateContext != value)
			{
				PrivateContext = value;
				RaisePropertyChanged("Context");
				RaisePropertyChanged("MacroScript");
				RaisePropertyChanged("MacroIsMacro");
				RaisePropertyChanged("MacroIsPythonScript");
				RaisePropertyChanged("MacroIsGrasshopperFile");
			}
		}
	}

	public bool MacroIsMacro { get; set; }

	public bool MacroIsPythonScript { get; set; }

	public bool MacroIsGrasshopperFile { get; set; }

	public string MacroScript
	{
		get
		{
			// With no macro, reads give an empty string and writes are dropped.
			return Context?.Script ?? string.Empty;
		}
		set
		{
			if (Context != null)
			{
				Context.Script = value;
			}
		}
	}

	public string GrasshopperScriptPath
	{
		set
		{
			// For example, C:\a.gh becomes -GrasshopperOpen "C:\a.gh".
			MacroScript = "-GrasshopperOpen \"" + value + "\"";
		}
	}

	public MacroEditorViewModel()
	{
	}

	public void ChooseNewGhFile()
	{
	}
}
