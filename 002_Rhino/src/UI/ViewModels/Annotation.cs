/*
 * Adapts an AnnotationBase geometry object to the IAnnotation view-model interface, forwarding
 * each property and method to the wrapped annotation. Most setters compare the incoming value with
 * the current one and write only when it differs: doubles within RhinoMath.ZeroTolerance, fonts by
 * ordinal family-plus-face name. The owning document is held as a runtime serial number and
 * resolved on each access, which ParentDimensionStyleName needs to find styles by name. Override
 * checks compare a requested font attribute with the parent dimension style's font, while the
 * first-character queries read the annotation's per-run formatting.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  class Annotation : IAnnotation
  {
    protected readonly AnnotationBase m_annotation_text;
    /// <summary>
    /// Set to 0 when a null document is assigned, so only the serial number is kept and no document
    /// reference.
    /// </summary>
    private uint m_runtime_serial_number;
    public RhinoDoc Document
    {
      // Resolved anew on every get, so callers receive whatever document currently has this serial
      // number.
      get { return RhinoDoc.FromRuntimeSerialNumber(m_runtime_serial_number); }
      private set { m_runtime_serial_number = value?.RuntimeSerialNumber ?? 0u; }
    }

    /// <summary>
    /// The parent style is assigned to the wrapped annotation before the document is stored, and
    /// the view model starts out enabled.
    /// </summary>
    public Annotation(AnnotationBase annotationText, DimensionStyle dimstyle, RhinoDoc doc)
    {
      m_annotation_text = annotationText;
      ParentDimensionStyle = dimstyle;
      Document = doc;
      Enabled = true;
    }

    public bool Enabled { get; set; }

    /// <summary>
    /// Maps the mask state to an index: 0 when masking is off, 1 when on with the background color,
    /// 2 when on with the explicit mask color.
    /// </summary>
    public int? SelectedMaskTypeIndex
    {
      get
      {
        var index = 0;
        if (m_annotation_text.MaskEnabled)
        {
          index = DimensionStyle.MaskType.BackgroundColor == m_annotation_text.MaskColorSource ? 1 : 2;
        }
        return index;
      }
      set
      {
        // A null index, or one equal to the current index, leaves the annotation untouched.
        if (!value.HasValue || value == SelectedMaskTypeIndex) return;
        var mask_enabled = 0 != value.Value;
        // Any value other than 2 selects BackgroundColor, so 0 turns masking off with that source
        // and 1 turns it on with it.
        var mask_source = 2 == value.Value ? DimensionStyle.MaskType.MaskColor : DimensionStyle.MaskType.BackgroundColor;

        if (mask_enabled != m_annotation_text.MaskEnabled)
        {
          m_annotation_text.MaskEnabled = mask_enabled;
        }

        if (mask_source != m_annotation_text.MaskColorSource)
        {
          m_annotation_text.MaskColorSource = mask_source;
        }
      }
    }
    public Eto.Drawing.Color EtoMaskColor
    {
      // Colors move between Eto and System.Drawing through their packed ARGB integer.
      get { return Eto.Drawing.Color.FromArgb(m_annotation_text.MaskColor.ToArgb()); }
      set
      {
        var mask_color_from_form = System.Drawing.Color.FromArgb(value.ToArgb());
        if (mask_color_from_form != m_annotation_text.MaskColor)
        {
          m_annotation_text.MaskColor = mask_color_from_form;
        }
      }
    }
    public double MaskOffset
    {
      get { return m_annotation_text.MaskOffset; }
      set
      {
        // Differences within ZeroTolerance are treated as equal and not written back.
        if (!RhinoMath.EpsilonEquals(value, m_annotation_text.MaskOffset, RhinoMath.ZeroTolerance))
        {
          m_annotation_text.MaskOffset = value;
        }
      }
    }
    public DimensionStyle.MaskFrame? SelectedMaskFrame
    {
      get { return m_annotation_text.MaskFrame; }
      // A null frame is written as the enum's default value rather than being ignored.
      set { m_annotation_text.MaskFrame = value.GetValueOrDefault(); }
    }
    public Font Font
    {
      get { return m_annotation_text.Font; }
      set
      {
        // Fonts with the same ordinal FamilyPlusFaceName count as equal, so the assignment is
        // skipped.
        if (string.CompareOrdinal(m_annotation_text.Font.FamilyPlusFaceName, value.FamilyPlusFaceName) != 0)
        {
          m_annotation_text.Font = value;
        }
      }
    }
    public double TextHeight
    {
      get { return m_annotation_text.TextHeight; }
      set
      {
        if (!RhinoMath.EpsilonEquals(value, m_annotation_text.TextHeight, RhinoMath.ZeroTolerance))
        {
          m_annotation_text.TextHeight = value;
        }
      }
    }

    public TextRun[] GetTextRuns()
    {
      return m_annotation_text.GetTextRuns();
    }

    public void SetTextRuns(IEnumerable<TextRun> runs)
    {
      m_annotation_text.SetTextRuns(runs);
    }

    public bool WasCreatedWithTextRuns => m_annotation_text.WasCreatedWithTextRuns;

    public double ModelSpaceScale
    {
      get { return m_annotation_text.DimensionScale; }
      set
      {
        if (!RhinoMath.EpsilonEquals(value, m_annotation_text.DimensionScale, RhinoMath.ZeroTolerance))
        {
          m_annotation_text.DimensionScale = value;
        }
      }
    }
    public bool IsFieldOverridden(DimensionStyle.Field field)
    {
      return m_annotation_text.IsPropertyOverridden(field);
    }

    public bool HasPropertyOverrides => m_annotation_text.HasPropertyOverrides;

    public bool IsFontOverridden(string fontName)
    {
      // Compared against the parent dimension style's font quartet name, not the annotation's
      // current font.
      return fontName != ParentDimensionStyle.Font.QuartetName;
    }
    public bool IsBoldOverridden(bool bold)
    {
      return bold != ParentDimensionStyle.Font.Bold;
    }
    public bool IsBoldChangeable
    {
      get
      {
        var current_font = m_annotation_text?.Font;
        // A missing font, or an engraving or single-stroke font, never allows a bold toggle.
        if (null == current_font || current_font.IsEngravingFont || current_font.IsSingleStrokeFont)
        {
          return false;
        }

        // Looks up the quartet by ordinal name match; SingleOrDefault throws if more than one
        // quartet has the same name.
        var quartet = Functions.FontQuartets.SingleOrDefault(q => string.CompareOrdinal(q.QuartetName, m_annotation_text?.Font?.QuartetName) == 0);
        // Bold is changeable only when the quartet has both a bold and a regular face.
        return null != quartet && quartet.HasBoldFont && quartet.HasRegularFont;
      }
    }
    public bool IsItalicOverridden(bool italic)
    {
      return italic != ParentDimensionStyle.Font.Italic;
    }
    public bool IsItalicChangeable
    {
      get
      {
        // Unlike IsBoldChangeable, engraving and single-stroke fonts are not excluded here; only
        // the quartet's italic and regular faces decide.
        var quartet = Functions.FontQuartets.SingleOrDefault(q => string.CompareOrdinal(q.QuartetName, m_annotation_text?.Font?.QuartetName) == 0);
        return null != quartet && quartet.HasItalicFont && quartet.HasRegularFont;
      }
    }
    public bool IsUnderlineOverridden(bool underlined)
    {
      return underlined != ParentDimensionStyle.Font.Underlined;
    }
    public bool HasRtfFormatting => m_annotation_text.TextHasRtfFormatting;

    public void DiscardOverrides()
    {
      m_annotation_text.ClearPropertyOverrides();
    }
    public DimensionStyle.LengthDisplay? DimensionLengthDisplay
    {
      get { return m_annotation_text.DimensionLengthDisplay; }
      set
      {
        // A null value leaves the current length display unchanged.
        if (value.HasValue)
        {
          m_annotation_text.DimensionLengthDisplay = value.Value;
        }
      }
    }
    public string PlainText
    {
      get { return m_annotation_text.PlainText; }
      set { m_annotation_text.PlainText = value; }
    }
    public string PlainTextFromTextRuns => m_annotation_text.PlainTextFromTextRuns;

    public string TextString
    {
      get { return m_annotation_text.RichText; }
      // Rich text is applied relative to the parent dimension style.
      set { m_annotation_text.SetRichText(value, ParentDimensionStyle); }
    }
    public bool TextStringIsNullOrWhiteSpace => m_annotation_text.TextIsNullOrWhiteSpace;

    public string PlainTextWithFields => m_annotation_text.PlainTextWithFields;

    public void RemoveRtfFromText()
    {
      // Strips formatting by taking the plain text with its fields kept and re-encoding it as RTF,
      // replacing the existing rich text.
      var plain_text_str = m_annotation_text.PlainTextWithFields;
      plain_text_str = AnnotationBase.PlainTextToRtf(plain_text_str);
      m_annotation_text.RichText = plain_text_str;
    }
    public void SetTextStringBold(bool value)
    {
      m_annotation_text.SetBold(value);
    }
    public void SetTextStringItalic(bool value)
    {
      m_annotation_text.SetItalic(value);
    }
    public void SetTextStringUnderline(bool value)
    {
      m_annotation_text.SetUnderline(value);
    }
    public void SetTextStringFontName(string fontName)
    {
      m_annotation_text.SetFacename(true, fontName);
    }
    public void SetFontDirect(Font font, bool keepOverrides)
    {
      m_annotation_text.SetFontDirect(font, keepOverrides);
    }
    public void SetFontDirect(Font font, bool keepOverrides, bool underline)
    {
      m_annotation_text.SetFontDirect(font, keepOverrides, underline);
    }
    public void SetRunsFontAttribute(int which, bool value)
    {
      m_annotation_text.SetRunsFontAttribute(which, value);
    }
    public bool FirstCharIsBold
    {
      get
      {
        // With empty plain text there is no first character, so the annotation's own font decides.
        return string.IsNullOrEmpty(m_annotation_text.PlainText)
          ? m_annotation_text.Font.Bold
          : m_annotation_text.FirstCharFont.Bold;
      }
    }
    public bool FirstCharIsItalic
    {
      get
      {
        return string.IsNullOrEmpty(m_annotation_text.PlainText)
            ? m_annotation_text.Font.Italic
            : m_annotation_text.FirstCharFont.Italic;
      }
    }
    public bool FirstCharIsUnderline
    {
      get
      {
        return string.IsNullOrEmpty(m_annotation_text.PlainText)
          ? m_annotation_text.Font.Underlined
          : m_annotation_text.FirstCharFont.Underlined;
      }
    }
    public Font FirstCharFont
    {
      get
      {
        // Falls back to the annotation font both for empty text and for text without RTF
        // formatting.
        return string.IsNullOrEmpty(m_annotation_text.PlainText) || !m_annotation_text.TextHasRtfFormatting
        ? m_annotation_text.Font
        : m_annotation_text.FirstCharFont;
      }
    }

    public string FirstCharQuartetName => FirstCharFont.QuartetName;

    /// <summary>
    /// Reads FirstCharFont from the annotation directly, without the fallbacks of the FirstCharFont
    /// property.
    /// </summary>
    public string FirstCharFontFamilyPlusFaceName => m_annotation_text.FirstCharFont.FamilyPlusFaceName;

    public DimensionStyle ParentDimensionStyle
    {
      get { return m_annotation_text.ParentDimensionStyle; }
      set
      {
        m_annotation_text.ParentDimensionStyle = value;
      }
    }
    public string ParentDimensionStyleName
    {
      get { return ParentDimensionStyle.Name; }
      set
      {
        // An unchanged name skips the lookup; a name not found in the document's styles leaves the
        // parent style as it is.
        if (ParentDimensionStyle?.Name == value)
        {
          return;
        }
        var style = Document.DimStyles.FindName(value);
        if (null != style)
        {
          ParentDimensionStyle = style;
        }
      }
    }

    public DimensionStyle DimensionStyle => m_annotation_text.DimensionStyle;

    /// <summary>
    /// Fixed to true for this view model.
    /// </summary>
    public bool TextStringCanBeFormatted => true;

    public bool TextStringCanBeEdited => true;

    /// <summary>
    /// A null Geometry gives a null comparison, so IsValid is false both when the geometry is null
    /// and when it is disposed.
    /// </summary>
    public bool IsValid => !Geometry?.Disposed == true;

    public AnnotationBase Geometry => m_annotation_text;

  }
}
