using System;
using System.IO;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Controls;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Provide images for tutorials
  /// </summary>
  class TutorialsImages
  {
    readonly System.Collections.Generic.Dictionary<string, Eto.Drawing.Image> m_icons = new System.Collections.Generic.Dictionary<string, Eto.Drawing.Image>();
    /// <summary>
    /// Every icon is requested at 16x16; unknown extensions fall back to the default tutorials
    /// icon, and the result may still be null if the resource is absent.
    /// </summary>
    Eto.Drawing.Image LoadIconFromResource(string filename)
    {
      var ext = Path.GetExtension(filename);
      Eto.Drawing.Icon rc = null;
      var asset_icons = Rhino.Resources.Assets.Rhino.Eto.Icons;
      var size = new Size(16, 16);
      if (string.IsNullOrEmpty(ext))
        rc = asset_icons.TryGet(ResourceIds.TutorialsDefaultPanelIco, size);
      else if (ext.Equals(".3dm", StringComparison.OrdinalIgnoreCase))
        rc = asset_icons.TryGet(ResourceIds.RhinoDocIco, size);
      else if (ext.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
        rc = asset_icons.TryGet(ResourceIds.FileTypePdfIco, size);
      else if (ext.Equals(".png", StringComparison.OrdinalIgnoreCase) ||
        ext.Equals(".bmp", StringComparison.OrdinalIgnoreCase) ||
        ext.Equals(".jpg", StringComparison.OrdinalIgnoreCase) ||
        ext.Equals(".gif", StringComparison.OrdinalIgnoreCase) ||
        ext.Equals(".tif", StringComparison.OrdinalIgnoreCase))
        rc = asset_icons.TryGet(ResourceIds.FileTypeBitmapIco, size);
      else
        rc = asset_icons.TryGet(ResourceIds.TutorialsDefaultPanelIco, size);
      return rc;
    }

    /// <summary>
    /// Given a local or URL file name, return the appropriate icon
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public Eto.Drawing.Image IconFromFilename(string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return null;
      var ext = Path.GetExtension(filename);
      // Files without an extension get no icon here, even though LoadIconFromResource has a
      // default for that case.
      if (string.IsNullOrWhiteSpace(ext))
        return null;
      ext = ext.ToUpperInvariant();
      // Cache is keyed by upper-cased extension, so "a.PNG" and "b.png" share one entry; null
      // icons from a failed lookup are cached too and never retried.
      if (!m_icons.ContainsKey(ext))
      {
        var icon = LoadIconFromResource(filename);
        m_icons.Add(ext, icon);
      }
      return m_icons[ext];
    }
  }

  /// <example>
  /// <code source='Examples\Cs\DialogPanels\TutorialsPanel.cs' region='cs_registered_panel' lang='cs'/>
  /// <code source='Examples\Cs\DialogPanels\TutorialsPanel.cs' region='cs_TutorialsPanel' lang='cs'/>
  /// <code source='Examples\Py\DialogPanels\TutorialsPanel.py' lang='py'/>
  /// <code source='Examples\Vb\DialogPanels\TutorialsPanel.vb' region='vb_registered_panel' lang='vb'/>
  /// <code source='Examples\Vb\DialogPanels\TutorialsPanel.vb' region='vb_TutorialsPanel' lang='vb'/>
  /// </example>
  [Guid("8FA84EFF-1DA5-4788-A983-E1EC3785E6A8")]
  public class TutorialsPanel : Panel, UI.IPanel
  {
    bool m_parse_called;

    class ProgressPanel : Panel
    {
      public ProgressPanel()
      {
        var lbl = new Label();
        lbl.TextBinding.BindDataContext((TutorialsViewModel m) => m.ProgressMessage);

        var percentLabel = new Label();
        percentLabel.TextBinding.BindDataContext((TutorialsViewModel m) => m.ProgressValueString);

        var progress = new ProgressBar();
        progress.BindDataContext(c => c.Value, (TutorialsViewModel m) => m.ProgressValue);

        var cancelButton = new Button { Text = Localization.LocalizeString("Cancel", 269) };
        // The cancel action goes through the inherited data context, so this panel must share the
        // TutorialsPanel view model for the button to work.
        cancelButton.Click += (sender, e) => (DataContext as TutorialsViewModel).CancelDownload();

        var layout = new TableLayout
        {
          Padding = 4,
          Spacing = new Size(4, 2),
          Rows =
            {
              lbl, progress, cancelButton
            },
        };
        Content = layout;
      }
    }

    ProgressPanel Progress { get; } = new ProgressPanel();


    /// <summary>The unique ID for this panel.</summary>
    public static Guid Id => typeof(TutorialsPanel).GUID;

#pragma warning disable 1591

    /// <exception cref="System.Runtime.InteropServices.ExternalException">
    /// Thrown when the panel cannot be registered.
    /// </exception>
    /// <example>
    /// <code source='Examples\Cs\DialogPanels\TutorialsPanel.cs' region='cs_registered_panel' lang='cs'/>
    /// <code source='Examples\Vb\DialogPanels\TutorialsPanel.vb' region='vb_registered_panel' lang='vb'/>
    /// </example>
    public static void Register()
    {
      Type panel_type = typeof(TutorialsPanel);
      // Registered as a system panel under the localized "Tutorials" caption; the panel type's
      // Guid attribute supplies its Id.
      Core.Register(panel_type, Localization.LocalizeString("Tutorials", 268), (ResourceIds.Tabs_TabTutorialsSvg), PanelType.System);
    }
    TutorialsViewModel ViewModel => DataContext as TutorialsViewModel;
    
    /// <example>
    /// <code source='Examples\Cs\DialogPanels\TutorialsPanel.cs' region='cs_TutorialsPanel' lang='cs'/>
    /// <code source='Examples\Py\DialogPanels\TutorialsPanel.py' lang='py'/>
    /// <code source='Examples\Vb\DialogPanels\TutorialsPanel.vb' region='vb_TutorialsPanel' lang='vb'/>
    /// </example>
    public TutorialsPanel()
    {
      // DataContext must be set before InitControls, which reads ViewModel to bind the tree and
      // progress panel.
      DataContext = new TutorialsViewModel();
      InitControls();
    }

    void InitControls()
    {
      var tree = new TreeGridView { ShowHeader = false, Border = BorderType.None };
      tree.Columns.Add(new GridColumn
      {
        Editable = false,
        DataCell = new ImageTextCell
        {
          TextBinding = Binding.Property((TutorialItem m) => m.Description),
          ImageBinding = Binding.Property((TutorialItem m) => m.Image),
        }
      });
      tree.BindDataContext(c => c.Enabled, (TutorialsViewModel m) => m.TopicsSelectable);
      // Bound directly to the view model instance created in the constructor, so replacing
      // DataContext later does not rebind the topic list.
      tree.Bind(c => c.DataStore, ViewModel, m => m.Topics);
      tree.MouseDoubleClick += (sender, args) =>
      {
        // Selection is stored even when topics are disabled, but a file is opened only while
        // TopicsSelectable is true, e.g. not during a download.
        ViewModel.SelectedTutorialItem = (TutorialItem)tree.SelectedItem;
        if (ViewModel.TopicsSelectable)
          ViewModel.OpenSelectedFile();
      };
      // The progress row is hidden or shown by ShowProgress; the tree row takes the remaining
      // height.
      Progress.Bind(c => c.Visible, ViewModel, m => m.ShowProgress);

      Content = new RhinoPanelTableLayout
      {
        Rows =
        {
          Progress,
          new TableRow(tree) { ScaleHeight = true },
        }
      };
    }
#pragma warning restore 1591

    /// <summary>
    /// Do not call this function.
    /// </summary>
    /// <param name="documentSerialNumber">The serial number of the document.</param>
    /// <param name="reason">The reason for opening this tab.</param>
    /// <since>5.0</since>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      // Topics are populated only on the first show; later shows of the panel keep the existing
      // list.
      if (m_parse_called)
        return;
      ViewModel?.PopulateTopics();
      // Set after PopulateTopics so a null view model still marks the panel as parsed.
      m_parse_called = true;
    }
    /// <summary>
    /// Do not call this function.
    /// </summary>
    /// <param name="documentSerialNumber">The serial number of the document.</param>
    /// <param name="reason">The reason for closing this tab.</param>
    /// <since>5.0</since>
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) { }

    /// <summary>
    /// Do not call this function.
    /// </summary>
    /// <param name="documentSerialNumber">The serial number of the document.</param>
    /// <param name="onCloseDocument"></param>
    /// <since>5.0</since>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }
  }
}
