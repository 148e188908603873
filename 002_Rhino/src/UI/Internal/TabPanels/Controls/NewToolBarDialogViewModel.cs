/*
 * View model for the new-toolbar dialog. It extends the toolbar properties view model with a macro
 * collection, a macro that feeds the preview, a multi-selection of macros and the chosen library
 * file. The selection setter keeps only MacroViewModel items and raises change notifications for
 * the list and for both flags derived from it.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;
using System.Collections.Generic;
using static Rhino.UI.Internal.TabPanels.Drawing;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolBarDialogViewModel : ToolBarPropertiesPanel.PropertiesViewModel
  {
    internal DataStoreCollection<MacroViewModel> Macros { get; } = new DataStoreCollection<MacroViewModel>();
    private MacroViewModel _previewSourceMacro;
    private readonly List<MacroViewModel> _selectedMacroItems = new List<MacroViewModel>();
    private ToolBarFileViewModel _selectedFile;
    internal NewToolBarDialogViewModel(ToolBarFileController file) : base(file, null)
    {
    }
    public void UpdatePreviewBindings()
    {
      // Image properties are recomputed first so that listeners of the two notifications below
      // read the new light and dark images.
      UpdateImageProperties();
      RaisePropertyChanged(nameof(LightPreviewImage));
      RaisePropertyChanged(nameof(DarkPreviewImage));
    }


    public MacroViewModel PreviewSourceMacro
    {
      get => _previewSourceMacro;
      set => SetProperty(value, ref _previewSourceMacro);
    }

    internal IEnumerable<object> SelectedMacroItems
    {
      get => _selectedMacroItems;
      set
      {
        // Clearing first means a null value leaves an empty selection, so both flags become false.
        _selectedMacroItems.Clear();
        if (value != null)
        {
          foreach (var v in value)
          {
            if (v is MacroViewModel m)
            {
              _selectedMacroItems.Add(m);
            }
          }
        }
        RaisePropertyChanged("SelectedMacroItems");
        // The two flags are computed from the list and have no setters, so their bindings refresh
        // only through these notifications.
        RaisePropertyChanged("IsMacroSelected");
        RaisePropertyChanged("IsOneMacroSelected");
      }
    }
    internal bool IsMacroSelected => _selectedMacroItems?.Count > 0;
    internal bool IsOneMacroSelected => _selectedMacroItems?.Count == 1;

    /// <summary>
    /// The current file selection
    /// </summary>
    internal ToolBarFileViewModel SelectedFile
    {
      get => _selectedFile;
      set => SetProperty(value, ref _selectedFile);
    }

  }




}
