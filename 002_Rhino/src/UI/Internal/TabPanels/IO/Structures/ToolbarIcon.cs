/*
 * Holds the light and dark images of a toolbar button and picks which one to draw for a theme.
 * Each image is an IIcon that reads as an EmptyIcon when unset, so callers never see null. The
 * icon's Id, its image ids and an optional original resource id decide copying, comparison and
 * resets.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
    internal sealed class ToolbarIcon : IEquatable<ToolbarIcon>
    {
        private IIcon InternalLight { get; set; }

        private IIcon InternalDark { get; set; }

        public Guid Id { get; set; }

        public Guid OriginalResourceId { get; set; }

        public IIcon Light
        {
            get => InternalLight ??= new EmptyIcon();
            set => InternalLight = value;
        }

        public IIcon Dark
        {
            get => InternalDark ??= new EmptyIcon();
            set => InternalDark = value;
        }

        /// <summary>
        /// In dark mode the dark image is used only when it is set and is not a non-SVG paired with
        /// an SVG light image. Otherwise the light image is returned, still flagged as dark, so the
        /// caller draws it for a dark theme.
        /// </summary>
        public (IIcon icon, bool isDark) GetIIcon(bool darkMode)
        {
            if (!darkMode)
                return (Light, false);

            if (Dark is EmptyIcon)
                return (Light, true);

            if (Light is SvgIcon && !(Dark is SvgIcon))
                return (Light, true);
            return (Dark, true);
        }

        public Icon GetIcon(int size, bool darkMode)
        {
            var iconPack = GetIIcon(darkMode);
            return iconPack.icon.GetIcon(size, iconPack.isDark);
        }

        public ToolbarIcon()
            : this(Guid.NewGuid())
        { }

        public ToolbarIcon(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// With maintainIds, the copy keeps this Id and Guid.Empty goes to Copier for both images.
        /// Otherwise one fresh id goes to both, and the copy's Id is the light image's id, else the
        /// dark image's id, else that fresh id.
        /// </summary>
        public ToolbarIcon ReturnCopy(bool a, bool maintainIds = true)
        {
            Guid id = maintainIds ? Guid.Empty : Guid.NewGuid();

            var light = Copier.ReturnCopy(Light, id);
            var dark = Copier.ReturnCopy(Dark, id);
            var guid = maintainIds
                ? Id
                : light.Id != Guid.Empty ? light.Id : dark.Id != Guid.Empty ? dark.Id : id;

            return new ToolbarIcon(guid)
            {
                Light =  light,
                Dark = dark,
                OriginalResourceId = OriginalResourceId
            };
        }
        
        /// <summary>
        /// Identity is the Id alone; RoughlyEquals is the check that compares the light and dark
        /// image ids instead.
        /// </summary>
        public bool Equals(ToolbarIcon toolbar)
        {
            return toolbar?.Id == Id;
        }

        public bool RoughlyEquals(ToolbarIcon icon)
        {
            if (icon == null) return false;
            if (Light.Id != icon.Light.Id)
                return false;

            if (Dark.Id != icon.Dark.Id)
                return false;
            return true;
        }

        /// <summary>
        /// Hashes only Id, matching Equals, so icons with the same Id collide even when their
        /// images differ.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public bool IsEmpty() => Light is EmptyIcon && Dark is EmptyIcon;

        public void ResetLight()
        {
            // Falls back to the icon's own Id when no original resource id is recorded; a result
            // of Guid.Empty leaves the image empty.
            var id = OriginalResourceId == Guid.Empty ? Id : OriginalResourceId;
            Light = id == Guid.Empty ? new EmptyIcon() : new SvgResourceIcon(id, false);
            // When both images now share one id, that id becomes the icon's Id.
            if (Light.Id == Dark.Id)
                Id = Light.Id;
        }

        public void ResetDark()
        {
            var id = OriginalResourceId == Guid.Empty ? Id : OriginalResourceId;
            Dark = id == Guid.Empty ? new EmptyIcon() : new SvgResourceIcon(id, true);
            if (Light.Id == Dark.Id)
                Id = Light.Id;
        }

        /// <summary>
        /// Only the light image is inspected. SVG images yield text, and a resource with no SVG
        /// yields an empty string. A bitmap image yields whatever TryGetBestBitmap returns for size
        /// 48. Any other image kind returns false.
        /// </summary>
        public bool TryGetIconAsBasics([NotNullWhen(true)] out string? svg, [NotNullWhen(true)] out Bitmap? bitmap)
        {
            svg = null;
            bitmap = null;
            if (Light is SvgIcon light)
            {
                svg = light.Svg;
                return true;
            }

            if (Light is SvgResourceIcon resource)
            {
                svg = resource.Svg ?? string.Empty;
                return true;
            }

            if (Light is BitmapIcon bi)
            {
                bi.TryGetBestBitmap(48, out Bitmap? b);
                bitmap = b;
                return true;
            }

            return false;
        }
    }
}
