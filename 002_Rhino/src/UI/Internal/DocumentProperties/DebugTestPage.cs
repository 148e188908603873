/*
 * Adds a document-properties options page holding only a label and a text box, used to test the
 * options system. NewHost passes OptionsPageHost a factory that builds the page. The text box is
 * bound two-way to a small view model, and both the box's TextChanged event and the model's setter
 * write to the command line. The IOptionsPage callbacks accept every show, hide and apply and
 * otherwise do nothing.
 */
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.OptionsPages;

namespace Rhino.UI.Internal.DocumentProperties;

class DebugTestPage : Panel, IOptionsPage
{
  #region Initialization

  public static OptionsPageHost NewHost()
  {
    return new OptionsPageHost(
      OptionsDialogPage.PageType.Typical,
      "DEBUG-DocProps",
      "DEBUG-DocProps",
      "add_item@3x",
      false, false,
      host => new DebugTestPage(host));
  }

  private DebugTestPage(OptionsPageHost host)
  {
    this.Host           = host;

    this.DataContext    = new PanelViewModel();
    var text_box        = new TextBox();
    // TwoWay keeps PanelViewModel.Text and the box in step in both directions.
    text_box.TextBinding.BindDataContext((PanelViewModel m) => m.Text, DualBindingMode.TwoWay);
    text_box.TextChanged+= (_,_) => RhinoApp.WriteLine($"TextBox.TextChanged({text_box.Text})");

    // The trailing null row takes the leftover height, so the label and box stay at the top.
    this.Content = new TableLayout
    {
      Padding   = 4,
      Spacing   = new Size(4, 4),
      Rows      = {
        new Label
        {
          Text = "Only appears in DEBUG builds to test the options system",
        },
        text_box,
        null,
      },
    };
  }
  #endregion Initialization

  #region Properties
  OptionsPageHost Host { get; }
  #endregion Properties

  #region Methods
  public bool OnShowPage()=> true;
  public bool OnHidePage()=> true;
  public bool OnApply()=> true;

  public void OnCancel()
  {
  }

  public void OnDefaults()
  {
  }

  public void OnHelp()
  {
  }

  public Rhino.Commands.Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    return Rhino.Commands.Result.Nothing;
  }
  #endregion Methods

  #region class PanelViewModel
  class PanelViewModel : ViewModel
  {
    private string _text;

    public string Text
    {
      // string.Empty is used to work around Mac Eto emitting ListViewEventArgs with
      // a null TextItem for the control's TextBox.TextChanged event
      get => this._text ?? string.Empty;
      set
      {
        // Logs only when SetProperty returns true for the new value.
        if (SetProperty(value, ref this._text, nameof(Text)))
          RhinoApp.WriteLine($"PanelViewModel.TextChanged({value})");
      }
    }
  }
  #endregion
}
