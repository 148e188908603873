/*
 * Builds a properties page that shows the name, width and height of a layout's main viewport, with
 * a LayoutViewViewModel as its data context. The name box writes to the view model only when it
 * loses focus or Enter is pressed. The host or caller refreshes the page through UpdatePage or
 * UpdateSelection. Each of these first reloads the view model and then pushes its values into the
 * controls. A button opens the layout properties command. The page is offered only when the
 * viewport is a page view's main viewport.
 */
#pragma warning disable CA1416

using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.Controls;
using System;

using Eto.Drawing;
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// This is the Layout view panel.
  /// </summary>
  class LayoutViewPanel : Scrollable, IObjectPropertiesPage
  {
    public static ObjectPropertiesPageHost NewHost()
    {
      var host = new ObjectPropertiesPageHost(
        Localization.LocalizeString("Layout Properties", 302),
        "Layout Properties",
        Rhino.Resources.Assets.Rhino.RuntimeResourceId(Rhino.Resources.ResourceIds.Svg_PropertiesCameraSvg),
        (PropertyPageType)14,
        -1,
        ShouldIncludePage,
        host => new LayoutViewPanel(host)
      );
      return host;
    }

    static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      // The null-conditional chain makes null event args or a null viewport compare unequal to the
      // enum value, so the page is left out instead of throwing.
      return e?.Viewport?.ViewportType == ViewportType.PageViewMainViewport;
    }

    public LayoutViewPanel() : this(null)
    {
    }

    /// <summary>
    /// The host passed here reaches the view model. The public constructor passes null, which makes
    /// the Name setter rename directly inside its own undo record instead of going through
    /// Host.ModifyPage.
    /// </summary>
    LayoutViewPanel(ObjectPropertiesPageHost host)
    {
      Host = host;
      Border = BorderType.None;
      DataContext = new LayoutViewViewModel(host);


      var name = new TextBox();
      // The binding below is OneWay, so typing alone never renames. The name is committed only on
      // focus loss or Enter.
      name.LostFocus += (s, e) => ViewModel.Name = name.Text;
      name.KeyDown += (s, e) =>
      {
        if (e.Key == Keys.Enter )
        {
          ViewModel.Name = name.Text;
        }
      };
      name.TextBinding.BindDataContext((LayoutViewViewModel m) => m.Name, DualBindingMode.OneWay);
      var width = ValueLabel();
      // Width and height are display-only labels showing the view model's preformatted size
      // strings.
      width.TextBinding.BindDataContext((LayoutViewViewModel m) => m.Width, DualBindingMode.TwoWay);
      var height = ValueLabel();
      height.TextBinding.BindDataContext((LayoutViewViewModel m) => m.Height, DualBindingMode.TwoWay);

      var editButton = new Button { Text = Localization.LocalizeString("Edit...", 325), Width = 150 };
      editButton.Click += (sender, e) =>
      {
        // The second argument false runs the script without echoing it to the command line.
        RhinoApp.RunScript("! _NoEcho _LayoutProperties", false);
      };

      var panel = new PropertyPanelControl(false)
      {
        Collapsible = false,
        ShowGridLines = true
      };

      panel.AddHeaderRow(Localization.LocalizeString("Layout", 732));
      panel.AddRow(Localization.LocalizeString("Name", 733), name);
      panel.AddRow(Localization.LocalizeString("Width", 734), width);
      panel.AddRow(Localization.LocalizeString("Height", 735), height);
      panel.AddFullRow(editButton);

      var table_layout = new RhinoPropertiesPageTableLayout();
      table_layout.Spacing = new Size(0, 0);
      table_layout.Rows.Add(new TableRow(panel));
      Content = table_layout;
    }

    Label ValueLabel()
    {
      return new Label()
      {
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };
    }

    /// <summary>
    /// Stretch false wraps the control in a horizontal layout with a trailing null cell, so the
    /// control keeps its own width. Stretch true places it directly, so it fills the cell.
    /// </summary>
    TableRow NewRow(string labelText, Control valueControl, bool stretch = false)
    {
      var label = RhinoLayout.NewLabel(labelText);
      label.VerticalAlignment = VerticalAlignment.Center;
      if (!stretch)
      {
        return new TableRow(
          labelText,
          TableLayout.Horizontal(valueControl, null)
        );
      }
      else
      {
        return new TableRow(
          labelText,
          valueControl
        );
      }
    }

    /// <summary>
    /// Returns null if DataContext has been replaced by something that is not a
    /// LayoutViewViewModel.
    /// </summary>
    LayoutViewViewModel ViewModel => DataContext as LayoutViewViewModel;
    public ObjectPropertiesPageHost Host { get; }

    public Result RunScript(ObjectPropertiesPageEventArgs e) => Result.Success;
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      ViewModel.Update(e);
      // The view model's Update assigns its backing fields without raising change notifications,
      // so this explicit refresh is what makes the controls show the new values.
      UpdateBindings(BindingUpdateMode.Destination);
      // Points the user strings control at the view's main viewport, or at Guid.Empty when the
      // event has no view, before reloading its strings.
      uspc.LayoutId = e.View?.MainViewport.Id ?? Guid.Empty;
      uspc.LoadLayoutStrings();
    }

    public void UpdateSelection(uint docRuntimeSerial, RhinoPageView pageView)
    {
      // The null-conditional call skips the refresh if the data context is not this view model.
      ViewModel?.Update(docRuntimeSerial, pageView);
      UpdateBindings(BindingUpdateMode.Destination);
    }


    #region old
    UserStringsPanelControl uspc = new UserStringsPanelControl(Guid.Empty);

    #endregion
  }
}
