/*
 * Exposes a TextEntity's rich text as a bindable Rtf property whose setter writes straight into
 * the entity and raises change notification. FontDescription is computed on each read, so callers
 * raise RaiseReadOnlyPropertiesChanged to make bound controls fetch it again.
 */
using System.Linq;

using Rhino.Geometry;
using Rhino.UI;

using Eto.Forms;
using Eto.Drawing;

namespace AnnotationsUI
{
  class AnnotationTextViewModel : ViewModel
  {
    TextEntity textEntity;

    public AnnotationTextViewModel(TextEntity textEntity)
    {
      this.textEntity = textEntity;
    }
    public string Rtf
    {
      get
      {
        return textEntity.RichText;
      }
      set
      {
        textEntity.RichText = value;
        RaisePropertyChanged(() => Rtf);
      }
    }

    public void RaiseReadOnlyPropertiesChanged()
    {
      RaisePropertyChanged(() => FontDescription);
    }

    public string FontDescription
    {
      get
      {
        // Formats the entity's first-character font as one line with quartet, family, face, bold,
        // italic and underline.
        return Enumerable.Repeat(textEntity.FirstCharFont, 1)
          .Select(f => $"qn:{ f.QuartetName}, fam:{ f.FamilyName}, face:{f.FaceName}, b:{ f.Bold }, i:{ f.Italic }, u:{ f.Underlined }")
          .First();
      }
    }

    public TextEntity TextEntity
    {
      get
      {
        return textEntity;
      }
    }
  }
}
