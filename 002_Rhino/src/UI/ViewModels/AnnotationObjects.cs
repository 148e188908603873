using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Linq;
using Rhino.UI.Annotations;
using Rhino.Runtime;

namespace Rhino.UI.ViewModels
{
    /// <summary>
    /// Class which handles the editing of multiple annotation objects at the same time,
    /// mostly using Linq and lambda property setters and getters.
    /// </summary>
    /// <seealso cref="Rhino.UI.ViewModels.IAnnotation" />
    class AnnotationObjects : IAnnotation
    {

        #region hasMeasurableTextFields

        public bool HasMeasurableTextFields
        {
            get
            {
                return
                    m_annotation_text_objects?
                        .Where(BaseObjectIsValid)
                        .Any(o => o.HasMeasurableTextFields)
                        ?? false;
            }
        }

        #endregion

        #region IsValid

        /// <summary>
        /// Compares with false so that a null Geometry (mixed types or nothing valid) makes IsValid
        /// false rather than throwing.
        /// </summary>
        public bool IsValid => Geometry?.Disposed == false;

        #endregion

        protected readonly List<AnnotationObjectBase> m_annotation_text_objects;
        /// <summary>
        /// Every read and most writes filter with this. Null entries occur after
        /// DiscardUncommittedChanges replaces disposed objects with null.
        /// </summary>
        protected bool BaseObjectIsValid(AnnotationObjectBase obj)
        {
            return obj != null && !obj.Disposed && !obj.IsDeleted; // obj is valid if not null, not disposed and not annotation was not deleted
        }
        public AnnotationObjectBase First => m_annotation_text_objects.FirstOrDefault(BaseObjectIsValid);
        protected string VariesString => Localization.LocalizeString("(varies)", 78);
        uint document_id;
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationObjects"/> class.
        /// </summary>
        /// <param name="annotationTextObjects">The annotation text objects.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public AnnotationObjects(AnnotationObjectBase[] annotationTextObjects, RhinoDoc doc)
        {
            if (annotationTextObjects == null)
                throw new System.ArgumentNullException();
            // An empty array is refused, so m_annotation_text_objects always has at least one
            // slot. Those slots can still all become invalid later.
            if (annotationTextObjects.Length == 0) // cannot initialize with an empty array
                throw new System.ArgumentOutOfRangeException();
            Document = doc;
            m_annotation_text_objects = new List<AnnotationObjectBase>(annotationTextObjects);
            Enabled = true;
        }

        /// <summary>
        /// Gets ids of managed annotation objects.
        /// </summary>
        /// <value>The ids.</value>
        public List<Guid> Ids => m_annotation_text_objects.Where(aob => aob != null).Select(aob => aob.Id).ToList();
        /// <summary>
        /// Gets the annotation object bases.
        /// </summary>
        public List<AnnotationObjectBase> AnnotationObjectBases => m_annotation_text_objects;

        #region -- Commit Operation Events --

        /// <summary>
        /// Occurs when [begin commit changes].
        /// </summary>
        public event EventHandler BeginCommitChanges;
        /// <summary>
        /// Occurs when [end commit changes].
        /// </summary>
        public event EventHandler EndCommitChanges;
        protected void OnBeginCommitChanges()
        {
            BeginCommitChanges?.Invoke(this, EventArgs.Empty);
        }
        protected void OnEndCommitChanges()
        {
            EndCommitChanges?.Invoke(this, EventArgs.Empty);
        }
        #endregion // End Commit Operation Events

        #region -- Common Methods --
        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>The document.</value>
        public RhinoDoc Document
        {
            // Only the runtime serial number is held, not the RhinoDoc. After the document closes,
            // this returns whatever FromRuntimeSerialNumber gives for a stale number, and a null
            // doc is stored as 0.
            get => RhinoDoc.FromRuntimeSerialNumber(document_id);
            set => document_id = value?.RuntimeSerialNumber ?? 0;
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AnnotationObjects"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }
        #endregion // -- Common Methods --

        #region -- Additional Text Mask Options --
        /// <summary>
        /// Gets or sets the index of the selected mask type.
        /// </summary>
        /// <value>The index of the selected mask type.</value>
        public int? SelectedMaskTypeIndex
        {
            get
            {
                // Each getter returns null when its value varies, and a null from either one makes
                // the combined index null.
                bool? enabled =
                    GetCollectionProperty(
                        (AnnotationBase a) => (bool?)a.MaskEnabled,
                        Functions.NullableEquals
                    );
                DimensionStyle.MaskType? type =
                    GetCollectionProperty(
                        (AnnotationBase a) => (DimensionStyle.MaskType?)a.MaskColorSource,
                        Functions.NullableEquals
                    );
                if (enabled == null || type == null) return null;
                // Index mapping: 0 means mask off, whatever the colour source; 1 means background
                // colour; 2 means mask colour. Example: enabled with MaskColor gives 2.
                return !(bool)enabled ? 0 : ((type == DimensionStyle.MaskType.BackgroundColor) ? 1 : 2);
            }
            set
            {
                // value.Value throws on null, so the UI must never write back the "varies" null.
                bool maskEnabled = value.Value != 0;
                // Any index other than 2 maps to BackgroundColor, including 0. So turning the mask
                // off also resets the colour source.
                var maskType = value.Value == 2 ? DimensionStyle.MaskType.MaskColor : DimensionStyle.MaskType.BackgroundColor;
                // This outer record groups the two inner SetCollectionProperty records into one
                // user step.
                using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("annotation mask type change", 61)))
                {
                    SetCollectionProperty(
                         (AnnotationBase a) => a.MaskEnabled,
                         (a, v) => { a.MaskEnabled = v; },
                         maskEnabled,
                         (b1, b2) => b1 == b2
                        );
                    SetCollectionProperty(
                         (AnnotationBase a) => a.MaskColorSource,
                         (a, v) => { a.MaskColorSource = v; },
                         maskType,
                         (mt1, mt2) => mt1 == mt2
                        );
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of the eto mask.
        /// </summary>
        /// <value>The color of the eto mask.</value>
        public Eto.Drawing.Color EtoMaskColor
        {
            // If the colour varies, the getter returns default(System.Drawing.Color), which is
            // all-zero ARGB, and not a distinct "varies" value.
            get => Eto.Drawing.Color.FromArgb(GetCollectionProperty(
                    (AnnotationBase a) => a.MaskColor,
                    (c1, c2) => c1 == c2)
                    .ToArgb());
            set
            {
                // This guard reads the shared colour again. Picking the same colour as the default
                // returned for a mixed selection is therefore ignored.
                if (value == EtoMaskColor)
                    return;
                SetCollectionProperty(
                            (AnnotationBase a) => a.MaskColor,
                            (a, v) => { a.MaskColor = v; },
                            System.Drawing.Color.FromArgb(value.ToArgb()),
                            (c1, c2) => c1 == c2
                            );
            }
        }
        /// <summary>
        /// Gets or sets the mask offset.
        /// </summary>
        /// <value>The mask offset.</value>
        public double MaskOffset
        {
            get
            {
                // -1 is the "varies" signal here because a real offset is 0 or more.
                var v = GetCollectionProperty(
                        (AnnotationBase a) => a.MaskOffset,
                        Functions.EpsilonEquals,
                        -1); // -1 means invalid, should be 0 or higher
                return v; 
            }
            set => SetCollectionProperty(
                        (AnnotationBase a) => a.MaskOffset,
                        (a, v) => { a.MaskOffset = v; },
                        value,
                        Functions.EpsilonEquals
                        );
        }
        /// <summary>
        /// Gets or sets the index of the selected mask frame.
        /// </summary>
        /// <value>The index of the selected mask frame.</value>
        public DimensionStyle.MaskFrame? SelectedMaskFrame
        {
            get => GetCollectionProperty(
                        (AnnotationBase a) => (DimensionStyle.MaskFrame?)a.MaskFrame,
                         Functions.NullableEquals);
            set
            {
                // Assigning null while the frame varies matches the null getter and returns here.
                // Otherwise the cast in the setter lambda would throw on null.
                if (value == SelectedMaskFrame)
                    return;
                SetCollectionProperty(
                        (AnnotationBase a) => (DimensionStyle.MaskFrame?)a.MaskFrame,
                        (a, v) => { a.MaskFrame = (DimensionStyle.MaskFrame)v; },
                        value,
                        Functions.NullableEquals
                        );
            }
        }
        #endregion // -- Additional Text Mask Options --

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public Font Font
        {
            get => GetCollectionProperty(
                    (AnnotationBase a) => a.Font,
                    (f1,f2) => String.CompareOrdinal(f1.FamilyPlusFaceName, f2.FamilyPlusFaceName) == 0
                    );
            set => SetCollectionProperty(
                        (AnnotationBase a) => a.Font,
                        (a, v) => { a.Font = v; },
                        value,
                        (f1, f2) => false
                        );
        }
        /// <summary>
        /// Gets or sets the height of the text.
        /// </summary>
        /// <value>The height of the text.</value>
        public double TextHeight
        {
            get => GetCollectionProperty(
                    (AnnotationBase a) => a.TextHeight,
                    Functions.EpsilonEquals
            );
            set
            {
                // The height is only previewed here. Committing needs CommitCollectionProperty
                // with the TextHeight selector.
                SetCollectionPropertyNoCommit(
                            (AnnotationBase a) => a.TextHeight,
                            (a, v) => { a.TextHeight = v; },
                            value,
                            Functions.EpsilonEquals
                            );
            }
        }

        #region -- rich text --

        /// <summary>
        /// Gets the text runs.
        /// </summary>
        /// <returns>TextRun[].</returns>
        public TextRun[] GetTextRuns()
        {
            // Two arrays of runs are equal when their lengths and run types match and every
            // Text-type run has the same text. Non-text runs are compared by type only. Empty or
            // null arrays never count as equal, so any empty run list reads as "varies".
            Func<TextRun[], TextRun[], bool> compare = (a1, a2) =>
            {
                if (a1 == null || a2 == null)
                    return false;
                if (a1.Length != a2.Length)
                    return false;
                if (a1.Length == 0) return false;
                bool runs_same = true;
                for (int i = 0; i < a1.Length; i++)
                {
                    if (a1[i].RunType != a2[i].RunType)
                    {
                        runs_same = false;
                        break;
                    }
                    if (a1[i].RunType == TextRunType.Text)
                    {
                        // comparing text strings
                        if (a1[i].Text != a2[i].Text)
                        {
                            runs_same = false;
                            break;
                        }
                    }
                }
                return runs_same;
            };
            var runs = GetCollectionProperty(
                    (AnnotationBase a) => a.GetTextRuns(),
                    compare,
                    Array.Empty<TextRun>()
                    );
            return runs;
        }
        /// <summary>
        /// Sets the text runs.
        /// </summary>
        /// <param name="runs">The runs.</param>
        public void SetTextRuns(IEnumerable<TextRun> runs)
        {
            if (runs == null)
                return;
            // An empty enumeration means clear the text. That is only done when
            // ClearTextIfEmptyTextIsValid allows it, and it is otherwise ignored.
            if (!runs.Any())
            {
                ClearTextIfEmptyTextIsValid(true);
                return;
            }
            SetCollectionProperty(
                        (AnnotationBase a) => a.GetTextRuns(),
                        (a, v) =>
                        {
                            a.SetTextRuns(v);
                            // Wrapped text is wrapped again after the runs are replaced, because
                            // the old wrap breaks do not fit the new runs.
                            if (a.TextIsWrapped)
                                a.WrapText();
                        },
                        runs,
                        (r1, r2) => false // Each individual annotation can determine if the new text is different enough to warrant any changes internally.
                        );
        }
        public void SetTextRunsNoCommit(IEnumerable<TextRun> runs)
        {
            if (runs == null)
                return;
            if (!runs.Any())
            {
                ClearTextIfEmptyTextIsValid(false);
                return;
            }
            SetCollectionPropertyNoCommit(
                        (AnnotationBase a) => a.GetTextRuns(),
                        (a, v) =>
                        {
                            a.SetTextRuns(v);
                            if (a.TextIsWrapped)
                                a.WrapText();
                        },
                        runs,
                        (r1, r2) => false
                        );
        }
        private void ClearTextIfEmptyTextIsValid(bool commit)
        {
            // The committed clear is allowed only when every object is a valid leader. The preview
            // clear also allows text entities. So a text entity can show empty text in the
            // preview, but CommitTextString decides what is kept. A single invalid entry blocks
            // both.
            if (!(commit ? CanCommitEmptyText : m_annotation_text_objects.All(ato => (BaseObjectIsValid(ato) && (ato.AnnotationGeometry is Leader || ato.AnnotationGeometry is TextEntity))))) return;
            Func<AnnotationBase, string> propValue = (a) => a.RichText;
            // The dimension style is looked up per object by id, including its ignore-deleted
            // flag, so each annotation is cleared against its own style.
            Action<AnnotationBase, string> setter = (a, v) => a.SetRichText(v, Document.DimStyles.Find(a.DimensionStyleId, true));
            // Both null and empty count as already cleared, so those objects are skipped.
            Func<string, string, bool> compare = (s1, s2) => string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2);

            if (commit)
                SetCollectionProperty(propValue, setter, string.Empty, compare);
            else
                SetCollectionPropertyNoCommit(propValue, setter, string.Empty, compare);
        }
        /// <summary>
        /// Gets a value indicating whether this instance can commit empty text.
        /// </summary>
        /// <value><c>true</c> if this instance can commit empty text; otherwise, <c>false</c>.</value>
        public bool CanCommitEmptyText => m_annotation_text_objects.All(ato => BaseObjectIsValid(ato) && ato.AnnotationGeometry is Leader);
        /// <summary>
        /// Gets a value indicating whether this instance was created with text runs.
        /// </summary>
        /// <value><c>true</c> if this instance was created with text runs; otherwise, <c>false</c>.</value>
        public bool WasCreatedWithTextRuns => m_annotation_text_objects.All(ato => ato.AnnotationGeometry != null && ato.AnnotationGeometry.WasCreatedWithTextRuns);
        #endregion // -- rich text --

        #region -- diagnostic/unit testing --

        /// <summary>
        /// Gets the plain text with fields.
        /// </summary>
        /// <value>The plain text with fields.</value>
        public string PlainTextWithFields
        {
            get => GetCollectionProperty(
                           (AnnotationBase a) => a.PlainTextWithFields,
                           (a, b) => string.CompareOrdinal(a, b) == 0
                       );
        }
        /// <summary>
        /// Gets or sets the model space scale.
        /// </summary>
        /// <value>The model space scale.</value>
        public double ModelSpaceScale
        {
            get => GetCollectionProperty(
                                        (AnnotationBase a) => a.DimensionScale,
                                        Functions.EpsilonEquals
                                        );
            set
            {
                SetCollectionPropertyNoCommit(
                                            (AnnotationBase a) => a.DimensionScale,
                                            (a, v) => { a.DimensionScale = v; },
                                            value,
                                            Functions.EpsilonEquals
                                            );
            }
        }
        /// <summary>
        /// Determines whether [is field overridden] [the specified field].
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns><c>true</c> if [is field overridden] [the specified field]; otherwise, <c>false</c>.</returns>
        public bool IsFieldOverridden(DimensionStyle.Field field)
        {
            // This reads AnnotationGeometry without a null check. A valid object is expected to
            // always have geometry.
            return m_annotation_text_objects.Any(ato => BaseObjectIsValid(ato) && ato.AnnotationGeometry.IsPropertyOverridden(field));
        }
        /// <summary>
        /// Gets a value indicating whether this instance has property overrides.
        /// </summary>
        /// <value><c>true</c> if this instance has property overrides; otherwise, <c>false</c>.</value>
        public bool HasPropertyOverrides => m_annotation_text_objects.Any(ato => BaseObjectIsValid(ato) && ato.AnnotationGeometry.HasPropertyOverrides);
        /// <summary>
        /// Determines whether [is font overridden] [the specified name].
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <returns><c>true</c> if [is font overridden] [the specified name]; otherwise, <c>false</c>.</returns>
        public bool IsFontOverridden(string fontName) // for unit testing
        {
            // Missing parts of the chain give "", so the comparison below never sees a null
            // quartet name.
            string dimStyleFontQuartetName(AnnotationObjectBase aob) => aob?.AnnotationGeometry?.ParentDimensionStyle?.Font?.QuartetName ?? ""; ;
            // does the plain text need to be updated?
            if (!TextStringCanBeFormatted)
                return m_annotation_text_objects.Any(g => BaseObjectIsValid(g) &&
                    String.CompareOrdinal(g.AnnotationGeometry?.Font.QuartetName,
                    dimStyleFontQuartetName(g)) != 0);

            AnnotationObjectBase first_aob = this.First;
            // The not-installed marker is stripped before comparing quartet names. Example: "Name"
            // plus the marker becomes "Name". EndsWith runs before the null-conditional, so a null
            // fontName throws.
            fontName = fontName.EndsWith(AnnotationViewModel.NotInstalledString) ?
                       fontName.Replace(AnnotationViewModel.NotInstalledString, "").Trim() : fontName?.Trim() ?? "";
            var plain_aob = dimStyleFontQuartetName(first_aob).Trim();
            // Formattable text compares only the first valid object with its style font.
            return (first_aob != null) && String.CompareOrdinal(fontName, plain_aob) != 0;
        }
        /// <summary>
        /// Determines whether [is bold overridden] [the specified bold].
        /// </summary>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        /// <returns><c>true</c> if [is bold overridden] [the specified bold]; otherwise, <c>false</c>.</returns>
        public bool IsBoldOverridden(bool bold)
        {
            // does the plain text need to be updated?
            if (!TextStringCanBeFormatted)
            {
                // In the varying case, the result is true when any object's first character has a
                // different bold state from its font. The bold argument is then ignored.
                return m_annotation_text_objects.Any
                    (g => BaseObjectIsValid(g)
                        && g.AnnotationGeometry.Font.Bold
                            != g.AnnotationGeometry.FirstCharFont.Bold);
            }
            var single_first = First;
            if (single_first == null)
                return false; // Should Never Be True
            return single_first.AnnotationGeometry.Font.Bold != bold;
        }
        /// <summary>
        /// Gets a value indicating whether [is bold changeable].
        /// </summary>
        /// <value><c>true</c> if [is bold changeable]; otherwise, <c>false</c>.</value>
        public bool IsBoldChangeable
        {
            get
            {
                if (!TextStringCanBeFormatted)
                {
                    // With differing texts, bold is changeable only when every valid object's
                    // quartet is known and has a bold face. An unknown quartet gives false.
                    // SingleOrDefault throws if the quartet list holds a name twice.
                    return m_annotation_text_objects.Where(BaseObjectIsValid).All(o => Functions.FontQuartets.SingleOrDefault(q => String.CompareOrdinal(q.QuartetName, o.AnnotationGeometry?.Font?.QuartetName) == 0)?.HasBoldFont ?? false);
                }
                else
                {
                    // With a shared text, only the first valid object's quartet decides.
                    return Functions.FontQuartets.SingleOrDefault(q => String.CompareOrdinal(q.QuartetName, this.First?.AnnotationGeometry.Font.QuartetName) == 0)?.HasBoldFont ?? false;
                }
            }
        }
        /// <summary>
        /// Determines whether [is italic overridden] [the specified italic].
        /// </summary>
        /// <param name="italic">if set to <c>true</c> [italic].</param>
        /// <returns><c>true</c> if [is italic overridden] [the specified italic]; otherwise, <c>false</c>.</returns>
        public bool IsItalicOverridden(bool italic)
        {
            // does the plain text need to be updated?
            if (!TextStringCanBeFormatted)
                return m_annotation_text_objects.Any
                (
                    g => BaseObjectIsValid(g)
                    &&
                    g.AnnotationGeometry?.Font.Italic !=
                        g.AnnotationGeometry?.FirstCharFont.Italic
                );

            var single_first = First;
            if (single_first == null)
                return false; // Should Never Be True
            return single_first.AnnotationGeometry.Font.Italic != italic;
        }
        /// <summary>
        /// Gets a value indicating whether [is italic changeable].
        /// </summary>
        /// <value><c>true</c> if [is italic changeable]; otherwise, <c>false</c>.</value>
        public bool IsItalicChangeable
        {
            get
            {
                if (!TextStringCanBeFormatted)
                {
                    return m_annotation_text_objects.Where(BaseObjectIsValid).All(o => Functions.FontQuartets.SingleOrDefault(q => String.CompareOrdinal(q.QuartetName, o.AnnotationGeometry?.Font?.QuartetName) == 0)?.HasItalicFont ?? false);
                }
                else
                {
                    return Functions.FontQuartets.SingleOrDefault(q => String.CompareOrdinal(q.QuartetName, this.First?.AnnotationGeometry.Font.QuartetName) == 0)?.HasItalicFont ?? false;
                }
            }
        }
        /// <summary>
        /// Determines whether [is underline overridden] [the specified underlined].
        /// </summary>
        /// <param name="underlined">if set to <c>true</c> [underlined].</param>
        /// <returns><c>true</c> if [is underline overridden] [the specified underlined]; otherwise, <c>false</c>.</returns>
        public bool IsUnderlineOverridden(bool underlined)
        {
            // does the plain text need to be updated?
            if (!TextStringCanBeFormatted)
                return m_annotation_text_objects.Any
                (
                    g => BaseObjectIsValid(g) &&
                    g.AnnotationGeometry?.Font.Underlined != g.AnnotationGeometry?.FirstCharFont.Underlined
                );
            var single_first = First;
            if (single_first == null)
                return false; // Should Never Be True
            return single_first.AnnotationGeometry.Font.Underlined != underlined;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has RTF formatting.
        /// </summary>
        /// <value><c>true</c> if this instance has RTF formatting; otherwise, <c>false</c>.</value>
        public bool HasRtfFormatting => m_annotation_text_objects.Any(g => BaseObjectIsValid(g) && g.AnnotationGeometry.TextHasRtfFormatting);

        /// <summary>
        /// Removes the annotation text overrides.
        /// </summary>
        public void DiscardOverrides()
        {
            using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Clear annotation style overrides", 168)))
            {
                OnBeginCommitChanges();
                // Only objects with overrides are cleared and committed, all under one undo
                // record. Entries are not checked for validity here.
                foreach (var annotation in m_annotation_text_objects.Select(ato => new { annotationBase = ato.AnnotationGeometry, rhinoObject = ato }).Where(ao => ao.annotationBase.HasPropertyOverrides))
                {
                    annotation.annotationBase.ClearPropertyOverrides();
                    CommitChanges(annotation.rhinoObject);
                }
                OnEndCommitChanges();
            }
            // Redraws even when nothing had overrides.
            Document.Views.Redraw();
        }
        #endregion // unit testing

        #region -- dimension properties --
        /// <summary>
        /// Gets or sets the dimension length display.
        /// </summary>
        /// <value>The dimension length display.</value>
        public virtual DimensionStyle.LengthDisplay? DimensionLengthDisplay
        {
            get => GetCollectionProperty(
                        (AnnotationBase a) => (DimensionStyle.LengthDisplay?)a.DimensionLengthDisplay,
                        Functions.NullableEquals);
            set
            {
                if (value == null)
                    return;
                SetCollectionProperty(
                            (AnnotationBase a) => a.DimensionLengthDisplay,
                            (a, v) => { a.DimensionLengthDisplay = v; },
                            (DimensionStyle.LengthDisplay)value,
                            (a, b) => a == b
                            );
            }
        }
        #endregion // -- dimension properties --

        #region -- annotation text property --
        /// <summary>
        /// Gets or sets the cancel preview action.
        /// </summary>
        /// <value>The cancel preview action.</value>
        public Action<RhinoDoc> CancelPreviewAction { get; set; }
        /// <summary>
        /// Gets or sets the do preview action.
        /// </summary>
        /// <value>The do preview action.</value>
        public Action<RhinoDoc> DoPreviewAction { get; set; }
        /// <summary>
        /// Gets or sets the text string.
        /// </summary>
        /// <value>The text string.</value>
        public string TextString
        {
            // Reads rich text first. When it varies, this falls back to plain text, and it returns
            // null only when both vary.
            get => GetCollectionProperty(
                        (AnnotationBase a) => a.RichText,
                        (s1, s2) => String.CompareOrdinal(s1, s2) == 0
                        ) ?? GetCollectionProperty(
                        (AnnotationBase a) => a.PlainText,
                        (s1, s2) => String.CompareOrdinal(s1, s2) == 0);
            set
            {
                // update all valid and non-disposed objects which are needing to be updated.
                foreach (var annotation in m_annotation_text_objects.Select(ato => new { annotationBase = ato.AnnotationGeometry, rhinoObject = ato }).Where(ao => ao.annotationBase.RichText != value))
                {
                    // A value containing the localised "(varies)" text is never written, so the
                    // placeholder shown for mixed text cannot be committed by accident. A null
                    // value throws here.
                    if (!value.Contains(VariesString))
                    {
                        var dimstyle_id = annotation.annotationBase.DimensionStyleId;
                        // This first lookup's result is unused. The next line repeats the find and
                        // uses that one.
                        Document.DimStyles.Find(dimstyle_id, true);
                        annotation.annotationBase.SetRichText(value, Document.DimStyles.Find(annotation.annotationBase.DimensionStyleId, true));
                    }
                }
                // The preview runs even when no object changed.
                DoPreviewAction?.Invoke(Document);
            }
        }
        /// <summary>
        /// Gets a value indicating whether [text string is null or white space].
        /// </summary>
        /// <value><c>true</c> if [text string is null or white space]; otherwise, <c>false</c>.</value>
        public bool TextStringIsNullOrWhiteSpace => String.IsNullOrWhiteSpace(PlainTextFromTextRuns);
        /// <summary>
        /// Gets or sets the plain text.
        /// </summary>
        /// <value>The plain text.</value>
        public string PlainText
        {
            get => GetCollectionProperty(
                        (AnnotationBase a) => a.PlainText,
                        (s1, s2) => string.CompareOrdinal(s1, s2) == 0);
            set
            {
                // update all valid and non-disposed objects which are needing to be updated.
                foreach (var annotation in m_annotation_text_objects.Select(ato => new { annotationBase = ato.AnnotationGeometry, rhinoObject = ato }).Where(ao => ao.annotationBase.PlainText != value))
                {
                    // The same "(varies)" guard applies as in TextString, and this is also a
                    // preview-only edit.
                    if (!value.Contains(VariesString))
                        annotation.annotationBase.PlainText = value;
                }
                DoPreviewAction?.Invoke(Document);
            }
        }
        /// <summary>
        /// Gets the plain text from text runs.
        /// </summary>
        /// <value>The plain text from text runs.</value>
        public string PlainTextFromTextRuns
        {
            get => GetCollectionProperty(
                    (AnnotationBase a) => a.PlainTextFromTextRuns,
                    (s1, s2) => string.CompareOrdinal(s1, s2) == 0);
        }
        /// <summary>
        /// Compares the text string.
        /// Override for custom comparisons.
        /// </summary>
        /// <param name="ab">The ab.</param>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if values are different, <c>false</c> if the same.</returns>
        protected virtual bool CompareTextString(AnnotationBase ab, Guid id)
        {
            // compare RichText values instead of stored geometry and doc properties.
            var txt = (Document.Objects.FindId(id) as AnnotationObjectBase)?.AnnotationGeometry.RichText;
            // if base text differs, needs to be changed:
            return (ab.RichText != txt);
        }
        /// <summary>
        /// Commits the text string.
        /// </summary>
        public void CommitTextString()
        {
            // Only valid objects (not null, not disposed and not deleted) are considered.
            var valid_manageds_to_change = m_annotation_text_objects
                                        .Where(BaseObjectIsValid)
                                        .Select(x => new { annotation = x.AnnotationGeometry, rhinoObject = x })
                                        .Where(ao => CompareTextString(ao.annotation, ao.rhinoObject.Id)).ToList();
            if (valid_manageds_to_change.Count == 0)
            {
                // Nothing changed, but the preview still has to be torn down.
                CancelPreviewAction?.Invoke(Document);
                return;
            }
            // Note it is possible for simple strings with formatting to be silently rejected due to a length check.
            using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("annotation TextString property change", 70)))
            {
                OnBeginCommitChanges();
                foreach (var ao in valid_manageds_to_change)
                {
                    RhinoObject ro = ao.rhinoObject;
                    // This calls the RhinoObject's CommitChanges directly, so it commits even when
                    // Enabled is false.
                    ro.CommitChanges();

                }
                OnEndCommitChanges();
            }

            // The preview is dropped only after the commit, so the committed text replaces it on
            // screen.
            CancelPreviewAction?.Invoke(Document);
        }
        /// <summary>
        /// Removes all formatting from text string.
        /// </summary>
        public void RemoveRtfFromText()
        {
            var valid_manageds_to_change = m_annotation_text_objects
                                                   .Select(ato => new { annotation = ato.AnnotationGeometry, rhinoObject = ato })
                                                   .Where(ao => ao.annotation.RichText != ao.annotation.PlainText).ToList();  // where rich text and plain text are different
            if (valid_manageds_to_change.Count() == 0)
                return;
            using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("remove rich text format", 71)))
            {
                OnBeginCommitChanges();
                foreach (var ao in valid_manageds_to_change)
                {
                    // Dimensions rebuild from their user text, so measured fields stay live. Other
                    // types use plain text with fields. Either way, all formatting is lost.
                    ao.annotation.RichText = AnnotationBase.PlainTextToRtf((ao.annotation as Dimension)?.PlainUserText ?? ao.annotation.PlainTextWithFields);
                    CommitChanges(ao.rhinoObject);
                }
                OnEndCommitChanges();
            }
            Document.Views.Redraw();
        }

        private void SetTextStringFormat(string propName, Action<AnnotationBase> x)
        {
            // No validity filter is applied. Every entry, including null or disposed ones, is
            // passed to the formatting action.
            var valid_manageds_to_change = m_annotation_text_objects
                                        .Select(ato => new { annotation = ato.AnnotationGeometry, rhinoObject = ato }).ToList();
            // The count is never 0 through the constructor, so this return only matters if the
            // list is emptied from outside through AnnotationObjectBases.
            if (valid_manageds_to_change.Count == 0)
                return;
            using (new RhinoDocUndoRecord(Document, string.Format(Localization.LocalizeString("set rich text {0}", 5581), propName)))
            {
                OnBeginCommitChanges();
                foreach (var ao in valid_manageds_to_change)
                {
                    x(ao.annotation);
                    CommitChanges(ao.rhinoObject);
                }
                OnEndCommitChanges();
            }
            Document.Views.Redraw();
        }
        /// <summary>
        /// Sets the bold attribute from Rhino.SimpleTextStyle.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetTextStringBold(bool value)
        {
            SetTextStringFormat("bold", ts => ts.SetBold(value));
        }
        /// <summary>
        /// Sets the italic attribute from Rhino.SimpleTextStyle.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetTextStringItalic(bool value)
        {
            SetTextStringFormat("italic", ts => ts.SetItalic(value));
        }
        /// <summary>
        /// Sets the underline attribute from Rhino.SimpleTextStyle.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetTextStringUnderline(bool value)
        {
            SetTextStringFormat("underline", ts => ts.SetUnderline(value));
        }
        /// <summary>
        /// Sets the name of the font face from Rhino.SimpleTextStyle.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        public void SetTextStringFontName(string fontName)
        {
            SetTextStringFormat("font name", ts => ts.SetFacename(true, fontName));
        }
        /// <summary>
        /// Sets the font direct.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="keepOverrides">if set to <c>true</c> [keep overrides].</param>
        public void SetFontDirect(Font font, bool keepOverrides)
        {
            // Applies to every object in one undo record labelled "font".
            SetTextStringFormat("font", ab => ab.SetFontDirect(font, keepOverrides));
        }
        public void SetFontDirect(Font font, bool keepOverrides, bool underline)
        {
            SetTextStringFormat("font", ab => ab.SetFontDirect(font, keepOverrides, underline));
        }
        /// <summary>
        /// Set an attribute across all text runs.
        /// </summary>
        /// <param name="which">which attribute to change. 
        /// 1 = bold, 2 = italic, 3 = underline</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetRunsFontAttribute(int which, bool value)
        {
            SetTextStringFormat("font attribute", ab => ab.SetRunsFontAttribute(which, value));
        }
        /// <summary>
        /// Gets a value indicating whether [first character is bold].
        /// </summary>
        /// <value><c>true</c> if [first character is bold]; otherwise, <c>false</c>.</value>
        public bool FirstCharIsBold
        {
            // These are true if any valid object has the attribute, not only when all do.
            get => m_annotation_text_objects.Any(ato => BaseObjectIsValid(ato) &&
                                ato.AnnotationGeometry.FirstCharFont.Bold);
        }
        /// <summary>
        /// Gets a value indicating whether [first character is italic].
        /// </summary>
        /// <value><c>true</c> if [first character is italic]; otherwise, <c>false</c>.</value>
        public bool FirstCharIsItalic
        {
            get => m_annotation_text_objects.Any(ato => BaseObjectIsValid(ato) &&
                                ato.AnnotationGeometry.FirstCharFont.Italic);
        }
        /// <summary>
        /// Gets a value indicating whether [first character is underline].
        /// </summary>
        /// <value><c>true</c> if [first character is underline]; otherwise, <c>false</c>.</value>
        public bool FirstCharIsUnderline
        {
            get => m_annotation_text_objects.Any(ato => BaseObjectIsValid(ato) &&
                       ato.AnnotationGeometry.FirstCharFont.Underlined);
        }
        /// <summary>
        /// Gets the first character font.
        /// </summary>
        /// <value>The first character font.</value>
        public Font FirstCharFont
        {
            get => GetCollectionProperty(
                        (AnnotationBase a) => a.FirstCharFont,
                        (a, b) => string.CompareOrdinal(a.FamilyPlusFaceName, b.FamilyPlusFaceName) == 0
                        );
        }
        /// <summary>
        /// Gets the name of the first character quartet.
        /// </summary>
        /// <value>The name of the first character quartet.</value>
        public string FirstCharQuartetName => GetCollectionProperty(
                                                            (AnnotationBase a) => a.FirstCharFont.QuartetName,
                                                            (a, b) => string.CompareOrdinal(a, b) == 0
                                                            );
        /// <summary>
        /// Gets the name of the first character font family plus face.
        /// </summary>
        /// <value>The name of the first character font family plus face.</value>
        public string FirstCharFontFamilyPlusFaceName => FirstCharFont?.FamilyPlusFaceName;
        /// <summary>
        /// Gets or sets the parent dimension style.
        /// </summary>
        /// <value>The parent dimension style.</value>
        public DimensionStyle ParentDimensionStyle
        {
            get => GetCollectionProperty(
                            (AnnotationBase a) => a.ParentDimensionStyle,
                            (ds1, ds2) => ds1.Id == ds2.Id
                            );
            set => SetCollectionProperty(
                                (AnnotationBase a) => a.ParentDimensionStyle,
                                (a, v) => { a.ParentDimensionStyle = v; },
                                value,
                                (ds1, ds2) => false
                                );
        }
        /// <summary>
        /// Gets or sets the name of the parent dimension style.
        /// </summary>
        /// <value>The name of the parent dimension style.</value>
        public string ParentDimensionStyleName
        {
            get => ParentDimensionStyle?.Name;
            set
            {
                var original_name = ParentDimensionStyleName;
                // A null current name, because the style varies, always proceeds, even when the
                // chosen name matches.
                if (original_name != null && original_name == value)
                    return; // no need to change
                var dimstyle = Document.DimStyles.FindName(value);
                // An unknown name is ignored without any message.
                if (dimstyle == null)
                    return; // error finding dimstyle to assign
                ParentDimensionStyle = dimstyle;
            }
        }
        /// <summary>
        /// Gets the dimension style.
        /// </summary>
        /// <value>The dimension style.</value>
        public DimensionStyle DimensionStyle
        {
            // Take(2) avoids counting the whole list. The style is given only for exactly one
            // entry, and a non-annotation geometry gives null.
            get => m_annotation_text_objects.Take(2).Count() != 1 ? null : (m_annotation_text_objects.Single().Geometry as AnnotationBase)?.DimensionStyle;
        }
        #endregion // -- annotation text property --

        #region -- shared/silent property handling --
        private void CommitChanges(RhinoObject ro)
        {
            // When disabled, the geometry edits made by callers stay in memory without being
            // committed.
            if (!Enabled)
                return;
            ro.CommitChanges();
        }
        /// <summary>
        /// Would be preferable to actually discard changes in documents.
        /// </summary>
        public void DiscardUncommittedChanges()
        {
            // Replaces each held object with the document's current copy, which drops uncommitted
            // in-memory edits. Disposed objects become null, and ids that are no longer found also
            // become null.
            var doc = Document;
            if (doc == null) return;
            for (int i = 0; i < m_annotation_text_objects.Count; i++)
            {
                var ao = m_annotation_text_objects[i];
                if (ao != null)
                {
                    m_annotation_text_objects[i] = ao.Disposed ? null : doc.Objects.FindId(ao.Id) as AnnotationObjectBase;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether [text string can be formatted].
        /// </summary>
        /// <value><c>true</c> if [text string can be formatted]; otherwise, <c>false</c>.</value>
        public bool TextStringCanBeFormatted => m_annotation_text_objects.Count == 1 ||
                                                m_annotation_text_objects.All(t => BaseObjectIsValid(t) && t.AnnotationGeometry.RichText == this.First?.AnnotationGeometry.RichText);
        /// <summary>
        /// Gets a value indicating whether [text string can be edited].
        /// </summary>
        /// <value><c>true</c> if [text string can be edited]; otherwise, <c>false</c>.</value>
        public bool TextStringCanBeEdited => true;
        /// <summary>
        /// Gets the collection property from all of the objects in m_annotation_text_objects
        /// </summary>
        /// <typeparam name="TAnnotation">type of AnnotationBase derived object</typeparam>
        /// <typeparam name="T">type of property to retrieve, usually double or string</typeparam>
        /// <param name="propValue">The property value lambda.</param>
        /// <param name="equal">The equal lambda.</param>
        /// <param name="defaultValue">value to return in event of varying property values across objects</param>
        /// <returns>T.</returns>
        protected T GetCollectionProperty<TAnnotation, T>(Func<TAnnotation, T> propValue, Func<T, T, bool> equal, T defaultValue = default) where TAnnotation : AnnotationBase
        {
            // Returns the first valid object's value when every later valid object compares equal
            // to it, and defaultValue otherwise. Example: heights 2.5, 2.5 and 3.0 return
            // defaultValue, the "varies" signal for the caller. Invalid entries (null, disposed or
            // deleted) are skipped both as the reference and as comparands. So if every entry is
            // invalid, the result is defaultValue, which is default(T) unless the caller passes
            // one.
            try
            {
                for (int i = 0, count = m_annotation_text_objects.Count; i < count; i++)
                {
                    var ato = m_annotation_text_objects[i];
                    if (BaseObjectIsValid(ato))
                    {
                        // The cast gives null when the geometry is not a TAnnotation, so propValue
                        // must cope with a null argument when TAnnotation is narrower than
                        // AnnotationBase.
                        T value = propValue(ato.AnnotationGeometry as TAnnotation);
                        for (int j = i + 1; j < count; j++)
                        {
                            ato = m_annotation_text_objects[j];
                            // The comparison always runs with the first valid value on the left.
                            // The equal lambdas here may therefore assume that their left argument
                            // came from a valid object.
                            if (BaseObjectIsValid(ato) && !equal(value, propValue(ato.AnnotationGeometry as TAnnotation)))
                            { // out of range or otherwise invalid object
                                return defaultValue;
                            }
                        }
                        return value;
                    }
                }
                // no values stored or all were invalid
                return defaultValue;
            }
            catch (DocumentCollectedException)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Sets the collection property.
        /// </summary>
        /// <typeparam name="TAnnotation">type of AnnotationBase derived object</typeparam>
        /// <typeparam name="T">type of property to retrieve, usually double or string</typeparam>
        /// <param name="propValue">The property value lambda.</param>
        /// <param name="setter">The setter lambda.</param>
        /// <param name="value">The type of property value being used.</param>
        /// <param name="compare">The lambda which compares property values for equality.</param>
        protected void SetCollectionProperty<TAnnotation, T>(Func<TAnnotation, T> propValue, Action<TAnnotation, T> setter, T value, Func<T, T, bool> compare) where TAnnotation : AnnotationBase
        {
            // When disabled, nothing is changed, no undo record is opened, no events fire and no
            // redraw happens.
            if (!Enabled) return;
            // update all valid and non-disposed objects which are needing to be updated.
            using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("annotation property change", 248)))
            {
                // Begin and End are raised inside the undo record, so listeners see the whole
                // batch as one undoable step. End is not raised if a setter or commit throws.
                OnBeginCommitChanges();
                foreach (AnnotationObjectBase ao in m_annotation_text_objects)
                {
                    if (BaseObjectIsValid(ao))
                    {
                        // Objects already at the target value are skipped without a commit.
                        // Callers pass (a, b) => false to force every valid object to be set and
                        // committed.
                        if (compare(propValue(ao.AnnotationGeometry as TAnnotation), value)) continue;
                        setter(ao.AnnotationGeometry as TAnnotation, value);
                        // CommitChanges checks Enabled again. A flag switched off in the middle of
                        // the batch stops later commits while the setters still run.
                        CommitChanges(ao);
                    }
                }
                OnEndCommitChanges();
            }
            // The redraw runs even when every object was skipped by compare.
            Document.Views.Redraw();

        }
        /// <summary>
        /// Sets the collection property for text which changes text without storing an undo record.
        /// Works well for a History Record manager which can create an undo for all objects with multiple Pre and Post states.
        /// </summary>
        /// <typeparam name="TAnnotation">type of AnnotationBase derived object</typeparam>
        /// <typeparam name="T">type of property to retrieve, usually double or string</typeparam>
        /// <param name="propValue">The property value lambda.</param>
        /// <param name="setter">The setter lambda.</param>
        /// <param name="value">The type of property value being used.</param>
        /// <param name="compare">The property comparison lambda.</param>
        /// <param name="propName">Name of the property (in the case of changing font work).</param>
        /// <param name="optionalCallOnAnnotationObject">A method to call on the annotation object instead of using a setter.</param>
        protected void SetCollectionPropertyNoCommit<TAnnotation, T>(Func<TAnnotation, T> propValue, Action<TAnnotation, T> setter, T value, Func<T, T, bool> compare, string propName = "", Action<TAnnotation> optionalCallOnAnnotationObject = null) where TAnnotation : AnnotationBase
        {
            // This only edits the in-memory geometry. Nothing is committed and no undo record is
            // opened, so CommitCollectionProperty or CommitTextString must follow, or
            // DiscardUncommittedChanges must restore the objects.
            if (!Enabled) return;
            // update all valid and non-disposed objects which are needing to be updated.
            try
            {
                foreach (var ao in m_annotation_text_objects)
                {
                    if (BaseObjectIsValid(ao))
                    {
                        // The pattern match skips, without error, geometries that are not
                        // TAnnotation, unlike the committed setter, which passes null to the
                        // lambdas.
                        if (ao.AnnotationGeometry is TAnnotation ag && !compare(propValue(ag), value))
                        {
                            setter(ag, value);
                            // The extra call runs only on objects whose value actually changed,
                            // after the setter.
                            if (optionalCallOnAnnotationObject != null)
                                optionalCallOnAnnotationObject(ag);
                        }
                    }
                }
            }
            catch (DocumentCollectedException)
            {
                // On a collected document the preview action is not invoked.
                return;
            }
            // NoCommit changes mean the change can only be viewed in a non-committed preview draw of the object. If preview not available, the change will not be immediately visible
            DoPreviewAction?.Invoke(Document);
        }
        /// <summary>
        /// Sets the collection property for various annotations.
        /// </summary>
        /// <typeparam name="TAnnotation">The type of the t annotation.</typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="propValue">The property value.</param>
        /// <param name="compare">The compare.</param>
        /// <param name="actionName">Name of the action.</param>
        // called as the final step when commiting changes.
        public void CommitCollectionProperty<TAnnotation, T>(Func<TAnnotation, T> propValue, Func<T, T, bool> compare, string actionName) where TAnnotation : AnnotationBase
        {
            // The preview is cancelled even when nothing is committed, so a started preview never
            // stays on screen.
            if (!Enabled || m_annotation_text_objects == null)
            {
                CancelPreviewAction?.Invoke(Document);
                return;
            }
            // Select all objects which have the stored (preview/original) value that is different from the new value.
            Func<Guid, T> originalValue = id => propValue((Document.Objects.FindId(id) as AnnotationObjectBase)?.Geometry as TAnnotation);
            var valid_manageds_to_change = m_annotation_text_objects
                                        .Where(BaseObjectIsValid)
                                        .Select(x => new
                                        {
                                            annotation = x.Geometry as TAnnotation,
                                            rhinoObject = x
                                        })
                                        .Where(ao => BaseObjectIsValid(ao.rhinoObject) && !compare(originalValue(ao.rhinoObject.Id), propValue(ao.annotation))).ToList();
            if (valid_manageds_to_change.Count == 0)
            {
                CancelPreviewAction?.Invoke(Document);
                return;
            }

            using (new RhinoDocUndoRecord(Document, actionName))
            {
                OnBeginCommitChanges();
                foreach (var ao in valid_manageds_to_change)
                {
                    // This calls the RhinoObject's CommitChanges directly and skips the private
                    // wrapper. The Enabled check was already made at the top of the method.
                    ao.rhinoObject.CommitChanges();
                }
                OnEndCommitChanges();
            }

            // The preview is cancelled after the commit, so the view falls back to the
            // now-committed objects.
            CancelPreviewAction?.Invoke(Document);
            Document?.Views?.Redraw();
        }
        public Rhino.Geometry.AnnotationBase Geometry
        {
            get
            {
                // The shared geometry is offered only when every entry is valid and has the same
                // runtime type as the first. A mix of, for example, leaders and dimensions gives
                // null.
                var first = this.First?.AnnotationGeometry;
                // When no entry is valid, first is null and is returned as null. So IsValid is
                // false both for mixed types and for an all-invalid selection.
                if (first != null &&
                    (!m_annotation_text_objects.All(g => BaseObjectIsValid(g) && g.AnnotationGeometry?.GetType() == first.GetType())))
                    return null;
                return first;
            }
        }
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count => m_annotation_text_objects.Count;
        #endregion
    }
}
