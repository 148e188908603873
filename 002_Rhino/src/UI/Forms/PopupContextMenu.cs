/*
 * Shows a context menu from an invisible, zero-size, borderless dialog and records which item was
 * clicked. Each string becomes a check menu item, and a null or empty string becomes a separator.
 * An optional mode array sets each item's enabled and checked state. When the menu closes, the
 * host dialog closes too, and SelectedItem holds the index of the clicked item or -1.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
    internal class PopupContextMenu : Dialog
    {
        private ContextMenu menu;
        /// <summary>
        /// Stays -1 when the menu closes without a click.
        /// </summary>
        public int SelectedItem { get; private set; } = -1;

        public PopupContextMenu(string[] arrItems, int[] arrModes, int? screenPointX, int? screenPointY)
        {
            menu = new ContextMenu();
            menu.Items.Clear();
            for (int i = 0; i < arrItems.Length; i++)
            {
                if (string.IsNullOrEmpty(arrItems[i]))
                {
                    menu.Items.Add(new SeparatorMenuItem());
                }
                else
                {
                    var m = new CheckMenuItem() { Text = arrItems[i] };
                    m.Click += Menu_item_Click;
                    // The ID is the index in arrItems, and separators take up indices too. With
                    // items {"A", "", "B"}, clicking B yields 2.
                    m.ID = i.ToString();
                    // A null arrModes makes the left side -1, so no mode is read. Items beyond the
                    // end of a shorter array are left enabled and unchecked.
                    if ((arrModes?.Length ?? -1) > i)
                    {
                        // Mode 0 is enabled and unchecked, 1 is disabled, 2 is checked, and 3 is
                        // checked and disabled. Any other value is treated like 0.
                        switch (arrModes[i])
                        {
                            case 0:
                                m.Enabled = true;
                                m.Checked = false;
                                break;
                            case 1:
                                m.Enabled = false;
                                m.Checked = false;
                                break;
                            case 2:
                                m.Checked = true;
                                m.Enabled = true;
                                break;
                            case 3:
                                m.Checked = true;
                                m.Enabled = false;
                                break;
                            default:
                                m.Enabled = true;
                                m.Checked = false;
                                break;
                        }

                        menu.Items.Add(m);
                    }
                    else
                    {
                        m.Enabled = true;
                        menu.Items.Add(m);
                    }
                }
            }

            // Closing the menu also closes the hosting dialog, so the caller's wait for the dialog
            // ends.
            menu.Closed += (sender, e) => this.Close();
            WindowStyle = WindowStyle.None;
            // Zero opacity and zero size keep the host window from being seen.
            Opacity = 0;
            Size = new Size(0, 0);
            // If either coordinate is missing, the menu is placed relative to the main window
            // instead of at a screen point.
            if (!screenPointX.HasValue || !screenPointY.HasValue)
                Shown += (sender, e) => menu.Show(RhinoEtoApp.MainWindow);
            else
            {
                var point = new PointF(screenPointX.Value, screenPointY.Value);
                // The menu opens only once the host dialog has been shown.
                Shown += (sender, e) => menu.Show(point);

            }
        }

        private void Menu_item_Click(object sender, System.EventArgs e)
        {
            var menuItem = sender as CheckMenuItem;
            if (menuItem == null) return;
            // The ID was set from an integer in the constructor, so the parse result is not
            // checked.
            int.TryParse(menuItem.ID, out int index);
            SelectedItem = index;
        }
    }
}
