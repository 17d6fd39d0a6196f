using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows;

namespace bms.Common.Util
{
    /// <summary>
    /// Conversion of stored text values.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// The text converted to T; default(T) for null or empty text.
        /// </summary>
        public static T GetObjTranNull<T>(string s)
        {
            if (string.IsNullOrEmpty(s))
                return default(T);
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, s);
        }
    }

    /// <summary>
    /// Decoding of stored secrets.
    /// </summary>
    public static class EncryptUtil
    {
        /// <summary>
        /// The UTF-8 text of a Base64 value; any other value comes back unchanged. Never throws.
        /// </summary>
        public static string SafeDecode(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            try
            {
                return new UTF8Encoding(false, true).GetString(Convert.FromBase64String(s));
            }
            catch (Exception)
            {
                return s;
            }
        }
    }

    /// <summary>
    /// Shows an error with its exception.
    /// </summary>
    public static class ExceptionBox
    {
        public static void Show(string message, string title, Exception ex)
        {
            MessageBox.Show(message + Environment.NewLine + Environment.NewLine + ex, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
