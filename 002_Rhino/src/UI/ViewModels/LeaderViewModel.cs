using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Drawing;

using Eto.Forms;

using Rhino.UI.Controls;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.UI.Forms;
using Rhino.Geometry;
using System.Collections.ObjectModel;
using Rhino.UI.ViewModels;
using Rhino;
using System.Linq;

#pragma warning disable 1591

namespace Rhino.UI.ViewModels
{
    /// <summary>
    /// Holds leader settings either for a leader being drafted or for a selection of existing
    /// leaders, tracking which settings differ across that selection.
    /// </summary>
    public class LeaderViewModel : ViewModel
    {
        /// <summary>
        /// Leaders accepted by UpdateSelection, which adds only those that share the first accepted
        /// leader's document.
        /// </summary>
        private readonly List<RLeaderObject> m_leader_objects = new List<RLeaderObject>();
        private string m_varies_string = "varies";

        /// <summary>
        /// Preview geometry for a leader being drafted, replaced on every UpdateView call from the
        /// current settings and the stored plane.
        /// </summary>
        public RLeader m_leader_geom;
        /// <summary>
        /// The caller's list itself, not a copy, so points the caller adds after construction show
        /// up in the next rebuilt leader.
        /// </summary>
        private List<Point3d> m_points;
        string m_text = string.Empty;
        /// <summary>
        /// Per-property flags, keyed by property expressions, that mark settings which differ
        /// across a multi-leader selection.
        /// </summary>
        private readonly FieldVariesDictionary m_field_varies = new FieldVariesDictionary();

        // LeaderProperties attributes
        public double m_text_height = 1.0;

        /// <summary>
        /// Defaults for a new leader; UpdateSelection overwrites them through the property setters
        /// with the first selected leader's values.
        /// </summary>
        public LeaderStyle.Curve_Type m_curve_type = LeaderStyle.Curve_Type.StraightLine;
        public LeaderStyle.Content_Type m_content_type = LeaderStyle.Content_Type.TextContent;
        public LeaderStyle.Content_Alignment m_content_alignment = LeaderStyle.Content_Alignment.MiddleCenter;
        public LeaderStyle.Attach_Style m_attach_style = LeaderStyle.Attach_Style.MiddleCenter;
        public DimensionStyle.ArrowType m_arrowhead_type = DimensionStyle.ArrowType.SolidTriangle;
        public double m_arrow_size = 1;
        public bool m_has_landing = true;
        public double m_landing_length = 1.0;
        public double m_text_gap = 0.1;
        public double m_leader_scale = 1.0;
        public bool m_draw_forward = true;
        public bool m_draw_mask = false;
        public RichText.MaskType m_mask_type;
        public double m_mask_offset = 0.1;
        public Color m_mask_color = Color.White;
        public Guid m_arrow_block_id = Guid.Empty;
        Plane m_plane;
        /// <summary>
        /// Candidate arrowhead blocks, filled by MakeArrowBlockList; m_arrowblock_selected_index
        /// indexes into it, with -1 meaning no block, and never includes the varies offset.
        /// </summary>
        readonly Collection<InsertInstanceOptions> m_arrow_blocklist = new Collection<InsertInstanceOptions>();
        private int m_arrowblock_selected_index = -1;

        /// <summary>
        /// The TextHeight setter rejects heights at or below this value.
        /// </summary>
        public double MinimumTextHeight => 0.00001;

        /// <summary>
        /// Document is assigned first because MakeArrowBlockList returns early without it and
        /// UpdateView redraws its views.
        /// </summary>
        public LeaderViewModel(RhinoDoc doc, ref List<Point3d> points, Plane plane)
        {
            Document = doc;
            m_points = points;
            m_plane = plane;
            m_leader_geom = CreateLeader(m_plane);
            // From here on, any property change, whatever its source, rebuilds m_leader_geom and
            // redraws the views.
            PropertyChanged += (sender, e) =>
            {
                UpdateView();
            };
            MakeArrowBlockList();
        }

        /// <summary>
        /// Rebuilds the preview on the plane given at construction, so it always reflects the
        /// current property values and point list.
        /// </summary>
        public void UpdateView()
        {
            m_leader_geom = CreateLeader(m_plane);
            Document.Views.Redraw();
        }

        /// <summary>
        /// Stores no points or plane and hooks no change handler, so property edits in this mode
        /// only change state. UpdateSelection runs first because it sets Document and ArrowBlockId,
        /// which the block list needs to exist and to find its selected entry.
        /// </summary>
        public LeaderViewModel(IEnumerable<RLeaderObject> leaderObjects)
        {
            UpdateSelection(leaderObjects);
            MakeArrowBlockList();
        }

        /// <summary>
        /// Does nothing without a document, which leaves ArrowBlockList empty and the selected
        /// index at -1.
        /// </summary>
        void MakeArrowBlockList()
        {
            if (Document != null)
            {
                var list = new List<InsertInstanceOptions>();
                foreach (var idef in Document.InstanceDefinitions)
                {
                    if (IncludeIDefInList(idef))
                    {
                        list.Add(new InsertInstanceOptions(idef, Document.RuntimeSerialNumber));
                    }
                }
                // Sorted before the index search, so the selected index refers to the sorted order
                // the form displays.
                list.Sort(InsertInstanceOptions.Compare);

                // If several entries share ArrowBlockId the last one wins; -1 remains when none
                // matches.
                int selected_index = -1;
                foreach(var option in list)
                {
                    ArrowBlockList.Add(option);
                    if (option.BlockId == ArrowBlockId)
                    {
                        selected_index = ArrowBlockList.Count-1;
                    }
                }
                // The setter subtracts one while ArrowheadType varies, so adding one here makes
                // the stored index equal selected_index either way; e.g. a match at 2 with a
                // varying type passes 3, which is stored as 2.
                ArrowBlockListSelectedIndex = (selected_index >= 0 && m_field_varies.FieldVaries(() => ArrowheadType)) ? selected_index + 1 : selected_index;
            }
        }

        // Update selection
        public void UpdateSelection(IEnumerable<RLeaderObject> leaderObjects)
        {
            // m_text is reset directly, with no change notification, before the baseline text is
            // assigned.
            m_text = string.Empty;
            RLeader leaderAttributes = null;
            RhinoDoc doc = null;

            foreach (var leader in leaderObjects)
            {
                if (leader == null)
                    continue;

                var leaderGeometry = leader.Document;

                if (leaderGeometry == null)
                    continue;

                // doc is null until the first leader is accepted; after that, leaders from any
                // other document are skipped and not listed.
                if (doc != null && leaderGeometry != doc)
                    continue;


                m_leader_objects.Add(leader);

                // The first leader whose geometry duplicates as an RLeader becomes the baseline.
                // If the duplicate is not an RLeader, leaderAttributes stays null and the next
                // leader is tried as baseline, though doc and the list entry are already set.
                if (leaderAttributes == null)
                {
                    leaderAttributes = leader.Geometry.Duplicate() as RLeader;
                    doc = leaderGeometry;
                    if (leaderAttributes != null && doc != null)
                    {
                        // Assignments go through the setters, so each one clears its varying flag
                        // and raises PropertyChanged.
                        Text = leaderAttributes.TextString;
                        Document = doc;
                        TextHeight = leaderAttributes.TextHeight;
                        CurveType = leaderAttributes.CurveType;
                        ContentType = leaderAttributes.ContentType;
                        ContentAlignment = leaderAttributes.ContentAlignment;
                        AttachStyle = leaderAttributes.AttachStyle;
                        ArrowheadType = leaderAttributes.ArrowType;
                        ArrowSize = leaderAttributes.ArrowSize;
                        ArrowBlockId = leaderAttributes.ArrowBlockId;
                        HasLanding = leaderAttributes.HasLanding;
                        LandingLength = leaderAttributes.LandingLength;
                        TextGap = leaderAttributes.TextGap;
                        LeaderScale = leaderAttributes.LeaderScale;
                        DrawForward = leaderAttributes.DrawForward;
                        DrawMask = leaderAttributes.DrawTextMask;
                        MaskOffset = leaderAttributes.TextMaskOffset;
                        MaskType = leaderAttributes.TextMaskFillType;
                        MaskColor = leaderAttributes.TextMaskColor;
                    }
                }
                else
                {
                    // A later leader whose geometry is not an RLeader stays in LeaderObjects but
                    // takes no part in the comparison.
                    var leaderGeom = leader.Geometry as RLeader;
                    if (leaderGeom == null)
                        continue;

                    // Compared ordinally against the Text property, which reads the baseline text
                    // until Text is marked varying; e.g. "Note" against "note" counts as varying.
                    if (!string.Equals(leaderGeom.TextString, Text, StringComparison.Ordinal))
                    {
                        m_field_varies.SetFieldVaries(() => Text, true);
                    }
                    // Numeric settings use exact equality, so 1.0 against 1.0000001 marks the
                    // height as varying.
                    if (leaderGeom.TextHeight != leaderAttributes.TextHeight)
                    {
                        m_field_varies.SetFieldVaries(() => TextHeight, true);
                    }

                    if (leaderGeom.CurveType != leaderAttributes.CurveType)
                    {
                        m_field_varies.SetFieldVaries(() => CurveType, true);
                    }

                    if (leaderGeom.ContentType != leaderAttributes.ContentType)
                    {
                        m_field_varies.SetFieldVaries(() => ContentType, true);
                    }

                    if (leaderGeom.ContentAlignment != leaderAttributes.ContentAlignment)
                    {
                        m_field_varies.SetFieldVaries(() => ContentAlignment, true);
                    }

                    if (leaderGeom.AttachStyle != leaderAttributes.AttachStyle)
                    {
                        m_field_varies.SetFieldVaries(() => AttachStyle, true);
                    }
                    if (leaderGeom.ArrowSize != leaderAttributes.ArrowSize)
                    {
                        m_field_varies.SetFieldVaries(() => ArrowSize, true);
                    }
                    if (leaderGeom.ArrowType != leaderAttributes.ArrowType)
                    {
                        // This flag also adds the varies entry to ArrowBlockNames and shifts
                        // ArrowBlockListSelectedIndex by one.
                        m_field_varies.SetFieldVaries(() => ArrowheadType, true);
                    }

                    if (leaderGeom.ArrowBlockId != leaderAttributes.ArrowBlockId)
                    {
                        m_field_varies.SetFieldVaries(() => ArrowBlockId, true);
                    }

                    if (leaderGeom.HasLanding != leaderAttributes.HasLanding)
                    {
                        m_field_varies.SetFieldVaries(() => HasLanding, true);
                    }
                    if (leaderGeom.LandingLength != leaderAttributes.LandingLength)
                    {
                        m_field_varies.SetFieldVaries(() => LandingLength, true);
                    }
                    if (leaderGeom.TextGap != leaderAttributes.TextGap)
                    {
                        m_field_varies.SetFieldVaries(() => TextGap, true);
                    }
                    if (leaderGeom.LeaderScale != leaderAttributes.LeaderScale)
                    {
                        m_field_varies.SetFieldVaries(() => LeaderScale, true);
                    }
                    if (leaderGeom.DrawForward != leaderAttributes.DrawForward)
                    {
                        m_field_varies.SetFieldVaries(() => DrawForward, true);
                    }
                    if (leaderGeom.DrawTextMask != leaderAttributes.DrawTextMask)
                    {
                        m_field_varies.SetFieldVaries(() => DrawMask, true);
                    }
                    if (leaderGeom.TextMaskOffset != leaderAttributes.TextMaskOffset)
                    {
                        m_field_varies.SetFieldVaries(() => MaskOffset, true);
                    }
                    if (leaderGeom.TextMaskFillType != leaderAttributes.TextMaskFillType)
                    {
                        m_field_varies.SetFieldVaries(() => MaskType, true);
                    }
                    if (leaderGeom.TextMaskColor != leaderAttributes.TextMaskColor)
                    {
                        m_field_varies.SetFieldVaries(() => MaskColor, true);
                    }

                }
            }
        }

        /// <summary>
        /// Returns false for a null expression; otherwise reports the flag kept for that property.
        /// </summary>
        public bool FieldVaries<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                return false;

            return m_field_varies.FieldVaries(propertyExpression);
        }

        /// <summary>
        /// Builds fresh leader geometry from the current settings on the given plane, reading the
        /// point list and text without changing them except for the null-text replacement below.
        /// </summary>
        public RLeader CreateLeader(Plane plane)
        {
            RichText rt = null;
            RichText.TextHorizontalAlignment ha;
            // For any other content type rt stays null and null is passed as the leader content.
            if (LeaderStyle.Content_Type.TextContent == this.ContentType)
            {
                ha = RichText.TextHorizontalAlignment.Left;
                // A null text is replaced with an empty string. The replacement is written back
                // to m_text, so it also affects the Text property.
                if (m_text == null)
                    m_text = "";
                // m_text is used rather than Text, so the varies string is never written into the
                // leader as content.
                rt = RichText.Create(m_text, Plane.WorldXY, TextHeight, ha, RichText.TextVerticalAlignment.Bottom, double.NaN, double.NaN);
            }
            // ToArray copies the current points, so later edits to the list do not change this
            // leader.
            var points = m_points.ToArray();
            var newLeader = RLeader.Create(rt, plane, points, LeaderScale, CurveType, ArrowSize, ArrowheadType, ArrowBlockId);

            newLeader.ContentAlignment = ContentAlignment;
            newLeader.AttachStyle = AttachStyle;
            newLeader.HasLanding = HasLanding;
            newLeader.LandingLength = LandingLength;
            newLeader.TextGap = TextGap;
            // A block id is kept only for user-block arrowheads; e.g. a SolidTriangle arrowhead
            // gets Guid.Empty even when a block is selected in the list.
            if (DimensionStyle.ArrowType.UserBlock == this.ArrowheadType)
            {
                newLeader.ArrowBlockId = ArrowBlockId;
            }
            else
            {
                newLeader.ArrowBlockId = Guid.Empty;
            }
            // Mask settings are written only when masking is on; DrawMask reads false while it
            // varies, so a mixed selection produces an unmasked leader.
            if (DrawMask)
            {
                newLeader.DrawTextMask = true;
                newLeader.TextMaskOffset = MaskOffset;
                newLeader.TextMaskFillType = MaskType;
                newLeader.TextMaskColor = MaskColor;
            }
            newLeader.DrawForward = DrawForward;

            return newLeader;
        }

        /// <summary>
        /// Returns Failure when Document is null or CreateLeader gives no geometry; otherwise
        /// Success once the leader is added.
        /// </summary>
        public Result AddLeaderToDocument(Plane plane)
        {
            var rc = Result.Failure;

            var newLeader = CreateLeader(plane);
            if (newLeader != null && Document != null)
            {
                Document.Objects.Add(newLeader);
                rc = Result.Success;
            }

            return rc;
        }

        /// <summary>
        /// Returns an empty string unless the dialog closes with Success; a parent that is not an
        /// Eto control is passed on as null.
        /// </summary>
        public string ShowTextFieldsForm(object parent)
        {
            var vm = new TextFieldViewModel(Document);
            var dlg = TextFieldPanel.CreateDialog(vm);
            var rc = dlg.ShowModal(parent as Eto.Forms.Control);
            if (rc != Result.Success)
            {
                return "";
            }
            return vm.CalculateFinalFormatString();
        }

        public List<RLeaderObject> LeaderObjects
        {
            get { return m_leader_objects; }
        }

        /// <summary>
        /// Reads the varies string while the selection's texts differ, and the stored text
        /// otherwise.
        /// </summary>
        public string Text
        {
            get
            {
                return m_field_varies.FieldVaries(() => Text)
                    ? VariesString
                    : m_text;
            }
            // The flag is cleared before the equality test, so even assigning the current text
            // ends the varying state. The other setters return first, so assigning their stored
            // value leaves the flag set.
            set
            {
                m_field_varies.SetFieldVaries(() => Text, false);

                if (Equals(m_text, value))
                    return;

                m_text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Returns the cached string when it is non-empty; otherwise fetches a localized string and
        /// caches it.
        /// </summary>
        private string VariesString
        {
            get
            {
                if (String.IsNullOrEmpty(m_varies_string))
                {
                    m_varies_string = Localization.LocalizeString("(varies)", 203);
                }
                return m_varies_string;
            }
        }

        public LeaderStyle.Curve_Type CurveType
        {
            get
            {
                return m_curve_type;
            }
            // Assigning the baseline value of a varying selection returns here, so the field stays
            // marked as varying.
            set
            {
                if (value == m_curve_type)
                    return;

                m_curve_type = value;
                m_field_varies.SetFieldVaries(() => CurveType, false);
                RaisePropertyChanged(() => CurveType);
            }
        }

        public bool HasLanding
        {
            get
            {
                return m_has_landing;
            }
            set
            {
                if (value == m_has_landing)
                    return;

                m_has_landing = value;
                m_field_varies.SetFieldVaries(() => HasLanding, false);
                RaisePropertyChanged(() => HasLanding);
            }
        }

        public double LandingLength
        {
            get
            {
                return m_landing_length;
            }
            // A negative value is stored as its magnitude. The equality test runs before that, so
            // setting -2 over a stored 2 still stores 2, clears the flag and raises a change.
            set
            {
                if (value == m_landing_length)
                    return;

                if (value < 0)
                {
                    m_landing_length = -value;
                }
                else
                {
                    m_landing_length = value;
                }
                m_field_varies.SetFieldVaries(() => LandingLength, false);
                RaisePropertyChanged(() => LandingLength);
            }
        }

        public double TextGap
        {
            get
            {
                return m_text_gap;
            }
            // Negative gaps are stored as their magnitude, the same way as LandingLength; e.g.
            // -0.1 stores 0.1.
            set
            {
                if (value == m_text_gap)
                    return;

                if (value < 0)
                {
                    m_text_gap = -value;
                }
                else
                {
                    m_text_gap = value;
                }
                m_field_varies.SetFieldVaries(() => TextGap, false);
                RaisePropertyChanged(() => TextGap);
            }
        }

        public LeaderStyle.Content_Type ContentType
        {
            get
            {
                return m_content_type;
            }
            set
            {
                if (value == m_content_type)
                    return;

                m_content_type = value;
                m_field_varies.SetFieldVaries(() => ContentType, false);
                RaisePropertyChanged(() => ContentType);
            }
        }

        public LeaderStyle.Content_Alignment ContentAlignment
        {
            get
            {
                return m_content_alignment;
            }
            set
            {
                if (value == m_content_alignment)
                    return;

                m_content_alignment = value;
                m_field_varies.SetFieldVaries(() => ContentAlignment, false);
                RaisePropertyChanged(() => ContentAlignment);
            }
        }

        public LeaderStyle.Attach_Style AttachStyle
        {
            get
            {
                return m_attach_style;
            }
            set
            {
                if (value == m_attach_style)
                    return;

                m_attach_style = value;
                m_field_varies.SetFieldVaries(() => AttachStyle, false);
                RaisePropertyChanged(() => AttachStyle);
            }
        }

        public double ArrowSize
        {
            get
            {
                return m_arrow_size;
            }
            set
            {
                if (value == m_arrow_size)
                    return;

                // Negated after the equality test, so -1 over a stored 1 still clears the flag and
                // notifies.
                if (value < 0)
                    value = -value;

                m_arrow_size = value;
                m_field_varies.SetFieldVaries(() => ArrowSize, false);
                RaisePropertyChanged(() => ArrowSize);
            }
        }

        public DimensionStyle.ArrowType ArrowheadType
        {
            get
            {
                return m_arrowhead_type;
            }
            set
            {
                if (value == m_arrowhead_type)
                    return;

                m_arrowhead_type = value;
                m_field_varies.SetFieldVaries(() => ArrowheadType, false);
                RaisePropertyChanged(() => ArrowheadType);
            }
        }

        /// <summary>
        /// Indices follow ArrowBlockNames, which gains a leading varies entry while ArrowheadType
        /// varies, while the stored index does not count that entry.
        /// </summary>
        public int ArrowBlockListSelectedIndex
        {
            get
            {
                if( m_field_varies.FieldVaries(() => ArrowheadType) )
                {
                    return m_arrowblock_selected_index + 1;
                }
                return m_arrowblock_selected_index;
            }
            // With ArrowheadType varying, choosing name index 3 stores 2 and selects
            // m_arrow_blocklist[2], while choosing index 0, the varies entry, becomes -1 and
            // clears ArrowBlockId.
            set
            {
                if( value >= 0 && m_field_varies.FieldVaries(() => ArrowheadType) )
                {
                    value--;
                }
                var changed = (value != m_arrowblock_selected_index);
                if (changed)
                {
                    m_arrowblock_selected_index = value;
                }
                if (0 <= value)
                {
                    // ArrowBlockId is reassigned even when the index has not changed; its setter
                    // ignores an equal id, so nothing is raised then.
                    ArrowBlockId = m_arrow_blocklist[m_arrowblock_selected_index].BlockId;
                }
                else
                {
                    ArrowBlockId = Guid.Empty;
                }
                if (changed)
                {
                    RaisePropertyChanged(() => ArrowBlockListSelectedIndex);
                }
            }
        }

        /// <summary>
        /// Builds a new collection on every read, led by the varies string while ArrowheadType
        /// varies, so its positions line up with ArrowBlockListSelectedIndex.
        /// </summary>
        public Collection<string> ArrowBlockNames
        {
            get
            {
                var col = new Collection<string>();
                if (m_field_varies.FieldVaries(() => ArrowheadType))
                {
                    col.Add(VariesString);
                }
                foreach (var option in m_arrow_blocklist)
                {
                    col.Add(option.BlockName);
                }
                return col;
            }
        }
        /// <summary>
        /// Returns the live collection that MakeArrowBlockList fills and that the index setter
        /// reads from.
        /// </summary>
        public Collection<InsertInstanceOptions> ArrowBlockList
        {
            get
            {
                return m_arrow_blocklist;
            }
        }

        /// <summary>
        /// A definition whose name starts with "*" counts as hidden.
        /// </summary>
        bool IsHiddenIDef(InstanceDefinition idef)
        {
            return idef != null && !string.IsNullOrEmpty(idef.Name) && idef.Name.StartsWith("*");
        }

        /// <summary>
        /// Leaves out null, deleted, id-less, unnamed, tenuous, reference and hidden definitions.
        /// </summary>
        bool IncludeIDefInList(InstanceDefinition idef)
        {
            if (idef == null || idef.IsDeleted || idef.Id == Guid.Empty || idef.Name == null || idef.IsTenuous || idef.IsReference)
            {
                return false;
            }
            if (IsHiddenIDef(idef))
            {
                return false;
            }

            return true;
        }

        public Guid ArrowBlockId
        {
            get
            {
                return m_arrow_block_id;
            }
            // Setting a new id ends the varying state for ArrowBlockId, including when
            // ArrowBlockListSelectedIndex sets it.
            set
            {
                if (value.Equals(m_arrow_block_id))
                    return;

                m_arrow_block_id = value;
                m_field_varies.SetFieldVaries(() => ArrowBlockId, false);
                RaisePropertyChanged(() => ArrowBlockId);
            }
        }

        public double TextHeight
        {
            get
            {
                return m_text_height;
            }
            // Values at or below MinimumTextHeight, and NaN, are dropped without a store, a flag
            // change or a notification; e.g. 0 or -1 leaves the height unchanged.
            set
            {
                if (value == m_text_height)
                    return;

                if (value > MinimumTextHeight && !double.IsNaN(value))
                {
                    m_text_height = value;
                    m_field_varies.SetFieldVaries(() => TextHeight, false);
                    RaisePropertyChanged(() => TextHeight);
                }
            }
        }

        /// <summary>
        /// Empty with no document; otherwise the plural lower-case name of the model unit system
        /// when model space is active, else of the page unit system.
        /// </summary>
        public string TextHeightUnitSystem
        {
            get
            {

                if (Document == null)
                    return "";
                return Localization.UnitSystemName(Document.Views.ModelSpaceIsActive ? Document.ModelUnitSystem : Document.PageUnitSystem, false, upper: false, pluralize: true);
            }
        }

        public double LeaderScale
        {
            get
            {
                return m_leader_scale;
            }
            // Zero or negative scales are ignored with no notification, so the previous scale
            // stays in effect.
            set
            {
                if (value == m_leader_scale)
                    return;

                if (value <= 0)
                    return;

                m_leader_scale = value;
                m_field_varies.SetFieldVaries(() => LeaderScale, false);
                RaisePropertyChanged(() => LeaderScale);
            }
        }

        public bool DrawMask
        {
            // Reads false while the selection's mask settings differ, and the stored flag
            // otherwise.
            get
            {
                return m_field_varies.FieldVaries(() => DrawMask)
                    ? false
                    : m_draw_mask;
            }
            set
            {
                if (m_draw_mask == value)
                    return;

                m_field_varies.SetFieldVaries(() => DrawMask, false);
                m_draw_mask = value;
                RaisePropertyChanged(() => DrawMask);
            }
        }

        public bool DrawForward
        {
            // Reads false while the selection differs.
            get
            {
                return m_field_varies.FieldVaries(() => DrawForward)
                    ? false
                    : m_draw_forward;
            }
            set
            {
                if (m_draw_forward == value)
                    return;

                m_field_varies.SetFieldVaries(() => DrawForward, false);
                m_draw_forward = value;
                RaisePropertyChanged(() => DrawForward);
            }
        }

        public RichText.MaskType MaskType
        {
            // Reads Rectangle while the selection differs.
            get
            {
                return m_field_varies.FieldVaries(() => MaskType)
                    ? RichText.MaskType.Rectangle
                    : m_mask_type;
            }
            set
            {
                if (m_mask_type == value)
                    return;

                m_field_varies.SetFieldVaries(() => MaskType, false);
                m_mask_type = value;
                RaisePropertyChanged(() => MaskType);
            }
        }

        public Color MaskColor
        {
            get
            {
                return m_mask_color;
            }
            set
            {
                if (m_mask_color == value)
                    return;

                m_field_varies.SetFieldVaries(() => MaskColor, false);
                m_mask_color = value;
                RaisePropertyChanged(() => MaskColor);
            }
        }

        public double MaskOffset
        {
            // Reads 0.1 while the selection differs, the same as the field's default.
            get
            {
                return m_field_varies.FieldVaries(() => MaskOffset)
                    ? 0.1
                    : m_mask_offset;
            }
            set
            {
                if (m_mask_offset == value)
                    return;

                m_field_varies.SetFieldVaries(() => MaskOffset, false);
                m_mask_offset = value;
                RaisePropertyChanged(() => MaskOffset);
            }
        }

        /// <summary>
        /// Set by the drafting constructor or by UpdateSelection from the first accepted leader; it
        /// stays null when no leader is accepted.
        /// </summary>
        public RhinoDoc Document { get; private set; }
    }
}
#pragma warning restore 1591
