/*
 * A one-way WPF binding converter that picks one of two brushes named in the converter parameter:
 * the first for a missing value, the second otherwise. Enum values count as missing when their
 * integer value is -1, as eMountType.NotSelected is.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Brarania.BusinessLayerEntities
{
    public class IsNullToBrushConverter : IValueConverter
    {
        private static BrushConverter converter = new BrushConverter();

        /// <summary>
        /// With parameter Red,Green, null or an enum at -1 gives the Red brush at index 0, and any
        /// other value gives the Green brush at index 1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int boolToInt = 0;
            if (value is Enum)
            {
                boolToInt = (int)value == -1 ? 0 : 1;
            }
            else
            {
                boolToInt = value == null ? 0 : 1;
            }

            Brush[] brushes = GetBrushParameters(parameter);
            return brushes[boolToInt];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Throws ArgumentException when the parameter is not a string, does not split into exactly
        /// two names on commas, or a name cannot be parsed as a color.
        /// </summary>
        private static Brush[] GetBrushParameters(object parameter)
        {
            string colorPair = parameter as string;
            if (colorPair == null)
                throw new ArgumentException("Required converter parameter not defined.");

            string[] colors = colorPair.Split(',');
            if (colors.Length != 2)
                throw new ArgumentException(String.Format("Converter parameter needs to contain two comma separated color names, was '{0}'.", colorPair));
            try
            {
                return new[] { 
                    converter.ConvertFromString(colors[0]) as Brush,
                    converter.ConvertFromString(colors[1]) as Brush
                };
            }
            catch
            {
                throw new ArgumentException(String.Format("Invalid converter parameter defined '{0}'. Could not be parsed as color.", colorPair));
            }
        }
    }
}
