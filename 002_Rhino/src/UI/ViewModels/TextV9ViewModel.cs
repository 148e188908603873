/*
 * Binds a text annotation's alignment, orientation, kerning, line spacing and rotation to an Eto
 * editing panel on top of AnnotationV9ViewModel, going through the IRText view of the wrapped
 * annotation. Horizontal alignment is translated case by case between TextHorizontalAlignment
 * values and Eto TextAlignment indices, with an extra index 3 for AnnotationRotated.
 * Annotation-backed setters store the value and then notify it, usually its override flag, and
 * IsStyleOverride. SyncPropertiesWithAnnotationStyle resets alignment and orientation from the
 * parent style only in Edit mode and only while RefreshingFromAnnotation is false, then re-raises
 * every affected property. The TextObject* values are plain view-model settings.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.UI.ViewModels
{
  internal class TextV9ViewModel : AnnotationV9ViewModel
  {
    /// <summary>
    /// Builds the view model around a single TextEntity plus its dimension style, with the edit
    /// mode chosen by the base constructor.
    /// </summary>
    public TextV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, TextEntity textEntity, DimensionStyle dimstyle) : base(argsRuntimeSerialNumber, new RTextAnnotation(textEntity, dimstyle, document)) { }

    /// <summary>
    /// Builds it around several annotation objects; the default Edit mode enables the style copy in
    /// SyncPropertiesWithAnnotationStyle.
    /// </summary>
    public TextV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] textObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new RTextAnnotationObjects(textObjects, document), cep) { }

    /// <summary>
    /// Null whenever Annotation is not an IRText; the null checks in the accessors below depend on
    /// this.
    /// </summary>
    IRText RTextAnnotation => Annotation as IRText;

    public override void SyncPropertiesWithAnnotationStyle()
    {
      base.SyncPropertiesWithAnnotationStyle();

      // While RefreshingFromAnnotation is set, the annotation keeps its own alignment and
      // orientation, and only the notifications below are raised.
      if (m_cep == Cep.Edit && RefreshingFromAnnotation == false)
      {
        var parentStyle = RTextAnnotation.ParentDimensionStyle;
        RTextAnnotation.VerticalAlignment = parentStyle.TextVerticalAlignment;
        RTextAnnotation.HorizontalAlignment = parentStyle.TextHorizontalAlignment;
        RTextAnnotation.TextOrientation = parentStyle.TextOrientation;
      }

      // Notifications come after any copy so bindings pick up the style's values.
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
    /// Left, Center and Right map to Eto's indices for the same names, and AnnotationRotated maps
    /// to 3. A missing annotation, an unset alignment, or an enum value not listed gives -1.
    /// </summary>
    public int HorizontalAlignmentIndex
    {
      get
      {
        if (RTextAnnotation == null || !RTextAnnotation.HorizontalAlignment.HasValue)
          return -1;

        switch (RTextAnnotation.HorizontalAlignment.Value)
        {
          case TextHorizontalAlignment.Left:
            return (int)TextAlignment.Left;

          case TextHorizontalAlignment.Center:
            return (int)TextAlignment.Center;

          case TextHorizontalAlignment.Right:
            return (int)TextAlignment.Right;

          case TextHorizontalAlignment.AnnotationRotated:
            return 3 /* Justified, which Eto 2.13 lacks */;

          // Take "Automatic" (placement automatic right/left based on view)
          // and display as Left align.
          case TextHorizontalAlignment.AttachAutomatic:
            // Because index Left writes Left in the setter, selecting or re-writing this index
            // turns AttachAutomatic into Left.
            return (int)TextAlignment.Left;
        }

        return -1;
      }
      set
      {
        if (RTextAnnotation == null) return;

        TextHorizontalAlignment newVal;

        // Index 3 writes AnnotationRotated. The default branch writes Left, so -1 or an
        // out-of-range index such as 7 still stores Left rather than being ignored.
        switch (value)
        {
          case (int)TextAlignment.Left:
            newVal = TextHorizontalAlignment.Left;
            break;
          case (int)TextAlignment.Center:
            newVal = TextHorizontalAlignment.Center;
            break;
          case (int)TextAlignment.Right:
            newVal = TextHorizontalAlignment.Right;
            break;
          case 3 /* Justified, which Eto 2.13 lacks */:
            newVal = TextHorizontalAlignment.AnnotationRotated;
            break;
          default:
            newVal = TextHorizontalAlignment.Left;
            break;
        }

        RTextAnnotation.HorizontalAlignment = newVal;

        RaiseHorizontalAlignmentChanged();
      }
    }

    /// <summary>
    /// Null passes through to the annotation unchanged; with no annotation the getter offers Left
    /// as its fallback.
    /// </summary>
    public TextHorizontalAlignment? HorizontalAlignment
    {
      get
      {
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
    /// Eto has no justified alignment, so index 3 (AnnotationRotated) and -1 both display as Left
    /// here.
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
    /// Public so other code can refresh every alignment-dependent binding after changing the
    /// annotation directly.
    /// </summary>
    public void RaiseHorizontalAlignmentChanged()
    {
      RaisePropertyChanged(() => HorizontalAlignmentIndex);
      RaisePropertyChanged(() => EtoHorizontalAlignment);
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }

    /// <summary>
    /// Reads Middle as 1, Bottom as 2 and any other set alignment as 0; -1 means there is no
    /// annotation or no value.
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

        // For example, 2 writes Bottom and 1 writes Middle, while 0, -1 or 9 all write Above, so a
        // value that read as 0 is normalised to Above when written back.
        var newVerticalAlignment = value == 2 /* Below */ ? TextVerticalAlignment.Bottom :
                   value == 1 /* Middle */ ? TextVerticalAlignment.Middle :
                    TextVerticalAlignment.Above;
        RTextAnnotation.VerticalAlignment = newVerticalAlignment;

        RaiseVerticalAlignmentChanged();
      }
    }

    /// <summary>
    /// Unlike the index, this nullable form can carry null into the annotation; without an
    /// annotation the getter reports Above.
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
    /// Evaluates to false when the annotation is null, because the null-conditional comparison is
    /// then false.
    /// </summary>
    public bool TextHorizontalToView
    {
      get { return RTextAnnotation?.TextOrientation == TextOrientation.InView; }
      set
      {
        if (RTextAnnotation == null) return;

        var orientation = value ? TextOrientation.InView : TextOrientation.Horizontal;

        // Skip if value in file is already set to value.
        if (RTextAnnotation.TextOrientation == orientation)
          return;

        // Reached only when the orientation actually changes, so re-checking the same state raises
        // nothing.
        RTextAnnotation.TextOrientation = orientation;
        RaisePropertyChanged(() => TextHorizontalToView);
        RaisePropertyChanged(() => TextHorizontalToViewIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool TextHorizontalToViewIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.TextOrientationInView);

    /// <summary>
    /// Returns false for both a missing annotation and an unset kerning. The setter treats an unset
    /// kerning as different from any bool and writes it.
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
    /// A missing annotation reads as 1, a scale that LineSpaceScaleIsInvalid accepts.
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

        // Runs only when the new scale differs by more than SqrtEpsilon; a zero or negative scale
        // is stored and raises LineSpaceScaleIsInvalid so the panel can flag it.
        RTextAnnotation.LineSpaceScale = value;
        RaisePropertyChanged(nameof(LineSpaceScale));
        RaisePropertyChanged(nameof(LineSpaceScaleIsInvalid));
        RaisePropertyChanged(nameof(LineSpaceScaleIsOverridden));
        RaisePropertyChanged(nameof(IsStyleOverride));
      }
    }

    public bool LineSpaceScaleIsOverridden => RTextAnnotation.IsFieldOverridden(DimensionStyle.Field.LineSpaceScale);
    public bool LineSpaceScaleIsInvalid => LineSpaceScale <= 0.0;

    /// <summary>
    /// Converts between the degrees shown and the radians stored. Setting 180 stores about 3.1416,
    /// and the tolerance test is done in radians.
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
    /// The getter is computed from the TextObjectGrouping and TextObjectGlyphGrouping pair, one
    /// choice for each of the four combinations, and not from textObjectGroupingRadioIndex.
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
        // SetProperty compares against the backing field (initially -1), and the flags change only
        // when it reports a difference. Any unlisted index clears both flags.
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
    /// Panel-only settings with no change notification; this class neither reads them from nor
    /// writes them to the annotation.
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
