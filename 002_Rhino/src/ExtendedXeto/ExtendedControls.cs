/*
 * Defines the row types that DynamicLayout.EndInit switches on. ExDynamicRow holds controls plus
 * optional scale, spacing and padding, and its subclasses carry no behaviour beyond the extra
 * flags, serving as markers. A bare control in markup becomes an ExDynamicRow wrapping it through
 * ExTypeConverter or the implicit operator.
 */
using Eto.Drawing;
using Eto.Forms;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Portable.Xaml.Markup;

namespace ExtendedXeto;

class ExTypeConverter : TypeConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => false;

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => (typeof(Control).IsAssignableFrom(sourceType));

	public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) => throw new NotSupportedException();

	/// <summary>
	/// A value that is not a Control still yields a row, holding a single null entry.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	{
		var row = new ExDynamicRow();
		row.Controls.Add(value as Control);
		return row;
	}
}

[TypeConverter(typeof(ExTypeConverter))]
[ContentProperty(nameof(Controls))]
class ExDynamicRow
{
	public bool? XScale { get; set; } = null;

	public bool? YScale { get; set; } = null;
	
	public Collection<object> Controls { get; } = new Collection<object>();
	
	public Size? Spacing { get; set; }
	
	public Padding? Padding { get; set; }

	public static implicit operator ExDynamicRow(Control control)
	{
		var newDynamicRow = new ExDynamicRow
		{
			Controls = { control }
		};
		
		return newDynamicRow;
	}
}

class AutoSized : ExDynamicRow
{
	/// <summary>
	/// Passed to AddAutoSized as its centered argument.
	/// </summary>
	public bool Centered { get; set; } = false;
}

class Centered : ExDynamicRow
{
	public bool Horizontal { get; set; } = false;
	
	public bool Vertical { get; set; } = false;
}

class Row : ExDynamicRow, IRowOrColumn
{
}

class Column : ExDynamicRow, IRowOrColumn
{
}

/// <summary>
/// Separate and all its subclasses take the same branch; only Orientation decides row or column.
/// </summary>
class Separate : ExDynamicRow
{
}

class SeparateRow : Separate
{
}

class SeparateColumn : Separate
{
}

class SeparateCol : Separate
{
}

class Space : ExDynamicRow
{
}

/// <summary>
/// Has no branch of its own and goes through the generic Add with its first control.
/// </summary>
class Null : ExDynamicRow
{
}
