/*
 * Exposes a text annotation's alignment, orientation, kerning, line spacing and rotation to an
 * Eto-bound panel. It reads and writes each value through the IRText view of the base class's
 * Annotation. Most annotation-backed setters write the value and then raise change notifications
 * for it, for its matching IsOverridden flag and for IsStyleOverride, since a direct write can
 * make a field differ from its style. SyncPropertiesWithAnnotationStyle re-raises the whole group
 * after a style change; in Edit mode it first copies alignment and orientation from the parent
 * dimension style. The TextObject* settings are held on the view model alone and never touch the
 * annotation.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.UI.ViewModels
{
  internal class RTextViewModel : AnnotationViewModel
  {
    /// <summary>
    /// Wraps one TextEntity and its dimension style in an RTextAnnotation; the edit mode is left to
    /// the base constructor.
    /// </summary>
    public RTextViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, TextEntity textEntity, DimensionStyle dimstyle) : base(argsRuntimeSerialNumber, new RTextAnnotation(textEntity, dimstyle, document)) { }

    /// <summary>
    /// Wraps a set of annotation objects; cep defaults to Edit, which makes
    /// SyncPropertiesWithAnnotationStyle copy the parent style values into them.
    /// </summary>
    public RTextViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] textObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new RTextAnnotationObjects(textObjects, document), cep) { }

    /// <summary>
    /// The as-cast yields null when Annotation does not implement IRText, which is why most
    /// accessors test for null first.
    /// </summary>
    IRText RTextAnnotation => Annotation as IRText;

    public override void SyncPropertiesWithAnnotationStyle()
    {
      base.SyncPropertiesWithAnnotationStyle();

      // Only Edit mode pushes the parent style's alignment and orientation into the annotation;
      // other modes just raise the notifications below.
      if (m_cep == Cep.Edit)
      {
        var parentStyle = RTextAnnotation.ParentDimensionStyle;
        RTextAnnotation.VerticalAlignment = parentStyle.TextVerticalAlignment;
        RTextAnnotation.HorizontalAlignment = parentStyle.TextHorizontalAlignment;
        RTextAnnotation.TextOrientation = parentStyle.TextOrientation;
      }

      // Raised after the copy so bound controls read the new values rather than the old ones.
      RaiseVerticalAlignmentChanged();
      RaiseHorizontalAlignmentChanged();

      RaisePropertyChanged(() => TextHorizontalToView);
      RaisePropertyChanged(() => TextHorizontalToViewIsOverridden);

      RaisePropertyChanged(() => Kerning);
      RaisePropertyChanged(() => KerningIsOverridden);

      RaisePropertyChanged(() => LineSpaceScale);
      RaisePropertyChanged(() => LineSpaceScaleIsOverridden);
    }

    protected override void RaisePropertyChanged_IsOverridden()
    {
      base.RaisePropertyChanged_IsOverridden();
      RaisePropertyChanged(() => TextHorizontalToViewIsOverridden);
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => VerticalAlignmentIsOverridden);
      RaisePropertyChanged(() => TextHorizontalToViewIsOverridden);
    }

    /// <summary>
    /// Returns -1 when there is no annotation or the alignment has no value; otherwise it returns
    /// the raw numeric value of the TextHorizontalAlignment enum.
    /// </summary>
    public int HorizontalAlignmentIndex
    {
      get
      {
        var index = -1;

        if (RTextAnnotation != null)
        {
          if (RTextAnnotation.HorizontalAlignment.HasValue)
          {
            index = (int)RTextAnnotation.HorizontalAlignment.Value;
          }
        }

        return index;
      }
      set
      {
        if (RTextAnnotation == null) return;
        // The index is cast through byte straight to the enum, so a control's index must equal the
        // enum's numeric value; for example, 1 becomes (TextHorizontalAlignment)1, and no range
        // check is made here.
        RTextAnnotation.HorizontalAlignment = (TextHorizontalAlignment)(byte)value;

        RaiseHorizontalAlignmentChanged();
      }
    }

    public TextHorizontalAlignment? HorizontalAlignment
    {
      get
      {
        // Falls back to Left when there is no annotation, while HorizontalAlignmentIndex returns
        // -1 in that case.
        if (RTextAnnotation == null)
          return TextHorizontalAlignment.Left;

        return RTextAnnotation.HorizontalAlignment;
      }
      set
      {
        if (RTextAnnotation == null) return;

        RTextAnnotation.HorizontalAlignment = value;
        RaiseHorizontalAlignmentChanged();
      }
    }

    /// <summary>
    /// Compares the alignment index against Eto's own TextAlignment numbers, so Center and Right
    /// pass through and every other index, including -1, shows as Left.
    /// </summary>
    public TextAlignment EtoHorizontalAlignment
    {
      get
      {
        switch (HorizontalAlignmentIndex)
        {
          case (int)TextAlignment.Center:
            return TextAlignment.Center;
          case (int)TextAlignment.Right:
            return TextAlignment.Right;
          default:
            return TextAlignment.Left;
        }
      }
    }

    public bool HorizontalAlignmentIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.TextHorizontalAlignment);

    /// <summary>
    /// Raises the index, the Eto form, the override flag and IsStyleOverride together, because all
    /// four can change when the alignment does.
    /// </summary>
    public void RaiseHorizontalAlignmentChanged()
    {
      RaisePropertyChanged(() => HorizontalAlignmentIndex);
      RaisePropertyChanged(() => EtoHorizontalAlignment);
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }

    /// <summary>
    /// Middle reads as 1 and Bottom as 2, and any other set value reads as 0; an absent annotation
    /// or unset alignment gives -1.
    /// </summary>
    public int VerticalAlignmentIndex
    {
      get
      {
        var index = -1;

        if (RTextAnnotation != null && RTextAnnotation.VerticalAlignment.HasValue)
        {
          var vAlignment = RTextAnnotation.VerticalAlignment;
          if (vAlignment == TextVerticalAlignment.Middle) index = 1;
          else if (vAlignment == TextVerticalAlignment.Bottom) index = 2;
          else index = 0; // must be 0 since it is in a radio list 
        }
        return index;
      }
      set
      {
        if (RTextAnnotation == null) return;

        // Is the inverse of the getter, with a catch-all: index 5, 0 or -1 all write Above, so an
        // alignment that read as 0 but was not Above becomes Above once its index is written back.
        var newVerticalAlignment = value == 2 /* Below */ ? TextVerticalAlignment.Bottom :
                   value == 1 /* Middle */ ? TextVerticalAlignment.Middle :
                    TextVerticalAlignment.Above;
        RTextAnnotation.VerticalAlignment = newVerticalAlignment;

        RaiseVerticalAlignmentChanged();
      }
    }

    /// <summary>
    /// Passes null straight through to the annotation; reading gives Above when there is no
    /// annotation.
    /// </summary>
    public TextVerticalAlignment? VerticalAlignment
    {
      get
      {
        if (RTextAnnotation == null)
          return TextVerticalAlignment.Above;

        return RTextAnnotation.VerticalAlignment;
      }
      set
      {
        if (RTextAnnotation == null)
          return;

        RTextAnnotation.VerticalAlignment = value;

        RaiseVerticalAlignmentChanged();
      }
    }

    public bool VerticalAlignmentIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.TextVerticalAlignment);

    void RaiseVerticalAlignmentChanged()
    {
      RaisePropertyChanged(() => VerticalAlignmentIndex);
      RaisePropertyChanged(() => VerticalAlignmentIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }

    /// <summary>
    /// A null annotation makes the lifted comparison false, so the checkbox reads unchecked.
    /// </summary>
    public bool TextHorizontalToView
    {
      get { return RTextAnnotation?.TextOrientation == TextOrientation.InView; }
      set
      {
        if (RTextAnnotation == null) return;

        // Unchecked maps to Horizontal, so no other orientation can be set through this property.
        var orientation = value ? TextOrientation.InView : TextOrientation.Horizontal;

        // Skip if value in file is already set to value.
        if (RTextAnnotation.TextOrientation == orientation)
          return;

        RTextAnnotation.TextOrientation = orientation;
        RaisePropertyChanged(() => TextHorizontalToView);
        RaisePropertyChanged(() => TextHorizontalToViewIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool TextHorizontalToViewIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.TextOrientationInView);

    /// <summary>
    /// An unset or missing kerning reads as false. In the setter, a null current value never equals
    /// a bool, so it is always written.
    /// </summary>
    public bool Kerning
    {
      get
      {
        if (RTextAnnotation == null || !RTextAnnotation.Kerning.HasValue)
          return false;
        return RTextAnnotation.Kerning.Value;
      }
      set
      {
        if (RTextAnnotation == null)
          return;
        if (RTextAnnotation.Kerning == value)
          return;
        RTextAnnotation.Kerning = value;
        RaisePropertyChanged(nameof(Kerning));
        RaisePropertyChanged(nameof(KerningIsOverridden));
        RaisePropertyChanged(nameof(IsStyleOverride));
      }
    }

    public bool KerningIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.Kerning);


    /// <summary>
    /// Reads 1 when there is no annotation, which keeps LineSpaceScaleIsInvalid false.
    /// </summary>
    public double LineSpaceScale
    {
      get
      {
        if (RTextAnnotation == null)
          return 1;
        return RTextAnnotation.LineSpaceScale;
      }
      set
      {
        // Small numbers are OK, but must be above 0
        if (RhinoMath.EpsilonEquals(value, RTextAnnotation.LineSpaceScale, RhinoMath.SqrtEpsilon))
          return;

        // Changes within SqrtEpsilon of the current scale are dropped without notifications; zero
        // or negative values are still stored and only flagged through LineSpaceScaleIsInvalid.
        RTextAnnotation.LineSpaceScale = value;
        RaisePropertyChanged(nameof(LineSpaceScale));
        RaisePropertyChanged(nameof(LineSpaceScaleIsInvalid));
        RaisePropertyChanged(nameof(LineSpaceScaleIsOverridden));
        RaisePropertyChanged(nameof(IsStyleOverride));
      }
    }

    public bool LineSpaceScaleIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.LineSpaceScale);
    /// <summary>
    /// True at 0 or below; for example, a scale of 0.0 or -0.5 sets it, while 0.01 does not.
    /// </summary>
    public bool LineSpaceScaleIsInvalid => LineSpaceScale <= 0.0;

    /// <summary>
    /// The annotation stores radians. The setter converts before comparing, so entering 90 stores
    /// about 1.5708 and re-entering 90 raises nothing.
    /// </summary>
    public double TextRotationDegrees
    {
      get { return Rhino.RhinoMath.ToDegrees(RTextAnnotation.TextRotationRadians); }
      set
      {
        var rotationRadians = RhinoMath.ToRadians(value);
        if (RhinoMath.EpsilonEquals(rotationRadians, RTextAnnotation.TextRotationRadians, RhinoMath.SqrtEpsilon))
          return;

        RTextAnnotation.TextRotationRadians = rotationRadians;
        RaisePropertyChanged(() => TextRotationDegrees);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public int TextObjectType { get; set; }

    int textObjectGroupingRadioIndex = -1;
    /// <summary>
    /// The getter derives the choice from the two flags instead of the backing field: neither flag
    /// gives NONE, only TextObjectGrouping gives WHOLE, only glyph grouping gives INDIVIDUAL, and
    /// both give WHOLE_AND_INDIVIDUAL.
    /// </summary>
    public int TextObjectGroupingRadioIndex
    {
      get
      {
        if (!TextObjectGrouping && !TextObjectGlyphGrouping)
          return TextObjectGroupingRadioIndexChoice.NONE;
        if (TextObjectGrouping && !TextObjectGlyphGrouping)
          return TextObjectGroupingRadioIndexChoice.WHOLE;
        if (!TextObjectGrouping && TextObjectGlyphGrouping)
          return TextObjectGroupingRadioIndexChoice.INDIVIDUAL;
        if (TextObjectGrouping && TextObjectGlyphGrouping)
          return TextObjectGroupingRadioIndexChoice.WHOLE_AND_INDIVIDUAL;

        return TextObjectGroupingRadioIndexChoice.NONE;
      }
      set
      {
        // The flags are rewritten only when SetProperty reports a change against the backing
        // field, which starts at -1. Unknown indices take the default branch and clear both flags.
        if (SetProperty(value, ref textObjectGroupingRadioIndex, nameof(TextObjectGroupingRadioIndex)))
        {
          switch (textObjectGroupingRadioIndex)
          {
            case TextObjectGroupingRadioIndexChoice.NONE:
            default:
              TextObjectGrouping = false;
              TextObjectGlyphGrouping = false;
              break;
            case TextObjectGroupingRadioIndexChoice.WHOLE:
              TextObjectGrouping = true;
              TextObjectGlyphGrouping = false;
              break;
            case TextObjectGroupingRadioIndexChoice.INDIVIDUAL:
              TextObjectGrouping = false;
              TextObjectGlyphGrouping = true;
              break;
            case TextObjectGroupingRadioIndexChoice.WHOLE_AND_INDIVIDUAL:
              TextObjectGrouping = true;
              TextObjectGlyphGrouping = true;
              break;
          }
        }
      }
    }
    /// <summary>
    /// These auto-properties only hold panel settings; nothing in this class notifies on them or
    /// applies them to the annotation.
    /// </summary>
    public bool TextObjectGrouping { get; set; }
    public bool TextObjectGlyphGrouping { get; set; }
    public bool TextObjectAllowSingleStroke { get; set; }
    public double TextObjectThickness { get; set; }
    public bool TextObjectMakeSmallCaps { get; set; }
    public double TextObjectSmallCapsScale { get; set; }
    public bool TextObjectAddSpacing { get; set; }
    public double TextObjectSpacing { get; set; }
    public bool TextObjectUseTextCenterToPosition { get; set; }
    public bool TextObjectScriptedBold { get; set; }
    public bool TextObjectScriptedItalic { get; set; }
    public bool TextObjectUseKerning { get; set; }
  }
}
