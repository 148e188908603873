/*
 * Builds a read-only, single-column grid that lists a view model's names. Its header title depends
 * on the view model's NameType. It is bound to the view model's ObjectNameCollection, so filtering
 * and sorting done there show in the grid.
 */
using System.Text.RegularExpressions;
using Eto;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  class SelNameDialogGridView : GridView
	{
		/// <summary>
		/// Matches a leading run of one or more characters that are not ASCII letters or digits.
		/// </summary>
		private static readonly Regex RegexFilter = new Regex("^[^a-zA-Z0-9]+", RegexOptions.Compiled);
    private readonly SelNameDialogViewModel m_view_model;

    public SelNameDialogGridView(SelNameDialogViewModel vm)
		{
			DataContext = m_view_model = vm;

			// Set some properties
			ShowHeader = true;
			Border = BorderType.Line;
			GridLines = GridLines.None;
			AllowColumnReordering = false;
			AllowMultipleSelection = true;

			// Create a name column and add it to the grid
			string nameColumn = Localization.LocalizeString("Name", 3530);
      string nameColumn2 = Localization.LocalizeString("Click to sort", 3531);

      // NameType 1, 2 and 3 each get their own header text. Any other value, including 0, keeps
      // the plain "Name" header.
      if (1 == vm.NameType) // attribute preview
			{
        nameColumn = Localization.LocalizeString("Block definition name", 3532);
			}
			else if (2 == vm.NameType) // material preview
			{
				nameColumn = Localization.LocalizeString("Material name", 3533);
			}
			else if (3 == vm.NameType) // group preview
			{
				nameColumn = Localization.LocalizeString("Group name", 3534);
			}

			// The data cell binds to each item's Name property. The column is sortable but not
			// editable, and it expands to fill the grid's width.
			Columns.Add(new GridColumn
			{
				HeaderText = nameColumn,
        HeaderToolTip = nameColumn2,
				DataCell = new TextBoxCell("Name"),
				Editable = false,
				Sortable = true,
				Expand = true,
				Width = 160,
			});

			DataStore = vm.ObjectNameCollection;

		}
  }
}
