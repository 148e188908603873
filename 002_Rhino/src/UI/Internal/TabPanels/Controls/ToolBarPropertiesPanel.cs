/*
 * Provides a panel for editing a toolbar's name, button display style, light and dark preview
 * images, and sidebar reference. The panel's controls bind two-way to a PropertiesViewModel held
 * as its DataContext. The view model is built either from a file controller, for a new toolbar, or
 * from an existing toolbar controller. ApplyChangesForToolbar writes the edited values back to the
 * toolbar and its file's icon table. The sidebar buttons change the view model's Sidebar, which
 * refreshes the bound link text.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.Collections;
using Rhino.UI.Internal.RuiIo;
using Rhino.Resources;
using System.Collections.Generic;
using System;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class ToolBarPropertiesPanel : Panel
  {
    /// <summary>
    /// A single instance holds both the light and the dark preview buttons. It is created on first
    /// use so that both table cells come from the same object.
    /// </summary>
    PreviewSplitButtons _splitButton;

    public ToolBarPropertiesPanel(ToolBarFileController file)
    {
      DataContext = new PropertiesViewModel(file, null);
      Content = CreateToolBarPropertiesControls();
    }

    public ToolBarPropertiesPanel(ToolBarController controller)
    {
      DataContext = new PropertiesViewModel(controller);
      Content = CreateToolBarPropertiesControls();
    }

    /// <summary>
    /// The cast gives null if DataContext has been replaced by some other type.
    /// </summary>
    internal PropertiesViewModel ViewModel => this.DataContext as PropertiesViewModel;

    private Control NewSeparator(string text)
    {
      return new TableRow(
        new TableCell(
          new LabelSeparator { Text = text },
          true));
    }

    RhinoTableLayout CreateToolBarPropertiesControls()
    {
      TextBox textBox = new TextBox();
      textBox.TextBinding.BindDataContext<PropertiesViewModel>(m => m.ToolBarName, DualBindingMode.TwoWay);
      textBox.BindDataContext(c => c.Enabled, (NewToolBarDialogViewModel m) => m.EnableToolBarName, DualBindingMode.TwoWay);
      // The indented block contains only the name row. It is wrapped in a full-width cell so it
      // lines up with the preview and style sections below it.
      RhinoIndentedTableLayout layout1 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          { new TableRow (Localization.LocalizeString("Name:", this, 2590), new TableCell (textBox, true))}
        }
      };
      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          { new TableRow(new TableCell(layout1, true)) },
          CreatePreviewControls(),
          CreateIndentedControls(),
          null
        }
      };
      return layout;
    }

    Control CreatePreviewControls()
    {
      RhinoIndentedTableLayout layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          { new TableRow(CreateBitmapButton(false), CreateBitmapButton(true), null) }
        }
      };
      return layout;
    }

    /// <summary>
    /// The split button is built with the view model current at this point. This works because both
    /// constructors set DataContext before building the controls.
    /// </summary>
    TableCell CreateBitmapButton(bool darkMode)
    {
      if (_splitButton == null)
      {
        _splitButton = new PreviewSplitButtons(this, ViewModel);
      }
      return new TableCell(darkMode ? _splitButton.DarkButton : _splitButton.LightButton);
    }


    Control CreateIndentedControls()
    {
      // The radio list's selected value tracks ItemDisplayStyle both ways, so a user choice
      // changes the view model immediately.
      var radioList = TabPanelControls.CreateItemDisplayStyleRadioList();
      radioList.SelectedValueBinding.BindDataContext<PropertiesViewModel>(m => m.ItemDisplayStyle, DualBindingMode.TwoWay);

      RhinoIndentedTableLayout layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          NewSeparator(Localization.LocalizeString("Toolbar button appearance", this, 2591)),
          radioList,  
          NewSeparator(Localization.LocalizeString("Sidebar", this, 2592)),
          CreateSidebarControls(),          
          null
        }
      };
      return layout;
    }

    Control CreateSidebarControls()
    {
      ImageButton clear = TabPanelControls.CreateImageButton(ResourceIds.UnlinkSvg, Localization.LocalizeString("Remove sidebar reference", this, 2021), OnClearSidebarClick);
      string text = Localization.LocalizeString("Add or change sidebar reference", this, 2593);
      ImageButton button = TabPanelControls.CreateImageButton(ResourceIds.LinkSvg, text, OnSidebarClick);
      // The link text comes from SidebarName, which updates when Sidebar changes because that
      // setter also raises a change for SidebarName. Clicking the link or the link button opens
      // the same browser.
      HyperLink link = TabPanelControls.CreateHyperlink(text, Binding.Property<PropertiesViewModel, string>(m => m.SidebarName), OnSidebarClick);

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow(clear, button, new TableCell(link, true))
        }
      };
      return layout;
    }

    void OnSidebarClick(object sender, EventArgs e)
    {
      // The current sidebar is passed as the initial selection. Only the first selected collection
      // is used, and only when the browser reports success.
      var result = TabPanelBrowser.Select(Localization.LocalizeString("Select Container For Sidebar", this, 2594), ParentWindow, ViewModel.Sidebar, false, out var selected);
      if (result == Result.Success)
      {
        ViewModel.Sidebar = selected[0];
      }
    }

    void OnClearSidebarClick(object sender, EventArgs e)
    {
      ViewModel.Sidebar = null;
    }

    /// <summary>
    /// Holds the edited values apart from the toolbar until ApplyChangesForToolbar copies them
    /// across. Until then the toolbar itself stays unchanged.
    /// </summary>
    internal class PropertiesViewModel : PreviewImageViewModel
    {
      ToolBarController _toolbar;
      string _toolBarName;
      bool _enableToolBarName = true;
      ItemDisplayStyle _displayStyle;
      TabPanelCollection _sidebar;

      /// <summary>
      /// Without an existing toolbar item, the name is generated unique within the file, and the
      /// style, sidebar and bitmap keep their defaults.
      /// </summary>
      public PropertiesViewModel(ToolBarFileController file, ToolBarTabPanelCollectionItem toolBarCollectionItem)
        : base(file)
      {
        _toolbar = toolBarCollectionItem?.ToolBar;
        if (_toolbar == null)
        {
          _toolBarName = file.ToolBars.MakeToolBarNameUnique(null);
        }
        else
        {
          _toolBarName = toolBarCollectionItem.LocalizedText;
          _sidebar = toolBarCollectionItem.SideBarCollection;
          _displayStyle = _toolbar.ItemDisplayStyle;
          _bitmapId = _toolbar.BitmapId;
        }
      }

      /// <summary>
      /// A null controller leaves name, style and bitmap at their defaults. In that case
      /// ApplyChangesForToolbar does nothing.
      /// </summary>
      public PropertiesViewModel(ToolBarController toolbarController)
        : base(toolbarController)
      {
        _toolbar = toolbarController;
        if (_toolbar != null)
        {
          _toolBarName = _toolbar.Text.Text;
          _displayStyle = _toolbar.ItemDisplayStyle;
          _bitmapId = _toolbar.BitmapId;
        }
      }

      public bool EnableToolBarName
      {
        get => _enableToolBarName;
        set => SetProperty(value, ref _enableToolBarName);
      }
      public string ToolBarName
      {
        get { return _toolBarName; }
        set { SetProperty(value, ref _toolBarName); }
      }

      public ItemDisplayStyle ItemDisplayStyle
      {
        get { return _displayStyle; }
        set { SetProperty(value, ref _displayStyle); }
      }

      public string SidebarName
      {
        get { return _sidebar?.Name; }
      }

      public TabPanelCollection Sidebar
      {
        get { return _sidebar; }
        set
        {
          // Reference comparison avoids raising change notifications when the same collection is
          // assigned again.
          if (!ReferenceEquals(_sidebar, value))
          {
            _sidebar = value;
            RaisePropertyChanged(nameof(Sidebar));
            RaisePropertyChanged(nameof(SidebarName));
          }
        }
      }

      /// <summary>
      /// The name and display style are always copied. Image data is written only when it was
      /// changed. If no icon exists for BitmapId, a new one is added and the toolbar points to its
      /// id. Otherwise the existing icon is changed in place, and the file and icon table are
      /// flagged as modified only when Modify reports a change.
      /// </summary>
      public void ApplyChangesForToolbar()
      {
        if (_toolbar != null)
        {
          _toolbar.TextString = ToolBarName;
          _toolbar.ItemDisplayStyle = ItemDisplayStyle;
          if (IsImageModified)
          {
            var vector = _toolbar.FileController.Icons.GetItem(BitmapId);
            if (vector == null)
            {
              var addedVector = _toolbar.FileController.Icons.TryAdd(this);
              if (null != addedVector)
              {
                _toolbar.BitmapId = addedVector.Id;
              }
            }
            else
            {
              if (vector.Modify(this))
              {
                _toolbar.FileController.Modified = true;
                _toolbar.FileController.Icons.Modified = true;
              }
            }
          }
        }
      }
    }
  }
}
