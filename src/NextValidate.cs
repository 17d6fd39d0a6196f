using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERALog;
using SOLDERA.NormalizeBI.ConfigurationWizard;

namespace SOLDERA.NormalizeBI
{
    /// <summary>
    /// tree class for validate the controls of a page
    /// </summary>
    internal class NextValidate
    {
        /// <summary>
        /// current page
        /// </summary>
        private MyControls currentPage;


        /// <summary>
        /// get the current page info
        /// </summary>
        /// <param name="node">node of control</param>
        /// <returns>if the controll content is invalide, return false</returns>
        /// <remarks>
        /// the controls of the page are visited recursively.
        /// this page will not pass the validation unless all of them pass.
        /// fox example if there are four text boxes on this page you can only reach the next step when all of them are pass
        /// the valiate. 
        /// 
        /// by the way if you want to this class validate your controlle correctlly. 
        /// you must put these rules as a binding in the control.
        /// </remarks>
        public static bool IsValid(DependencyObject node)
        {
            // check Validation property
            if (node != null)
            {

                // When a node carries an error, its children are not checked; the first error
                // found in tree order decides the result.
                if (Validation.GetHasError(node))
                {
                    if (node is IInputElement)
                    {
                        try
                        {
                            // A TextBox that is hidden or collapsed is treated as valid even when
                            // it has an error, so fields the user cannot see do not block the
                            // page.
                            if (node.GetType() == typeof(TextBox) && ((TextBox)node).Visibility != Visibility.Visible)
                            {
                                return true;
                            }
                        }
                        catch { }
                        // Focus moves to the failing input element so the user is taken to the
                        // field to correct.
                        Keyboard.Focus((IInputElement)node);

                    }
                    try
                    {
                        // The first error of the node is published to the wizard instance for
                        // display.
                        ValidationError error = GetTextBoxError(node);
                        if (error != null)
                            NormalizeBIWizard.GetInstance().ValidationError = error;
                    }
                    catch { }
                    return false;
                }
            }
            //navigate to the childrend to find if this control has itself children
            foreach (object obj in LogicalTreeHelper.GetChildren(node))
            {
                if (obj is DependencyObject)
                {
                    // Children are visited depth first, and the first invalid child stops the
                    // scan.
                    if (!IsValid((DependencyObject)obj))
                    {
                        try
                        {
                            // The node here is the parent; when it is a TextBox that is not
                            // visible, a failing child does not make the page fail.
                            if (node.GetType() == typeof(TextBox) && ((TextBox)node).Visibility != Visibility.Visible)
                            {
                                return true;
                            }
                        }
                        catch { }
                        try
                        {
                            // The error is taken from the failing child, not the parent, so the
                            // message shown comes from the element that holds it.
                            ValidationError error = GetTextBoxError((DependencyObject)obj);
                            if (error != null)
                                NormalizeBIWizard.GetInstance().ValidationError = error;
                        }
                        catch { }
                        return false;
                    }
                }
            }


            
            // A null node skips the own-error check; it also reaches GetChildren.
            return true;
        }

        /// <summary>
        /// context object of the current page
        /// </summary>
        public MyControls step
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        /// <summary>
        /// this is to get the main textv
        /// </summary>
        /// <param name="o"> object of the main control</param>
        /// <returns>the error of main control</returns>
        public static ValidationError GetTextBoxError(DependencyObject o)
        {
            ValidationError validationError = null;

            if (Validation.GetHasError(o))
            {
                // Only the first error is returned, even when the element has several.
                validationError = Validation.GetErrors(o)[0];
            }

            return validationError;
        }

    }

}
