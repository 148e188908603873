/*
 * Shows a modal dialog that lists each given block definition next to the definitions that contain
 * it, and lets the user copy that list as text or save it as a CSV file. The constructor sorts the
 * definitions by name in descending order, then builds the controls and the layout. Button
 * handlers are attached when loading completes and detached on unload, and m_events_enabled keeps
 * the attach and detach steps paired. DisplayData fills the two-column grid: one row per
 * definition holding its first container, plus one row with a blank name for each further
 * container. TreeToString reads the rows back out of the grid's data store, so copy and save both
 * export what is on screen.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

// ReSharper disable once CheckNamespace
namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// The constructor sets Result to false, and no code in this class assigns it afterward.
  /// </summary>
  class ObjectManagerBlockReferenceListDlg : Dialog<bool>
  {
    #region Private Member Variables
    /// <summary>
    /// A sorted copy of the caller's definitions; its order is the order of the rows.
    /// </summary>
    private List<InstanceDefinition> m_blocks;
    private TreeGridView m_tree_grid_view;
    private Button m_button_copy;
    private Button m_button_save;
    private Button m_button_help;
    private Button m_button_close;
    /// <summary>
    /// Lets RegisterControlEvents and UnRegisterControlEvents each take effect once, even if load
    /// or unload is raised more than once.
    /// </summary>
    private bool m_events_enabled;
    #endregion

    #region Constructor / De-Constructor
    /// <summary>
    /// The list passed by ref is only read; the sort goes into a new list, so the caller's list
    /// keeps its order.
    /// </summary>
    internal ObjectManagerBlockReferenceListDlg(ref List<InstanceDefinition> blocks)
    {
      this.Resizable = true;
      this.WindowStyle = WindowStyle.Default;
      this.Result = false;
      this.Title = Localization.LocalizeString("Block Reference List", 2155);
      this.MinimumSize = new Size(400, 150);
      // Sorts by name from last to first: names "B", "A", "C" become C, B, A.
      m_blocks = blocks.OrderByDescending(o => o.Name).ToList();
      InitializeComponents();
      InitializeLayout();
      // Handlers and data wait for LoadComplete, so the grid is filled only once the dialog is
      // loaded.
      this.LoadComplete += OnLoadComplete;
      this.UnLoad += OnUnLoad;
    }
    #endregion

    #region Private Initialization Routines
    internal void InitializeComponents()
    {
      m_button_close = new Button() { Text = Localization.LocalizeString("Close", 2156) };
      m_button_copy = new Button() { Text = Localization.LocalizeString("Copy To Clipboard", 2157) };
      m_button_help = new Button() { Text = Localization.LocalizeString("Help", 2158) };
      m_button_save = new Button() { Text = Localization.LocalizeString("Save As CSV...", 2159) };
      // A single-level tree used as a flat list. The columns bind to BlockReferenceGridItem
      // properties, so the DataStore must hold items of that type.
      m_tree_grid_view = new TreeGridView()
      {
        Border = BorderType.None,
        AllowMultipleSelection = false,
        ShowHeader = true,
        AllowDrop = false,
        GridLines = GridLines.Both,
        Columns =
        {
          new GridColumn {HeaderText=Localization.LocalizeString("Block Name", 2160), DataCell = new TextBoxCell() { Binding = Binding.Property((BlockReferenceGridItem r) => r.Name) },Editable = false,Sortable = false,AutoSize=false,Width=100,ID="name" },
          new GridColumn {HeaderText=Localization.LocalizeString("Used By", 2161), DataCell = new TextBoxCell() { Binding = Binding.Property((BlockReferenceGridItem r) => r.UsedBy) },Editable=false,Sortable = false,AutoSize=true,ID="used-by"}
        }
      };
    }

    internal void InitializeLayout()
    {
      var padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog);
      var spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      // The empty cell sits between the copy/save pair and the help/close pair.
      var buttonsLayout = new TableLayout()
      {
        Padding = Padding.Empty,
        Spacing = spacing,
        Rows =
        {
          new TableRow(m_button_copy,m_button_save,null,m_button_help,m_button_close)
        }
      };
      // Only the grid row scales in height, so resizing the dialog gives the extra space to the
      // list.
      var layout = new TableLayout()
      {
        Padding = padding,
        Spacing = spacing,
        Rows =
        {
          new TableRow(m_tree_grid_view) { ScaleHeight = true },
          new TableRow(buttonsLayout)
        }
      };
      this.Content = layout;
    }

    private void OnLoadComplete(object sender, EventArgs e)
    {
      RegisterControlEvents();
      DisplayData();
    }

    private void OnUnLoad(object sender, EventArgs e)
    {
      UnRegisterControlEvents();
    }

    private void RegisterControlEvents()
    {
      if (!m_events_enabled)
      {
        m_button_close.Click += OnCloseButtonClick;
        m_button_copy.Click += OnCopyButtonClick;
        m_button_help.Click += OnHelpButtonClick;
        m_button_save.Click += OnSaveButtonClick;
        m_events_enabled = true;
      }
    }

    private void UnRegisterControlEvents()
    {
      if (m_events_enabled)
      {
        m_button_close.Click -= OnCloseButtonClick;
        m_button_copy.Click -= OnCopyButtonClick;
        m_button_help.Click -= OnHelpButtonClick;
        m_button_save.Click -= OnSaveButtonClick;
        m_events_enabled = false;
      }
    }

    private void OnCloseButtonClick(object sender, EventArgs e)
    {
      Close();
    }

    private void OnHelpButtonClick(object sender, EventArgs e)
    {
      RhinoHelp.Show("commands/blockmanager.htm");
    }

    /// <summary>
    /// The clipboard gets the unquoted form, with plain commas between the fields.
    /// </summary>
    private void OnCopyButtonClick(object sender, EventArgs e)
    {
      string temp_string = TreeToString(false);
      using (Clipboard clipboard = new Clipboard())
      {
        clipboard.Text = temp_string;
      }
    }

    private void OnSaveButtonClick(object sender, EventArgs e)
    {
      string temp_string = TreeToString(true);
      using (SaveFileDialog fd = new SaveFileDialog() { Title = UI.Localization.LocalizeString("csv", 2292) })
      {
        fd.Filters.Add(new FileFilter("CSV", ".csv"));
        fd.CurrentFilter = fd.Filters[0];
        var dr = fd.ShowDialog(this);
        // If the user cancels the file dialog, nothing is written, even though the text has
        // already been built.
        if (dr != DialogResult.Ok)
        {
          return;
        }

        // UTF8Encoding(true) writes a byte-order mark at the start of the file.
        File.WriteAllText(fd.FileName, temp_string, new UTF8Encoding(true));
      }
    }

    /// <summary>
    /// Builds a header line plus one line per grid row. Continuation rows have an empty name, so
    /// the CSV form gives lines such as "","House".
    /// </summary>
    private string TreeToString(bool csv)
    {
      // The "as" cast gives null when the DataStore has not been set yet or holds another type,
      // and the method then returns an empty string.
      TreeGridItemCollection item_collection = m_tree_grid_view.DataStore as TreeGridItemCollection;
      if (item_collection == null)
      {
        return "";
      }
      string temp_string = "";
      if (csv)
      {
        temp_string = "\"Block Name\",\"Used By\"" + Environment.NewLine;
      }
      else
      {
        temp_string = "Block Name, Used By" + Environment.NewLine;
      }
      foreach (ITreeGridItem item in item_collection)
      {
        if (item is BlockReferenceGridItem def)
        {
          if (csv)
          {
            temp_string += $"\"{def.Name}\",\"{def.UsedBy}\"{Environment.NewLine}";
          }
          else
          {
            temp_string += $"{def.Name},{def.UsedBy}{Environment.NewLine}";
          }
        }
      }

      return temp_string;
    }

    /// <summary>
    /// Example: a definition "Door" contained in "Wall" and in "House" gives the rows
    /// ("Door","Wall") and ("","House"). A definition with no containers gets one row with an empty
    /// Used By.
    /// </summary>
    private void DisplayData()
    {
      TreeGridItemCollection item_collection = new TreeGridItemCollection();
      foreach (var def in m_blocks)
      {
        item_collection.Add(new BlockReferenceGridItem(def.Name, ""));
        InstanceDefinition[] containers = def.GetContainers();
        // A null or empty container array leaves UsedBy as the empty string from the constructor
        // call.
        if (containers != null && containers.Count() > 0)
        {
          ((BlockReferenceGridItem)item_collection.Last()).UsedBy = containers[0].Name;
          for (int i = 1; i < containers.Count(); i++)
          {
            item_collection.Add(new BlockReferenceGridItem("", containers[i].Name));
          }
        }
      }
      // Replaces the whole data store in one step; TreeToString reads from this collection.
      m_tree_grid_view.DataStore = item_collection;
      // Moves keyboard focus to Close after the grid is filled.
      m_button_close.Focus();
    }
    #endregion

    #region Helper Class
    /// <summary>
    /// TreeGridItem specialized for display a block reference
    /// </summary>
    internal class BlockReferenceGridItem : TreeGridItem
    {
      /// <summary>
      /// Name is empty on rows that continue the previous definition's list of containers.
      /// </summary>
      private string m_name;
      private string m_used_by;

      internal BlockReferenceGridItem(string name, string used_by)
      {
        m_name = name;
        m_used_by = used_by;
      }

      /// <summary>
      /// The setters are needed because DisplayData assigns UsedBy after the row has been added.
      /// </summary>
      public string Name { get { return m_name; } set { m_name = value; } }
      public string UsedBy { get { return m_used_by; } set { m_used_by = value; } }

    }

    #endregion
  }
}
