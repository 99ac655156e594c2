using System.Globalization;

namespace kz.dalvovik.dalvovik.Converters;

public class IsKeyNotNullConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class IsKeyNullConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class NotConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
}

// The balance is shown in a circle 140 wide: a digit is about 0.6 of the font size, so the size
// shrinks with the number of characters to keep the number within about 120.
public class BalanceFontSizeConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
		Math.Min(60.0, 200.0 / (value?.ToString().Length ?? 1));

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
