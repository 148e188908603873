/*
 * Wizard page that chooses what a button does on left or right click: a new command, an existing
 * command, no command, or, on the left page only, an empty button. The chosen option is written to
 * LeftMode or RightMode of the shared NewToolbarButtonViewModel. GetNextPage branches on that mode
 * to a new-command page, a select-command page, the right-click root or the final page. Child
 * pages are created on first use and then reused, so going back and forward keeps their contents.
 */
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Root wizard page to select new, existing or none command.
  /// The page is reused to allow for selecting any combination.
  /// </summary>
  internal class NewToolbarButtonRootPage : NewToolbarButtonBaseWizardPage
  {
    /// <summary>
    /// The array order is used below: indices 0 to 2 are laid out on both pages, and index 3
    /// (Empty) is laid out only on the left page.
    /// </summary>
    private RadioButton[] _radioButtons;
    private NewToolbarButtonNewCommandPage _newCommandPage;
    private NewToolbarButtonSelectCommandPage _selectCommandPage;


    internal NewToolbarButtonRootPage(bool isRightClickPage, NewToolbarButtonBaseWizardPage parent, NewToolbarButtonViewModel viewModel) : base(isRightClickPage, parent, viewModel)
    {

      if (IsRightClickPage)
      {
        Title = Localization.LocalizeString("Right click option", this);
        Description =Localization.LocalizeString("Define right mouse click option for the new button.", this);
      }
      else
      {
        Title = Localization.LocalizeString("Left click option", this);
        Description = Localization.LocalizeString("Define left mouse click option for the new button or \"Empty\" for a blank button.", this);
      }
      
      _radioButtons = new[]
      {
        NewRadioButton(NewButtonMode.NewCommand, Localization.LocalizeString("New Command")),
        NewRadioButton(NewButtonMode.SelectCommand, Localization.LocalizeString("Select Command")),
        NewRadioButton(NewButtonMode.NoCommand, Localization.LocalizeString("No Command")),
        NewRadioButton(NewButtonMode.Empty, Localization.LocalizeString("Empty Button"))
      };

      // When a view model arrives, the radio button matching the stored mode for this side is
      // checked, so the page shows the current choice when it is revisited.
      DataContextChanged += (s, e) =>
      {
        if (ViewModel != null)
        {
          var mode = IsRightClickPage ? ViewModel.RightMode : ViewModel.LeftMode;

          foreach (var rb in _radioButtons)
          {
            if (RadioButtonMode(rb) == mode)
            {
              rb.Checked = true;
              break;
            }
          }
        }
      };
      var content = new WizardPageContentTableLayout
      {
        Rows =
            {
                _radioButtons[0],
                NewRadioButtonMessage(Localization.LocalizeString("Will prompt for new command script for the button", this)),
                _radioButtons[1],
                NewRadioButtonMessage(Localization.LocalizeString("Select a command from a list of existing command scripts", this)),
                _radioButtons[2],
                NewRadioButtonMessage(Localization.LocalizeString("No mouse click action.", this))
            }
      };

      // The right-click page offers only three options, because Empty already means that neither
      // click has a command.
      if (!IsRightClickPage)
      {
        content.Rows.Add(_radioButtons[3]);
        content.Rows.Add(NewRadioButtonMessage(Localization.LocalizeString("Creates a button with no left or right click commands. This is useful when creating a button that will fly out a toolbar when the left mouse button goes down.", this)));

      }

      content.Rows.Add(null);
      Content = content;
    }

    #region private

    /// <summary>
    /// Recovers the mode by parsing the ID that NewRadioButton set from the enum name. An ID that
    /// cannot be parsed falls back to NewCommand.
    /// </summary>
    private NewButtonMode RadioButtonMode(RadioButton button)
    {
      if (System.Enum.TryParse(button.ID, out NewButtonMode newButtonMode))
      {
        return newButtonMode;
      }

      return NewButtonMode.NewCommand;
    }

    private RadioButton NewRadioButton(NewButtonMode mode, string text)
    {
      var rb = new RadioButton { Text = text };
      // Stores the enum name, for example "SelectCommand", so that RadioButtonMode can parse it
      // back with Enum.TryParse.
      rb.ID = $"{mode}";
      rb.CheckedChanged += (s, e) =>
      {
        if (s is RadioButton r)
        {
          if (r.Checked && ViewModel != null)
          {
            if (IsRightClickPage)
            {
              ViewModel.RightMode = RadioButtonMode(r);
            }
            else
            {
              ViewModel.LeftMode = RadioButtonMode(r);
            }

            // The buttons are created without a shared controller, so checking one clears the
            // others here to keep a single choice.
            foreach (var rb in _radioButtons)
            {
              if (rb != r)
              {
                rb.Checked = false;
              }
            }
          }
        }
      };
      return rb;
    }

    #endregion

    internal override NewWizardPage GetNextPage()
    {
      if (IsRightClickPage)
      {
        // Without a view model, both sides default to the new-command page.
        if (ViewModel == null)
        {
          return GetNewCommandPage();
        }
        // On the right-click page, NoCommand and any other mode go straight to the final page.
        switch (ViewModel.RightMode)
        {
          case NewButtonMode.NewCommand:
            return GetNewCommandPage();
          case NewButtonMode.SelectCommand:
            return GetSelectCommandPage();
        }

        return GetFinalPage();
      }

      if (ViewModel == null)
      {
        return GetNewCommandPage();
      }

      switch (ViewModel.LeftMode)
      {
        case NewButtonMode.NewCommand:
          return GetNewCommandPage();
        case NewButtonMode.SelectCommand:
          return GetSelectCommandPage();
        case NewButtonMode.NoCommand:
          // No left command still continues to the right-click root page, so a right-click action
          // can still be defined.
          return GetRightClickRoot();
        case NewButtonMode.Empty:
        default:
          return GetFinalPage();
      }
    }

    private NewToolbarButtonNewCommandPage GetNewCommandPage()
    {
      // Created once and cached. The page passes itself as the previous page, so Back returns
      // here.
      return _newCommandPage ?? (_newCommandPage = new NewToolbarButtonNewCommandPage(IsRightClickPage, this, ViewModel));
    }

    private NewToolbarButtonSelectCommandPage GetSelectCommandPage()
    {
      return _selectCommandPage ?? (_selectCommandPage = new NewToolbarButtonSelectCommandPage(IsRightClickPage, this, ViewModel));
    }
  }
}
