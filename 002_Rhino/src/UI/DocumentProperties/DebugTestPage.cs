/*
 * Options page with one text box bound two-way to a view model's Text. Changes from the view model
 * setter and from the box's TextChanged event are both written to the command line, so the order
 * in which binding and control events fire can be watched. The constructor is private, so
 * NewHost's lambda is the way a page is built, and it receives its host. The IOptionsPage
 * callbacks accept every show, hide and apply and otherwise do nothing.
 */
using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using Rhino.UI.OptionsPages;


namespace Rhino.UI.DocumentProperties
{
  class DebugTestPage : Panel, IOptionsPage
  {
    /// For use in class factory
    public static OptionsPageHost NewHost()
    {
      // The host gets a factory lambda rather than a page, so each page is created with the host
      // passed in.
      return new OptionsPageHost("DEBUG-DocProps", "DEBUG-DocProps", "add_item@3x", false, false, (host) => new DebugTestPage(host));
    }

    private class PanelViewModel : ViewModel
    {
      private string _text;

      public string Text
      {
        // A null backing field reads as empty, so the bound text box gets an empty string before
        // the first set rather than null.
        get { return _text == null ? string.Empty : _text; }
        set
        {
          if (SetProperty(value, ref _text))
          {
            RhinoApp.WriteLine("PanelViewModel.TextChanged(" + value + ")");
          }
        }
      }
    }

    private DebugTestPage(OptionsPageHost host)
    {
      Host = host;
      // The text box below inherits this DataContext, and its binding reads Text from it.
      DataContext = new PanelViewModel();

      var text_box = new TextBox();
      // TwoWay: typing updates PanelViewModel.Text, and setting Text updates the box.
      text_box.TextBinding.BindDataContext((PanelViewModel m) => m.Text, DualBindingMode.TwoWay);
      text_box.TextChanged += (sender, e) =>
      {
        RhinoApp.WriteLine("TextBox.TextChanged(" + text_box.Text + ")");
      };

      // The trailing null row takes the spare height, so the label and box stay at the top.
      Content = new TableLayout
      {
        Padding = new Padding(4),
        Spacing = new Size(4, 4),
        Rows = {new Label{Text = "Only appears in DEBUG builds to test the options system"}, text_box, null}
      };
    }

    private OptionsPageHost Host { get; }

    /// <summary>
    /// Returning true lets each show, hide and apply go ahead, because the page keeps no settings
    /// to commit.
    /// </summary>
    public bool OnShowPage()
    {
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    {
    }

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Nothing;
    }
  }
}
