using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rhino.UI.Controls;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Provides a form for displaying a list of values, while allowing the user to select multiple items.
  /// </summary>
  internal class MultiListBoxDialog : BaseDialog
  {
    readonly GridView m_gridview;
    readonly ObservableCollection<GridStrings> m_txt_collection;

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiListBoxDialog" /> class.
    /// </summary>
    /// <param name="items">The items that appear in the list box.</param>
    /// <param name="title">The title of the dialog.</param>
    /// <param name="message">The message at the top of the dialog.</param>
    /// <param name="defaults">The strings that should be selected initially.</param>
    public MultiListBoxDialog(IList<string> items, string title, string message, IList<string> defaults)
    {
      // Each string is wrapped so the grid can bind to its Text property. Row indices map back to
      // this collection.
      m_txt_collection = new ObservableCollection<GridStrings>() ;
      
      DefaultButton.Enabled = false;

      Title = string.IsNullOrWhiteSpace(title)
        ? Localization.LocalizeString("MultiListbox", 90)
        : title;
      Message = message ?? Localization.LocalizeString("Select items", 49);

      MinimumSize = new Size(300, 150);
      Size = new Size(375, 360);

      foreach (var item in items)
      {
        m_txt_collection.Add(new GridStrings { Text = item });
      }

      var col = new GridColumn
      {
        HeaderText = "",
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<GridStrings, string>(r => r.Text)
        },
        AutoSize = false,
        Editable = false,
        Width = 200
      };

      m_gridview = new GridView { DataStore = m_txt_collection };
      m_gridview.Columns.Add(col);

      m_gridview.AllowMultipleSelection = true;
      m_gridview.ShowHeader = false;

      m_gridview.SizeChanged += (sender, args) =>
        {
          // The column follows the grid's width minus 20, so the single column fills the grid
          // without a horizontal scrollbar.
          m_gridview.Columns[0].Width = m_gridview.Width - 20;
        };

      // OK is enabled only while at least one row is selected.
      m_gridview.SelectedRowsChanged += (sender, args) => DefaultButton.Enabled = m_gridview.SelectedRow >= 0;

      var default_indices = new List<int>();

      if (defaults != null)
      {
        for (var i = 0; i < items.Count; i++)
        {
          // Matching is by value. Every occurrence of a default string in items is selected. A
          // string listed twice in defaults adds its index twice.
          default_indices.AddRange(from d in defaults where d == items[i] select i);
        }
      }

      // With no defaults or no matches, nothing is preselected and OK stays disabled.
      if (default_indices.Count > 0)
      {
        m_gridview.SelectedRows = default_indices;
      }

      Content = m_gridview;
    }

    /// <summary>
    /// Gets the selected items in the list box.
    /// </summary>
    /// <returns>The selected items.</returns>
    public string[] SelectedItems { get { return m_gridview.SelectedRows.Select(m => m_txt_collection[m].Text).ToArray(); } }
  }
  class GridStrings
  {
    public string Text { get; set; }
  }
}
