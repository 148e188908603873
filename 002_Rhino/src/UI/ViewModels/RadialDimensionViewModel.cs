/*
 * Exposes the radial-dimension settings of the selected annotation objects for Eto data binding,
 * built on DimensionViewModel. Each value is read from or written to the wrapped IRadialDimension;
 * a nullable value with no value means the selection disagrees and is shown as VariesString or
 * index -1. After writing a value, setters raise notifications for it and for the override and
 * invalid flags derived from it, so controls that mark style overrides update. Arrowhead and block
 * choices are recomputed from the document on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Eto.Forms;
using Rhino.DocObjects;
using static Rhino.DocObjects.DimensionStyle;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  class RadialDimensionViewModel : DimensionViewModel
  {
    private List<ArrowImageListItem> m_arrowListItems;

    /// <summary>
    /// Wraps the objects and document in RadialDimensionAnnotationObjects for the base, which
    /// exposes them as Annotation; cep defaults to Cep.Edit.
    /// </summary>
    public RadialDimensionViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new RadialDimensionAnnotationObjects(dimensionObjects, document), cep) { }

    /// <summary>
    /// Evaluates to null when Annotation is not an IRadialDimension; only HorizontalAlignmentIndex
    /// checks for that case.
    /// </summary>
    IRadialDimension RadialAnnotation => Annotation as IRadialDimension;

    /// <summary>
    /// Once the base has re-read the style, alignment, arrow values and override flags are
    /// re-notified so inherited values reach the controls.
    /// </summary>
    public override void SyncPropertiesWithAnnotationStyle()
    {
      base.SyncPropertiesWithAnnotationStyle();
      RaiseHorizontalAlignmentChanged();
      RaisePropertyChanged(() => ArrowheadType);
      RaisePropertyChanged(() => UserArrow);
      RaisePropertyChanged(() => ArrowSize);
      RaiseAllOverriddenAndInvalid();
    }

    #region Text Alignment
    /// <summary>
    /// Returns -1 when the annotation is missing or the selected alignments differ; otherwise the
    /// enum value cast to int.
    /// </summary>
    public int HorizontalAlignmentIndex
    {
      get
      {
        int index = -1;
        if (RadialAnnotation is not null)
        {
          if (RadialAnnotation.HorizontalAlignment.HasValue)
            index = (int)RadialAnnotation.HorizontalAlignment.Value;
        }
        return index;
      }
      set
      {
        if (RadialAnnotation is null) return;
        // The control's int is cast directly to TextHorizontalAlignment.
        RadialAnnotation.HorizontalAlignment = (TextHorizontalAlignment)value;
        RaiseHorizontalAlignmentChanged();
      }
    }

    /// <summary>
    /// Index 0, 1 and 2 become Left, Center and Right; -1 and any other value default to Left.
    /// </summary>
    public TextAlignment EtoHorizontalAlignment
    {
      get
      {
        switch (HorizontalAlignmentIndex)
        {
          case 0:
            return TextAlignment.Left;
          case 1:
            return TextAlignment.Center;
          case 2:
            return TextAlignment.Right;
          default:
            return TextAlignment.Left;
        }
      }
    }

    public bool HorizontalAlignmentIsOverridden => RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderTextHorizontalAlignment);

    /// <summary>
    /// Every property derived from the alignment is re-notified together so that none of them goes
    /// stale.
    /// </summary>
    public void RaiseHorizontalAlignmentChanged()
    {
      RaisePropertyChanged(() => HorizontalAlignmentIndex);
      RaisePropertyChanged(() => EtoHorizontalAlignment);
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }
    #endregion

    public override bool HorizontalToViewIsOverridden => RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.DimRadialTextOrientation);

    public override bool DimensionTextIsOverridden => HorizontalToViewIsOverridden ||
      RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.DimRadialTextLocation) ||
      RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.DimRadialTextAngleStyle);

    #region Arrows
    /// <summary>
    /// Passes true as the third argument when the arrowheads differ. The last argument is false
    /// without a document, since null compared with 0 is false.
    /// </summary>
    internal List<ArrowImageListItem> ArrowListItems => Functions.ArrowListItems(m_arrowListItems, VariesString, !RadialAnnotation.ArrowheadType.HasValue, Document?.InstanceDefinitions.GetList(true).Count() > 0);

    /// <summary>
    /// Gets or sets the string representation of the leader's arrowhead or an empty string
    /// </summary>
    public string ArrowheadType
    {
      get
      {
        // make sure information is up to date by calling this here
        RaisePropertyChanged(() => ArrowListItems);
        if (RadialAnnotation.ArrowheadType.HasValue)
          return ArrowTypeAsString(ArrowListItems, RadialAnnotation.ArrowheadType);
        return VariesString;
      }
      set
      {
        // The setter returns early for null, the varies placeholder or the name already shown,
        // which avoids needless notifications.
        if (null == value ||
          value == VariesString ||
          (RadialAnnotation.ArrowheadType.HasValue &&
          value == ArrowTypeAsString(ArrowListItems, RadialAnnotation.ArrowheadType)))
          return;
        // Single requires exactly one item with this key and throws otherwise.
        RadialAnnotation.ArrowheadType = ArrowListItems.Single(ali => ali.Key == value).ArrowType;
        // UserBlock picks the document's first block id, or Guid.Empty when no blocks exist. Other
        // arrowhead types reset the block id to Guid.Empty.
        RadialAnnotation.ArrowBlockId = RadialAnnotation.ArrowheadType == ArrowType.UserBlock ? ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty : Guid.Empty;// not strictly necessary for Rhino, but logically consistent
        RaisePropertyChanged(() => ArrowheadType);
        RaisePropertyChanged(() => ArrowheadTypeIsUserArrow);
        RaisePropertyChanged(() => UserArrow);
        RaiseAllOverriddenAndInvalid();
      }
    }

    /// <summary>
    /// Is the leader's arrowhead value overridden from the applicable style
    /// </summary>
    public bool ArrowheadTypeIsOverridden => RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowType) || RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowBlock);

    /// <summary>
    /// Is the leader using User Arrow
    /// </summary>
    public bool ArrowheadTypeIsUserArrow
    {
      get
      {
        // True only when the selection agrees on UserBlock and the list includes a UserBlock item.
        if ((RadialAnnotation.ArrowheadType.HasValue) &&
          (RadialAnnotation.ArrowheadType.Value == ArrowType.UserBlock) &&
          ArrowListItems.Any(ali => ali.ArrowType == ArrowType.UserBlock))
          return true;
        return false;
      }
    }

    /// <summary>
    /// Arrow size
    /// </summary>
    public double ArrowSize
    {
      get
      {
        // Mixed sizes read as 0.
        return RadialAnnotation.ArrowSize.GetValueOrDefault();
      }
      set
      {
        // Compared within ZeroTolerance. For example, while the sizes vary the getter gives 0, so
        // setting 0 writes nothing.
        if (!RhinoMath.EpsilonEquals(value, ArrowSize, RhinoMath.ZeroTolerance))
        {
          RadialAnnotation.ArrowSize = value;
          RaisePropertyChanged(() => ArrowSize);
          RaiseAllOverriddenAndInvalid();
        }
      }
    }

    /// <summary>
    /// Is leader's arrow size overridden from the applicable style
    /// </summary>
    public bool ArrowSizeIsOverridden => RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowsize);

    /// <summary>
    /// Is leader's arrow null (invalid).
    /// </summary>
    public bool ArrowSizeIsInvalid => !RadialAnnotation.ArrowSize.HasValue;

    /// <summary>
    /// Rebuilt from the document's block definitions on each access; null when there is no
    /// document.
    /// </summary>
    Collection<InsertInstanceOptions> ArrowBlockList => Document == null ? null : new Collection<InsertInstanceOptions>(InsertInstanceOptions.FromDocument(Document));

    /// <summary>
    /// Returns a list of the names of blocks that can be used as user defined leader tails.
    /// </summary>
    public IEnumerable<string> ArrowBlockNames
    {
      get
      {
        // Differing block ids add a leading VariesString entry so the current mixed state can be
        // displayed.
        if (RadialAnnotation.ArrowBlockId.HasValue)
        {
          return ArrowBlockList.Select(ab => ab.BlockName);
        }
        return Enumerable.Repeat(VariesString, 1).Concat(ArrowBlockList.Select(ab => ab.BlockName));
      }
    }

    /// <summary>
    /// Returns or sets the name of the block to use as a user defined leader tail.
    /// </summary>
    public string UserArrow
    {
      get
      {
        // Guid.Empty means no block and displays as the localized "None". Other ids must match
        // exactly one block, or Single throws.
        if (RadialAnnotation.ArrowBlockId.HasValue)
        {
          if (RadialAnnotation.ArrowBlockId != Guid.Empty)
            return ArrowBlockList.Where(ab => ab.BlockId == RadialAnnotation.ArrowBlockId.Value).Select(ab => ab.BlockName).Single();
          return Localization.LocalizeString("None", 185);
        }
        return VariesString;
      }
      set
      {
        if (null == value || value == VariesString)
          return;
        // An unknown name leaves the annotation unchanged. Duplicate block names make
        // SingleOrDefault throw.
        Guid? id = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;
        if (!id.HasValue)
          return;
        RadialAnnotation.ArrowBlockId = id;
        RaisePropertyChanged(() => UserArrow);
        // Once one id is set, the name list no longer includes VariesString, so it is re-notified.
        RaisePropertyChanged(() => ArrowBlockNames);
        RaiseAllOverriddenAndInvalid();
      }
    }

    /// <summary>
    /// Is leader's user arrow text overridden from the applicable style
    /// </summary>
    public bool UserArrowIsOverridden => RadialAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowBlock);

    /// <summary>
    /// Are any of the leader's arrow val ues overridden from the applicable style
    /// </summary>
    public bool ArrowsIsOverridden => ArrowheadTypeIsOverridden || ArrowSizeIsOverridden || UserArrowIsOverridden;
    #endregion

    /// <summary>
    /// Are the extra settings of the dimension overridden from the applicable style
    /// </summary>
    public override bool AtLeastOneIsOverridden => base.AtLeastOneIsOverridden ||
      DimensionLinesIsOverridden ||
      ArrowheadTypeIsOverridden ||
      ArrowSizeIsOverridden ||
      UserArrowIsOverridden;

    /// <summary>
    /// Raises the base flags first, then the arrow flags, then the aggregates built from them.
    /// </summary>
    protected override void RaiseAllOverriddenAndInvalid()
    {
      base.RaiseAllOverriddenAndInvalid();
      RaisePropertyChanged(() => ArrowsIsOverridden);
      RaisePropertyChanged(() => ArrowheadTypeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsInvalid);
      RaisePropertyChanged(() => UserArrowIsOverridden);
      RaisePropertyChanged(() => AtLeastOneIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }
  }
}
