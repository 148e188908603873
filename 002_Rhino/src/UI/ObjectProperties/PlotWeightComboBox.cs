/*
 * A combo box for choosing a plot weight, holding the chosen source, weight and display text as
 * properties that report changes through PropertyChanged. RefreshPlotWeightList fills the list
 * with By Layer, By Parent, Default, hairline, the plot widths and no-print, or a single
 * "(varies)" entry. SyncUiToWeight then maps the stored source and weight back to a selected item
 * or to plain text. Selecting an item or pressing Escape writes the fields directly, and
 * m_is_updating mutes the change handlers while the control sets its own Items, Text and
 * SelectedIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Internal;

namespace Rhino.UI.ObjectProperties
{
    public class PlotWeightComboBox : ComboBox, INotifyPropertyChanged
    {
        /// <summary>
        /// Only these keys reach the base handler unmarked. OnKeyDown flags every other key as
        /// handled.
        /// </summary>
        readonly List<Keys> m_lst_keys = new List<Keys>
        {
            Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9,
            Keys.Keypad0, Keys.Keypad1, Keys.Keypad2, Keys.Keypad3, Keys.Keypad4,
            Keys.Keypad5, Keys.Keypad6, Keys.Keypad7, Keys.Keypad8, Keys.Keypad9,
            Keys.Backspace, Keys.None, Keys.Up, Keys.End, Keys.Multiply, Keys.Escape, Keys.ContextMenu, Keys.Right, Keys.Tab, Keys.PageDown, Keys.Divide,
            Keys.Period, Keys.Decimal
        };

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string member_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member_name));
        }

        /// <summary>
        /// A fresh dictionary is built from the plot widths on each access.
        /// </summary>
        Dictionary<string, double> DefaultLineWidths => GetDefaultLineWidths();

        public ObjectPlotWeightSource PlotWeightSource
        {
            get => m_plot_weight_source;
            set
            {
                if (m_plot_weight_source == value)
                    return;

                m_plot_weight_source = value;

                // A focused control keeps what the user is editing, so the display is resynced
                // only when focus is elsewhere.
                if (!HasFocus)
                    SyncUiToWeight();

                OnPropertyChanged(nameof(PlotWeightSource));
            }
        }

        public double PlotWeight
        {
            get => m_plot_weight;
            set
            {
                // A difference within ZeroTolerance is treated as no change, so nothing is stored
                // or reported.
                if (RhinoMath.EpsilonEquals(m_plot_weight, value, RhinoMath.ZeroTolerance))
                    return;

                m_plot_weight = value;

                if (!HasFocus)
                    SyncUiToWeight();

                OnPropertyChanged(nameof(PlotWeight));

            }
        }

        public string PlotWidthText
        {
            get => m_plot_width_text;
            set
            {
                // Only the stored text and the event change here, and the visible Text is left
                // untouched.
                if (m_plot_width_text == value)
                    return;

                m_plot_width_text = value;

                OnPropertyChanged(nameof(PlotWidthText));
            }
        }

        public bool PlotWeightVaries
        {
            get => m_print_width_varies;
            set
            {
                if (m_print_width_varies == value)
                    return;

                m_print_width_varies = value;

                // Rebuilding first swaps between the varies entry and the full list, so the
                // following sync has the right items to match against.
                RefreshPlotWeightList();

                if (!m_print_width_varies)
                    SyncUiToWeight();

                OnPropertyChanged(nameof(PlotWeightVaries));
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            RefreshPlotWeightList();
            // Runs after the refresh, because matching needs a populated list.
            SyncUiToWeight();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Changes made by the control itself are not echoed back into PlotWidthText.
            if (m_is_updating)
                return;

            PlotWidthText = Text;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (m_is_updating)
                return;

            // A typed value that fits no entry leaves SelectedIndex at -1, and nothing is copied
            // then.
            if (SelectedIndex < 0 || SelectedIndex >= Items.Count)
                return;

            if (!(Items[SelectedIndex] is ObjectPropertySourceItem item))
                return;

            // The setters are bypassed, so no resync runs, and all three properties are reported
            // even if unchanged.
            m_plot_weight_source = item.ObjectPlotWeightSource;
            m_plot_weight = item.Value;
            m_plot_width_text = item.Text;

            OnPropertyChanged(nameof(PlotWeightSource));
            OnPropertyChanged(nameof(PlotWeight));
            OnPropertyChanged(nameof(PlotWidthText));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Help || e.KeyData == Keys.Minus)
            {
                e.Handled = true;
                return;
            }

            // Unlisted keys are flagged handled yet still passed to base.OnKeyDown.
            if (!m_lst_keys.Contains(e.KeyData))
                e.Handled = true;

            base.OnKeyDown(e);

            if (e.KeyData == Keys.Escape)
            {
                // On Escape the text is parsed with invariant culture and stored as an
                // object-source weight of at least 0. For example, "0.5" becomes 0.5, while text
                // with a unit suffix fails to parse and changes nothing.
                if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var width))
                {
                    m_plot_weight_source = ObjectPlotWeightSource.PlotWeightFromObject;
                    m_plot_weight = Math.Max(0, width);
                    m_plot_width_text = m_plot_weight.ToString(CultureInfo.InvariantCulture);

                    OnPropertyChanged(nameof(PlotWeightSource));
                    OnPropertyChanged(nameof(PlotWeight));
                    OnPropertyChanged(nameof(PlotWidthText));

                    SyncUiToWeight();
                }

                // Focus is requested even when the parse fails.
                Focus();
            }

            // These two keys return focus to the main window after base processing.
            if (e.KeyData == Keys.Multiply || e.KeyData == Keys.End)
            {
                RhinoApp.SetFocusToMainWindow();
            }
        }

        /// <summary>
        /// Refreshes the print width combobox.
        /// </summary>
        public void RefreshPlotWeightList()
        {
            m_is_updating = true;

            Items.Clear();

            if (PlotWeightVaries)
            {
                Items.Add(new ObjectPropertySourceItem
                {
                    Text = Localization.LocalizeString("(varies)", 2173)
                });

                // The varies entry is both selected and written as text, and only the field is
                // updated, so no PropertyChanged fires.
                SelectedIndex = 0;
                Text = Localization.LocalizeString("(varies)", 2173);
                m_plot_width_text = Text;

                m_is_updating = false;
            }
            else
            {
                // Fixed entries precede the plot widths and carry value 0, which is why a weight
                // of 0 matches Default before any later zero-width entry.
                Items.Add(new ObjectPropertySourceItem
                {
                    Text = PlotWidth.ByLayerString,
                    Value = 0.0,
                    ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer
                });

                Items.Add(new ObjectPropertySourceItem
                {
                    Text = PlotWidth.ByParentString,
                    Value = 0.0,
                    ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromParent
                });

                Items.Add(new ObjectPropertySourceItem
                {
                    Text = PlotWidth.DefaultString,
                    Value = 0.0,
                    ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject
                });

                foreach (var keyValuePair in DefaultLineWidths)
                {
                    // Keys that parse as numbers get the localized "{0} mm" wrapping, and other
                    // names pass through unchanged.
                    var str = double.TryParse(keyValuePair.Key, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                        ? string.Format(Localization.LocalizeString("{0} mm", 5335), keyValuePair.Key)
                        : keyValuePair.Key;

                    Items.Add(new ObjectPropertySourceItem
                    {
                        Text = str,
                        Value = keyValuePair.Value,
                        Key = keyValuePair.Value.ToString(CultureInfo.InvariantCulture),
                        ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject
                    });
                }

                m_is_updating = false;
            }
        }

        /// <summary>
        /// Syncs the UI to weight.
        /// </summary>
        void SyncUiToWeight()
        {
            // Skipped during a refresh or another sync, and while the weight varies, since the
            // list then has no weight entries.
            if (m_is_updating || PlotWeightVaries)
                return;

            m_is_updating = true;

            ObjectPropertySourceItem item = null;

            if (m_plot_weight_source == ObjectPlotWeightSource.PlotWeightFromLayer)
            {
                item = Items.OfType<ObjectPropertySourceItem>()
                    .FirstOrDefault(c => c.ObjectPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromLayer);
            }
            else if (m_plot_weight_source == ObjectPlotWeightSource.PlotWeightFromParent)
            {
                item = Items.OfType<ObjectPropertySourceItem>()
                    .FirstOrDefault(c => c.ObjectPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromParent);
            }
            else
            {
                // Weights are compared within ZeroTolerance, and only object-source entries can
                // match here.
                item = Items.OfType<ObjectPropertySourceItem>()
                    .FirstOrDefault(c => c.ObjectPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject && RhinoMath.EpsilonEquals(c.Value, m_plot_weight, RhinoMath.ZeroTolerance));
            }

            if (item is not null)
            {
                SelectedIndex = Items.IndexOf(item);
                Text = item.Text;
                m_plot_width_text = item.Text;
            }
            else if (m_plot_weight_source == ObjectPlotWeightSource.PlotWeightFromObject)
            {
                // The fallback shows the raw number, with two decimals and the mm pattern when
                // positive, such as 1.5 as "1.50 mm", and bare otherwise, such as -1 as "-1".
                SelectedIndex = -1;

                Text = m_plot_weight > 0
                    ? string.Format(Localization.LocalizeString("{0} mm", 5336), m_plot_weight.ToString("0.00", CultureInfo.InvariantCulture))
                    : m_plot_weight.ToString(CultureInfo.InvariantCulture);

                m_plot_width_text = Text;
            }
            else if (m_plot_weight_source == ObjectPlotWeightSource.PlotWeightFromParent)
            {
                // Used only when the list has no By Parent entry, for example before
                // OnLoadComplete.
                SelectedIndex = -1;

                Text = PlotWidth.ByParentString;
                m_plot_width_text = Text;
            }
            else
            {
                SelectedIndex = -1;

                Text = PlotWidth.ByLayerString;
                m_plot_width_text = Text;
            }

            OnPropertyChanged(nameof(PlotWidthText));

            m_is_updating = false;
        }

        /// <summary>
        /// Gets the default line widths.
        /// </summary>
        /// <returns></returns>
        static Dictionary<string, double> GetDefaultLineWidths()
        {
            // The hairline entry is seeded first with 0.0001, so a plot width sharing its text is
            // dropped.
            var dict = new Dictionary<string, double>
        {
            {  PlotWidth.HairlineString, 0.0001 }
        };

            PlotWidth.GetPlotWidths(RhinoGetPlotWidthArgs.Default, true, out List<PlotWidth> list);

            foreach (var plotWidth in list)
            {
                if (!dict.ContainsKey(plotWidth.Text))
                {
                    dict.Add(plotWidth.Text, plotWidth.Width);
                }
            }
            // The -1 no-print entry is appended only when the plot widths lack that text.
            if (!dict.ContainsKey(PlotWidth.NoPrintString))
            {
                dict.Add(PlotWidth.NoPrintString, -1);
            }

            return dict;
        }

        const double m_default_value = 0;
        const double m_no_print_value = -1;

        bool m_print_width_varies;
        double m_plot_weight;
        ObjectPlotWeightSource m_plot_weight_source;
        string m_plot_width_text;

        bool m_is_updating;
    }
}
