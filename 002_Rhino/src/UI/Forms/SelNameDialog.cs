using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Controls;
using Rhino.Resources;


namespace Rhino.UI.Forms
{
  internal class SelNameDialog : CommandDialog
  {
    private RhinoDoc m_doc;
    private int m_dialogtype;
    private SelNameDialogViewModel m_viewmodel;
    private SelNameDialogGridView m_objectnames;

    private CheckBox previewCheckBox;
    Eto.Forms.ImageView preview_image;
    Eto.Forms.Panel preview_Panel;

    private SearchBox m_name_search;

    public SelNameDialogViewModel ViewModel
    {
      get { return m_viewmodel; }
    }

    public SelNameDialog(RhinoDoc doc, int objtype, string emptyname)
    {
      string dialogtype = Localization.LocalizeString("Select names", 3515);
      // objtype selects the kind of name: 1 block definitions, 2 materials, 3 groups, anything
      // else object names. The same numbers drive the search text, preview and help topic.
      if (1 == objtype)
        dialogtype = Localization.LocalizeString("Select block definition names", 3516);
      else if (2 == objtype)
        dialogtype = Localization.LocalizeString("Select material names", 3517);
      else if (3 == objtype)
        dialogtype = Localization.LocalizeString("Select group names", 3518);

      Buttons = ShowButtons.OKCancel;

      m_doc = doc;
      m_dialogtype = objtype;

      DataContext = m_viewmodel = new SelNameDialogViewModel(m_doc, objtype, emptyname);


      Closed += SelNameDialog_Closed;

      CreateUi(dialogtype);

      // The search textbox will get focus.
      this.FocusDefaultButtonOnLoad = false;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Preselection needs the grid to exist with its rows, so it runs after load rather than in
      // the constructor.
      ViewModel.PreselectNames(m_objectnames);
      m_name_search.Focus();
    }

    // Enable hotkeys when mouse isn't over this dialog
    void RhinoApp_KeyboardEvent(int key)
    {
      if (27 == key)  // VK_ESCAPE
        Close();
    }
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);

      // When mouse isn't over this dialog, and it's still open, we still want to be able to cancel it - ESC.
      // The dialog won't call KeyDown once it's lost focus, so subscribe to KeyboardEvent and watch for ESC.
      Rhino.RhinoApp.KeyboardEvent += RhinoApp_KeyboardEvent;
    }
    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);

      // Dialog is in focus and responding to KeyDown, so unsubscribe to KeyboardEvent
      Rhino.RhinoApp.KeyboardEvent -= RhinoApp_KeyboardEvent;
    }
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      // Unsubscribed again here because the dialog may unload without getting focus back.
      Rhino.RhinoApp.KeyboardEvent -= RhinoApp_KeyboardEvent;
    }

    void SelNameDialog_Closed(object sender, EventArgs e)
    {
      // Highlights shown while picking are turned off on close whether the dialog was confirmed or
      // cancelled.
      m_viewmodel.TurnOffHighlights();
    }

    private void CreateUi(string title)
    {
      // To make maintainence easier, I initialized string variables with the same strings I'll use in the application.
      // If the english name of these strings needs to change at a future date, it also affects the command-line version of Selname and selBlckInstName.
      // Instead of changing them here, known the consequences, change them in the app.
      string guievent_strSelectAll = Localization.LocalizeString("Select all", 3519);
      string guievent_strSelectNone = Localization.LocalizeString("Select none", 3520);
      string guievent_strInvertSelect = Localization.LocalizeString("Invert selection", 3521);

      // Buttons
      var SelAllBtn = new ImageButton(ResourceIds.Svg_SelAllSvg, guievent_strSelectAll);
      SelAllBtn.Click += AllBtn_Click;

      var SelNoneBtn = new ImageButton(ResourceIds.Svg_SelNoneSvg, guievent_strSelectNone);
      SelNoneBtn.Click += NoneBtn_Click;

      var SelInvBtn = new ImageButton(ResourceIds.Svg_SelectInvertSvg, guievent_strInvertSelect);
      SelInvBtn.Click += InvertBtn_Click;

      var CopyClipBtn = new ImageButton(ResourceIds.StandardCopyCtrlCSvg, Localization.LocalizeString("Copy names to clipboard", 3522));
      CopyClipBtn.Click += CopyToClipboard_Click;

      var HelpBtn = new ImageButton()
      {
        ToolTip = Localization.LocalizeString("Help", 3523),
        Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemHelpSvg)
      };
      HelpBtn.CanFocus = true;
      HelpBtn.Click += (object sender, EventArgs e) => { RhinoHelp.Show(GetRhinoHelpFile()); };

      // Check boxes and grids
      var button_layout1 = new RhinoButtonRow() { Spacing = 2 };
      button_layout1.AddButton(SelAllBtn);
      button_layout1.AddButton(SelNoneBtn);
      button_layout1.AddButton(SelInvBtn);
      button_layout1.AddButton(CopyClipBtn);

      var button_layout2 = new RhinoButtonRow() { Spacing = 2 };
      button_layout2.AddButton(HelpBtn);

      string guievent_strSearchName = Localization.LocalizeString("Search object names", 3524);
      if (1 == m_dialogtype)
      {
        guievent_strSearchName = Localization.LocalizeString("Search block definition names", 3525);
      }
      else if (2 == m_dialogtype)
      {
        guievent_strSearchName = Localization.LocalizeString("Search material names", 3526);
      }
      else if (3 == m_dialogtype)
      {
        guievent_strSearchName = Localization.LocalizeString("Search group names", 3527);
      }
      m_name_search = new SearchBox { PlaceholderText = guievent_strSearchName };
      m_name_search.BindDataContext<SearchBox, SelNameDialogViewModel, string>(c => c.Text, (SelNameDialogViewModel m) => m.FilterText, DualBindingMode.TwoWay);
      m_name_search.KeyDown += Namesearch_KeyDown;

      m_objectnames = new SelNameDialogGridView(m_viewmodel);
      // Two-way binding keeps the view model's selected rows in step with the grid; an empty
      // sequence stands in when no value is available.
      m_objectnames.BindDataContext(c => c.SelectedRows, (SelNameDialogViewModel m) => m.SelectedRows, DualBindingMode.TwoWay, Enumerable.Empty<int>());
      m_objectnames.SelectedItemsChanged += SelectedItemsChanged;
      m_objectnames.KeyDown += Objectnames_KeyDown;
      m_objectnames.ColumnHeaderClick += SortBtn_Click;

      // Assemble Dialog UI
      Title = title;

      if (m_dialogtype == 1)
      {
        // The preview controls are only created for block definitions; for other types
        // preview_Panel stays null and the preview cell is never added to a row.
        previewCheckBox = new CheckBox
        {
          Text = Localization.LocalizeString("Preview", 3528),
          Checked = true
        };
        preview_image = new Eto.Forms.ImageView();
        preview_image.BindDataContext(c => c.Image, (SelNameDialogViewModel m) => m.PreviewBitmap);
        preview_Panel = new Eto.Forms.Panel
        {
          Content = preview_image,
          BackgroundColor = ThemeSettings.Frame.Background,
          Visible = true
        };

        previewCheckBox.CheckedChanged += (object sender, EventArgs e) =>
        {
          preview_Panel.Visible = previewCheckBox.Checked.GetValueOrDefault();
        };
      }

      var preview_cell = new TableCell(preview_Panel);

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.PropertiesPage);

      layout.Rows.Add(new TableRow
      { Cells = {
        new TableCell(new TableLayout
        {
          Rows = { new TableRow(button_layout1, null, button_layout2) }
        })
      } });
      layout.Rows.Add(new TableRow(new TableCell(m_name_search)));
      // The checkbox row is only added for block definitions; other types add null.
      layout.Rows.Add(m_dialogtype == 1 ? previewCheckBox : null);
      layout.Rows.Add(
          new TableRow
          {
            Cells =
            {
              new TableLayout
              {
                Spacing = new Size(4, 4),
                Rows = { m_dialogtype == 1 ? new TableRow(new TableCell(m_objectnames, true), preview_cell ) : new TableRow(new TableCell(m_objectnames, true)) }
              },
            }
          });

      this.Content = layout;
      // Block dialogs are wider to fit the preview beside the name list.
      this.MinimumSize = new Size(m_dialogtype == 1 ? 500 : 300, 430);

      // Watching the keyboard, enabling the view keyboard shortcuts to still work. Spacebar is a command hotkey.
      this.KeyDown += (sender, e) =>
       {
         // G confirms the dialog from anywhere in it, as the OK key.
         if (Keys.G == e.Key) //G
           DefaultButton.PerformClick();
       };
    }

    private void Panel_KeyDown(object sender, KeyEventArgs e)
    {
      if (Keys.G == e.Key) //G
        DefaultButton.PerformClick();
    }

    private void Namesearch_KeyDown(object sender, KeyEventArgs e)
    {
      if (Keys.A == e.Key) // A
      {
        e.Handled = true; // don't want to type an A in the search box
        // If nothing is selected the first row is selected, so moving focus to the grid leaves a
        // row for A to act on.
        if (m_objectnames.SelectedRows.Count() == 0)
          m_objectnames.SelectedRows = new int[1];
        m_objectnames.Focus();
      }
      else Panel_KeyDown(sender, e);
    }

    private void Objectnames_KeyDown(object sender, KeyEventArgs e)
    {
      if (Keys.A == e.Key) // A
      {
        // A never reaches the grid; it moves focus to OK instead, so a following Spacebar
        // confirms.
        e.Handled = true; // don't want the grid to select all rows
        //   This is only a problem while searching, because all of the rows except 1 are filtered out, and with initial index zero being selected.
        DefaultButton.Focus(); // shifting focus to OK button so Spacebar will confirm with Rhino's Orbit shortcut being disabled.
      }
      else Panel_KeyDown(sender, e);
    }

    private void SortBtn_Click(object sender, EventArgs e)
    // Reorder the list of names in the grid without disturbing the order in the DataStore.
    {
      // Only the sort direction flag changes; the view model applies it to the displayed order.
      ViewModel.SortAscending = !ViewModel.SortAscending;
    }

    private void AllBtn_Click(Object sender, EventArgs e)
    {
      // Select all rows
      m_objectnames.SelectAll();
      ViewModel.UpdateHighlights(m_objectnames);
    }

    private void NoneBtn_Click(Object sender, EventArgs e)
    {
      // Select no rows
      m_objectnames.UnselectAll();
      ViewModel.UpdateHighlights(m_objectnames);
      // Repaints the dialog after clearing the selection.
      this.Invalidate();
    }

    private void InvertBtn_Click(Object sender, EventArgs e)
    {
      // Invert the selected rows
      var selected = m_objectnames.SelectedRows.ToList();
      // Sorted so each row index can be looked up with a binary search; a non-negative result
      // means the row was selected and is now cleared.
      selected.Sort();
      // Iterates the whole name collection, so rows hidden by the search filter are inverted as
      // well.
      for (int i = 0; i < ViewModel.ObjectNameCollection.Count; i++)
      {
        int deselect = selected.BinarySearch(i);
        if (0 <= deselect)
          m_objectnames.UnselectRow(i);
        else
          m_objectnames.SelectRow(i);
      }
      ViewModel.UpdateHighlights(m_objectnames);
    }

    private void CopyToClipboard_Click(Object sender, EventArgs e)
    {
      ViewModel.CopyToClipboard(m_objectnames);
    }

    private void SelectedItemsChanged(Object sender, EventArgs e)
    {
      ViewModel.UpdateHighlights(m_objectnames);
    }

    private void Help_Click(Object sender, EventArgs e)
    {
      RhinoHelp.Show(GetRhinoHelpFile());
    }

    private string GetRhinoHelpFile()
    {
      // Help topic path chosen by dialog type, defaulting to the object name command.
      string helptopic = "commands/selname.htm";
      if (1 == m_dialogtype)
        helptopic = "commands/selblockinstancenamed.htm";
      else if (2 == m_dialogtype)
        helptopic = "commands/selmaterialname.htm";
      else if (3 == m_dialogtype)
        helptopic = "commands/selgroup.htm";

      return helptopic;
    }

    private void PreviewCheckbox_CheckChanged(object sender, EventArgs e)
    {
      preview_Panel.Visible = previewCheckBox.Checked.GetValueOrDefault();
    }

  }
}
