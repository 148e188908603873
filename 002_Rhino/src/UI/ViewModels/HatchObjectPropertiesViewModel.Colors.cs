/*
 * Keeps the hatch properties panel's color and boundary-linetype state in step with the selected
 * hatch objects. SetAllColorPropertiesFromHatch reads a first object's attributes into paired
 * source-mode, color and varies properties for pattern, back fill and boundary, each split into
 * display and print. When one of those properties is set while neither m_setup nor SystemSet is
 * on, the setter clears that group's varies flag and ApplyColorsToAttributes writes every
 * non-varying group back to each selected object inside one undo record. The boundary linetype
 * part builds the dropdown list, tracks the selected index against a trailing Custom entry and an
 * optional leading varies entry, and rebuilds the list when it is marked stale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;
using RhinoCommonColor = System.Drawing.Color;

namespace Rhino.UI.ViewModels
{
    internal partial class HatchObjectPropertiesViewModel : ViewModel
    {
        /// <summary>
        /// Returns null when there is no linetype or its width units are None, so callers get no
        /// text in that case. ModelUnits is resolved to the document's model unit system, or to
        /// millimeters when there is no document. The width is written with two decimals in the
        /// invariant culture, so a width of 0.35 gives "0.35" plus the unit name, and that text
        /// fills the first slot of the localized locked-by pattern, with the linetype name in the
        /// second slot.
        /// </summary>
        string BuildSetByLinetypeText(Linetype linetype)
        {
            if (linetype == null || linetype.WidthUnits == UnitSystem.None)
                return null;

            var wu = linetype.WidthUnits == UnitSystem.ModelUnits
                ? Document?.ModelUnitSystem ?? UnitSystem.Millimeters
                : linetype.WidthUnits;
            string unitName = Localization.UnitSystemName(wu, false, true, true);
            string width = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:0.00} {1}", linetype.Width, unitName);
            return string.Format(Localization.LocalizeString("{0} (Locked by {1})", 5034), width, linetype.Name);
        }

        /// <summary>
        /// The checks run in order: any negative value means no print, exactly zero means the
        /// default weight, and a value within ZeroTolerance of 0.0001 means hairline. Every other
        /// value is printed in millimeters with two decimals in the invariant culture, so 0.5 gives
        /// "0.50 mm". The negative check has to come first because the later checks would never
        /// match a negative value anyway, and the zero check must come before the hairline check so
        /// that zero is not read as hairline.
        /// </summary>
        static string FormatPlotWeight(double mm)
        {
            if (mm < 0)
                return Rhino.UI.Internal.PlotWidth.NoPrintString;
            if (mm == 0)
                return Rhino.UI.Internal.PlotWidth.DefaultString;
            if (Rhino.RhinoMath.EpsilonEquals(mm, 0.0001, Rhino.RhinoMath.ZeroTolerance))
                return Rhino.UI.Internal.PlotWidth.HairlineString;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00} mm", mm);
        }

        #region Colors

        /// <summary>
        /// Every color and source-mode setter in this region follows the same steps. SetProperty
        /// returns false for an unchanged value, and then nothing else happens. During setup the
        /// value is only stored. A change made while SystemSet is off comes from the user, so the
        /// group's varies flag is cleared before the write-back, and this lets
        /// ApplyColorsToAttributes rewrite that group on every selected object.
        /// </summary>
        public DisplayAndPrintColorSourceMode PatternDisplaySourceMode
        {
            get => m_pattern_display_source_mode;
            set
            {
                if (!SetProperty(value, ref m_pattern_display_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) PatternDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        /// <summary>
        /// The display color is written to the objects together with the display source mode, so
        /// changing only the color also sets the source again from PatternDisplaySourceMode.
        /// </summary>
        public Color PatternDisplayColor
        {
            get => m_pattern_display_color;
            set
            {
                if (!SetProperty(value, ref m_pattern_display_color)) return;
                if (m_setup) return;
                if (!SystemSet) PatternDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        /// <summary>
        /// This is the print counterpart of PatternDisplaySourceMode. It is mapped onto
        /// PlotColorSource, and an unmatched mode falls back to PlotColorFromLayer.
        /// </summary>
        public DisplayAndPrintColorSourceMode PatternPrintSourceMode
        {
            get => m_pattern_print_source_mode;
            set
            {
                if (!SetProperty(value, ref m_pattern_print_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) PatternPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public Color PatternPrintColor
        {
            get => m_pattern_print_color;
            set
            {
                if (!SetProperty(value, ref m_pattern_print_color)) return;
                if (m_setup) return;
                if (!SystemSet) PatternPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        /// <summary>
        /// This is only a flag for the UI and the writer. Setting it does not touch any object, but
        /// while it is true ApplyColorsToAttributes leaves ColorSource and ObjectColor unchanged on
        /// each object.
        /// </summary>
        public bool PatternDisplayVaries
        {
            get => m_pattern_display_varies;
            set => SetProperty(value, ref m_pattern_display_varies);
        }

        public bool PatternPrintVaries
        {
            get => m_pattern_print_varies;
            set => SetProperty(value, ref m_pattern_print_varies);
        }

        // System.Drawing.Color comparisons are done via IsEmpty because
        // Color.Empty is not actually Color.Transparent - it has 0 alpha
        // but it's color component is black and not transparent.

        public DisplayAndPrintColorSourceMode BackFillDisplaySourceMode
        {
            // A None mode here means no back fill, and ApplyColorsToAttributes then writes an
            // empty HatchBackgroundFillColor.
            get => m_backfill_display_source_mode;
            set
            {
                if (!SetProperty(value, ref m_backfill_display_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) BackFillDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public Color BackFillDisplayColor
        {
            get => m_backfill_display_color;
            set
            {
                if (!SetProperty(value, ref m_backfill_display_color)) return;
                if (m_setup) return;
                if (!SystemSet) BackFillDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        /// <summary>
        /// The back-fill print mode and color are stored and reported to the view, but
        /// ApplyColorsToAttributes writes only from the display back-fill settings.
        /// </summary>
        public DisplayAndPrintColorSourceMode BackFillPrintSourceMode
        {
            get => m_backfill_print_source_mode;
            set
            {
                if (!SetProperty(value, ref m_backfill_print_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) BackFillPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public Color BackFillPrintColor
        {
            get => m_backfill_print_color;
            set
            {
                if (!SetProperty(value, ref m_backfill_print_color)) return;
                if (m_setup) return;
                if (!SystemSet) BackFillPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public bool BackFillDisplayVaries
        {
            get => m_backfill_display_varies;
            set => SetProperty(value, ref m_backfill_display_varies);
        }

        public bool BackFillPrintVaries
        {
            get => m_backfill_print_varies;
            set => SetProperty(value, ref m_backfill_print_varies);
        }

        public DisplayAndPrintColorSourceMode BoundaryDisplaySourceMode
        {
            get => m_boundary_display_source_mode;
            set
            {
                // There is no "no boundary" option - boundary visibility is controlled by Show Boundary checkbox.
                if (value == DisplayAndPrintColorSourceMode.None)
                    value = DisplayAndPrintColorSourceMode.ByObject;

                // Because None is forced to ByObject above, the boundary switches in
                // ApplyColorsToAttributes only see None when BoundaryDisplayVaries is true.
                if (!SetProperty(value, ref m_boundary_display_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) BoundaryDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public Color BoundaryDisplayColor
        {
            get => m_boundary_display_color;
            set
            {
                if (!SetProperty(value, ref m_boundary_display_color)) return;
                if (m_setup) return;
                if (!SystemSet) BoundaryDisplayVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public DisplayAndPrintColorSourceMode BoundaryPrintSourceMode
        {
            get => m_boundary_print_source_mode;
            set
            {
                // There is no "no print boundary" option - boundary print visibility is controlled by Show Boundary checkbox.
                if (value == DisplayAndPrintColorSourceMode.None)
                    value = DisplayAndPrintColorSourceMode.ByObject;

                if (!SetProperty(value, ref m_boundary_print_source_mode)) return;
                if (m_setup) return;
                if (!SystemSet) BoundaryPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public Color BoundaryPrintColor
        {
            get => m_boundary_print_color;
            set
            {
                if (!SetProperty(value, ref m_boundary_print_color)) return;
                if (m_setup) return;
                if (!SystemSet) BoundaryPrintVaries = false;
                ApplyColorsToAttributes();
            }
        }

        public bool BoundaryDisplayVaries
        {
            get => m_boundary_display_varies;
            set => SetProperty(value, ref m_boundary_display_varies);
        }

        public bool BoundaryPrintVaries
        {
            get => m_boundary_print_varies;
            set => SetProperty(value, ref m_boundary_print_varies);
        }

        /// <summary>
        /// The method returns early while loading, while SystemSet is on, when there is no
        /// document, and when nothing is selected. The edit runs through Host.ModifyPage, so
        /// nothing is written when Host is null. All objects are changed under one undo record,
        /// which lets a single undo restore the whole selection.
        /// </summary>
        void ApplyColorsToAttributes()
        {
            if (m_setup || SystemSet)
                return;

            if (Document == null)
                return;

            if (SelectedObjects == null || !SelectedObjects.Any())
                return;

            Host?.ModifyPage(_ =>
            {
                using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Color Change", 3404)))
                {
                    foreach (var obj in SelectedObjects)
                    {
                      // Reference objects are skipped. Each other object gets a duplicate of its
                      // own attributes, which keeps every setting of that object that the panel
                      // does not control.
                      if (!obj.IsReference)
                    {
                            var attr = obj.Attributes.Duplicate();

                            // Only ByLayer, ByParent and Color are mapped by name. ByObject and
                            // None fall to the default arm, so they are written as ColorFromLayer.
                            // The object color is written even when the source is not Color.
                            if (!PatternDisplayVaries) attr.ColorSource = PatternDisplaySourceMode switch
                            {
                                DisplayAndPrintColorSourceMode.ByLayer => ObjectColorSource.ColorFromLayer,
                                DisplayAndPrintColorSourceMode.ByParent => ObjectColorSource.ColorFromParent,
                                DisplayAndPrintColorSourceMode.Color => ObjectColorSource.ColorFromObject,
                                _ => ObjectColorSource.ColorFromLayer,
                            };
                            if (!PatternDisplayVaries) attr.ObjectColor = PatternDisplayColor.ToSystemDrawing();

                            if (!PatternPrintVaries) attr.PlotColorSource = PatternPrintSourceMode switch
                            {
                                DisplayAndPrintColorSourceMode.ByLayer => ObjectPlotColorSource.PlotColorFromLayer,
                                DisplayAndPrintColorSourceMode.ByParent => ObjectPlotColorSource.PlotColorFromParent,
                                DisplayAndPrintColorSourceMode.Color => ObjectPlotColorSource.PlotColorFromObject,
                                _ => ObjectPlotColorSource.PlotColorFromLayer,
                            };
                            if (!PatternPrintVaries) attr.PlotColor = PatternPrintColor.ToSystemDrawing();

                            // Only None and Color change the fill. For any other display source
                            // mode, and whenever back fill varies, the object's existing fill
                            // color is kept.
                            if (!BackFillDisplayVaries && BackFillDisplaySourceMode == DisplayAndPrintColorSourceMode.None)
                                attr.HatchBackgroundFillColor = System.Drawing.Color.Empty;
                            else if (!BackFillDisplayVaries && BackFillDisplaySourceMode == DisplayAndPrintColorSourceMode.Color)
                                attr.HatchBackgroundFillColor = BackFillDisplayColor.ToSystemDrawing();

                            // When the group varies, the switch is given None, which matches no
                            // case, so the object's boundary color source and color stay as they
                            // are. For ByLayer, ByObject and ByParent the stored color has zero
                            // alpha. The reader treats a zero-alpha color under a source that
                            // falls to its default case as ByObject.
                            switch (BoundaryDisplayVaries ? DisplayAndPrintColorSourceMode.None : BoundaryDisplaySourceMode)
                            {
                                case DisplayAndPrintColorSourceMode.ByLayer:
                                    attr.HatchBoundaryColorSource = ItemColorSource.ColorFromLayer;
                                    attr.HatchBoundaryColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.ByObject:
                                    attr.HatchBoundaryColorSource = ItemColorSource.ColorFromObject;
                                    attr.HatchBoundaryColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.ByParent:
                                    attr.HatchBoundaryColorSource = ItemColorSource.ColorFromParent;
                                    attr.HatchBoundaryColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.Color:
                                    // The explicit-color case writes the source value 4, which
                                    // none of the named ItemColorSource values in the reader's
                                    // switch matches. When that value is read back it falls to the
                                    // default case there and becomes Color again.
                                    attr.HatchBoundaryColorSource = (ItemColorSource)4;
                                    attr.HatchBoundaryColor = BoundaryDisplayColor.ToSystemDrawing();
                                    break;
                            }

                            // This mirrors the display switch for the plot source and plot color,
                            // with BoundaryPrintVaries choosing between keeping the object's
                            // values and rewriting them.
                            switch (BoundaryPrintVaries ? DisplayAndPrintColorSourceMode.None : BoundaryPrintSourceMode)
                            {
                                case DisplayAndPrintColorSourceMode.ByLayer:
                                    attr.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromLayer;
                                    attr.HatchBoundaryPlotColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.ByObject:
                                    attr.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromObject;
                                    attr.HatchBoundaryPlotColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.ByParent:
                                    attr.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromParent;
                                    attr.HatchBoundaryPlotColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
                                    break;
                                case DisplayAndPrintColorSourceMode.Color:
                                    attr.HatchBoundaryPlotColorSource = (ItemColorSource)4;
                                    attr.HatchBoundaryPlotColor = BoundaryPrintColor.ToSystemDrawing();
                                    break;
                            }

                            // Every colour group not marked as varying is rewritten from the
                            // panel state. Groups still marked as varying keep each object's
                            // own values.
                            Document.Objects.ModifyAttributes(obj.Id, attr, true);
                        }
                    }
                }
            });

            // This runs after the ModifyPage call whether or not Host was present, so the
            // selection state is refreshed even when no write took place.
            UpdateHatchSelections();

        }

        /// <summary>
        /// Back fill is read from first_ho, and every other group is read from first_hatch. Each
        /// varies flag is set before its values, and values are read only for groups that do not
        /// vary, so a varying group keeps whatever the panel held before. If neither m_setup nor
        /// SystemSet is on during this call, each assignment below also runs the setter's
        /// write-back.
        /// </summary>
        void SetAllColorPropertiesFromHatch(
            HatchObject first_ho, HatchObject first_hatch,
            bool display_color_varies, bool pattern_print_color_varies, bool backfill_color_varies,
            bool boundary_color_varies, bool boundary_print_color_varies)
        {
            PatternDisplayVaries = display_color_varies;
            if (!display_color_varies)
            {
                // ObjectColorSource.ColorFromObject maps to Color because the pattern groups have
                // no separate ByObject choice in the writer. ApplyColorsToAttributes maps Color
                // back to ColorFromObject, so the pair round-trips.
                PatternDisplaySourceMode = first_hatch.Attributes.ColorSource switch
                {
                    ObjectColorSource.ColorFromLayer => DisplayAndPrintColorSourceMode.ByLayer,
                    ObjectColorSource.ColorFromParent => DisplayAndPrintColorSourceMode.ByParent,
                    ObjectColorSource.ColorFromObject => DisplayAndPrintColorSourceMode.Color,

                    // hatch doesn't support "Color by Material" so treat as "ByLayer"
                    // (e.g. color-by-material Hatch imported from a 3dm file)
                    _ => DisplayAndPrintColorSourceMode.ByLayer,
                };
                PatternDisplayColor = first_hatch.Attributes.ObjectColor.ToEto();
            }

            PatternPrintVaries = pattern_print_color_varies;
            if (!pattern_print_color_varies)
            {
                PatternPrintSourceMode = first_hatch.Attributes.PlotColorSource switch
                {
                    ObjectPlotColorSource.PlotColorFromLayer => DisplayAndPrintColorSourceMode.ByLayer,
                    ObjectPlotColorSource.PlotColorFromParent => DisplayAndPrintColorSourceMode.ByParent,
                    ObjectPlotColorSource.PlotColorFromObject => DisplayAndPrintColorSourceMode.Color,

                    // hatch doesn't support "Color by Material" so treat as "ByLayer"
                    // (e.g. color-by-material Hatch imported from a 3dm file)
                    _ => DisplayAndPrintColorSourceMode.ByLayer,
                };
                PatternPrintColor = first_hatch.Attributes.PlotColor.ToEto();
            }

            // A single varies flag drives both the display and print back fill, because an object
            // has only one HatchBackgroundFillColor.
            BackFillDisplayVaries = BackFillPrintVaries = backfill_color_varies;
            if (!backfill_color_varies)
            {
                var backfill_color = first_ho.Attributes.HatchBackgroundFillColor;
                // An empty fill color sets both modes to None and leaves both stored colors
                // untouched. Any other fill sets both modes to Color with that same color.
                if (backfill_color.IsEmpty || backfill_color == RhinoCommonColor.Empty)
                {
                    BackFillDisplaySourceMode = DisplayAndPrintColorSourceMode.None;
                    BackFillPrintSourceMode = DisplayAndPrintColorSourceMode.None;
                }
                else
                {
                    BackFillDisplaySourceMode = DisplayAndPrintColorSourceMode.Color;
                    BackFillDisplayColor = backfill_color.ToEto();
                    BackFillPrintSourceMode = DisplayAndPrintColorSourceMode.Color;
                    BackFillPrintColor = backfill_color.ToEto();
                }
            }

            BoundaryDisplayVaries = boundary_color_varies;
            if (!boundary_color_varies)
            {
                // Any source other than the three named ones, including the value 4 written by
                // ApplyColorsToAttributes, maps to Color.
                BoundaryDisplaySourceMode = first_hatch.Attributes.HatchBoundaryColorSource switch
                {
                    ItemColorSource.ColorFromLayer => DisplayAndPrintColorSourceMode.ByLayer,
                    ItemColorSource.ColorFromParent => DisplayAndPrintColorSourceMode.ByParent,
                    ItemColorSource.ColorFromObject => DisplayAndPrintColorSourceMode.ByObject,
                    _ => DisplayAndPrintColorSourceMode.Color,
                };

                var boundary_display_color = first_hatch.Attributes.HatchBoundaryColor;

                // For legacy files (MR1 and older) that don't have Hatch Boundary Color Source set
                if (BoundaryDisplaySourceMode == DisplayAndPrintColorSourceMode.Color)
                {
                    // For example, an unrecognized source with a color of alpha 0 ends up as
                    // ByObject, and the color is not copied. An unrecognized source with a visible
                    // color stays Color, and that color is then loaded.
                    if (boundary_display_color.IsEmpty || boundary_display_color.A == 0)
                    {
                        BoundaryDisplaySourceMode = DisplayAndPrintColorSourceMode.ByObject;
                    }
                }

                if (BoundaryDisplaySourceMode == DisplayAndPrintColorSourceMode.Color)
                {
                    BoundaryDisplayColor = boundary_display_color.ToEto();
                }
            }

            BoundaryPrintVaries = boundary_print_color_varies;
            if (!boundary_print_color_varies)
            {
                // Print boundary reading follows the display boundary steps: an unmatched source
                // becomes Color, and under Color a zero-alpha or empty plot color turns the mode
                // into ByObject.
                BoundaryPrintSourceMode = first_hatch.Attributes.HatchBoundaryPlotColorSource switch
                {
                    ItemColorSource.ColorFromLayer => DisplayAndPrintColorSourceMode.ByLayer,
                    ItemColorSource.ColorFromParent => DisplayAndPrintColorSourceMode.ByParent,
                    ItemColorSource.ColorFromObject => DisplayAndPrintColorSourceMode.ByObject,
                    _ => DisplayAndPrintColorSourceMode.Color,
                };

                var boundary_print_color = first_hatch.Attributes.HatchBoundaryPlotColor;

                // For legacy files (MR1 and older) that don't have Hatch Boundary Color Source set
                if (BoundaryPrintSourceMode == DisplayAndPrintColorSourceMode.Color)
                {
                    if (boundary_print_color.IsEmpty || boundary_print_color.A == 0)
                    {
                        BoundaryPrintSourceMode = DisplayAndPrintColorSourceMode.ByObject;
                    }
                }

                if (BoundaryPrintSourceMode == DisplayAndPrintColorSourceMode.Color)
                {
                    BoundaryPrintColor = first_hatch.Attributes.HatchBoundaryPlotColor.ToEto();
                }
            }

            // Each of the eighteen color properties is announced here, whether or not the
            // assignments above changed it, so every bound control shows the newly loaded state.
            RaisePropertyChanged(nameof(PatternDisplaySourceMode));
            RaisePropertyChanged(nameof(PatternDisplayColor));
            RaisePropertyChanged(nameof(PatternDisplayVaries));
            RaisePropertyChanged(nameof(PatternPrintSourceMode));
            RaisePropertyChanged(nameof(PatternPrintColor));
            RaisePropertyChanged(nameof(PatternPrintVaries));
            RaisePropertyChanged(nameof(BackFillDisplaySourceMode));
            RaisePropertyChanged(nameof(BackFillDisplayColor));
            RaisePropertyChanged(nameof(BackFillDisplayVaries));
            RaisePropertyChanged(nameof(BackFillPrintSourceMode));
            RaisePropertyChanged(nameof(BackFillPrintColor));
            RaisePropertyChanged(nameof(BackFillPrintVaries));
            RaisePropertyChanged(nameof(BoundaryDisplaySourceMode));
            RaisePropertyChanged(nameof(BoundaryDisplayColor));
            RaisePropertyChanged(nameof(BoundaryDisplayVaries));
            RaisePropertyChanged(nameof(BoundaryPrintSourceMode));
            RaisePropertyChanged(nameof(BoundaryPrintColor));
            RaisePropertyChanged(nameof(BoundaryPrintVaries));
        }
        #endregion

        #region Boundary Linetype and Scale

        public FilterCollection<ObjectPropertySourceItem> BoundaryLinetypeItems
        {
            get => m_boundary_linetype_items;
            set => SetProperty(value, ref m_boundary_linetype_items);
        }

        /// <summary>
        /// Along with the item, the index is also announced. The linetype is applied only outside
        /// setup and outside SystemSet, so rebuilding or loading the list does not write to the
        /// objects.
        /// </summary>
        public ObjectPropertySourceItem BoundaryLinetypeItem
        {
            get => m_boundary_linetype_item;
            set
            {
                if (!SetProperty(value, ref m_boundary_linetype_item))
                    return;
                RaisePropertyChanged(nameof(BoundaryLinetypeItem));
                RaisePropertyChanged(nameof(BoundaryLinetypeIndex));

                if (!m_setup && !SystemSet)
                    ApplyBoundaryLinetype();
            }
        }

        /// <summary>
        /// The last entry in BoundaryLinetypeItems is always Custom when the list comes from
        /// GetBoundaryLinetypeItems, and inserting a leading varies entry keeps it last, so Count -
        /// 1 identifies Custom. The setter reads Count, so the list must not be null when it is
        /// called.
        /// </summary>
        public int BoundaryLinetypeIndex
        {
            get => m_boundary_linetype_index;
            set
            {
                bool deselect_custom = m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1;

                // When Custom is newly chosen, the previous index is remembered. With 10 items,
                // moving from 4 to 9 stores 4 in m_pre_custom_linetype_index, while moving from 9
                // to 9 stores nothing.
                if (value == BoundaryLinetypeItems.Count - 1 && !deselect_custom)
                    m_pre_custom_linetype_index = m_boundary_linetype_index;

                // The new index is stored before the range check, so an out-of-range value is kept
                // in the field but selects no item.
                SetProperty(value, ref m_boundary_linetype_index);

                if (value < 0 || value >= BoundaryLinetypeItems.Count)
                    return;

                // See LinetypeObjectPropertiesViewModel for a full explanation:
                // choosing a named linetype from the dropdown reverts width to the
                // per-object default instead of preserving "By Parent / By Object".
                if (value != BoundaryLinetypeItems.Count - 1)
                    m_boundary_custom_linetype = null;
                BoundaryLinetypeItem = BoundaryLinetypeItems[value];

                // The print width is reset only when the selection leaves Custom for another
                // entry, and only for a user change. For example, moving from 9 to 3 with 10 items
                // clears the custom linetype, selects item 3 and resets the width.
                if (deselect_custom && value != BoundaryLinetypeItems.Count - 1 && !m_setup && !SystemSet)
                    ResetBoundaryPrintWidthToByObject();
            }
        }

        public double BoundaryLinetypeScale
        {
            get => m_boundary_linetype_scale;
            set
            {
                if (!SetProperty(value, ref m_boundary_linetype_scale))
                    return;

                if (!m_setup && !SystemSet)
                    ApplyBoundaryLinetype();
            }
        }

        /// <summary>
        /// The varies entry is found by comparing the first item's text with the localized varies
        /// string, which keeps repeated sets from adding it twice. The index field is written
        /// directly, not through BoundaryLinetypeIndex, so toggling this flag does not select an
        /// item or apply a linetype.
        /// </summary>
        public bool BoundaryLinetypeVaries
        {
            get => m_boundary_linetype_varies;
            set {
                if (!SetProperty(value, ref m_boundary_linetype_varies))
                    return;

                if (BoundaryLinetypeItems == null)
                    return;

                string varies = Localization.LocalizeString("(varies)", 2205);
                bool has_varies_item = BoundaryLinetypeItems.Count > 0 && BoundaryLinetypeItems[0].Text == varies;

                if (value && !has_varies_item)
                {
                    // Inserting the entry shifts every real item down by one, and the index is set
                    // to 0 so the dropdown shows the varies entry.
                    BoundaryLinetypeItems.Insert(0, new ObjectPropertySourceItem { Text = varies });
                    m_boundary_linetype_index = 0;
                    RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                }
                else if (!value && has_varies_item)
                {
                    BoundaryLinetypeItems.RemoveAt(0);
                    // Removing the entry shifts the items back, so the index drops by one to stay
                    // on the same item. Index 3 becomes 2, and index 0, which is the removed
                    // entry, becomes 0, the first real item.
                    m_boundary_linetype_index = Math.Max(0, m_boundary_linetype_index - 1);
                    RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                }
            }
        }

        public bool BoundaryLinetypeScaleVaries
        {
            get => m_boundary_linetype_scale_varies;
            set => SetProperty(value, ref m_boundary_linetype_scale_varies);
        }

        /// <summary>
        /// The list order is By Layer, By Parent, the continuous linetype when it is found, then
        /// every linetype that is not deleted and not a reference, sorted by name, and Custom last.
        /// With no document the list is empty and has no Custom entry. An empty linetype table is
        /// filled with the default linetypes first, which changes the document.
        /// </summary>
        public FilterCollection<ObjectPropertySourceItem> GetBoundaryLinetypeItems()
        {
            var linetype_items = new FilterCollection<ObjectPropertySourceItem>();

            if (Document == null)
                return linetype_items;

            if (Document.Linetypes.Count == 0)
                Document.Linetypes.LoadDefaultLinetypes(true);

            linetype_items.Add(new ObjectPropertySourceItem
            {
                Text = Localization.LocalizeString("By Layer", 2207),
                ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromLayer
            });

            linetype_items.Add(new ObjectPropertySourceItem
            {
                Text = Localization.LocalizeString("By Parent", 2208),
                ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromParent
            });

            var continuous = Document.Linetypes.FindName(Document.Linetypes.ContinuousLinetypeName);
            if (continuous != null)
            {
                linetype_items.Add(new ObjectPropertySourceItem
                {
                    Text = continuous.Name,
                    Index = continuous.Index,
                    ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject
                });
            }

            var linetypes = new List<ObjectPropertySourceItem>();
            // Only the named linetypes are sorted. The fixed entries before them keep their places
            // at the top of the list.
            foreach (var linetype in Document.Linetypes.Where(c => !c.IsDeleted && !c.IsReference))
            {
                linetypes.Add(new ObjectPropertySourceItem
                {
                    Text = linetype.Name,
                    Index = linetype.Index,
                    ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject
                });
            }

            linetype_items.AddRange(linetypes.OrderBy(c => c.Text));

            // Custom has no index and no linetype source. Its position at the end is what the
            // index logic relies on.
            linetype_items.Add(new ObjectPropertySourceItem
            {
                Text = Localization.LocalizeString("Custom...", 2162)
            });

            return linetype_items;
        }

        // See LinetypeObjectPropertiesViewModel for a full explanation.
        void SyncBoundaryLinetypeItems()
        {
            // The method does nothing unless the list is marked stale and both the document and
            // the current list exist. The flag is cleared before the rebuild, so a nested call
            // during the rebuild returns at once.
            if (!m_boundary_linetype_items_stale || Document == null || BoundaryLinetypeItems == null)
                return;

            m_boundary_linetype_items_stale = false;

            bool prev_setup = SystemSet;
            // SystemSet is on for the whole rebuild, so the setters below do not clear varies
            // flags or write to the objects. The finally block restores the earlier value even if
            // the rebuild throws.
            SystemSet = true;
            try
            {
                BoundaryLinetypeItems = GetBoundaryLinetypeItems();
                if (m_boundary_linetype_varies)
                {
                    // The field is cleared first so that setting the property to true counts as a
                    // change. That lets the setter insert the varies entry into the freshly built
                    // list.
                    m_boundary_linetype_varies = false;
                    BoundaryLinetypeVaries = true;
                }
                else if (SelectedObjects != null && SelectedObjects.Length > 0)
                {
                    // Without varies, the selection is read again from the first selected object,
                    // and the current scale-varies flag is passed along unchanged.
                    SetBoundaryLinetypeFromAttributes(SelectedObjects[0], false, m_boundary_linetype_scale_varies);
                }
                UpdateByLayerLinetypeLabel();
                UpdateBoundaryPrintWidthFromLinetype();

            }
            finally
            {
                SystemSet = prev_setup;
            }
        }
        #endregion

    }
}
