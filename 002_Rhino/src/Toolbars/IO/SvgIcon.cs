/*
 * Wraps an SVG markup string as a leaf toolbar node with its own Guid, a localizable name and a
 * parent node. Rhino's SVG rasterizer builds the bitmap and converts it to an Eto bitmap the first
 * time GetImage is called, and later calls reuse it. The public parent constructors accept a
 * ToolbarMacro or a ToolbarItem and route through a private constructor. That constructor sets the
 * parent after the SVG-only constructor has created the lazy image.
 */
using Rhino.Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security;

namespace Rhino.Toolbars.IO
{
    record SvgIcon : IMacroIcon
    {
        /// <summary>
        /// Generated per instance, so an icon made by ReturnCopy has a different Id from the
        /// original.
        /// </summary>
        readonly Guid m_id = Guid.NewGuid();
        public Guid Id => m_id;

        readonly Lazy<Eto.Drawing.Bitmap?> m_image;
        public Eto.Drawing.Bitmap? GetImage() => Image?.Value;
        private Lazy<Eto.Drawing.Bitmap?> Image => m_image;

        readonly string m_svg;
        public string Svg => m_svg;

        LocaleText m_name = LocaleText.Default;
        public LocaleText Name
        {
            get => m_name;
            set => m_name = value;
        }

        /// <summary>
        /// Starts as a NonExistantNode placeholder instead of null, so Parent is non-null until a
        /// caller assigns null.
        /// </summary>
        Structures.IToolbarNode m_parent = new Structures.NonExistantNode();
        public Structures.IToolbarNode Parent
        {
            get => m_parent;
            set => m_parent = value;
        }

        /// <summary>
        /// Always empty, which makes an icon a leaf of the toolbar tree.
        /// </summary>
        readonly IReadOnlyCollection<Rhino.Toolbars.IO.Structures.IToolbarNode> m_children = Array.Empty<Rhino.Toolbars.IO.Structures.IToolbarNode>();
        public IReadOnlyCollection<Rhino.Toolbars.IO.Structures.IToolbarNode> Children => m_children;

        public SvgIcon(IO.ToolbarMacro parent, string svg) : this((IO.Structures.IToolbarNode)parent, svg) { }
        public SvgIcon(IO.Structures.ToolbarItem parent, string svg) : this((IO.Structures.IToolbarNode)parent, svg) { }

        /// <summary>
        /// Chains to SvgIcon(string) first so that m_image exists. The second m_svg assignment
        /// stores the same value.
        /// </summary>
        private SvgIcon(Structures.IToolbarNode parent, string svg) : this(svg)
        {
            Parent = parent;
            m_svg = svg;
        }
        public SvgIcon(string svg)
        {
            m_svg = svg;
            // Built from the SVG on first use, at the 64x64 size the toolbar icon control draws from.
            m_image = new Lazy<Eto.Drawing.Bitmap?>(() => Rhino.UI.EtoExtensions.ToEto(Rhino.UI.DrawingUtilities.BitmapFromSvg(m_svg, 64, 64)));
        }

        /// <summary>
        /// Only the SVG text carries over. Whatever recursive is, the copy gets a new Id, the
        /// default name, a NonExistantNode parent and its own image that is not yet built.
        /// </summary>
        public Structures.IToolbarNode ReturnCopy(bool recursive)
        {
            return new SvgIcon(Svg);
        }
    }
}
