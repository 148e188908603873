/*
 * Describes one entry in a property picker list. Besides its text and image, it holds a value, an
 * index, a linetype, a gradient type and where the object's color, plot color, plot weight,
 * section attributes and linetype come from, and it can render a color swatch.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Internal;

namespace Rhino.UI.ObjectProperties
{
    class ObjectPropertySourceItem : ImageListItem
    {
        public bool ShowColors { get; set; } = false;

        // if this item is a color, this is used to draw the color swatch
        Color m_color;
        public Color Color
        {
            get => m_color;
            set
            {
                m_color = value;
                // Set ShowColors, and UseDiamondSwatch if wanted, before Color, because the image
                // is built only at this assignment.
                if (ShowColors)
                {
                    Image = DrawSwatch();
                }
            }
        }

        public Linetype Linetype { get; set; }

        public Display.GradientType GradientType { get; set; }

        public bool UseDiamondSwatch { get; set; } = false;

        Bitmap DrawSwatch()
        {
            if (!UseDiamondSwatch)
            {
                // Both shapes are 17 by 17 pixels with gray as the third argument, and only the
                // shape differs.
                return BitmapHelpers.DrawSquare(new Size(17, 17), Color, Colors.Gray);
            }
            return BitmapHelpers.DrawDiamond(new Size(17, 17), Color, Colors.Gray);
        }

        public double Value { get; set; }

        public ObjectColorSource ObjectColorSource { get; set; } = ObjectColorSource.ColorFromObject;
        public ObjectPlotColorSource ObjectPlotColorSource { get; set; } = ObjectPlotColorSource.PlotColorFromObject;
        public ObjectPlotWeightSource ObjectPlotWeightSource { get; set; } = ObjectPlotWeightSource.PlotWeightFromObject;

        public ObjectSectionAttributesSource ObjectSectionAttributesSource { get; set; } = ObjectSectionAttributesSource.FromObject;
        public ObjectLinetypeSource ObjectLinetypeSource { get; set; } = ObjectLinetypeSource.LinetypeFromObject;

        public int Index { get; set; } = -1;
    }
}
