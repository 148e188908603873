/*
 * Chooses the layout whose user text a field reads, using a drop-down bound to the view model's
 * layout names and selected layout index. A selection swaps the panel below it between a key entry
 * selector and a user strings grid for one page view. Clicking a grid row copies that row's user
 * string item into the view model. The handlers use the view model passed to the constructor, not
 * the current DataContext.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Collections;
using Rhino.Display;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;
using System.Linq;

namespace Rhino.UI.Controls
{
  internal class TextFieldLayoutUserText : TableLayout
  {
    public TextFieldLayoutUserText(TextFieldViewModel vm)
    {
      Panel layout_text_panel = new Panel()
      {
        Content = new TextFieldLayoutUserTextSelector()
      };

      Spacing = new Size(8, 8);

      TableLayout dd_row = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      Label dd_layout_label = new Label
      {
        Text = Localization.LocalizeString("Selected Layout:", 389),
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      DropDown dd_layout = new DropDown();
      dd_layout.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.LayoutNames);
      dd_layout.BindDataContext(c => c.SelectedIndex, (TextFieldViewModel m) => m.SelectedLayoutIndex);
      // Index 0 stands for the active view. Any other index is turned into a viewport ID through
      // LayoutNameKeyValues, so that list must line up with the drop-down's entries.
      dd_layout.SelectedIndexChanged += (sender, args) =>
      {
        // Current View
        if (dd_layout.SelectedIndex == 0)
        {
          // With no document, or an active view that is not a page view, the panel falls back to a
          // fresh key entry selector.
          if (!(vm.Doc?.Views.ActiveView is RhinoPageView pageView))
          {
            layout_text_panel.Content = new TextFieldLayoutUserTextSelector(); ;
            return;
          }

          UserStringsPanelControl document_text_control = new UserStringsPanelControl(vm.Doc, true, false, true, pageView.ActiveViewportID)
          {
            Height = 252
          };

          document_text_control.Grid.CellClick += (s, a) =>
          {
            // A row of -1 does not name a data row and is ignored. The count check keeps the index
            // within the filtered items the grid shows.
            if (a.Row == -1)
            {
              return;
            }

            if (document_text_control.FilterCollection.Count > a.Row)
            {
              UserStringItem item = document_text_control.FilterCollection[a.Row];
              vm.UserStringItem = item;
            }
          };

          document_text_control.LoadLayoutStrings();
          layout_text_panel.Content = document_text_control;
          return;
        }

        // Specific layout
        if (!(vm.Doc?.Views.GetPageViews().FirstOrDefault(c => c.ActiveViewportID == vm.LayoutNameKeyValues[vm.SelectedLayoutIndex].Value) is RhinoPageView pageView_2))
        {
          // This is reached when no page view has the viewport ID stored at
          // LayoutNameKeyValues[SelectedLayoutIndex].Value. For example, with index 2 and no
          // match, the panel keeps whatever it showed before.
          return;
        }

        UserStringsPanelControl document_text_control_2 = new UserStringsPanelControl(vm.Doc, true, false, true, pageView_2.ActiveViewportID)
        {
          Height = 252
        };

        document_text_control_2.Grid.CellClick += (s, a) =>
        {
          if (a.Row == -1)
          {
            return;
          }

          if (document_text_control_2.FilterCollection.Count > a.Row)
          {
            UserStringItem item = document_text_control_2.FilterCollection[a.Row];
            vm.UserStringItem = item;
          }
        };

        document_text_control_2.LoadLayoutStrings();
        layout_text_panel.Content = document_text_control_2;
      };
      dd_row.Rows.Add(new TableRow(new TableCell(dd_layout_label), new TableCell(dd_layout)));

      Rows.Add(new TableRow(dd_row));
      Rows.Add(new TableRow(new TableCell(layout_text_panel, true)) { ScaleHeight = true });
    }
  }
}
