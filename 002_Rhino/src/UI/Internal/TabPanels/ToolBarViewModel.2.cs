/*
 * Presents a toolbar controller to the tab-panel UI: its display text, a tab-sized icon and
 * whether it is visible in Document. Setters raise a change notification on success and an
 * invalid-value notification on failure. The icon built from the preview or from bitmap resources
 * stays in _image until Dispose releases it, after which the next Image read builds it again.
 */
using System;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class ToolBarViewModel: ViewModel, IDisposable
  {
    public ToolBarViewModel(ToolBarController toolBar)
    {
      ToolBar = toolBar;
    }

    public override string ToString()
    {
      return Text;
    }

    public void Dispose()
    {
      _image?.Dispose();
      _image = null;
    }

    public string Text
    {
      get
      {
        // A blank toolbar name is shown as the localized fallback, so the getter never hands the
        // UI an empty or whitespace string.
        string text = ToolBar.Text.Text;
        if (string.IsNullOrWhiteSpace(text))
        {
          text = Localization.LocalizeString("unnamed", this, 2092);
        }
        return text;
      }
      set
      {
        RuiText ruiText = ToolBar.Text;
        if (string.IsNullOrWhiteSpace(value) || ruiText == null)
        {
          RaiseInvalidPropertyValue(nameof(Text));
          return;
        }
        // Ordinal comparison means a case-only edit, such as "Tools" to "tools", still counts as a
        // change and raises the notification.
        if (!string.Equals(ruiText.Text, value, StringComparison.Ordinal))
        {
          ToolBar.Text.Text = value;
          RaisePropertyChanged(nameof(Text));
        }
      }
    }

    Eto.Drawing.Icon _image;
    public Eto.Drawing.Icon Image
    {
      get
      {
        if (_image is null)
        {
          var toolBar = ToolBar;
          var toolBarController = toolBar?.FileController;
          if (toolBarController != null)
          {
            // Always cache svg files seperately to keep the theme correct.
            if (IO.RuiCache.GlobalInstance.TryGetRuiFile(toolBarController.FileId, out IO.RuiFile file)
              && file.TryGet(toolBar.Id, out IO.Structures.NewToolBar toolBarFile))
            {
              // The icon from the cached rui file is returned without being stored in _image, so
              // each read asks for it again with the current dark-mode flag.
              return toolBarFile.GetIconOrChildIcon(Drawing.TabIconSize.Height, Rhino.Runtime.HostUtils.RunningInDarkMode);
            }
            PreviewImage macro = new PreviewImage(toolBar);
            _image = macro.CreateImage(toolBarController, Drawing.TabIconSize.Width, Drawing.TabIconSize.Height, Rhino.Runtime.HostUtils.RunningInDarkMode);
          }
          if (_image is null)
          {
            // Reached when there is no file controller or the preview produced no image; the
            // toolbar's BitmapId resource is the last fallback.
            _image = ImageResources.CreateEtoIcon(ToolBar.BitmapId, Drawing.TabIconSize.Width, Drawing.TabIconSize.Height, Rhino.Runtime.HostUtils.RunningInDarkMode);
          }
        }
        return _image;
      }
    }

    public bool? Visible
    {
      get
      {
        var dockBar = TabPanelDockBars.FromToolBarId(ToolBar.FileId, ToolBar.Id);
        return dockBar != null && dockBar.Visible(Document);
      }
      set
      {
        // The getter never yields null, so a null value never equals it and falls through to the
        // hide branch, just like false.
        if (Visible == value)
          return;

        bool done = false;
        if (ToolBar != null)
        {
          if (value == true)
          {
            var dockBar = TabPanelDockBars.FromToolBarId(ToolBar.FileId, ToolBar.Id);
            if (dockBar == null)
            {
              // With no dock bar yet, the toolbar is opened from its file, and success means
              // ShowToolBar returned a non-null result.
              done = ToolBarFileController.ShowToolBar(Document, ToolBar.FileId, ToolBar.Id, true) != null;
            }
            else
            {
              done = TabPanelDockBars.Show(Document, dockBar.Id, true);
            }
          }
          else
          {
            var dockBar = TabPanelDockBars.FromToolBarId(ToolBar.FileId, ToolBar.Id);
            done = dockBar != null && TabPanelDockBars.Show(Document, dockBar.Id, false);
          }
        }
        if (done)
        {
          RaisePropertyChanged(nameof(Visible));
        }
        else
        {
          RaiseInvalidPropertyValue(nameof(Visible));
        }
      }
    }

    public ToolBarController ToolBar { get; }

    public Rhino.RhinoDoc Document { get; set; } = Rhino.RhinoDoc.ActiveDoc;
  }
}
