/*
 * Lets the user pick a markup linetype from the active document's linetypes, with "Continuous"
 * first and tagged -1. The entry whose tag equals the incoming index is preselected, and
 * SelectedLinetypeIndex returns the chosen tag. The "Open Linetypes Panel" button sets a flag and
 * closes with Cancel, so callers check OpenLinetypesPanelRequested before treating Cancel as a
 * plain dismissal. With no active document the list stays empty.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Forms;
using Rhino.UI.Controls;
using System;
using System.Linq;

#pragma warning disable 1591

namespace Rhino.UI.Internal
{
  internal class MarkupLinetypeSelectorDialog : CommandDialog
  {
    private readonly DropDown _linetypeDropDown;

    public MarkupLinetypeSelectorDialog(int index, System.Drawing.Point point)
    {
      Title = Localization.LocalizeString("Markup Linetype", 1075);
      Resizable = false;
      ShowInTaskbar = false;
      Maximizable = false;
      Minimizable = false;
      Size = new Size(325, 185);

      _linetypeDropDown = new DropDown();

      var doc = RhinoDoc.ActiveDoc;

      if (doc != null)
      {
        // Loads the default linetypes into the document itself when its table is empty, so the
        // list is not just "Continuous".
        if (doc.Linetypes.Count == 0)
        { 
          doc.Linetypes.LoadDefaultLinetypes(true);
        }

        // Skips deleted and reference linetypes, sorts by name and keeps each table index in Tag
        // for the result.
        var items = doc.Linetypes
          .Where(lt => !lt.IsDeleted && !lt.IsReference)
          .OrderBy(lt => lt.Name)
          .Select(lt => new ListItem
          {
            Text = lt.Name,
            Tag = lt.Index
          })
          .ToList();

        items.Insert(0, new ListItem
        {
          Text = Localization.LocalizeString("Continuous", 4339),
          Tag = -1
        });

        _linetypeDropDown.DataStore = items;
        
        // An index of -1 selects "Continuous"; an index left out of the list above (deleted or
        // reference) leaves nothing selected.
        var selectedItem = items.FirstOrDefault(item => (int)item.Tag == index);
        
        if (selectedItem != null)
        {
          _linetypeDropDown.SelectedValue = selectedItem;
        }
      }

      var openPanelButton = new Button
      {
        Text = Localization.LocalizeString("Open Linetypes Panel", 1076)
      };

      openPanelButton.Click += (sender, e) =>
      {
        OpenLinetypesPanelRequested = true;
        Close(Rhino.Commands.Result.Cancel);
      };

      var label = new Label
      {
        Text = Localization.LocalizeString("Change the linetype used by markup.", 4324),
        TextAlignment = TextAlignment.Left,
        VerticalAlignment = VerticalAlignment.Top
      };

      var buttonRow = new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 4,
        Items =
        {
          new StackLayoutItem(openPanelButton, expand: true)
        }
      };

      var table = new TableLayout { Spacing = new Size(4, 4) };
      table.Rows.Add(new TableRow(label) { ScaleHeight = false });
      table.Rows.Add(new TableRow(_linetypeDropDown) { ScaleHeight = false });
      table.Rows.Add(new TableRow(new Panel { Height = 8 }) { ScaleHeight = false });
      table.Rows.Add(new TableRow(buttonRow) { ScaleHeight = false });
      table.Rows.Add(null);

      Content = table;

      LoadComplete += (sender, e) => MarkupDialogPlacement.CenterOn(this, point);
    }

    public bool OpenLinetypesPanelRequested { get; private set; }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      _linetypeDropDown.Focus();
    }

    public int SelectedLinetypeIndex
    {
      get
      {
        var item = _linetypeDropDown.SelectedValue as ListItem;
        // No selection also gives -1, the same value as "Continuous".
        return item == null ? -1 : (int)item.Tag;
      }
    }
  }
}
