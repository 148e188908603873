/*
 * Presents one leader or a selection of leaders as panel values: each nullable setting on the
 * wrapped IRLeader becomes a string, index or number, and a disagreeing selection shows
 * VariesString, which is also prepended to the matching choice list. The string setters skip null,
 * VariesString and unchanged input, and refuse an arrow or curve change that WouldAnyBeInvisible
 * reports. SyncPropertiesWithAnnotationStyle and RaisePropertyChanged_IsOverridden refresh the
 * leader values and flags after style changes. AddCurvePoint asks the user for a point on the
 * leader's polyline and replaces the single selected object with leader geometry holding the extra
 * vertex, inside an undo record.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Rhino.UI.Annotations.Functions;
using static Rhino.UI.Annotations.Names;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// View model for the classic leader panel (RLeaderPanel), over the classic annotation view model;
  /// the same leader settings as LeaderV9ViewModel. Each setter writes through to the wrapped
  /// annotation and then raises change events for the value, its override flag and IsStyleOverride,
  /// so the panel redraws the style-difference markers.
  /// </summary>
  class RLeaderViewModel : AnnotationViewModel
  {
    /// <summary>
    /// True when built for the properties context; AddCurvePoint(Control) then picks at once
    /// instead of going through the pick button.
    /// </summary>
    public bool InProperties { get; set; }
    /// <summary>
    /// Null when the wrapped annotation does not implement IRLeader; only HorizontalAlignmentIndex
    /// checks for that.
    /// </summary>
    private IRLeader RLeaderAnnotation { get { return Annotation as IRLeader; } }

    /// <summary>
    /// The object AddCurvePoint replaces; set only by the selection constructor, from the first
    /// array entry.
    /// </summary>
    private RhinoObject theOneObject;
    /// <summary>
    /// Cache filled on the first read of ArrowListItems and passed back on later reads.
    /// </summary>
    private List<ArrowImageListItem> m_arrowListItems;

    /// <summary>
    /// Wraps one leader with its style. IsAddPointVisible and IsAddPointEnabled stay false and
    /// theOneObject stays null, so adding points is not offered from this constructor.
    /// </summary>
    public RLeaderViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, Leader leader, DimensionStyle dimstyle) : base(argsRuntimeSerialNumber, new RLeaderAnnotation(leader, dimstyle, document))
    {
    }

    public RLeaderViewModel(
      uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] textObjects, Cep cep = Cep.Edit)
      : base(argsRuntimeSerialNumber, new RLeaderAnnotationObjects(textObjects, document), cep)
    {
      // The add-point button is shown for a selection but enabled only for exactly one object,
      // since AddCurvePoint edits a single object; with two leaders it is visible but disabled.
      IsAddPointVisible = true;
      IsAddPointEnabled = textObjects != null && textObjects.Length == 1;
      if (IsAddPointVisible) {
        theOneObject = textObjects[0];
      }
      // Any other context, such as Cep.Edit, leaves InProperties false.
      InProperties = cep == Cep.Properties;
    }

    public override void SyncPropertiesWithAnnotationStyle()
    {
      // The base sync runs first, so the leader values are copied and raised after the shared
      // annotation values.
      base.SyncPropertiesWithAnnotationStyle();

      // Style values are copied back onto the annotation only while editing (the classic view
      // model has no refresh-from-annotation flag to skip). In the properties context only
      // notifications are raised.
      if (m_cep == Cep.Edit) {
        var style = RLeaderAnnotation.ParentDimensionStyle;
        RLeaderAnnotation.VerticalAlignment = style.LeaderTextVerticalAlignment;
        RLeaderAnnotation.HorizontalAlignment = style.LeaderTextHorizontalAlignment;
        RLeaderAnnotation.LeaderHasLanding = style.LeaderHasLanding;
        RLeaderAnnotation.LeaderLandingLength = style.LeaderLandingLength;
      }

      RaisePropertyChanged(() => VerticalAlignment);
      RaisePropertyChanged(() => HorizontalAlignmentIndex);
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => EtoHorizontalAlignment);
      RaisePropertyChanged(() => IsStyleOverride);

      // Arrow and curve settings are not copied from the style but still raised;
      // ContentAngleStyles is raised too because its VariesString entry depends on whether the
      // angle styles agree.
      RaisePropertyChanged(() => ArrowheadType);
      RaisePropertyChanged(() => ArrowheadTypeIsUserArrow);
      RaisePropertyChanged(() => ArrowSize);
      RaisePropertyChanged(() => UserArrow);
      RaisePropertyChanged(() => CurveStyle);
      RaisePropertyChanged(() => ContentAngleStyles);
      RaisePropertyChanged(() => LeaderContentAngleStyle);
      RaisePropertyChanged(() => LeaderHasLanding);
      RaisePropertyChanged(() => LeaderLandingLength);

      RaiseAllOverriddenAndInvalid();
    }

    protected override void RaisePropertyChanged_IsOverridden()
    {
      base.RaisePropertyChanged_IsOverridden();

      // The alignment override flags are raised here because RaiseAllOverriddenAndInvalid does not
      // include them.
      RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
      RaisePropertyChanged(() => VerticalAlignmentIsOverridden);

      RaisePropertyChanged(() => ArrowheadTypeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsOverridden);
      RaisePropertyChanged(() => UserArrowIsOverridden);
      RaisePropertyChanged(() => CurveStyleIsOverridden);
      RaisePropertyChanged(() => ContentAngleStyleIsOverridden);
      RaisePropertyChanged(() => LeaderHasLandingIsOverridden);
      RaisePropertyChanged(() => LeaderLandingLengthIsOverridden);
    }

    /// <summary>
    /// Combo index of the horizontal alignment; -1 stands for no IRLeader, leaders that disagree,
    /// or an alignment outside the five listed. For example, all leaders Right gives 2.
    /// </summary>
    public int HorizontalAlignmentIndex
    {
      get
      {
        if (RLeaderAnnotation == null || !RLeaderAnnotation.HorizontalAlignment.HasValue)
          return -1;

        switch (RLeaderAnnotation.HorizontalAlignment.Value)
        {
          case TextHorizontalAlignment.Left:
            return 0;
          case TextHorizontalAlignment.Center:
            return 1;
          case TextHorizontalAlignment.Right:
            return 2;
          case TextHorizontalAlignment.MiddleOfTopLine:
            return 3;
          case TextHorizontalAlignment.MiddleOfBottomLine:
            return 4;
          default:
            return -1;
        }
      }

      set
      {
        if (RLeaderAnnotation == null)
          return;

        TextHorizontalAlignment halign;
        // Reverse of the getter's mapping; any index outside 0 to 4 returns before anything is
        // written or raised.
        switch (value)
        {
          case 0:
            halign = TextHorizontalAlignment.Left;
            break;
          case 1:
            halign = TextHorizontalAlignment.Center;
            break;
          case 2:
            halign = TextHorizontalAlignment.Right;
            break;
          case 3:
            halign = TextHorizontalAlignment.MiddleOfTopLine;
            break;
          case 4:
            halign = TextHorizontalAlignment.MiddleOfBottomLine;
            break;
          default:
            return;
        }

        // After this write the selection agrees, so the getter returns the new index instead of
        // -1.
        RLeaderAnnotation.HorizontalAlignment = halign;

        RaisePropertyChanged(() => HorizontalAlignmentIndex);
        RaisePropertyChanged(() => HorizontalAlignmentIsOverridden);
        RaisePropertyChanged(() => EtoHorizontalAlignment);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    /// <summary>
    /// Only indexes 0 to 2 have Eto equivalents; MiddleOfTopLine (3), MiddleOfBottomLine (4) and -1
    /// all show as Left.
    /// </summary>
    public TextAlignment EtoHorizontalAlignment
    {
      get
      {
        switch(HorizontalAlignmentIndex)
        {
          case 0: return TextAlignment.Left;
          case 1: return TextAlignment.Center;
          case 2: return TextAlignment.Right;
          default: return TextAlignment.Left;
        }
      }
    }

    public bool HorizontalAlignmentIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderTextHorizontalAlignment);
      }
    }

    public string VerticalAlignment
    {
      get
      {
        if (RLeaderAnnotation.VerticalAlignment.HasValue)
          return LeaderAttachStyleDescriptions[RLeaderAnnotation.VerticalAlignment.Value];
        return VariesString;
      }
      set
      {
        if (value == null || value == VariesString)
          return;

        // Reverse lookup by description; Single throws unless exactly one description equals the
        // value, so the value must come from VerticalAlignments.
        RLeaderAnnotation.VerticalAlignment = LeaderAttachStyleDescriptions.Single(kvp => (kvp.Value == value)).Key;

        RaisePropertyChanged(() => VerticalAlignment);
        // VerticalAlignments is refreshed because the write makes the leaders agree, which drops
        // its VariesString entry.
        RaisePropertyChanged(() => VerticalAlignments);
        RaisePropertyChanged(() => VerticalAlignmentIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public IEnumerable<string> VerticalAlignments
    {
      get
      {
        // VariesString is put first only while the leaders disagree, so the value the getter shows
        // is always in this list.
        var rval = LeaderAttachStyleDescriptions.Select(kvp => kvp.Value);
        if (RLeaderAnnotation.VerticalAlignment.HasValue)
          return rval;
        return new List<string>() { VariesString }.Concat(rval);
      }
    }

    public bool VerticalAlignmentIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderTextVerticalAlignment);
      }
    }

    /// <summary>
    /// The third argument is true when the leaders' arrowhead types disagree.
    /// </summary>
    internal List<ArrowImageListItem> ArrowListItems
    {
      get
      {
        // The list is built on the first read and kept. The last argument adds block-arrow
        // entries only when the document has instance definitions; with no document it compares
        // null > 0, which is false.
        return m_arrowListItems = Functions.ArrowListItems(
          m_arrowListItems,
          VariesString,
          RLeaderAnnotation.ArrowheadType == null,
          Document?.InstanceDefinitions.GetList(true).Count() > 0);
      }
    }

    public string ArrowheadType
    {
      get
      {
        // Each read of ArrowheadType also raises ArrowListItems, so the bound list is read again.
        RaisePropertyChanged(() => ArrowListItems);
        if (RLeaderAnnotation.ArrowheadType.HasValue)
          return ArrowTypeAsString(ArrowListItems, RLeaderAnnotation.ArrowheadType);
        return VariesString;
      }
      set
      {
        // Null, VariesString and the currently shown arrow string leave everything unchanged.
        if (value == null ||
            value == VariesString ||
            (RLeaderAnnotation.ArrowheadType.HasValue && value == ArrowTypeAsString(ArrowListItems, RLeaderAnnotation.ArrowheadType)))
          return;

        // Single throws unless exactly one list item has this key.
        var arrow_type_to_set = ArrowListItems.Single(ali => ali.Key == value).ArrowType;

        // A type that would leave a leader invisible is refused; raising ArrowheadType makes the
        // control read back the old value.
        if (RLeaderAnnotation.WouldAnyBeInvisible(arrowOverride: arrow_type_to_set))
        {
          RaisePropertyChanged(() => ArrowheadType);
          return;
        }

        RLeaderAnnotation.ArrowheadType = arrow_type_to_set;
        // A user-block arrow needs a block: the first usable block in case-insensitive name order
        // is chosen, or Guid.Empty when the document has none. For example, blocks "Dot" and
        // "arrow" give "arrow". Any other type clears the block id.
        RLeaderAnnotation.ArrowBlockId = RLeaderAnnotation.ArrowheadType == DimensionStyle.ArrowType.UserBlock ? (ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty) : Guid.Empty;

        RaisePropertyChanged(() => ArrowheadType);
        RaisePropertyChanged(() => ArrowheadTypeIsUserArrow);
        RaisePropertyChanged(() => UserArrow);
        RaiseAllOverriddenAndInvalid();
      }
    }

    public bool ArrowheadTypeIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowType);
      }
    }

    /// <summary>
    /// Requires the leaders to agree on UserBlock and the arrow list to hold a UserBlock entry.
    /// </summary>
    public bool ArrowheadTypeIsUserArrow
    {
      get
      {
        return RLeaderAnnotation.ArrowheadType.HasValue
            && RLeaderAnnotation.ArrowheadType.Value == DimensionStyle.ArrowType.UserBlock
            && ArrowListItems.Any(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock);
      }
    }

    public double ArrowSize
    {
      // Disagreeing sizes read as 0.
      get {return RLeaderAnnotation.ArrowSize ?? default;}

      set
      {
        // Compared with the getter, so while sizes disagree the getter reads 0 and entering 0
        // writes nothing, while any other value is written through. Changes within ZeroTolerance
        // are dropped.
        if (!RhinoMath.EpsilonEquals(value, ArrowSize, RhinoMath.ZeroTolerance))
        {
          RLeaderAnnotation.ArrowSize = value;

          RaisePropertyChanged(() => ArrowSize);
          RaiseAllOverriddenAndInvalid();
        }
      }
    }

    public bool ArrowSizeIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowsize);
      }
    }

    /// <summary>
    /// A null size from the annotation, the disagreeing case, counts as invalid.
    /// </summary>
    public bool ArrowSizeIsInvalid { get { return RLeaderAnnotation.ArrowSize == null; } }

    /// <summary>
    /// Rebuilt from the document on every read, so callers see the current definitions; null
    /// without a document.
    /// </summary>
    Collection<InsertInstanceOptions> ArrowBlockList
    {
      get
      {
        return Document != null ? new Collection<InsertInstanceOptions>(InsertInstanceOptions.FromDocument(Document)) : null;
      }
    }

    public IEnumerable<string> ArrowBlockNames
    {
      get
      {
        // VariesString leads the names only while the leaders disagree on the block id.
        if (RLeaderAnnotation.ArrowBlockId.HasValue)
          return ArrowBlockList.Select(ab => ab.BlockName);
        return Enumerable.Repeat(VariesString, 1).Concat(ArrowBlockList.Select(ab => ab.BlockName));
      }
    }

    public string UserArrow
    {
      get
      {
        // Three outcomes: VariesString when the block ids disagree, None when the id is Guid.Empty
        // or names no usable block (for example one whose name starts with "*"), and otherwise the
        // block name.
        var none = Localization.LocalizeString("None", 191);
        return RLeaderAnnotation.ArrowBlockId.HasValue ?
          (RLeaderAnnotation.ArrowBlockId != Guid.Empty ?
              ArrowBlockList.Where(ab => ab.BlockId == RLeaderAnnotation.ArrowBlockId.Value).Select(ab => ab.BlockName).SingleOrDefault() ?? none
            : none)
          : VariesString;
      }

      set
      {
        if (value == null || value == VariesString)
          return;

        // Match is by exact, case-sensitive name, and an unknown name leaves the id unchanged. The
        // arrowhead type is not changed here and no invisibility check runs.
        var block_id = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;
        if (!block_id.HasValue)
          return;

        RLeaderAnnotation.ArrowBlockId = block_id;

        RaisePropertyChanged(() => UserArrow);
        RaisePropertyChanged(() => ArrowBlockNames);
        RaiseAllOverriddenAndInvalid();
      }
    }

    public bool UserArrowIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderArrowBlock);
      }
    }

    public List<string> CurveStyles
    {
      get
      {
        // VariesString heads the list only while the curve styles disagree.
        return RLeaderAnnotation.CurveStyle.HasValue ?
          LeaderCurveStyleDescriptions.Values.ToList() :
          new List<string>() { VariesString }.Concat(LeaderCurveStyleDescriptions.Values).ToList();
      }
    }

    public string CurveStyle
    {
      get
      {
        if (RLeaderAnnotation.CurveStyle.HasValue)
          return LeaderCurveStyleDescriptions[RLeaderAnnotation.CurveStyle.Value];
        return VariesString;
      }
      set
      {
        if (value == null ||
            value == VariesString ||
            (RLeaderAnnotation.CurveStyle.HasValue && value == LeaderCurveStyleDescriptions[RLeaderAnnotation.CurveStyle.Value]))
          return;

        // Reverse lookup; Single throws unless exactly one description matches the value.
        var curve_style = LeaderCurveStyleDescriptions.Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();

        // Refused the same way as the arrow type when a leader would become invisible; the
        // re-raise restores the shown value.
        if (RLeaderAnnotation.WouldAnyBeInvisible(curveOverride: curve_style))
        {
          RaisePropertyChanged(() => CurveStyle);
          return;
        }

        RLeaderAnnotation.CurveStyle = curve_style;
        RaisePropertyChanged(() => CurveStyle);
        RaisePropertyChanged(() => CurveStyles);
        RaiseAllOverriddenAndInvalid();
      }
    }

    public bool CurveStyleIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderCurveType);
      }
    }

    public List<string> ContentAngleStyles
    {
      get
      {
        // Only Horizontal and Aligned are offered, whatever else the description table holds.
        var list = LeaderContentAlignmentDescriptions.Where(kvp =>
          kvp.Key == DimensionStyle.LeaderContentAngleStyle.Horizontal ||
          kvp.Key == DimensionStyle.LeaderContentAngleStyle.Aligned).Select(kvp => kvp.Value);
        return RLeaderAnnotation.LeaderContentAngleStyle.HasValue ?
          list.ToList() :
          new List<string>() { VariesString }.Concat(list).ToList();
      }
    }

    public string LeaderContentAngleStyle
    {
      get
      {
        if (RLeaderAnnotation.LeaderContentAngleStyle.HasValue)
          return LeaderContentAlignmentDescriptions[RLeaderAnnotation.LeaderContentAngleStyle.Value];
        return VariesString;
      }
      set
      {
        if (value == null ||
            value == VariesString ||
            (RLeaderAnnotation.LeaderContentAngleStyle.HasValue && value == LeaderContentAlignmentDescriptions[RLeaderAnnotation.LeaderContentAngleStyle.Value]))
          return;

        // No invisibility check here: the angle style is not one of the overrides
        // WouldAnyBeInvisible takes.
        RLeaderAnnotation.LeaderContentAngleStyle = LeaderContentAlignmentDescriptions.Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();
        RaisePropertyChanged(() => LeaderContentAngleStyle);
        RaisePropertyChanged(() => ContentAngleStyles);
        RaiseAllOverriddenAndInvalid();
      }
    }

    public bool ContentAngleStyleIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderContentAngleStyle);
      }
    }

    public bool LeaderHasLanding
    {
      get
      {
        return RLeaderAnnotation.LeaderHasLanding;
      }
      set
      {
        // Written without an unchanged-value check, so every set reaches the annotation.
        RLeaderAnnotation.LeaderHasLanding = value;

        RaisePropertyChanged(() => LeaderHasLanding);
        RaiseAllOverriddenAndInvalid();
      }
    }

    public bool LeaderHasLandingIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderHasLanding);
      }
    }

    public double LeaderLandingLength
    {
      get
      {
        // Disagreeing lengths read as 0.
        return RLeaderAnnotation.LeaderLandingLength ?? default;
      }
      set
      {
        // Written without a tolerance check; this setter raises only the landing flags and
        // IsStyleOverride, not RaiseAllOverriddenAndInvalid.
        RLeaderAnnotation.LeaderLandingLength = value;
        RaisePropertyChanged(() => LeaderLandingLength);
        RaisePropertyChanged(() => LeaderLandingLengthIsInvalid);
        RaisePropertyChanged(() => LeaderLandingLengthIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool LeaderLandingLengthIsInvalid
    {
      get
      {
        // Zero or negative is invalid, so disagreeing lengths, which read as 0, also show as
        // invalid.
        return LeaderLandingLength <= 0;
      }
    }

    public bool LeaderLandingLengthIsOverridden
    {
      get
      {
        return RLeaderAnnotation.IsFieldOverridden(DimensionStyle.Field.LeaderLandingLength);
      }
    }

    /// <summary>
    /// Set only by the selection constructor; the single-leader constructor leaves both false.
    /// </summary>
    public bool IsAddPointVisible { get; }
    public bool IsAddPointEnabled { get; }

    public bool AddCurvePoint()
    {
      var result = false;
      // Geometry of the first valid selected leader; GetNewControlPoint then asks the user for the
      // point.
      var leader = RLeaderAnnotation.LeaderGeometry;

      var new_cv = new Point3d();
      var idex = GetNewControlPoint(leader, ref new_cv);
      
      // 0 means the pick was cancelled; a found index is always at least 1.
      if (idex > 0)
      {
        var newLeader = new Leader();
        // newLeader now refers to the same Leader as leader, so the new points are set on that
        // geometry, which is then passed to Replace.
        newLeader = leader;
        var points = new List<Point3d>(leader.Points3D.ToList());
        // Inserting at idex puts the point between vertices idex-1 and idex: points P0, P1, P2
        // with a pick between P1 and P2 give idex 2 and P0, P1, new, P2.
        points.Insert(idex, new_cv);
        newLeader.Points3D = points.ToArray();

        // Replace runs inside the undo record, so it is recorded as one undoable step with the
        // localized name.
        using (var _ = new RhinoDocUndoRecord(Document, Localization.LocalizeString("add leader point", 293)))
        {
          Document.Objects.Replace(theOneObject.Id, newLeader);
        }
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Event-handler form, suited to a button click; the result is discarded.
    /// </summary>
    public void AddCurvePoint(object sender, EventArgs e)
    {
      AddCurvePoint();
    }

    public void AddCurvePoint(Control parent)
    {
      // In the properties context the pick starts directly; otherwise the parent window's pick
      // button runs AddCurvePoint.
      if (InProperties)
      {
        AddCurvePoint();
      }
      else
      {
        parent.ParentWindow.PushPickButton(AddCurvePoint);
      }
    }

    /// <summary>
    /// Returns the vertex index before which the picked point goes, or 0 when the user cancels;
    /// new_cv receives the picked point.
    /// </summary>
    private int GetNewControlPoint(Leader leader, ref Point3d new_cv)
    {
      Point3d[] points = leader.Points3D;
      var pts = new List<Point3d>(points.Length);
      pts = points.ToList();
      var pl = new PolylineCurve(pts);
      var idex = 0;
      // Repeats until a pick falls strictly inside a segment.
      while (idex == 0)
      {
        GetPolygonPoint gp = new GetPolygonPoint(pl);
        gp.Constrain(pl, false);
        if (gp.Get() != GetResult.Point)
        {
          return 0;
        }
        new_cv = gp.Point();
        // pt is the curve parameter of the picked point.
        gp.PointOnCurve(out double pt);
        var count = pts.Count;
        var start = pl.Domain.Min;
        // Walks the vertices, keeping start as the previous vertex's parameter; the first vertex
        // whose parameter exceeds pt by more than 0.001, with pt more than 0.001 past start, gives
        // the index. With vertex parameters 0, 1 and 2, a pick at 1.4 fails at i = 1 and passes at
        // i = 2, returning 2; a pick within 0.001 of a vertex finds nothing and the loop asks
        // again.
        for (int i = 1; i < count; i++)
        {
          if (pl.ClosestPoint(pts[i], out double next) && pt - start > 0.001 && next - pt > 0.001)
          {
            idex = i;
            break;
          }
          else
          {
            start = next;
          }
        }
      }
      return idex;
    }

    /// <summary>
    /// Point getter that draws the leader polyline dotted in black while the user moves the cursor,
    /// constrained to that polyline.
    /// </summary>
    class GetPolygonPoint : GetPoint
    {
      private Polyline m_pline;
      public GetPolygonPoint(PolylineCurve pc)
      {
        m_pline = pc.ToPolyline();
        Constrain(pc, false);
      }

      protected override void OnDynamicDraw(GetPointDrawEventArgs e)
      {
        e.Display.DrawDottedPolyline(m_pline, System.Drawing.Color.Black, false);
        base.OnDynamicDraw(e);
      }
    }

    /// <summary>
    /// Covers the arrow, curve, angle and landing overrides; the alignment overrides are not
    /// included.
    /// </summary>
    public bool AtLeastOneIsOverridden
    {
      get
      {
        return ArrowheadTypeIsOverridden || ArrowSizeIsOverridden || UserArrowIsOverridden || CurveStyleIsOverridden || ContentAngleStyleIsOverridden || LeaderHasLandingIsOverridden || LeaderLandingLengthIsOverridden;
      }
    }

    /// <summary>
    /// Refreshes the arrow, curve, angle and landing flags, the two invalid flags,
    /// AtLeastOneIsOverridden and IsStyleOverride; the alignment flags are raised elsewhere.
    /// </summary>
    void RaiseAllOverriddenAndInvalid()
    {
      RaisePropertyChanged(() => ArrowheadTypeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsInvalid);
      RaisePropertyChanged(() => UserArrowIsOverridden);
      RaisePropertyChanged(() => CurveStyleIsOverridden);
      RaisePropertyChanged(() => ContentAngleStyleIsOverridden);
      RaisePropertyChanged(() => LeaderHasLandingIsOverridden);
      RaisePropertyChanged(() => LeaderLandingLengthIsOverridden);
      RaisePropertyChanged(() => LeaderLandingLengthIsInvalid);
      RaisePropertyChanged(() => AtLeastOneIsOverridden);
      RaisePropertyChanged(() => IsStyleOverride);
    }
  }
}
