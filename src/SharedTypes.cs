/*
 * Declares a parameterless delegate that returns bool, and the MessageBoxType enum passed to the
 * Message dialog. MainWindow uses YesNo for its close and save prompts and proceeds only when
 * DialogResult is true.
 */
using System.Windows;
using bms.Common.Component;
using SOLDERA.NormalizeBI.ConfigurationWizard;
using SOLDERALog;
using System.Windows.Resources;
using SOLDERA.NormalizeBI.Setup.BLL;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using SOLDERA.NormalizeBI.ConfigurationWizard.Properties;
using System.Security.Principal;

namespace SOLDERA.NormalizeBI
{
    public delegate bool MyDelegate();
}

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{ 
    public enum MessageBoxType
    {
        YesNo,
        OK,
        Help,
        Retry,
        Copy
    }
     

}
