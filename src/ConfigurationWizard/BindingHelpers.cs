/*
 * Lets a WPF PasswordBox take part in two-way data binding through attached properties, and
 * supplies two value converters for the wizard screens. Setting BindPassword to true subscribes
 * HandlePasswordChanged, which copies each typed password into BoundPassword while the
 * UpdatingPassword flag is raised. A change to BoundPassword coming from the binding source is
 * written into the box only when that flag is clear, so text the box itself produced is not
 * assigned back to it. The converters map a WorkState to an image pack URI and a DWDBWay to a
 * Visibility.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using bms.Common.Component;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Security.Principal;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    public static class PasswordBoxAssistant
    {
        /// <summary>
        /// Defaults to an empty string; its change callback is what carries a value from the
        /// binding source into the PasswordBox.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
            DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant), new FrameworkPropertyMetadata(string.Empty, OnBoundPasswordChanged));

        /// <summary>
        /// Defaults to false; turning it on or off adds or removes the PasswordChanged handler, so
        /// it must be true before typed text reaches BoundPassword.
        /// </summary>
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached(
          "BindPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// Private flag that is true only while HandlePasswordChanged runs, marking that
        /// BoundPassword is being set from the box rather than from the source.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
            DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant));

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            // only handle this event when the property is attached to a PasswordBox
            // and when the BindPassword attached property has been set to true
            if (d == null || !GetBindPassword(d))
            {
                return;
            }

            // avoid recursive updating by ignoring the box's changed event
            box.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string)e.NewValue;

            // When the change came from HandlePasswordChanged, the box already holds this text, so
            // it is not assigned a second time.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }

            // Because the handler was removed around the assignment, the PasswordChanged event
            // raised by setting Password does not feed the value back into BoundPassword.
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // when the BindPassword attached property is set on a PasswordBox,
            // start listening to its PasswordChanged event

            PasswordBox box = dp as PasswordBox;

            if (box == null)
            {
                return;
            }

            // Removing on the old value and adding on the new keeps one subscription: true to true
            // removes and then adds again, and false to true only adds.
            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password
            SetUpdatingPassword(box, true);
            // push the new password into the BoundPassword property

            SetBoundPassword(box, box.Password);
            // Clearing the flag lets later changes from the binding source update the box again.
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }

    /// <summary>
    /// Maps a WorkState to the pack URI of a status image in the application's Images folder;
    /// Waiting and any state without its own case share the wait icon.
    /// </summary>
    public class InstallTypeToImagePathConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a WorkState, and nothing
            // here catches it.
            WorkState state = (WorkState)value;
            switch (state)
            {
                case WorkState.Running:
                    return "pack://application:,,,/Configure User Console;component/Images/loading.gif";
                case WorkState.Warning:
                    return "pack://application:,,,/Configure User Console;component/Images/iconWarning.png";
                case WorkState.Finished_SUCCESS:
                    return "pack://application:,,,/Configure User Console;component/Images/iconCheck.png";
                case WorkState.Waiting:
                    return "pack://application:,,,/Configure User Console;component/Images/iconWait.png";
                default:
                    return "pack://application:,,,/Configure User Console;component/Images/iconWait.png";
            }
        }

        /// <summary>
        /// No reverse mapping is done; the converter parameter is handed back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            return parameter;
        }

        #endregion IValueConverter Members
    }

    /// <summary>
    /// Chooses a button's visibility from a DWDBWay value and a "true" or other parameter, with an
    /// override for the publish step.
    /// </summary>
    public class TestButtonVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            try
            {
                // While the wizard is on the PublishDB step the button is visible, whatever the
                // bound value or parameter.
                if (NormalizeBIWizard.GetInstance().CurrentStep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
                    return Visibility.Visible;
                DWDBWay way = (DWDBWay)value;
                // A parameter of "true" (case and surrounding spaces ignored) hides the button for
                // GenerateScripte and shows it otherwise; any other parameter inverts that, e.g.
                // "false" with GenerateScripte gives Visible.
                if (parameter.ToString().Trim().ToLower() == "true")
                {
                    if (way == DWDBWay.GenerateScripte)
                        return Visibility.Hidden;
                    else
                        return Visibility.Visible;
                }
                else
                {
                    if (way == DWDBWay.GenerateScripte)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
            }
            catch
            {
                // Any exception, such as a null parameter or a value that is not a DWDBWay, falls
                // back to Visible.
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            return parameter;
        }

        #endregion IValueConverter Members
    }
}
