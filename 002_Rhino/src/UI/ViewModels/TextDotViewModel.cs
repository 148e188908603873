using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Rhino.DocObjects;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  class TextDotViewModel : ViewModel
  {
    private readonly TextDot m_dot_geom;

    // Maintain the list of TextDot objects so we can create new geometry
    // from this ViewModel.
    private readonly List<TextDotObject> m_dot_objects = new List<TextDotObject>();

    private string m_varies;
    private bool m_text_varies;
    private bool m_text2_varies;
    private bool m_fontface_varies;
    private bool m_pixelheight_varies;

    public TextDotViewModel(TextDot dot)
    {
      m_dot_geom = dot ?? new TextDot("", Point3d.Origin);
    }

    /// <summary>
    /// Establish the relationship between the dot in the scene and this ViewModel.
    /// Only necessary to do once.
    /// </summary>
    /// <param name="textDotObjects">Geometry in this UiContext.</param>
    internal void UpdateSelection(IEnumerable<TextDotObject> textDotObjects)
    {
      m_dot_objects.Clear();

      // All flags are reset first; a selection with one dot, or none, never reports varies.
      m_fontface_varies = m_pixelheight_varies = m_text_varies = m_text2_varies = false;
      TextDot geom_copy = null;

      foreach (var r in textDotObjects)
      {
        if (null == r)
          continue;

        m_dot_objects.Add(r);

        // The first non-null object seeds the shared values; every later one is compared against
        // them to set the varies flags.
        if (null == geom_copy)
        {
          geom_copy = r.Geometry.Duplicate() as TextDot;
          if (null != geom_copy)
          {
            Text = geom_copy.Text;
            Text2 = geom_copy.SecondaryText;
            m_dot_geom.FontFace = geom_copy.FontFace;
            // Writing the properties copies the first dot's values into m_dot_geom, the working
            // geometry the getters read from; face and height are written directly, as their setters
            // would skip a blank face or a height below 3 and keep the previous selection's value.
            m_dot_geom.FontHeight = geom_copy.FontHeight;
          }
        }
        else
        {
          var this_dot = r.Geometry as TextDot;
          if (null != this_dot)
          {
            // FontFace reads back "Arial" when the stored face is blank, so a blank face on a
            // later dot still counts as differing.
            if (this_dot.FontFace != FontFace)
              m_fontface_varies = true;
            if (this_dot.FontHeight != PixelHeight)
              m_pixelheight_varies = true;
            if (string.Compare(Text, this_dot.Text, StringComparison.OrdinalIgnoreCase) != 0)
              m_text_varies = true;
            if (string.Compare(Text2, this_dot.SecondaryText, StringComparison.OrdinalIgnoreCase) != 0)
              m_text2_varies = true;
          }
        }
      }

      // Text and Text2 are raised again here, after their varies flags are known.
      RaisePropertyChanged(() => Text);
      RaisePropertyChanged(() => Text2);
      RaisePropertyChanged(() => TextHeightVaries);
      RaisePropertyChanged(() => PixelHeight);
      RaisePropertyChanged(() => FontDataStore);
      RaisePropertyChanged(() => FontFace);
      RaisePropertyChanged(() => FontFaceQuartetKey);
      RaisePropertyChanged(() => FontFaceDisplayString);
      RaisePropertyChanged(() => DisplayFontFaceName);
    }

    /// <summary>
    /// Call to get the new geometry that should be placed in the scene.
    /// </summary>
    /// <param name="baseDot">Reference to dot to create new one from.</param>
    /// <returns>A new TextDot created from the current values of the properties.</returns>
    public TextDot CreateDotFromCurrentState(TextDot baseDot)
    {
      // Starting from baseDot keeps its location and any other state; only the four edited values
      // are overwritten below, text, secondary text and height only where they do not vary.
      var dot = null != baseDot ? baseDot.Duplicate() as TextDot : new TextDot(Text, Point3d.Origin);

      if (null == dot) // If the duplicate failed, create a new dot.
        dot = new TextDot(Text, Point3d.Origin);

      if (!m_text_varies)
        dot.Text = Text;
      if (!m_text2_varies)
        dot.SecondaryText = Text2;
      dot.FontFace = FontFace;
      if (!m_pixelheight_varies)
        dot.FontHeight = PixelHeight;

      return dot;
    }

    #region Properties

    public TextDot ModelTextDot => m_dot_geom;
    public List<TextDotObject> TextDotObjects => m_dot_objects;

    public string Text
    {
      get => m_text_varies ? VariesString : m_dot_geom.Text;
      set
      {
        // Ordinal comparison, so a change of case alone still counts as an edit, unlike the
        // case-insensitive check used to detect varying text. While the text varies, the first
        // dot's text is an edit too.
        if (!m_text_varies && string.CompareOrdinal(value, m_dot_geom.Text) == 0)
          return;

        m_dot_geom.Text = value;
        m_text_varies = false;
        RaisePropertyChanged(() => Text);
      }
    }

    public string Text2
    {
      get => m_text2_varies ? VariesString : m_dot_geom.SecondaryText;
      set
      {
        if (!m_text2_varies && string.CompareOrdinal(value, m_dot_geom.SecondaryText) == 0)
          return;

        m_dot_geom.SecondaryText = value;
        m_text2_varies = false;
        RaisePropertyChanged(() => Text2);
      }
    }

    public int PixelHeight
    {
      // -1 stands in for "varies" across a multi-selection; TextHeightVaries carries the matching
      // label.
      get => m_pixelheight_varies ? -1 : m_dot_geom.FontHeight;
      set
      {
        if (!m_pixelheight_varies && m_dot_geom.FontHeight == value)
          return;

        // Heights outside 3..2048 pixels are rejected without touching the geometry, so a varies
        // flag stays as it was.
        if (value < 3 || value > 2048)
        {
          RaiseInvalidPropertyValue(nameof(PixelHeight));
          return;
        }

        m_dot_geom.FontHeight = value;
        m_pixelheight_varies = false;
        RaisePropertyChanged(() => TextHeightVaries);
        RaisePropertyChanged(() => PixelHeight);
      }
    }

    public string TextHeightVaries => m_pixelheight_varies ? VariesString : string.Empty;

    public string DisplayFontFaceName => FontFace;

    public string FontFaceDisplayString => m_fontface_varies ? VariesString : FontFace;

    public string FontFace
    {
      get
      {
        // A blank face reads as "Arial", so bindings and quartet lookup always get a name.
        var ff = m_dot_geom.FontFace;
        if (string.IsNullOrWhiteSpace(ff))
          ff = "Arial";
        return ff;
      }

      set
      {
        // Blank values are ignored rather than clearing the face; the varies flag for the face is
        // never cleared here.
        if (string.IsNullOrWhiteSpace(value))
          return;

        m_dot_geom.FontFace = value;
        RaisePropertyChanged(() => FontFace);
        RaisePropertyChanged(() => FontFaceQuartetKey);
        RaisePropertyChanged(() => FontFaceDisplayString);
        RaisePropertyChanged(() => DisplayFontFaceName);
        RaisePropertyChanged(() => FontDataStore);
      }
    }

    /// <summary>
    /// Resolves the face to a name the quartet list knows: first an exact case-insensitive quartet
    /// match, then the quartet of any bold/italic variant found under that name, else the face
    /// itself, which FontDataStore then shows as not installed.
    /// </summary>
    public string FontFaceQuartetKey
    {
      get
      {
        var ff = FontFace;
        if (string.IsNullOrWhiteSpace(ff))
          return ff;

        if (Functions.FontQuartets.Any(q => string.Equals(q.QuartetName, ff, StringComparison.OrdinalIgnoreCase)))
          return ff;

        // Tries regular, then bold, italic and bold-italic, so a face that exists only in a styled
        // variant still resolves to its quartet.
        var font = Font.FromQuartetProperties(ff, false, false)
                   ?? Font.FromQuartetProperties(ff, true, false)
                   ?? Font.FromQuartetProperties(ff, false, true)
                   ?? Font.FromQuartetProperties(ff, true, true);

        if (font != null)
        {
          var qn = font.QuartetName;
          if (!string.IsNullOrEmpty(qn) && Functions.FontQuartets.Any(q => string.Equals(q.QuartetName, qn, StringComparison.OrdinalIgnoreCase)))
            return qn;
        }

        return ff;
      }

      set => FontFace = value;
    }

    public IEnumerable<object> FontDataStore
    {
      get
      {
        var list = Functions.FontQuartets.OrderBy(q => q.QuartetName).Cast<object>();
        var key = FontFaceQuartetKey;

        // If current face not matched to any quartet, prepend a helper entry
        if (!string.IsNullOrWhiteSpace(key) && !Functions.FontQuartets.Any(q => string.Equals(q.QuartetName, key, StringComparison.OrdinalIgnoreCase)))
        {
          var helper = key + " " + AnnotationViewModel.NotInstalledString;
          return new object[] { helper }.Concat(list);
        }

        return list;
      }
    }

    /// <summary>
    /// Localized on first use and cached afterwards.
    /// </summary>
    private string VariesString => string.IsNullOrEmpty(m_varies) ? (m_varies = Localization.LocalizeString("(varies)", 85)) : m_varies;

    #endregion Properties
  }
}
