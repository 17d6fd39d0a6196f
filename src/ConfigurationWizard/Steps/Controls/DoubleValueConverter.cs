/*
 * Converts a double to text for a WPF binding and text back to a double, returning "0" or 0 when a
 * conversion throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    [ValueConversion(typeof(double), typeof(string))]
	public class DoubleValueConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value makes ToString throw, so the catch returns "0".
                return value.ToString();
            }
            catch (Exception ex)
            {
                return "0";

            }
        }

		public object ConvertBack(object value, Type targetType, object parameter,
								  System.Globalization.CultureInfo culture)
		{
			try
            {
                // A null, non-string or non-numeric value ends in the catch and becomes 0.
                return double.Parse((string)value);
            }
			catch (Exception ex)
			{
                return 0d;
			}
		}
	}
}
