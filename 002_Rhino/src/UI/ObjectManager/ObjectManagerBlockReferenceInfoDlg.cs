using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.UI;
using Rhino.UI.Controls;

using static Rhino.UI.EtoExtensions;

namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Modal dialog like the count dialog, with an extra Used By column naming the definitions that
  /// contain each block.
  /// </summary>
  class ObjectManagerBlockReferenceInfoDlg : Dialog<bool>
  {
    private List<InstanceDefinition> m_blocks;

    private TreeGridView m_tree_grid_view;

    private Button m_button_copy;
    private Button m_button_save;
    private Button m_button_help;

    private Button m_button_close;

    // Flag to prevent event loop
    private bool m_events_enabled;

    /// <summary>
    /// Constructs the object manager block reference dialog. The dialog is used when the reference button is pressed.
    /// Shows where each selected block definition is used (i.e. in which block definition).
    /// </summary>
    /// <param name="blocks">The block instance definitions to display reference information about.</param>
    internal ObjectManagerBlockReferenceInfoDlg(ref List<InstanceDefinition> blocks)
    {
      // Dialog
      Resizable = true;
      WindowStyle = WindowStyle.Default;
      Result = false;
      Title = Localization.LocalizeString("Block Instance Info", 2788);
      MinimumSize = new Size(400, 150);
      // Initial size; SavePosition on closing stores the window placement.
      Size = new Size(450, 250);

      // Sorted ascending by name, unlike the count dialog, and as a copy so the caller's list
      // keeps its order.
      m_blocks = blocks.OrderBy(o => o.Name).ToList();

      InitializeComponents();
      InitializeLayout();

      this.LoadComplete += OnLoadComplete;
      this.UnLoad += OnUnLoad;
      this.Closing += (sender, e) => { this.SavePosition(); };
    }

    /// <summary>
    /// Initializes the componenets for the block reference dialog.
    /// </summary>
    internal void InitializeComponents()
    {
      var label_text = Localization.LocalizeString("Block Name", 2793);

      // columns
      var top_level = Localization.LocalizeString("Top Level", 2794);
      var nested = Localization.LocalizeString("Nested", 2795);
      var total = Localization.LocalizeString("Total", 2796);
      var used_by = Localization.LocalizeString("Used By", 2797);

      // buttons
      m_button_close = new Button { Text = Localization.LocalizeString("Close", 2789) };
      m_button_copy = new Button { Text = Localization.LocalizeString("Copy To Clipboard", 2790) };
      m_button_help = new Button { Text = Localization.LocalizeString("Help", 2791) };
      m_button_save = new Button { Text = Localization.LocalizeString("Save As CSV...", 2792) };

      m_tree_grid_view = new TreeGridView
      {
        ShowHeader = true,
        AllowDrop = false,
        AllowMultipleSelection = false,
        GridLines = GridLines.Both,
        Border = BorderType.None,
      };

      var col = new GridColumn
      {
        HeaderText = label_text,
        DataCell = new TextBoxCell { Binding = Binding.Property((BlockReferenceGridItem r) => r.Name) },
        Editable = false,
        Sortable = false,
        AutoSize = false,
        Width = 100,
        ID = "name",
      };
      m_tree_grid_view.Columns.Add(col);

      col = new GridColumn
      {
        HeaderText = top_level,
        DataCell = new TextBoxCell { Binding = Binding.Property((BlockReferenceGridItem r) => r.TopLevel) },
        Editable = false,
        Sortable = false,
        AutoSize = true,
        ID = "top-level",
      };
      m_tree_grid_view.Columns.Add(col);

      col = new GridColumn
      {
        HeaderText = nested,
        DataCell = new TextBoxCell { Binding = Binding.Property((BlockReferenceGridItem r) => r.Nested) },
        Editable = false,
        Sortable = false,
        AutoSize = true,
        ID = "nested",
      };
      m_tree_grid_view.Columns.Add(col);

      col = new GridColumn
      {
        HeaderText = total,
        DataCell = new TextBoxCell { Binding = Binding.Property((BlockReferenceGridItem r) => r.Total) },
        Editable = false,
        Sortable = false,
        AutoSize = true,
        ID = "total",
      };
      m_tree_grid_view.Columns.Add(col);

      col = new GridColumn
      {
        HeaderText = used_by,
        DataCell = new TextBoxCell { Binding = Binding.Property((BlockReferenceGridItem r) => r.UsedBy) },
        Editable = false,
        Sortable = false,
        AutoSize = true,
        ID = "used-by",
      };
      m_tree_grid_view.Columns.Add(col);
    }

    /// <summary>
    /// Initializes the layout for the block reference dialog.
    /// </summary>
    internal void InitializeLayout()
    {
      Padding padding = Rhino.UI.Controls.RhinoLayout.Padding(Rhino.UI.Controls.RhinoLayout.PaddingType.Dialog);
      Size spacing = Rhino.UI.Controls.RhinoLayout.Spacing(Rhino.UI.Controls.RhinoLayout.SpacingType.Dialog);

      var button_layout = new TableLayout
      {
        Padding = 1,
        Spacing = spacing,
        Rows =
              {
                new TableRow(
               m_button_copy,
               m_button_save,
               null,
               m_button_help,
               m_button_close
                  )
              }
      };

      var layout = new TableLayout
      {
        Padding = padding,
        Spacing = spacing,
        Rows =
              {
              new TableRow(m_tree_grid_view){ ScaleHeight = true},
                new TableRow(button_layout)
              }
        };
      Content = layout;
    }

    /// <summary>
    /// Main user interface event controller.
    /// </summary>
    /// <param name="sender">EtoSender</param>
    /// <param name="e">Event Object.</param>
    void OnLoadComplete(object sender, EventArgs e)
    {
      RegisterControlEvents();
      DisplayData();
    }


    /// <summary>
    /// Unregisters all events created, will prevent the dialog from looping.
    /// </summary>
    /// <param name="sender">EtoSender</param>
    /// <param name="e">Event Object.</param>
    void OnUnLoad(object sender, EventArgs e)
    {
      UnRegisterControlEvents();
    }

    /// <summary>
    /// Registers all button events to be called when pressed.
    /// </summary>
    private void RegisterControlEvents()
    {
      // Guards against attaching the click handlers twice.
      if (!m_events_enabled)
      {
        // buttons
        m_button_close.Click += OnCloseButtonClick;
        m_button_copy.Click += OnCopyButtonClick;
        m_button_help.Click += OnHelpButtonClick;
        m_button_save.Click += OnSaveButtonClick;

        m_events_enabled = true;
      }
    }

    /// <summary>
    /// Unregisters all button events from being called.
    /// </summary>
    private void UnRegisterControlEvents()
    {
      // Detaching only when attached keeps repeated unloads harmless.
      if (m_events_enabled)
      {
        // buttons
        m_button_close.Click -= OnCloseButtonClick;
        m_button_copy.Click -= OnCopyButtonClick;
        m_button_help.Click -= OnHelpButtonClick;
        m_button_save.Click -= OnSaveButtonClick;

        m_events_enabled = false;
      }
    }

    /// <summary>
    /// Closes the window on close button pressed.
    /// </summary>
    /// <param name="sender">EtoSender</param>
    /// <param name="e">Event Object.</param>
    private void OnCloseButtonClick(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Opens up the help page for the object manager on help button pressed.
    /// </summary>
    /// <param name="sender">EtoSender</param>
    /// <param name="e">Event Object.</param>
    private void OnHelpButtonClick(object sender, EventArgs e)
    {
      RhinoHelp.Show("commands/blockmanager.htm");
    }

    /// <summary>
    /// Puts the content of the grid in the clipboard
    /// </summary>
    private void OnCopyButtonClick(object sender, EventArgs e)
    {
      string text_to_copy = TreeToString(false);
      using (var clip = new Clipboard())
      {
        clip.Text = text_to_copy;
      }
    }

    private void OnSaveButtonClick(object sender, EventArgs e)
    {
      // The CSV text is built before the file dialog is shown.
      string text_to_copy = TreeToString(true);
      var sfd = new SaveFileDialog
      {
        Title = Localization.LocalizeString("csv", 2798)
      };

      sfd.Filters.Add(new FileFilter("CSV", ".csv"));
      sfd.CurrentFilter = sfd.Filters[0];

      // Show the Dialog -show will return DialogResult.Ok if the user presses the ok button
      if (sfd.ShowDialog(this) != DialogResult.Ok) return;

      // The byte order mark tells readers the file is UTF-8.
      File.WriteAllText(sfd.FileName, text_to_copy, new UTF8Encoding(true));
    }

    /// <summary>
    /// This converts the grid tree to a string.
    /// </summary>
    /// <param name="csv">For writing to the csv file.</param>
    private string TreeToString(bool csv)
    {
      var list = m_tree_grid_view.DataStore as TreeGridItemCollection;
      if (list == null) return "";
      var report = "";
      if (csv)
      {
        // Unlike the count dialog, this header has no spaces after commas.
        report = "\"Block Name\",\"Top Level\",\"Nested\",\"Total\",\"Used By\"" + Environment.NewLine;
      }
      else
      {
        report = "Block Name, Top Level, Nested, Total, Used By" + Environment.NewLine;
      }

      foreach (var item in list)
      {
        if (item is BlockReferenceGridItem top_level)
        {
          if (csv)
          {
            // Embedded quotes are doubled so a name containing a quote stays one CSV field, e.g.
            // a"b becomes "a""b".
            string thename = top_level.Name.Replace("\"", "\"\"");
            string usedby = top_level.UsedBy.Replace("\"", "\"\"");
            report += "\"" + thename + "\",\"" + top_level.TopLevel + "\",\"" + top_level.Nested + "\",\"" + top_level.Total + "\",\"" + usedby + "\"" + Environment.NewLine;
          }
          else
          {
            // Plain text is not escaped, so commas inside names shift columns; each line ends with
            // a trailing comma.
            report += top_level.Name + "," + top_level.TopLevel + "," + top_level.Nested + "," + top_level.Total + "," + top_level.UsedBy + "," + Environment.NewLine;
          }
        }
      }
      return report;
    }

    /// <summary>
    /// Fills in the rows based on the blocks in the grid view.
    /// </summary>
    private void DisplayData()
    {
      var item_collection = new TreeGridItemCollection();
      foreach (var block in m_blocks)
      {
        int topLevel = 0;
        int nested = 0;
        // Total is the return value; top-level and nested come back through out parameters.
        int total = block.UseCount(out topLevel, out nested);

        // Used By starts empty and stays so when no definition contains this block.
        var topLevelItem = new BlockReferenceGridItem(block.Name, topLevel.ToString(), nested.ToString(), total.ToString(), "");
        item_collection.Add(topLevelItem);

        // The first container goes on the block's own row; each further container gets its own row
        // with blank name and counts, so a block inside A, B and C takes three rows.
        var containers = block.GetContainers();

        // Null or empty container results add no rows.
        if (containers != null && containers.Count() > 0)
        {
          topLevelItem.UsedBy = containers[0].Name;
          for (int i = 1; i < containers.Count(); i++)
          {
            var blockReferenceGridItem = new BlockReferenceGridItem("", "", "", "", containers[i].Name);
            item_collection.Add(blockReferenceGridItem);
          }
        }
      }

      // Set your data store as the collection
      m_tree_grid_view.DataStore = item_collection;
      // Close gets focus after the rows are shown.
      m_button_close.Focus();
    }

    /// <summary>
    /// These are the table columns.
    /// </summary>
    internal class BlockReferenceGridItem : TreeGridItem
    {
      internal BlockReferenceGridItem(string name, string top_level, string nested, string total, string used_by)
      {
        m_name = name;
        m_top_level = top_level;
        m_nested = nested;
        m_total = total;
        m_used_by = used_by;
      }

      string m_name;
      public string Name
      {
        get { return m_name; }
        set { m_name = value; }
      }
      string m_top_level;
      public string TopLevel
      {
        get { return m_top_level; }
        set { m_top_level = value; }
      }
      string m_nested;
      public string Nested
      {
        get { return m_nested; }
        set { m_nested = value; }
      }
      string m_total;
      public string Total
      {
        get { return m_total; }
        set { m_total = value; }
      }
      string m_used_by;
      public string UsedBy
      {
        get { return m_used_by; }
        set { m_used_by = value; }
      }
    }
  }
}
