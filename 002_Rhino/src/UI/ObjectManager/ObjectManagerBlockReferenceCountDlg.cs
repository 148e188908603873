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
  /// Modal dialog listing top-level, nested and total use counts for each given block definition,
  /// one row per definition. Result stays false.
  /// </summary>
  class ObjectManagerBlockReferenceCountDlg : Dialog<bool>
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
    /// Constructs the object manager block reference dialog. The count dialog is used when the count button is pressed.
    /// </summary>
    /// <param name="blocks">The blocks that are being counted.</param>
    internal ObjectManagerBlockReferenceCountDlg(ref List<InstanceDefinition> blocks)
    {
      // Dialog
      Resizable = true;
      WindowStyle = WindowStyle.Default;
      Result = false;
      Title = Localization.LocalizeString("Count Blocks", 2778);
      MinimumSize = new Size(400, 150);

      // Sorts a copy by name, descending, so the caller's list is never reordered even though it
      // is passed by ref.
      m_blocks = blocks.OrderByDescending(o => o.Name).ToList();

      InitializeComponents();
      InitializeLayout();

      // Buttons are wired and rows filled only once loading completes; unloading removes the
      // handlers again.
      this.LoadComplete += OnLoadComplete;
      this.UnLoad += OnUnLoad;
    }

    /// <summary>
    /// Initializes the componenets for the block reference dialog.
    /// </summary>
    internal void InitializeComponents()
    {
      var label_text = Localization.LocalizeString("Block Name", 2783);

      // columns
      var top_level = Localization.LocalizeString("Top Level", 2784);
      var nested = Localization.LocalizeString("Nested", 2785);
      var total = Localization.LocalizeString("Total", 2786);

      // buttons
      m_button_close = new Button { Text = Localization.LocalizeString("Close", 2779) };
      m_button_copy = new Button { Text = Localization.LocalizeString("Copy To Clipboard", 2780) };
      m_button_help = new Button { Text = Localization.LocalizeString("Help", 2781) };
      m_button_save = new Button { Text = Localization.LocalizeString("Save As CSV...", 2782) };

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
      // The flag makes registering idempotent, so a second LoadComplete cannot attach each handler
      // twice.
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
      // Only detach when attached, so repeated unloads are harmless.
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
      // The clipboard is disposed right after setting the text.
      using (var clip = new Clipboard())
      {
        clip.Text = text_to_copy;
      }
    }

    /// <summary>
    /// Builds the CSV text before asking for a file name, so cancelling wastes only the string
    /// build.
    /// </summary>
    private void OnSaveButtonClick(object sender, EventArgs e)
    {
      string text_to_copy = TreeToString(true);
      var sfd = new SaveFileDialog
      {
        Title = Localization.LocalizeString("csv", 2787)
      };

      sfd.Filters.Add(new FileFilter("CSV", ".csv"));
      sfd.CurrentFilter = sfd.Filters[0];

      // Show the Dialog -show will return DialogResult.Ok if the user presses the ok button
      if (sfd.ShowDialog(this) != DialogResult.Ok) return;

      // Writes UTF-8 with a byte order mark, which lets spreadsheet programs detect the encoding
      // of non-ASCII block names.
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
        // The header for CSV has spaces after the second and third commas, so those quoted fields
        // start with a space.
        report = "\"Block Name\",\"Top Level\", \"Nested\", \"Total\"" + Environment.NewLine;
      }
      else
      {
        report = "Block Name, Top Level, Nested, Total" + Environment.NewLine;
      }

      foreach (var item in list)
      {
        // Rows of any other item type are skipped.
        if (item is BlockReferenceGridItem top_level)
        {
          if (csv)
          {
            // Names are quoted but embedded double quotes are not doubled here.
            report += "\"" + top_level.Name + "\",\"" + top_level.TopLevel + "\",\"" + top_level.Nested + "\",\"" + top_level.Total + "\"" + Environment.NewLine;
          }
          else
          {
            // Plain text rows end with a trailing comma, unlike the header.
            report += top_level.Name + "," + top_level.TopLevel + "," + top_level.Nested + "," + top_level.Total + "," + Environment.NewLine;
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
        // UseCount fills the top-level and nested counts and returns the total; for example 3
        // top-level and 2 nested give 5.
        int total = block.UseCount(out topLevel, out nested);

        var topLevelItem = new BlockReferenceGridItem(block.Name, topLevel.ToString(), nested.ToString(), total.ToString());
        item_collection.Add(topLevelItem);
      }

      // Set your data store as the collection
      m_tree_grid_view.DataStore = item_collection;
      // Focus moves to Close so Enter or Space dismisses the dialog right after it opens.
      m_button_close.Focus();
    }

    /// <summary>
    /// These are the table columns.
    /// </summary>
    internal class BlockReferenceGridItem : TreeGridItem
    {
      internal BlockReferenceGridItem(string name, string top_level, string nested, string total)
      {
        m_name = name;
        m_top_level = top_level;
        m_nested = nested;
        m_total = total;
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
    }
  }
}
