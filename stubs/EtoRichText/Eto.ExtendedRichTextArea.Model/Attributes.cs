// Stand-in for Eto.ExtendedRichTextArea's text attributes (not served by NuGet): plain values kept in memory.
using System.ComponentModel;
using Eto.Drawing;

namespace Eto.ExtendedRichTextArea.Model
{
  /// <summary>
  /// Character attributes of a run of text; a null value means "not set here" (the document defaults apply).
  /// </summary>
  public class Attributes : INotifyPropertyChanged
  {
    FontFamily family;
    FontTypeface typeface;
    float? size;
    bool? underline;
    bool? strikethrough;
    bool? superscript;
    bool? subscript;

    public event PropertyChangedEventHandler PropertyChanged;

    void Set<T>(ref T field, T value, string name)
    {
      if (Equals(field, value))
        return;
      field = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public FontFamily Family
    {
      get => family ?? typeface?.Family;
      set => Set(ref family, value, nameof(Family));
    }

    public FontTypeface Typeface
    {
      get => typeface;
      set => Set(ref typeface, value, nameof(Typeface));
    }

    public float? Size
    {
      get => size;
      set => Set(ref size, value, nameof(Size));
    }

    public bool? Underline
    {
      get => underline;
      set => Set(ref underline, value, nameof(Underline));
    }

    public bool? Strikethrough
    {
      get => strikethrough;
      set => Set(ref strikethrough, value, nameof(Strikethrough));
    }

    public bool? Superscript
    {
      get => superscript;
      set => Set(ref superscript, value, nameof(Superscript));
    }

    public bool? Subscript
    {
      get => subscript;
      set => Set(ref subscript, value, nameof(Subscript));
    }

    /// <summary>
    /// The font these attributes describe, or null when neither a typeface nor a family is set.
    /// Setting it sets the typeface, family, size, underline and strikethrough from the font.
    /// </summary>
    public Font Font
    {
      get
      {
        var decoration = FontDecoration.None;
        if (underline == true)
          decoration |= FontDecoration.Underline;
        if (strikethrough == true)
          decoration |= FontDecoration.Strikethrough;
        if (typeface != null)
          return new Font(typeface, size ?? Document.DefaultFontSize, decoration);
        if (family != null)
          return new Font(family, size ?? Document.DefaultFontSize, FontStyle.None, decoration);
        return null;
      }
      set
      {
        Typeface = value?.Typeface;
        Family = value?.Family;
        Size = value?.Size;
        Underline = value?.Underline;
        Strikethrough = value?.Strikethrough;
      }
    }

    public Attributes Clone()
    {
      var copy = new Attributes();
      copy.Merge(this);
      return copy;
    }

    /// <summary>Copies every value that is set in <paramref name="other"/> onto these attributes.</summary>
    internal void Merge(Attributes other)
    {
      if (other == null)
        return;
      if (other.family != null) Family = other.family;
      if (other.typeface != null) Typeface = other.typeface;
      if (other.size != null) Size = other.size;
      if (other.underline != null) Underline = other.underline;
      if (other.strikethrough != null) Strikethrough = other.strikethrough;
      if (other.superscript != null) Superscript = other.superscript;
      if (other.subscript != null) Subscript = other.subscript;
    }

    /// <summary>Copies the one named value from <paramref name="other"/>, set or not.</summary>
    internal void CopyProperty(Attributes other, string name)
    {
      switch (name)
      {
        case nameof(Family): Family = other.family; break;
        case nameof(Typeface): Typeface = other.typeface; break;
        case nameof(Size): Size = other.size; break;
        case nameof(Underline): Underline = other.underline; break;
        case nameof(Strikethrough): Strikethrough = other.strikethrough; break;
        case nameof(Superscript): Superscript = other.superscript; break;
        case nameof(Subscript): Subscript = other.subscript; break;
      }
    }
  }
}
