/*
 * Combo box for picking a print width: it lists special source entries (custom linetype, by layer,
 * by parent, by object), a default entry and the standard widths, and keeps its selection and text
 * in step with PlotWeight. Setting any text or flag property rebuilds the list if it changed and
 * reselects the entry for the current weight. Popup picks, typed text that matches an entry, and
 * numbers committed with Enter or on focus loss update the weight and raise UserPickedPrintWidth.
 * When the width varies or a linetype text is set, the list shrinks to one display entry and
 * weight syncing stops. m_is_updating keeps the control from reacting to its own changes.
 */
using Eto.Forms;

using Rhino.Display;

using Rhino.UI.ObjectProperties;

using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Combo box to handle pen widths. Handles ByObject, ByLayer, default and custom widths.
  /// </summary>
  internal class SectionStylePrintWidthComboBox : ComboBox, INotifyPropertyChanged
  {
    /// <summary>
    /// True while the control itself changes items, selection or text, so the selection, text and
    /// commit handlers ignore those changes.
    /// </summary>
    private bool m_is_updating;
    private double m_plot_weight;
    private string m_plot_width_text;
    private bool m_print_width_varies;
    private bool m_show_set_by_custom_linetype;
    private string m_set_by_custom_linetype_text;
    private string m_inherited_source_text;
    private string m_set_by_linetype_text;
    private bool m_hide_inherited_source;
    private string m_by_layer_text;
    private string m_by_parent_text;

    /// <summary>
    /// Keys passed on without being marked handled; any other key is marked handled before
    /// base.OnKeyDown runs.
    /// </summary>
    private readonly List<Keys> m_lst_keys = new List<Keys>
    {
      Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9,
      Keys.Keypad0, Keys.Keypad1, Keys.Keypad2, Keys.Keypad3, Keys.Keypad4, Keys.Keypad5, Keys.Keypad6, Keys.Keypad7, Keys.Keypad8, Keys.Keypad9,
      Keys.Decimal, Keys.None, Keys.Backspace, Keys.Delete,
      Keys.Escape, Keys.Enter, Keys.Period, Keys.Left, Keys.Right, Keys.Tab, Keys.Shift | Keys.Tab
    };

    /// <summary>
    /// Negative sentinels let non-width choices share the same double as real widths in PlotWeight
    /// and in each item's Value.
    /// </summary>
    public const double ByObjectValue = -10.0;
    public const double NoPrintValue = -1.0;
    public const double DefaultValue = 0.0;
    public const double SetByCustomLinetypeValue = -20.0;
    public const double ByLayerValue = -30.0;
    public const double ByParentValue = -40.0;

    /// <summary>
    /// Recomputed on every read, so each list build asks for the plot widths again.
    /// </summary>
    private Dictionary<string, double> DefaultLineWidths => GetDefaultLineWidths();

    public double PlotWeight
    {
      get => m_plot_weight;
      set
      {
        // Comparing within tolerance means a near-equal value neither resyncs the display nor
        // raises PropertyChanged.
        if (RhinoMath.EpsilonEquals(m_plot_weight, value, RhinoMath.ZeroTolerance))
          return;
        m_plot_weight = value;
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string PlotWidthText
    {
      get => m_plot_width_text;
      set
      {
        if (m_plot_width_text == value)
          return;
        m_plot_width_text = value;
        OnPropertyChanged();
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
        RefreshPlotWeightList();
        // While varies is on, the list holds only "(varies)", which RefreshPlotWeightList selects;
        // turning it off reselects the entry for the stored weight.
        if (!m_print_width_varies) SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public bool ShowSetByCustomLinetype
    {
      get => m_show_set_by_custom_linetype;
      set
      {
        if (m_show_set_by_custom_linetype == value)
          return;
        m_show_set_by_custom_linetype = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string SetByCustomLinetypeText
    {
      get => m_set_by_custom_linetype_text;
      set
      {
        if (m_set_by_custom_linetype_text == value)
          return;
        m_set_by_custom_linetype_text = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string InheritedSourceText
    {
      get => m_inherited_source_text;
      set
      {
        if (m_inherited_source_text == value)
          return;
        m_inherited_source_text = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string SetByLinetypeText
    {
      get => m_set_by_linetype_text;
      set
      {
        if (m_set_by_linetype_text == value)
          return;
        m_set_by_linetype_text = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public bool HideInheritedSource
    {
      get => m_hide_inherited_source;
      set
      {
        if (m_hide_inherited_source == value)
          return;
        m_hide_inherited_source = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string ByLayerText
    {
      get => m_by_layer_text;
      set
      {
        if (m_by_layer_text == value)
          return;
        m_by_layer_text = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    public string ByParentText
    {
      get => m_by_parent_text;
      set
      {
        if (m_by_parent_text == value)
          return;
        m_by_parent_text = value;
        RefreshPlotWeightList();
        SyncUiToWeight();
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Items are built once loading completes, and only then is the selection synced to the weight.
    /// </summary>
    protected override void OnLoadComplete(System.EventArgs e)
    {
      base.OnLoadComplete(e);
      RefreshPlotWeightList();
      SyncUiToWeight();
    }

    /// <summary>
    /// Builds the wanted list, swaps it in only if it differs, and in the single-entry modes forces
    /// that entry as the selection and text.
    /// </summary>
    public void RefreshPlotWeightList()
    {
      var desired = BuildPlotWeightItems();

      m_is_updating = true;
      try
      {
        // Only repopulate when the list content actually differs — this preserves
        // the dropdown's open/closed state and prevents mid-open item mutation.
        if (!PlotWeightItemsMatch(desired))
        {
          Items.Clear();
          foreach (var item in desired)
            Items.Add(item);
        }

        // These are exactly the two cases where BuildPlotWeightItems returns one item, so
        // desired[0] exists.
        if (PlotWeightVaries || !string.IsNullOrEmpty(m_set_by_linetype_text))
        {
          SelectedIndex = 0;
          Text = desired[0].Text;
          m_plot_width_text = desired[0].Text;
          OnPropertyChanged(nameof(PlotWidthText));
        }
      }
      finally
      {
        m_is_updating = false;
      }
    }

    /// <summary>
    /// Order: "(varies)" alone; else the linetype text alone; else optional custom linetype, by
    /// layer, by parent, by object unless hidden, default, then the standard widths. For example,
    /// with only ByLayerText set, the list starts By Layer (-30), By Object (-10), default (0).
    /// </summary>
    private List<ObjectPropertySourceItem> BuildPlotWeightItems()
    {
      var items = new List<ObjectPropertySourceItem>();

      if (PlotWeightVaries)
      {
        items.Add(new ObjectPropertySourceItem { Text = Localization.LocalizeString("(varies)", 2173) });
        return items;
      }

      if (!string.IsNullOrEmpty(m_set_by_linetype_text))
      {
        items.Add(new ObjectPropertySourceItem { Text = m_set_by_linetype_text });
        return items;
      }

      if (m_show_set_by_custom_linetype)
      {
        var ct_text = string.IsNullOrEmpty(m_set_by_custom_linetype_text)
          ? Localization.LocalizeString("Set By Custom Linetype", 4954)
          : m_set_by_custom_linetype_text;

        items.Add(new ObjectPropertySourceItem { Text = ct_text, Value = SetByCustomLinetypeValue });
      }

      if (!string.IsNullOrEmpty(m_by_layer_text))
        items.Add(new ObjectPropertySourceItem { Text = m_by_layer_text, Value = ByLayerValue });

      if (!string.IsNullOrEmpty(m_by_parent_text))
        items.Add(new ObjectPropertySourceItem { Text = m_by_parent_text, Value = ByParentValue });

      if (!m_hide_inherited_source)
      {
        var cascade_text = string.IsNullOrEmpty(m_inherited_source_text)
          ? Localization.LocalizeString("By Object", 1117)
          : m_inherited_source_text;

        items.Add(new ObjectPropertySourceItem { Text = cascade_text, Value = ByObjectValue });
      }

      items.Add(new ObjectPropertySourceItem { Text = Internal.PlotWidth.DefaultString, Value = DefaultValue });

      foreach (var item in DefaultLineWidths)
      {
        // Numeric keys get a unit suffix, so a key "0.25" shows as "0.25 mm"; named keys are shown
        // as they are.
        var text = double.TryParse(item.Key, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
          ? string.Format(Localization.LocalizeString("{0} mm", 5003), item.Key)
          : item.Key;

        items.Add(new ObjectPropertySourceItem { Text = text, Value = item.Value });
      }

      return items;
    }

    /// <summary>
    /// Matches only if the counts agree and every item has the same text and a value within
    /// ZeroTolerance; any item of another type forces a rebuild.
    /// </summary>
    private bool PlotWeightItemsMatch(List<ObjectPropertySourceItem> desired)
    {
      if (Items.Count != desired.Count) return false;
      for (int i = 0; i < desired.Count; i++)
      {
        if (!(Items[i] is ObjectPropertySourceItem current)) return false;
        if (current.Text != desired[i].Text) return false;
        if (!RhinoMath.EpsilonEquals(current.Value, desired[i].Value, RhinoMath.ZeroTolerance)) return false;
      }
      return true;
    }

    /// <summary>
    /// Selects the entry whose value matches m_plot_weight, or shows the width as text when no
    /// entry matches.
    /// </summary>
    private void SyncUiToWeight()
    {
      // In the single-entry modes the forced first entry stands and no width is selected.
      if (m_is_updating || PlotWeightVaries || !string.IsNullOrEmpty(m_set_by_linetype_text))
        return;

      // Defensive: populate if not yet done.
      if (Items.Count == 0) RefreshPlotWeightList();

      m_is_updating = true;
      try
      {
        // The first entry in list order with a matching value is chosen.
        var match = Items.OfType<ObjectPropertySourceItem>()
                         .FirstOrDefault(c => RhinoMath.EpsilonEquals(c.Value, m_plot_weight, RhinoMath.ZeroTolerance));
        if (match != null)
        {
          SelectedIndex = Items.IndexOf(match);
          Text = match.Text;
          m_plot_width_text = match.Text;
        }
        else
        {
          // Off-grid width: show "x.xx mm" directly without mutating the list.
          SelectedIndex = -1;
          // A positive off-list weight such as 0.3333 shows as "0.33 mm" with no selection; a zero
          // or negative unmatched weight leaves the text unchanged.
          if (m_plot_weight > 0)
          {
            Text = string.Format(Localization.LocalizeString("{0} mm", 5018),
              m_plot_weight.ToString("0.00", CultureInfo.InvariantCulture));
            m_plot_width_text = Text;
          }
        }
        // Raised even when nothing matched, so listeners reread the text.
        OnPropertyChanged(nameof(PlotWidthText));
      }
      finally
      {
        m_is_updating = false;
      }
    }

    /// <summary>
    /// Raised only for user actions (a popup pick, typed text that matches an entry, or a committed
    /// number), never when PlotWeight is set from code.
    /// </summary>
    public event System.EventHandler<double> UserPickedPrintWidth;

    /// <summary>
    /// Writes the backing fields directly so the PlotWeight setter's resync does not run on a user
    /// pick.
    /// </summary>
    protected override void OnSelectedIndexChanged(System.EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      if (m_is_updating)
        return;

      if (SelectedIndex >= 0)
      {
        var item = Items[SelectedIndex] as ObjectPropertySourceItem;
        if (item != null)
        {
          m_plot_weight = item.Value;
          m_plot_width_text = item.Text;
          OnPropertyChanged(nameof(PlotWeight));
          OnPropertyChanged(nameof(PlotWidthText));
          UserPickedPrintWidth?.Invoke(this, item.Value);
        }
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Minus keys are swallowed so negative widths cannot be typed.
      if (e.KeyData == Keys.Subtract || e.KeyData == Keys.Minus)
      {
        e.Handled = true;
        return;
      }
      if (!m_lst_keys.Contains(e.KeyData))
        e.Handled = true;

      base.OnKeyDown(e);

      // Enter — commit typed value immediately
      if (e.KeyData == Keys.Enter)
      {
        // Commits the number, then keeps focus on the box.
        CommitTypedValue();
        e.Handled = true;
        this.Focus();
      }
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
      // Committing on focus loss keeps a typed value when the user tabs away.
      base.OnLostFocus(e);
      // Commit on focus loss so tabbing away preserves what was typed.
      CommitTypedValue();
    }

    /// <summary>
    /// Parses Text as a numeric width and applies it as PlotWeight, firing
    /// UserPickedPrintWidth so the parent reacts the same way as a popup pick. No-op
    /// when Text isn't a parseable number (e.g. partial entry or a non-custom selection).
    /// </summary>
    private void CommitTypedValue()
    {
      // The same guards as SyncUiToWeight apply: in the single-entry modes the text is not a
      // width.
      if (m_is_updating || PlotWeightVaries || !string.IsNullOrEmpty(m_set_by_linetype_text))
        return;

      if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var new_width))
      {
        // Sentinels (-10, -20, -30, -40) and negative widths aren't physical
        // values; clamp to zero before assigning so the combobox doesn't end up
        // in a nonsense state.
        var clamped = System.Math.Max(0.0, new_width);
        // If the clamped value equals the current weight, nothing happens; typing 0.5 when the
        // weight is already 0.5 raises no event.
        if (!RhinoMath.EpsilonEquals(m_plot_weight, clamped, RhinoMath.ZeroTolerance))
        {
          // The setter resyncs the display with m_is_updating set, so its selection change does
          // not also raise UserPickedPrintWidth; the event fires once below.
          PlotWeight = clamped;
          SyncUiToWeight();
          UserPickedPrintWidth?.Invoke(this, clamped);
        }
      }
    }

    /// <summary>
    /// Handles already typed values.
    /// Uses backing field to avoid triggering SelectedIndexChanged.
    /// </summary>
    protected override void OnTextChanged(System.EventArgs e)
    {
      base.OnTextChanged(e);

      // Blank text is ignored, so clearing the box keeps the last width text.
      if (m_is_updating || PlotWeightVaries || string.IsNullOrWhiteSpace(Text))
        return;

      // Persist whatever the user typed so SyncUiToWeight can display it later.
      PlotWidthText = Text;

      // Only update weight when the text matches a known dropdown value —
      // never parse free-form text into PlotWeight.
      var match = Items
        .OfType<ObjectPropertySourceItem>()
        .FirstOrDefault(c => string.Equals(c.Text, Text, System.StringComparison.Ordinal));

      // Only an exact ordinal text match counts; the field is set directly so the setter does not
      // reset the text while the user is typing.
      if (match != null && !RhinoMath.EpsilonEquals(m_plot_weight, match.Value, RhinoMath.ZeroTolerance))
      {
        m_plot_weight = match.Value;
        OnPropertyChanged(nameof(PlotWeight));
        UserPickedPrintWidth?.Invoke(this, match.Value);
      }
    }

    /// <summary>
    /// Maps display text to width: hairline first at 0.0001, then the standard widths, where the
    /// first entry with a given text wins.
    /// </summary>
    private static Dictionary<string, double> GetDefaultLineWidths()
    {
      var dict = new Dictionary<string, double> { { Internal.PlotWidth.HairlineString, 0.0001 } };
      Internal.PlotWidth.GetPlotWidths(RhinoGetPlotWidthArgs.Default, true, out var list);
      foreach (var w in list)
      {
        if (!dict.ContainsKey(w.Text))
          dict.Add(w.Text, w.Width);
      }
      // Overwrites any standard width with the no-print text so that entry always carries
      // NoPrintValue.
      dict[Internal.PlotWidth.NoPrintString] = NoPrintValue;
      return dict;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when called from a setter.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string member_name = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member_name));
    }
  }
}
