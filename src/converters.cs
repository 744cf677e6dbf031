/*
 * WPF binding converters turn bound values into a Rect or a Visibility. RectConverter builds a
 * Rect at the origin from a width and a height. The two visibility converters share
 * VisibilityConverter's static helpers. ObjectToBool reduces a value to true or false, and
 * InvertBoolIfParamSaysSo may flip it based on the converter parameter. They differ only in the
 * value used for false: Collapsed or Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CommonCS
{
    public class RectConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        // http://www.codeproject.com/Articles/300553/Various-Binding-Converters-for-a-Deep-Zoom-Present for how to do converters

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var r = new Rect(0, 0, 0, 0);

            // Both values must be boxed doubles. Boxed ints or other types leave the empty rect,
            // while {200.0, 100.0} gives a 200x100 rect at (0,0).
            if (values != null && values.Length == 2 && values[0] != null && values[1] != null && values[0] is double && values[1] is double)
            {
                r.Width = (double)values[0];
                r.Height = (double)values[1];
            }

            return r;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class VisibilityConverter : IValueConverter
    {
        // Visible or Collapsed; the converter parameter "reversed" or "inverted" inverts the result

        public static bool ObjectToBool(object o)
        {
            if (o == null) return false;

            // A boxed value matches only its exact type here, so a boxed float or long falls
            // through every check and yields false.
            bool? enabled = o as bool?;
            if (enabled != null) return enabled.Value;

            // Any non-empty string counts as true, including "false" or "0".
            string s = o as string;
            if (s != null) return !string.IsNullOrEmpty(s);

            int? i = o as int?;
            if (i != null) return i.Value != 0;

            double? d = o as double?;
            if (d != null) return d.Value != 0;

            Visibility? vis = o as Visibility?;
            if (vis != null) return vis.Value == Visibility.Visible;

            return false;
        }

        // If parameter is the word "reversed" or "inverted"
        // reverse the visibility.
        public static bool InvertBoolIfParamSaysSo(bool b, object param)
        {
            var s = param as string;

            if (s != null)
            {
                // Lowercasing makes the match case-insensitive, so "Inverted" also flips. Any
                // other string or a non-string parameter leaves b unchanged.
                s = s.ToLower();
                if ( s == "reversed" || s == "inverted")
                    return !b;                              
            }

            return b;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InvertBoolIfParamSaysSo(ObjectToBool(value), parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class VisibilityConverterHide : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden keeps the element's layout space, while Collapsed in VisibilityConverter
            // gives that space up.
            return VisibilityConverter.InvertBoolIfParamSaysSo(VisibilityConverter.ObjectToBool(value), parameter) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
