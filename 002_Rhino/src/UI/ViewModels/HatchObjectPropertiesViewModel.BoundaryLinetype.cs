/*
 * Keeps the hatch boundary linetype selection of the properties view model in step with the
 * selected hatch objects and writes changes back to the document.
 * SetBoundaryLinetypeFromAttributes loads the selection and scale from one hatch's attributes,
 * UpdateByLayerLinetypeLabel relabels the By Layer entry with the layers' linetype, and
 * ApplyBoundaryLinetype writes the chosen entry and scale onto the non-reference selected objects
 * under one undo record. The last entry of BoundaryLinetypeItems stands for a custom linetype:
 * ShowCustomBoundaryLinetypeDialog edits it with live previews written straight to the objects,
 * then on cancel restores the saved attributes, or on success restores them and applies the
 * result. The fields m_boundary_linetype_index and m_boundary_custom_linetype carry the selection
 * state between these methods.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Linq;
using Eto.Drawing;
using Rhino.Commands;
using static Rhino.PersistentSettings;
using Rhino.UI.Controls;
using static Rhino.UI.Controls.HatchGrid;
using Rhino.Display;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Forms;

#pragma warning disable 1591

namespace Rhino.UI.ViewModels
{
    internal partial class HatchObjectPropertiesViewModel : ViewModel
    {
        /// <summary>
        /// Shared by every HatchItem, which reads it for its previews and can resize it; a change
        /// affects previews built afterwards.
        /// </summary>
        public static Size PatternPreviewSize { get; set; } = new Size(120, 80);

        private void SetBoundaryLinetypeFromAttributes(HatchObject first_hatch, bool linetype_varies, bool scale_varies)
        {
            // The varies flags are always set; the linetype and scale are loaded only when they do
            // not vary across the selection.
            BoundaryLinetypeVaries = linetype_varies;
            BoundaryLinetypeScaleVaries = scale_varies;

            if (!linetype_varies && first_hatch != null)
            {
                var linetype = first_hatch.Attributes.GetCustomLinetype();
                if (linetype != null)
                {
                    // A custom linetype on the attributes maps to the last list entry, the one
                    // reserved for custom linetypes; the field is written directly and the index
                    // change announced by hand.
                    m_boundary_custom_linetype = linetype;
                    m_boundary_linetype_index = BoundaryLinetypeItems.Count - 1;
                    BoundaryLinetypeItem = BoundaryLinetypeItems[m_boundary_linetype_index];
                    RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                }
                else
                {
                    m_boundary_custom_linetype = null;
                    ObjectPropertySourceItem item;
                    // Without a custom linetype the entry is matched by source, and object-source
                    // entries must also match the attributes' linetype index; with no match the
                    // previous selection is left in place.
                    if (first_hatch.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromLayer)
                        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromLayer);
                    else if (first_hatch.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromParent)
                        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromParent);
                    else
                        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject
                                                                         && c.Index == first_hatch.Attributes.LinetypeIndex);

                    if (item != null)
                    {
                        BoundaryLinetypeItem = item;
                        m_boundary_linetype_index = BoundaryLinetypeItems.IndexOf(item);
                        RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                    }
                }
            }

            if (!scale_varies)
            {
                // A null first hatch falls back to a scale of 1.0.
                m_boundary_linetype_scale = first_hatch?.Attributes.LinetypePatternScale ?? 1.0;
                RaisePropertyChanged(nameof(BoundaryLinetypeScale));
            }
        }

        private void UpdateByLayerLinetypeLabel()
        {
            if (BoundaryLinetypeItems == null)
                return;

            var by_layer_item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromLayer);
            if (by_layer_item == null)
                return;

            var display_text = Localization.LocalizeString("By Layer", 2207);
            // Collects the distinct, non-empty linetype names of the selected objects' layers: one
            // name gives "By Layer (name)", several give "By Layer (varies)", and none, or no
            // selection, keeps plain "By Layer".
            if (Document != null && SelectedObjects != null && SelectedObjects.Length > 0)
            {
                var layer_linetype_names = SelectedObjects
                    .Select(ho => Document.Layers.FindIndex(ho.Attributes.LayerIndex))
                    .Where(l => l != null)
                    .Select(l => Document.Linetypes.FindIndex(l.LinetypeIndex)?.Name)
                    .Where(n => !string.IsNullOrEmpty(n))
                    .Distinct()
                    .ToList();
                if (layer_linetype_names.Count == 1)
                    display_text = string.Format(Localization.LocalizeString("By Layer ({0})", 5035), layer_linetype_names[0]);
                else if (layer_linetype_names.Count > 1)
                    display_text = Localization.LocalizeString("By Layer (varies)", 5036);
            }

            // Unchanged text returns before Refresh, so the list and its selection are left alone.
            if (by_layer_item.Text == display_text)
                return;

            by_layer_item.Text = display_text;
            int current_index = m_boundary_linetype_index;
            BoundaryLinetypeItems.Refresh();
            // After Refresh the index is raised as -1 and then as the saved value, so a bound
            // control sees two real changes and reselects the entry; an out-of-range saved index
            // skips this.
            if (current_index >= 0 && current_index < BoundaryLinetypeItems.Count)
            {
                m_boundary_linetype_index = -1;
                RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                m_boundary_linetype_index = current_index;
                RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
            }
        }

        public void ShowCustomBoundaryLinetypeDialog(Control owner)
        {
            if (Document == null)
                return;

            var filtered_items = BoundaryLinetypeItems;
            var selected_item = BoundaryLinetypeItem;
            // Only runs while the custom entry, the last in the list, is selected.
            if (filtered_items == null || selected_item == null || filtered_items.IndexOf(selected_item) != filtered_items.Count - 1)
                return;

            var saved_boundary_custom_linetype = m_boundary_custom_linetype;
            // The index to fall back to on cancel: the remembered pre-custom index when no custom
            // linetype exists yet, otherwise the current custom entry's index.
            var saved_pre_custom_linetype_index = m_boundary_custom_linetype == null ? m_pre_custom_linetype_index : m_boundary_linetype_index;

            // Copies of each selected object's attributes, taken before previews start writing
            // into the document, so both outcomes can put the originals back.
            var saved_attributes = SelectedObjects == null
                ? null
                : SelectedObjects
                    .Select(ho => (ho.Id, ho.Attributes.Duplicate()))
                    .ToList();

            var continuous = Document.Linetypes.FindName(Document.Linetypes.ContinuousLinetypeName);
            // The dialog starts from the current custom linetype, else a copy of the document's
            // Continuous linetype, else a blank one.
            var source_linetype = m_boundary_custom_linetype
                ?? (continuous != null ? new Linetype(continuous) : new Linetype());

            var dialog = new LinetypeDialogCustom(Document, source_linetype);

            // Each edit in the dialog is pushed onto the objects at once, without an undo record.
            dialog.ViewModel.OnLinetypeChanged = lt =>
            {
                PreviewBoundaryLinetype(lt);
            };

            var result = dialog.ShowSemiModal(Document, owner);
            // Cleared once the dialog returns so later changes to the dialog model no longer touch
            // the objects.
            dialog.ViewModel.OnLinetypeChanged = null;

            if (result != Result.Success)
            {
                if (saved_attributes is not null && Document is not null)
                {
                    // Restores each object unless it is found and is a reference; an id that no
                    // longer resolves is still passed to ModifyAttributes.
                    foreach ((Guid id, var saved_attrs) in saved_attributes)
                    {
                        if (!(Document.Objects.Find(id)?.IsReference ?? false))
                            Document.Objects.ModifyAttributes(id, saved_attrs, true);
                    }
                    Document.Views.Redraw();
                }

                // Puts back the custom linetype and selection held before the dialog opened.
                m_boundary_custom_linetype = saved_boundary_custom_linetype;
                m_boundary_linetype_index = saved_pre_custom_linetype_index;
                RaisePropertyChanged(nameof(BoundaryLinetypeIndex));

                if (saved_pre_custom_linetype_index >= 0 && saved_pre_custom_linetype_index < BoundaryLinetypeItems.Count)
                    BoundaryLinetypeItem = BoundaryLinetypeItems[saved_pre_custom_linetype_index];

                // Print width is restored later on the UI thread from the first object's saved
                // plot weight, then re-derived from the linetype; Document is checked again since
                // it may be gone by then.
                Application.Instance.AsyncInvoke(() =>
                {
                    if (Document == null)
                        return;

                    if (saved_attributes is not null && saved_attributes.Count > 0)
                        SetBoundaryPrintWidthProperties(saved_attributes[0].Item2.HatchBoundaryPlotWeightMillimeters, false);

                    UpdateBoundaryPrintWidthFromLinetype();
                });
            }
            else
            {
                if (saved_attributes is not null)
                {
                    // The previews are undone first, so the undo record in ApplyBoundaryLinetype
                    // spans from the original attributes to the final ones.
                    foreach ((Guid id, var saved_attrs) in saved_attributes)
                    {
                        if (!(Document.Objects.Find(id)?.IsReference ?? false))
                            Document.Objects.ModifyAttributes(id, saved_attrs, true);
                    }
                }

                m_boundary_custom_linetype = dialog.ViewModel.Linetype;

                // When the linetype is added to the table, the list is rebuilt and the
                // object-source entry with the same name is selected; the custom field is cleared
                // so objects refer to the table entry by index.
                if (dialog.ViewModel.AddToDocument)
                {
                    dialog.ViewModel.AddLinetypeToDocument();
                    BoundaryLinetypeItems = GetBoundaryLinetypeItems();
                    var added = BoundaryLinetypeItems.FirstOrDefault(c =>
                        c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject &&
                        c.Text == m_boundary_custom_linetype.Name);

                    if (added != null)
                    {
                        BoundaryLinetypeItem = added;
                        m_boundary_linetype_index = BoundaryLinetypeItems.IndexOf(added);
                        m_boundary_custom_linetype = null;
                        RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                        ApplyBoundaryLinetype();
                        // Skips the custom path below, including its print width update.
                        return;
                    }
                }

                // Otherwise, including when the added entry is not found by name, the custom entry
                // stays selected and the custom linetype is applied.
                m_boundary_linetype_index = BoundaryLinetypeItems.Count - 1;
                BoundaryLinetypeItem = BoundaryLinetypeItems[m_boundary_linetype_index];
                RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
                ApplyBoundaryLinetype();

                if (m_boundary_custom_linetype != null)
                {
                    // A width not in millimeters, or any taper points, flags the print width as
                    // set by the custom linetype and stores -20.0; otherwise the width is copied
                    // rounded to four places, so 0.123456 becomes 0.1235.
                    if (m_boundary_custom_linetype.WidthUnits != UnitSystem.Millimeters
                        || m_boundary_custom_linetype.GetTaperPoints().Length != 0)
                    {
                        BoundaryPrintWidthShowSetByCustomLinetype = true;
                        BoundaryPlotWeightMillimeters = -20.0;
                    }
                    else
                    {
                        BoundaryPrintWidthShowSetByCustomLinetype = false;
                        BoundaryPlotWeightMillimeters = Math.Round(m_boundary_custom_linetype.Width, 4);
                    }
                }
            }
        }

        private void PreviewBoundaryLinetype(Linetype lt)
        {
            // Does nothing without a linetype, document or selection; references are skipped
            // below.
            if (lt == null || Document == null) return;
            if (SelectedObjects == null || !SelectedObjects.Any()) return;

            foreach (var ho in SelectedObjects)
            {
                if (ho.IsReference) continue;
                var attrs = ho.Attributes.Duplicate();
                // Each preview replaces the object's attributes with no undo record, which is why
                // the dialog saves and restores them.
                attrs.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
                attrs.SetCustomLinetype(lt);
                // Uses the current scale so the preview matches what ApplyBoundaryLinetype writes.
                attrs.LinetypePatternScale = BoundaryLinetypeScale;
                Document.Objects.ModifyAttributes(ho.Id, attrs, true);
            }
            Document.Views.Redraw();
        }

        private void ApplyBoundaryLinetype()
        {
            if (Document == null) return;
            if (SelectedObjects == null || !SelectedObjects.Any()) return;
            if (BoundaryLinetypeItem == null) return;

            // The writes run inside Host.ModifyPage; with no Host nothing is written, though
            // UpdateHatchSelections still runs.
            Host?.ModifyPage(_ =>
            {
                // One undo record covers the changes to all selected objects.
                using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Boundary Linetype Change", 3403)))
                {
                    foreach (var ho in SelectedObjects)
                    {
                        if (ho.IsReference) continue;
                        var attrs = ho.Attributes.Duplicate();

                        // A custom linetype takes precedence over the selected entry; otherwise
                        // any custom linetype is removed and the source follows the entry, with
                        // object source also taking its index and any other source falling back to
                        // By Layer.
                        if (m_boundary_custom_linetype != null)
                        {
                            attrs.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
                            attrs.SetCustomLinetype(m_boundary_custom_linetype);
                        }
                        else
                        {
                            attrs.RemoveCustomLinetype();
                            if (BoundaryLinetypeItem.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromParent)
                                attrs.LinetypeSource = ObjectLinetypeSource.LinetypeFromParent;
                            else if (BoundaryLinetypeItem.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
                            {
                                attrs.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
                                attrs.LinetypeIndex = BoundaryLinetypeItem.Index;
                            }
                            else
                                attrs.LinetypeSource = ObjectLinetypeSource.LinetypeFromLayer;
                        }

                        // The scale is written in both cases.
                        attrs.LinetypePatternScale = BoundaryLinetypeScale;
                        Document.Objects.ModifyAttributes(ho.Id, attrs, true);
                    }
                }
            });
            UpdateHatchSelections();
        }

        private bool IsHatchObject(Guid id)
        {
            // True only when the id resolves to a HatchObject; a null lookup fails the type test.
            return Document.Objects.FindId(id) is HatchObject;
        }
    }
}
