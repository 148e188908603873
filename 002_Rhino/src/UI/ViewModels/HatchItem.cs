/*
 * Holds one hatch pattern as a bindable list entry for the hatch properties UI, raising change
 * notifications so bound controls refresh. Assigning HatchPattern copies the pattern's name and
 * index into the item and re-announces the properties computed from it, while Name stores a
 * cleaned copy of what it is given. The preview bitmap is built lazily from the pattern through
 * HatchGrid at the size shared in HatchObjectPropertiesViewModel.PatternPreviewSize, and
 * ResizeImage and MouseOver rebuild it on demand. Duplicate and CopyTo copy the item's state onto
 * another item, sharing the same HatchPattern instance.
 */
using Eto.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;
using static Rhino.PersistentSettings;
using Rhino.UI.Controls;
using System;
using System.Drawing.Drawing2D;
using System.Linq;

#pragma warning disable 1591

namespace Rhino.UI.ViewModels
{
    internal class HatchItem : ViewModel
    {
        private HatchPattern m_hatch_pattern;
        private Bitmap m_image;
        private string m_name;

        /// <summary>
        /// When false, Image returns only what was assigned and ResizeImage(Size) does nothing;
        /// when true, Image builds and caches a preview on first read.
        /// </summary>
        public bool GeneratePreview { get; set; }

        public string Name
        {
            get => m_name;
            set
            {
                // A raw value equal to the stored one changes nothing; otherwise the cleaned form
                // replaces it, so "Grid, 45 " ends up stored as "Grid 45".
                if (!SetProperty(value, ref m_name)) return;

                if (!string.IsNullOrEmpty(value))
                {
                    var stripped_name = value.Replace(",", "");
                    m_name = stripped_name.Trim();
                }
                else
                {
                    m_name = value;
                }
                // Text mirrors Name, so its listeners are told as well.
                RaisePropertyChanged(nameof(Text));
            }
        }

        public string Text => Name;

        public int PatternLinesCount { get; set; }

        public UnitSystem PatternUnitSystem { get; set; }

        public bool AlwaysModelDistances
        {
            get => HatchPattern?.AlwaysModelDistances ?? false;
            set
            {
                // With no pattern the flag reads false and writes are dropped; the value lives on
                // the pattern object itself, so every item sharing that pattern sees the change.
                if (HatchPattern == null || HatchPattern.AlwaysModelDistances == value)
                    return;
                HatchPattern.AlwaysModelDistances = value;
                RaisePropertyChanged(nameof(AlwaysModelDistances));
            }
        }

        public HatchPattern HatchPattern
        {
            get => m_hatch_pattern;
            set
            {
                if (!SetProperty(value, ref m_hatch_pattern)) return;
                // A null pattern leaves Name and HatchIndex as they are.
                if (HatchPattern != null)
                {
                    // Name goes through its own setter, so the pattern name is stripped of commas
                    // and trimmed here too.
                    Name = HatchPattern.Name;
                    HatchIndex = HatchPattern.Index;
                }
                // Text, Image, CanDelete and CanRename are all computed from the pattern, so each
                // is re-announced, even when the pattern became null.
                RaisePropertyChanged(nameof(Text));
                RaisePropertyChanged(nameof(Image));
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(CanRename));
            }
        }

        public int HatchIndex { get; set; }
        public bool Import { get; set; }
        public bool NewHatchPattern { get; set; }
        public bool IsSolidHatch => IsDefaultHatchPattern(HatchPattern);

        public bool CanDelete
        {
            get
            {
                // The solid default can never be deleted, whatever its other flags.
                if (IsDefaultHatchPattern(HatchPattern))
                    return false;
                // A missing or reference pattern cannot be deleted.
                if (HatchPattern == null || HatchPattern.IsReference)
                    return false;
                return true;
            }
        }

        public bool CanRename
        {
            get
            {
                var src = HatchPattern;
                if (src == null) return false;
                if (IsSystemHatch(src.Name)) return false; // Solid pattern
                // An empty Id returns true before the reference, system and locked flags are read,
                // so such a pattern is renamable whenever it passes the two checks above.
                if (src.Id == Guid.Empty) return true;
                if (src.IsReference) return false;
                if (src.IsSystemComponent) return false;
                if (src.NameIsLocked) return false;
                return true;
            }
        }

        public Bitmap Image
        {
            get
            {
                // Without previews nothing is built; whatever was last assigned is returned,
                // possibly null.
                if (!GeneratePreview)
                    return m_image;

                // Built once and cached; later reads reuse it until ResizeImage or MouseOver
                // replaces it.
                if (m_image == null && HatchPattern != null)
                    m_image = HatchGrid.GetHatchPreviewBmp(HatchPattern, DrawSpaceOverlayGlyph, HatchObjectPropertiesViewModel.PatternPreviewSize, false);

                return m_image;
            }
            set => SetProperty(value, ref m_image);
        }

        public bool DrawSpaceOverlayGlyph
        {
            // Stored in the persistent app settings with a default of true, so the value is shared
            // by every item rather than kept per item.
            get => RhinoAppSettings.GetBool("HatchDrawSpaceOverlays", true);
            set => RhinoAppSettings.SetBool("HatchDrawSpaceOverlays", value);
        }

        public HatchItem Duplicate()
        {
            // Initializer order matters: HatchPattern is assigned after Name, so a non-null
            // pattern overwrites the copied name with its own; reading Image here may first
            // generate this item's preview.
            return new HatchItem
            {
                Name = Name,
                HatchPattern = HatchPattern,
                HatchIndex = HatchIndex,
                PatternLinesCount = PatternLinesCount,
                PatternUnitSystem = PatternUnitSystem,
                AlwaysModelDistances = AlwaysModelDistances,
                Import = Import,
                NewHatchPattern = NewHatchPattern,
                GeneratePreview = GeneratePreview,
                Image = Image
            };
        }

        public void CopyTo(HatchItem target)
        {
            // A null target is ignored; otherwise the assignments and their order match Duplicate.
            if (target == null) return;

            target.Name = Name;
            target.HatchPattern = HatchPattern;
            target.HatchIndex = HatchIndex;
            target.PatternLinesCount = PatternLinesCount;
            target.PatternUnitSystem = PatternUnitSystem;
            target.AlwaysModelDistances = AlwaysModelDistances;
            target.Import = Import;
            target.NewHatchPattern = NewHatchPattern;
            target.GeneratePreview = GeneratePreview;
            target.Image = Image;
        }

        private bool IsDefaultHatchPattern(HatchPattern hatchPattern)
        {
            if (hatchPattern == null)
                return false;
            // Case-sensitive name match; IsSystemHatch compares ignoring case and also requires a
            // negative index.
            return hatchPattern.Name == HatchPattern.Defaults.Solid.Name;
        }

        private bool IsSystemHatch(string patternName)
        {
            var solid = (new[] { HatchPattern.Defaults.Solid }).FirstOrDefault(c =>
                c.Name.ToLowerInvariant() == patternName.ToLowerInvariant() && c.Index < 0);

            return solid != null;
        }

        public static Size PatternSize = new Size(80, 24);

        public void ResizeImage(Size newSize)
        {
            if (!GeneratePreview) return;

            // A size below 1 in either dimension collapses both to 1 by 1, so (0, 50) becomes (1,
            // 1).
            if (newSize.Width < 1 || newSize.Height < 1)
                newSize = new Size(1, 1);

            // PatternPreviewSize is static, so this also sets the size of every preview other
            // items build afterwards.
            ViewModels.HatchObjectPropertiesViewModel.PatternPreviewSize = newSize;
            m_image = HatchGrid.GetHatchPreviewBmp(HatchPattern, DrawSpaceOverlayGlyph,
                ViewModels.HatchObjectPropertiesViewModel.PatternPreviewSize, false);
            RaisePropertyChanged(nameof(Image));
        }

        public void ResizeImage()
        {
            // Unlike the overload, this rebuilds even when GeneratePreview is false, at the
            // current shared size.
            m_image = HatchGrid.GetHatchPreviewBmp(HatchPattern, DrawSpaceOverlayGlyph,
                ViewModels.HatchObjectPropertiesViewModel.PatternPreviewSize, false);
            RaisePropertyChanged(nameof(Image));
        }

        public void MouseOver()
        {
            // Same rebuild as ResizeImage() but passes true as the last argument of
            // GetHatchPreviewBmp; the result stays cached until replaced.
            m_image = HatchGrid.GetHatchPreviewBmp(HatchPattern, DrawSpaceOverlayGlyph,
                ViewModels.HatchObjectPropertiesViewModel.PatternPreviewSize, true);
            RaisePropertyChanged(nameof(Image));
        }
    }
}
