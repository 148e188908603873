/*
 * Collects PixelLayoutItem entries, each a control and a Point, and in EndInit adds them to the
 * base PixelLayout at their locations in list order. A bare control in markup becomes an item at
 * (0, 0) through the type converter or the implicit operator.
 */
using Eto.Drawing;
using Eto.Forms;
using Portable.Xaml.Markup;
using System.ComponentModel;

namespace ExtendedXeto;

/// <summary>
/// Use XAML to create pixel layouts without being forced to use Eto.Drawing.Point
/// </summary>
[Eto.ContentProperty(nameof(ExtendedControls))]
class PixelLayout : Eto.Forms.PixelLayout, ISupportInitialize
{
	public List<PixelLayoutItem> ExtendedControls { get; } = new();

	public PixelLayout()
	{
	}

	public override void BeginInit()
	{
	}

	public override void EndInit()
	{
		try
		{
			foreach (var cont in this.ExtendedControls)
			{
				// An exception ends the loop, leaving controls added before it in place.
				base.Add(cont.Control, cont.Location);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}
}

[TypeConverter(typeof(ConvertTypeToPixelLayoutItem))]
[ContentProperty(nameof(Control))]
class PixelLayoutItem
{
	public Control Control { get; set; }

	public Point Location { get; set; } = new Point(0, 0);

	public static implicit operator PixelLayoutItem(Control control) => new PixelLayoutItem { Control = control };
}

class ConvertTypeToPixelLayoutItem : TypeConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => false;

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => (typeof(Control).IsAssignableFrom(sourceType));

	public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) => throw new NotSupportedException();

	/// <summary>
	/// A value that is not a Control gives an item with a null Control, which EndInit still passes
	/// to base.Add.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	{
		try
		{
			var pi = new PixelLayoutItem();
			pi.Control = value as Control;
			return pi;
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
			return new PixelLayoutItem();
		}
	}
}
