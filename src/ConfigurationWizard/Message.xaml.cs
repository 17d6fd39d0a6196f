/*
 * Shows a wizard dialog with a title and a message in a rich text box, with the buttons chosen by
 * MessageBoxType. The constructor sizes the window, sets up the buttons and stores the message in
 * the wizard singleton's HelpContent. It then renders the message through SetRTText. When the
 * singleton's NeedShowLogPath flag is set, ShowLogfile replaces that content with the message plus
 * a clickable log file path. The button handlers set DialogResult, which closes a window shown
 * with ShowDialog, and the empty catches absorb the exception WPF raises otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Xml;
using System.Windows.Markup;
using System.Diagnostics;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using Microsoft.Windows.Shell;
using SOLDERALog;
using SOLDERA.NormalizeBI.Setup.BLL;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
public partial class Message : Window
{
    private MessageBoxType type;
    /// <summary>
    /// Serves both as the link text shown under the message and as the file opened when that link
    /// is clicked.
    /// </summary>
    private string path = NormalizeBIBLL.GetInstallPath() + @"\Log\setup.log";
    public Message(string title, string message
        , MessageBoxType type)
    {
        InitializeComponent();

        // Help gets a larger 466 by 400 window; every other type gets 200 by 300.
        if (type == MessageBoxType.Help)
        {
           this.Height = 466;
           this.Width = 400;
        }
        else
        {
            this.Height = 200;
            this.Width = 300;
        }

        this.type = type;
        // The owner must be set for CenterOwner to place the dialog over the main window.
        this.Owner = Application.Current.MainWindow;
        this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
       
        // Only these three types get a Yes/No pair and hide the close button; all other types,
        // Help included, show only the close button.
        if (type == MessageBoxType.YesNo 
            || type == MessageBoxType.Copy
            || type == MessageBoxType.Retry)
        {
            btnYes.Visibility = System.Windows.Visibility.Visible;
            btnNo.Visibility = System.Windows.Visibility.Visible;
            btnClosePopup.Visibility = System.Windows.Visibility.Hidden;

            if (type == MessageBoxType.Copy)
            {
                // Copy only relabels and widens the Yes button; clicking it takes the ordinary Yes
                // path and returns true.
                this.btnYes.Content = Common.GetValueFromXAML("Copy_to_Cliboard");
                this.btnYes.Width = 160;
                this.btnNo.Content = Common.GetValueFromXAML("Cancel");
            }

            if (type == MessageBoxType.Retry)
            {
                this.btnYes.Content = Common.GetValueFromXAML("Retry");
                this.btnNo.Content = Common.GetValueFromXAML("Abort");
            }
        }
        else
        {
            btnYes.Visibility = System.Windows.Visibility.Hidden;
            btnNo.Visibility = System.Windows.Visibility.Hidden;
            btnClosePopup.Visibility = System.Windows.Visibility.Visible;
        }

        Title.Text = title;
        // This has to happen before SetRTText, because its XAML branch reads the message back from
        // HelpContent, not from its parameter.
        NormalizeBIWizard.GetInstance().HelpContent = message;
        SetRTText(message);
        if (NormalizeBIWizard.GetInstance().NeedShowLogPath)
        {
            ShowLogfile(message);
        }
    }

    /// <summary>
    /// This constructor skips sizing and button setup, so the XAML defaults apply, and the type
    /// field is never assigned.
    /// </summary>
    public Message(string title, string message)
    {
        Owner = Application.Current.MainWindow;
        InitializeComponent();
        Title.Text = title;
        NormalizeBIWizard.GetInstance().HelpContent = message;
        SetRTText(message);
        if (NormalizeBIWizard.GetInstance().NeedShowLogPath)
        {
            ShowLogfile(message);
        }
    }

    /// <summary>
    /// Fill up RichTextBox content using the string message given.
    /// </summary>
    /// <param name="message">The message that will be display in the RichTextBox</param>
    private void SetRTText(string message)
    {
        // The marker is the four literal characters backslash, r, backslash, n, not a CR/LF pair;
        // the split skips exactly that length.
        string specStr = "\\r\\n";
        // A message containing the marker is shown as plain text; any other message is parsed as a
        // XAML FlowDocument, and XamlReader.Load throws if it is not one.
        if (message.Contains(specStr))
        {
            List<string> splitStr = new List<string>();
            string toSplitMessage = message;
            while (toSplitMessage.Contains(specStr))
            {
                // Each segment before a marker is kept trimmed unless blank; e.g. "A", marker,
                // marker, " B" gives "A", skips the empty middle segment, and the trimmed
                // remainder gives "B".
                string beforestr = toSplitMessage.Substring(0, toSplitMessage.IndexOf(specStr));
                if (!string.IsNullOrWhiteSpace(beforestr))
                    splitStr.Add(beforestr.Trim());

                toSplitMessage = toSplitMessage.Substring(toSplitMessage.IndexOf(specStr) + specStr.Length);
            }

            if (!string.IsNullOrWhiteSpace(toSplitMessage))
                splitStr.Add(toSplitMessage.Trim());

            Content.Document.Blocks.Clear();
            FlowDocument articleFlowDocument = new FlowDocument();
            // If every segment is blank, the box is left with an empty document.
            if (splitStr.Count > 0)
            {
                Paragraph paragraph = new Paragraph();
                foreach (string str in splitStr)
                {
                    // All segments go into one paragraph, each ending in a real CR/LF.
                    paragraph.Inlines.Add(new Run(str + "\r\n"));
                }
                articleFlowDocument.Blocks.Add(paragraph);
            }

            Content.Document = articleFlowDocument;
        }
        else
        {

            StringReader sr = new StringReader(NormalizeBIWizard.GetInstance().HelpContent);
            XmlReader xr = XmlReader.Create(sr);

            FlowDocument fd = (FlowDocument)XamlReader.Load(xr);

            this.Content.Document = fd;
        }
    }

    private void ShowLogfile(string message)
    {
        // These first two steps are overwritten when fd is assigned at the end of this method.
        this.Content.Document.Blocks.Clear();
        this.Content.Document = new FlowDocument(new Paragraph(new Run(message)));

        FlowDocument fd = new FlowDocument();
        Paragraph paragraph = new Paragraph();
        Run run = new Run(message);

        Run run0 = new Run("\r\n");
        // The lead-in sentence is added only when the message does not already mention the log
        // file; otherwise just a line break separates the message from the path.
        if(!message.Contains("log file for details"))
            run0 = new Run("\r\nPlease check the log file for details:\r\n");

        Run run1 = new Run(path);
        // Only the path run reacts to clicks and looks like a link.
        run1.MouseLeftButtonDown += new MouseButtonEventHandler(r_MouseLeftButtonDown);
        run1.TextDecorations = TextDecorations.Underline;
        run1.Cursor = Cursors.Hand;

        paragraph.Inlines.Add(run);
        paragraph.Inlines.Add(run0);
        paragraph.Inlines.Add(run1);
        fd.Blocks.Add(paragraph);

        this.Content.Document = fd;     
    }

    private void r_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // A missing log file is only written to the setup log; the user sees no message.
        if(File.Exists(path))
        {
             try
             {
                 Process.Start("Notepad.exe", path);
             }
             catch(Exception ee)
             {
                 MessageBox.Show(ee.Message, Common.GetWizardTitle());
             }
        }
        else
        {
            SOLDERALogger.SETUP.Error(I18N.Resource.Message_r_MouseLeftButtonDown_Can_not_find_log_file_ + path);
        }
    }
    #region Title bar command

    private void _OnCloseWindowCommand(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            // If the window is not modal, setting DialogResult throws and is ignored, and
            // CloseWindow still closes it.
            DialogResult = false;            
        }
        catch (Exception)
        {
            
           
        }
        Window wnd = Window.GetWindow(this);
        Microsoft.Windows.Shell.SystemCommands.CloseWindow(wnd);
    }

    private void _OnMinWindowCommand(object sender, ExecutedRoutedEventArgs e)
    {
        Window wnd = Window.GetWindow(this);
        Microsoft.Windows.Shell.SystemCommands.MinimizeWindow(wnd);
    }
    #endregion

    /// <summary>
    /// Click "Close" button close the message dialog. but still do the next step.
    /// </summary>
    private void btnClosePopup_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Close reports true, so the caller goes on to its next step.
            DialogResult = true;
        }
        catch { }

        this.Close();
       
    }
    /// <summary>
    /// Click "No" button close the message dialog, return false.
    /// </summary>
    private void btnNo_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // No does not call Close; it relies on DialogResult closing the modal window.
            DialogResult = false;
        }
        catch { }
    }
    /// <summary>
    /// Click "Yes" button close the message dialog, return true.
    /// </summary>
    private void btnYes_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // For Retry, Yes closes the window without setting DialogResult.
            if (type == MessageBoxType.Retry)
            {
                SOLDERALogger.SETUP.Debug("UI: choose continue,call Resume()");
                this.Close();
            }
            else
                DialogResult = true;
        }
        catch { }
    }



}
}
