/*
 * Binding converter that shows a LocaleText's GetText result, yields an empty string for any other
 * value, and passes values back unchanged.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;

namespace ExtendedXeto;

class LocaleTextConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		return (value as LocaleText)?.GetText() ?? String.Empty;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		return value;
	}
}
