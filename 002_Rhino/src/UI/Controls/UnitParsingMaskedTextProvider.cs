/*
 * Holds the editable text of a numeric text box as characters between a fixed prefix and suffix,
 * and keeps that text in step with a clamped double Value. Edits through Insert, Replace, Delete
 * and Text change Builder and call OnTextChanged, which parses the text into Value. Setting Value
 * formats it back into the text through UpdateText, unless the change came from typing. Re-entry
 * flags keep these two paths from calling each other without end. Alternate text can stand in for
 * the number when the box is unfocused, and Push and Pop hide it and restore it around editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Eto.Forms;
using static Rhino.UI.EtoExtensions;

namespace Rhino.UI.Controls
{
  // Eto doesn't have a Masked Numeric TextBox, and the current MaskedTextProvider doesn't have enough flexibility for numeric formatting
  // so we Rolled our own.
  public partial class UnitParsingMaskedTextProvider : VariableMaskedTextProvider
  {
    /// <summary>
    /// Re-entry guards: m_updating_text covers UpdateText and m_udpating_value covers UpdateValue,
    /// while m_in_text_changed marks a Value change that comes from an edit so the typed text is
    /// not reformatted.
    /// </summary>
    bool m_updating_text;
    bool m_udpating_value;
    bool m_in_text_changed;

    /// <summary>
    /// Formatted text uses the active document's model units, or millimeters when no document is
    /// open, until SetFormatLengthUnits replaces them.
    /// </summary>
    LengthUnit m_length_units = RhinoDoc.ActiveDoc?.ModelUnits ?? LengthUnit.Millimeters;
    Rhino.UI.DistanceDisplayMode m_distance_display_mode = GetDistanceDisplayMode(null);

    /// <summary>
    /// m_push_show_alternate_text records that PushShowAlternateText hid the alternate text, so
    /// PopShowAlternateText can bring it back.
    /// </summary>
    bool m_show_alternate_text;
    bool m_format_text;
    bool m_push_show_alternate_text;
    string m_alternate_text;

    string m_prefix;
    string m_suffix;

    bool m_text_is_valid = true;

    double m_value;
    /// <summary>
    /// Formatted form of m_value; the Value setter compares against it so that values which format
    /// the same are ignored.
    /// </summary>
    string m_value_string;
    /// <summary>
    /// NaN means no value has been stored yet, and RevertValue then does nothing.
    /// </summary>
    [DefaultValue(double.NaN)]
    public double PreviousValue { get; private set; } = double.NaN;
    int m_decimal_places;
    int m_maximum_decimal_places;
    double m_min_value = double.MinValue;
    double m_max_value = double.MaxValue;
    bool m_scientific_notation;

    [DefaultValue(1.0)]
    public double Increment { get; set; } = 1;

    public UnitParsingMaskedTextProvider()
    {
      // Formats the initial Value of 0 into the text; with the default settings the format is "0".
      UpdateText();
    }

    public TextBox Parent { get; set; }

    /// <summary>
    /// For convenience, when accessing slashes inside the edit positions and text.
    /// The EditPositions property assumes the first position is 0, but the text may have a prefix.
    /// </summary>
    public int PrefixOfset => Prefix?.Length ?? 0;
    /// <summary>
    /// For convenience, when asccessing slashes inside the edit positions and the text.
    /// </summary>
    public int SuffixOfset => Suffix?.Length ?? 0;

    public void RevertValue()
    {
      var pv = PreviousValue;
      if (!double.IsNaN(pv))
      {
        Value = pv;
      }
    }

    /// <summary>
    /// Maps a display position, which counts the prefix, to an index in Builder; positions inside
    /// the prefix come out negative.
    /// </summary>
    int Position(int position)
    {
      return position - PrefixOfset;
    }


    /// <summary>
    /// Clearing is handled the same way as deleting in this free-form text.
    /// </summary>
    public override bool Clear(ref int position, int length, bool forward)
    {
      return Delete(ref position, length, forward);
    }

    public override bool Delete(ref int position, int length, bool forward)
    {
      int p = Position(position);

      // Fails when there is nothing to delete, or when the caret lies past the editable text,
      // inside the suffix.
      if (Builder.Length == 0) { return false; }
      if (p > Builder.Length) { return false; }
      // Part of the range falls inside the prefix, so only the rest is deleted: with prefix "$",
      // position 0 and length 2, p is -1, and one character at index 0 is removed.
      if (p < 0)
      {
        length += p;
        if (length < 1)
        {
          return false;
        }
        p = 0;
      }

      if (forward)
      {
        // Forward deletion stops at the end of the text and leaves the caret where it is.
        length = Math.Min(length, Builder.Length - p);
        Builder.Remove(p, length);
      }
      else
      {
        // Backspace at the start of the number has nothing in front of it to remove.
        if (p == 0)
        {
          return false;
        }

        // Example: with prefix "$", text "123", position 4 and length 1, p is 3, "3" is removed,
        // and the caret moves to 3. When fewer than length characters lie before the caret,
        // nothing is removed.
        if (p >= length)
        {
          Builder.Remove(p - length, length);
          position = Math.Max(0, p - length) + PrefixOfset;
        }
      }

      // Keeps the caret out of the prefix.
      if (position < PrefixOfset)
        position = PrefixOfset;

      // Each successful deletion reparses the text into Value.
      OnTextChanged();
      return true;
    }

    /// <summary>
    /// Gets the text that includes the prefix, suffix and alternate text when the text should be display alternate text.
    /// </summary>
    public override string DisplayText
    {
      get
      {
        // Alternate text replaces the prefix, the number and the suffix entirely.
        if (ShowAlternateText)
        {
          return AlternateText;
        }
        return $"{Prefix}{Text}{Suffix}"; // Base text is editable text.
      }
    }


    public override string Text
    {
      get
      {
        return Builder.ToString();
      }
      set
      {
        // The length before clearing decides whether an empty assignment counts as a change.
        int length = Builder.Length;

        Builder.Clear();
        // Blank input leaves the text empty and invalid without touching Value; TextChanged fires
        // only if some text was removed.
        if (string.IsNullOrWhiteSpace(value))
        {
          TextIsValid = false;

          if (length > 0)
          {
            OnTextChanged();
          }
          return;
        }

        // A leading prefix and a trailing suffix are stripped so only the number is stored: with
        // prefix "$" and suffix " mm", "$12 mm" becomes "12". Input without them is kept as given.
        var s = value;
        if (PrefixOfset > 0 && value.StartsWith(Prefix))
          s = value.Substring(PrefixOfset);

        if (SuffixOfset > 0 && value.EndsWith(Suffix))
          s = s.Substring(0, s.Length - SuffixOfset);

        Builder.Append(s);
        // Parses the new text into Value and raises TextChanged.
        OnTextChanged();

      }
    }

    public override IEnumerable<int> EditPositions
    {
      // Yields one position per character plus one after the last, shifted by the prefix: prefix
      // "$" and text "12" give 1, 2 and 3.
      get
      {
        var padding = PrefixOfset;
        for (int i = 0; i <= Builder.Length; i++)
        {
          yield return padding + i;
        }
      }
    }

    public override bool Insert(char character, ref int position)
    {
      int p = Position(position);

      // A caret inside the prefix inserts at the start of the number.
      if (p < 0)
      {
        p = 0;
      }

      // A caret past the end, in the suffix, appends the character and moves to just after it.
      if (p > Builder.Length)
      {
        Builder.Append(character);
        position = Builder.Length + PrefixOfset;
      }
      else
      {
        Builder.Insert(p, character);
        // The caret lands just after the inserted character: with prefix "$", text "12" and
        // position 3, the text becomes "123" and the position 4.
        position = PrefixOfset + p + 1;
      }
      OnTextChanged();
      return true;
    }

    /// <summary>
    /// Counts as empty only when there are no characters and no alternate text is shown in their
    /// place.
    /// </summary>
    public override bool IsEmpty => Builder.Length < 1 && (!ShowAlternateText || string.IsNullOrEmpty(AlternateText));

    /// <summary>
    /// The mask counts as complete whenever the last parse succeeded.
    /// </summary>
    public override bool MaskCompleted => TextIsValid;

    public override bool Replace(char character, ref int position)
    {
      int p = Position(position);

      // Overwriting inside the prefix is refused, and the caret moves to the start of the number.
      if (p < 0)
      {
        position = PrefixOfset;
        return false;
      }

      // At or past the end there is nothing to overwrite, so the character is inserted instead.
      if (p >= Builder.Length)
      {
        return Insert(character, ref position);
      }

      Builder[p] = character;
      position++;

      OnTextChanged();
      return true;
    }

    string FormatString
    {
      get
      {
        // Scientific notation uses the general format with MaximumDecimalPlaces as its precision,
        // for example "G6".
        if (ScientificNotation)
        {
          return $"G{MaximumDecimalPlaces}";
        }

        // With no decimals allowed, only whole numbers are shown.
        if (MaximumDecimalPlaces < 1 && DecimalPlaces < 1)
        {
          return "0";
        }

        // Builds DecimalPlaces fixed digits followed by optional digits up to
        // MaximumDecimalPlaces: 2 and 4 give "0.00##", so 3.14159 shows as "3.1416" and 3.1 as
        // "3.10". When the maximum is lower, DecimalPlaces alone decides.
        var format_builder = new StringBuilder();
        format_builder.Append("0.");

        if (DecimalPlaces > 0)
        {
          format_builder.Append(new string('0', DecimalPlaces));
        }

        if (MaximumDecimalPlaces > DecimalPlaces)
        {
          format_builder.Append(new string('#', MaximumDecimalPlaces - DecimalPlaces));
        }
        return format_builder.ToString();
      }
    }

    string ValueAsString
    {
      get
      {
        return ValueToString(Value);
      }
    }

    private string ValueToString(double value)
    {
      // Formatted text follows the unit and distance-display settings, with spaces turned into
      // hyphens; otherwise the invariant culture keeps '.' as the decimal separator whatever the
      // user's locale.
      if (FormatText)
      {
        return Localization.FormatNumber(value, m_length_units, m_distance_display_mode, MaximumDecimalPlaces, false)?.Replace(' ', '-');
      }
      return value.ToString(FormatString, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts the unit system to a length unit and applies it as SetFormatLengthUnits does, which
    /// also rebuilds the text.
    /// </summary>
    public void SetFormatUnitSystem(UnitSystem unitSystem, DistanceDisplayMode distanceDisplayMode)
    {
      SetFormatLengthUnits(LengthUnit.FromKnownUnitSystem(unitSystem), distanceDisplayMode);
    }

    /// <summary>
    /// The units and display mode formatted text uses; the text is rebuilt at once.
    /// </summary>
    public void SetFormatLengthUnits(LengthUnit lengthUnits, DistanceDisplayMode distanceDisplayMode)
    {
      m_length_units = lengthUnits;
      m_distance_display_mode = distanceDisplayMode;
      UpdateText();
    }

    public static DistanceDisplayMode GetDistanceDisplayMode(RhinoDoc rhinoDoc)
    {
      return GetDistanceDisplayMode(rhinoDoc, false);
    }

    /// <summary>
    /// Reads the document's distance display setting from native code, for page units when asked;
    /// codes 0, 1 and 2 map to decimal, fractional and feet-inches, and any other code or a missing
    /// document gives decimal.
    /// </summary>
    public static DistanceDisplayMode GetDistanceDisplayMode(RhinoDoc rhinoDoc, bool getPageUnits)
    {
      var doc = rhinoDoc ?? RhinoDoc.ActiveDoc;
      if (doc == null)
      {
        return DistanceDisplayMode.Decimal;
      }
      DistanceDisplayMode rc = DistanceDisplayMode.Decimal;
      int dm = UnsafeNativeMethods.CRhinoDocProperties_GetDistanceDisplayMode(doc.RuntimeSerialNumber, getPageUnits);
      switch (dm)
      {
          case 0:
            rc = DistanceDisplayMode.Decimal;
            break;
          case 1:
            rc = DistanceDisplayMode.Fractional;
            break;
          case 2:
            rc = DistanceDisplayMode.FeetInches;
            break;
      }
      return rc;
    }

    private bool ParentHasFocus => Parent?.HasFocus ?? false;

    // Use the text property to set display text.
    internal void UpdateText()
    {
      // A nested call made while the text is being updated is dropped.
      if (m_updating_text)
        return;

      // While alternate text stands in and the box is unfocused, the number text is emptied and
      // counted as valid, since DisplayText shows only the alternate text.
      if (ShowAlternateText && !ParentHasFocus)
      {
        TextIsValid = true;
        Builder.Clear();
        return;
      }


      m_updating_text = true;
      var value_as_string = ValueAsString;
      // Text is assigned only when it differs, because assigning it reparses into Value through
      // OnTextChanged; the flag keeps that path from coming back in here.
      if (!value_as_string.Equals(Text, StringComparison.InvariantCulture))
        Text = value_as_string;
      TextIsValid = true;
      m_updating_text = false;
    }

    void UpdateValue()
    {
      // Guards against re-entry while the parsed value is being assigned.
      if (m_udpating_value)
        return;

      m_udpating_value = true;

      // Text that does not parse leaves Value unchanged and only marks TextIsValid as false.
      TextIsValid = RhinoMath.TryParseNumber(Text, out var parse);
      if (TextIsValid)
      {
        Value = ClampValue(parse);
      }
      m_udpating_value = false;
    }

    double ClampValue(double value)
    {
      // MinValue wins if it is greater than MaxValue.
      return Math.Max(MinValue, Math.Min(MaxValue, value));
    }

    #region Events

    public event EventHandler<EventArgs> TextChanged;
    void OnTextChanged()
    {
      // Marks any Value change that UpdateValue makes as coming from an edit, so the Value setter
      // does not rewrite the text being typed.
      m_in_text_changed = true;

      UpdateValue();
      TextChanged?.Invoke(this, EventArgs.Empty);

      m_in_text_changed = false;
    }

    public event EventHandler<NumericUpDownWithUnitParsingEventArgs> ValueChanged;
    void OnValueChanged(NumericUpDownWithUnitParsingEventArgs e)
    {
      ValueChanged?.Invoke(this, e);
    }

    public event EventHandler<EventArgs> TextIsValidChanged;
    void OnTextIsValidChanged()
    {
      TextIsValidChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<EventArgs> ShowAlternateTextChanged;
    void OnShowAlternateTextChanged()
    {
      ShowAlternateTextChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion Events

    public bool ShowAlternateText
    {
      get => m_show_alternate_text;
      set
      {
        // A change rebuilds the text, which empties the number when alternate text now shows in an
        // unfocused box.
        if (m_show_alternate_text == value)
          return;

        m_show_alternate_text = value;

        UpdateText();
        OnShowAlternateTextChanged();
      }
    }

    public bool FormatText
    {
      get => m_format_text;
      set
      {
        if (m_format_text == value)
          return;

        m_format_text = value;
        // Switches between unit formatting and plain numeric formatting and rebuilds the text.
        UpdateText();
      }
    }

    [DefaultValue(true)]
    public bool HideAlternateTextWhenValueChanges { get; set; }

    /// <summary>
    /// Hides alternate text for editing and records that it was shown; does nothing when it is not
    /// shown.
    /// </summary>
    public void PushShowAlternateText()
    {
      if (!ShowAlternateText)
        return;

      m_push_show_alternate_text = m_show_alternate_text;
      ShowAlternateText = false;
    }

    public void PopShowAlternateText()
    {
      // Restores alternate text only if it was pushed and nothing has cleared the flag since, such
      // as a Value change while HideAlternateTextWhenValueChanges is set.
      if (!ShowAlternateText && m_push_show_alternate_text)
        ShowAlternateText = true;
      m_push_show_alternate_text = false;
    }

    public string AlternateText
    {
      get => m_alternate_text;
      set
      {
        // Setting the alternate text neither rebuilds the text nor raises any event.
        if (string.Equals(value, m_alternate_text, StringComparison.Ordinal))
          return;

        m_alternate_text = value;
      }
    }

    public bool TextIsValid
    {
      get => m_text_is_valid;
      set
      {
        // TextIsValidChanged fires only when the validity actually changes.
        if (m_text_is_valid == value)
          return;

        m_text_is_valid = value;
        OnTextIsValidChanged();
      }
    }



    [DefaultValue("")]
    public string Prefix
    {
      // Null reads as empty, so PrefixOfset is 0 when no prefix is set.
      get => m_prefix ?? string.Empty;
      set
      {
        m_prefix = value;
      }
    }

    [DefaultValue("")]
    public string Suffix
    {
      get => m_suffix ?? string.Empty;
      set
      {
        m_suffix = value;
      }
    }

    [DefaultValue(0.0)]
    public double Value
    {
      get => m_value;
      set
      {
        // Check if the value is almost the same. 
        if (RhinoMath.EpsilonEquals(m_value, value, 2.3283064365386963e-10))
          return;

        // The value is clamped to MinValue and MaxValue before it is formatted and stored.
        var clamp = ClampValue(value);
        value = clamp;

        var unit_value = ValueToString(value);
        var nv = unit_value;
        // A value whose formatted text matches the stored text is ignored: with format "0.00",
        // changing 1.001 to 1.004 gives "1.00" both times, so nothing happens.
        if (nv?.Equals(m_value_string, StringComparison.Ordinal) == true)
          return;

        // PreviousValue takes the old value, or the new value on the first assignment while it is
        // still NaN, so RevertValue has a target.
        if (double.IsNaN(PreviousValue) || !RhinoMath.EpsilonEquals(Value, clamp, 2.3283064365386963e-10))
        {
          PreviousValue = double.IsNaN(PreviousValue) ? value : m_value;
        }

        m_value = value;
        m_value_string = nv;

        // A value change cancels a pending restore of alternate text when
        // HideAlternateTextWhenValueChanges is set.
        if (HideAlternateTextWhenValueChanges && m_push_show_alternate_text)
        {
          m_push_show_alternate_text = false;
          OnShowAlternateTextChanged(); // Show alternate text has been changed, since we are updating the value.
        }

        // Skipped during an edit so the user's text stays as typed; otherwise the text is
        // reformatted from the new value.
        if (!m_in_text_changed)
        {
          UpdateText();
        }

        // Listeners receive both the previous and the new value.
        OnValueChanged(new NumericUpDownWithUnitParsingEventArgs(PreviousValue, m_value, null));
      }
    }

    [DefaultValue(double.MinValue)]
    public double MinValue
    {
      get => m_min_value;
      set
      {
        if (m_min_value == value)
          return;

        m_min_value = value;

        // Raising the minimum pulls the current Value up into range, which raises ValueChanged.
        if (Value < m_min_value)
          Value = m_min_value;
      }
    }

    [DefaultValue(double.MaxValue)]
    public double MaxValue
    {
      get => m_max_value;
      set
      {
        if (m_max_value == value)
          return;

        m_max_value = value;

        // Lowering the maximum pulls the current Value down into range.
        if (Value > m_max_value)
          Value = m_max_value;
      }
    }


    [DefaultValue(0)]
    public int DecimalPlaces
    {
      get => m_decimal_places;
      set
      {
        // Negative counts are treated as 0; any change reformats the text.
        int v = Math.Max(0, value);
        if (m_decimal_places == v)
          return;

        m_decimal_places = v;

        UpdateText();
      }
    }

    [DefaultValue(0)]
    public int MaximumDecimalPlaces
    {
      get => m_maximum_decimal_places;
      set
      {
        // Also serves as the precision for scientific notation and for unit formatting.
        int v = Math.Max(0, value);
        if (m_maximum_decimal_places == v)
          return;

        m_maximum_decimal_places = v;

        UpdateText();
      }
    }

    [DefaultValue(false)]
    public bool ScientificNotation
    {
      get => m_scientific_notation;
      set
      {
        if (m_scientific_notation == value)
          return;

        // Switches FormatString to the general format and reformats the text.
        m_scientific_notation = value;

        UpdateText();
      }
    }

  }
}
