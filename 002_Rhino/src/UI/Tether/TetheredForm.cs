/*
 * A borderless, non-resizable window that shows a tether's UI overlay. It is driven through data
 * binding to the Tether view model: its size, position and visibility follow the tether's
 * properties, and its border and fill follow the tether's colours. When the tether is destroyed,
 * the form closes itself.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.ApplicationSettings;
using Rhino.UI;
using System.Drawing;
using Color = Eto.Drawing.Color;
using Rhino.UI.Controls;

namespace Rhino.UI.Tether
{
    /// <summary>
    /// The form to be rendered on the parent view
    /// </summary>
    internal class TetheredForm : Form
    {
        StackLayout mainAssembly;
        Panel labelPanel;
        Tether m_view_model;

        public TetheredForm(Tether viewModel)
        {
            labelPanel = new Panel();
            m_view_model = viewModel;

            DataContext = viewModel;
            Resizable = false;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            CanFocus = true;
            ShowActivated = true;
            Opacity = 1.0;

            this.BindDataContext(c => c.Width, (Tether m) => m.FormWidth, DualBindingMode.OneWay);
            this.BindDataContext(c => c.Height, (Tether m) => m.FormHeight, DualBindingMode.OneWay);
            // FormLocation has already been divided by the tether's DpiFactor, so it is applied as
            // is.
            this.BindDataContext(c => c.Location, (Tether m) => m.FormLocation, DualBindingMode.OneWay);
            // No mode is given here, so this binding uses Eto's default two-way mode, unlike the
            // three one-way bindings above.
            this.BindDataContext(c => c.Visible, (Tether m) => m.Visible);
            viewModel.OnDestroyed += OnTetherDestroyed;

            var borderPanel = new PanelWithBorder() { BorderThickness = 1 };
            borderPanel.BindDataContext(c => c.BorderColor, (Tether m) => m.ForegroundColor, DualBindingMode.OneWay);
            borderPanel.BindDataContext(c => c.BackgroundColor, (Tether m) => m.BackgroundColor, DualBindingMode.OneWay);
            labelPanel.Padding = new Padding(3, 2);

            mainAssembly = new StackLayout(labelPanel) {
                Orientation = Orientation.Horizontal,
                BackgroundColor = Colors.Transparent
            };
            borderPanel.Content = mainAssembly;

            Content = borderPanel;
            // Sets an initial 30 by 30 size, which the one-way bindings replace once FormWidth or
            // FormHeight change.
            Width = 30;
            Height = 30;
        }

        private void OnTetherDestroyed(object source, TetherDestroyedEventArgs e)
        {
            // Destroy sets Visible to false before raising the event, so the binding hides the
            // form before it closes.
            Close();
        }
    }
}
