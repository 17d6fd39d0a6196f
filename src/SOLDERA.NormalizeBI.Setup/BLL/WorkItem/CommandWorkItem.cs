/*
 * One installer step that launches a configured service program. DoWork expands the path, joins
 * the arguments built by Argument, applies the service logon if one is set, starts the process and
 * reports its id in RunningMessage.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL.WorkItem
{
    /// <summary>
    /// Starts a command's program (environment variables expanded) with its parameters as
    /// arguments ("key" or "key=value"), under the service's logon account when one is set. The
    /// step succeeds when the process starts.
    /// </summary>
    public class CommandWorkItem : WorkItemBase
    {
        private readonly Command command;
        private readonly NBIService service;

        public CommandWorkItem(int index, Command command, NBIService service)
            : base(index)
        {
            this.command = command;
            this.service = service;
            Name = command.Name;
            Message = command.Name;
            RunningMessage = "";
        }

        protected internal override void DoWork()
        {
            // A null FileName becomes empty, which makes Process.Start throw, so the step fails.
            string fileName = Environment.ExpandEnvironmentVariables(command.FileName ?? "");
            RunningMessage = "Starting " + fileName;
            ProcessStartInfo start = new ProcessStartInfo(fileName, string.Join(" ", command.Parameters.Select(Argument)));
            // ProcessStartInfo requires this when UserName is set.
            start.UseShellExecute = false;
            if (!string.IsNullOrWhiteSpace(service.LogonName))
            {
                // Example: CORP\svc gives domain CORP and user svc, and svc alone gives no domain.
                // Because of the limit of 2, a\b\c gives domain a and user b\c.
                string[] account = service.LogonName.Split(new[] { '\\' }, 2);
                start.UserName = account[account.Length - 1];
                start.Domain = account.Length == 2 ? account[0] : null;
                start.Password = new SecureString();
                foreach (char c in service.LogonPassword ?? "")
                    start.Password.AppendChar(c);
            }
            // Disposing frees only this process handle. The program keeps running and is not
            // waited for.
            using (Process process = Process.Start(start))
            {
                RunningMessage = string.Format("Started {0} (process {1})", fileName, process.Id);
            }
        }

        private static string Argument(ValueItem parameter)
        {
            // Example: key -Xmx512m with an empty value gives -Xmx512m. Key -Dhome with value
            // %ProgramFiles%\app gives -Dhome= plus the expanded path, quoted if it contains a
            // space.
            string argument = Environment.ExpandEnvironmentVariables(string.IsNullOrEmpty(parameter.Value) ? parameter.Key : parameter.Key + "=" + parameter.Value);
            return argument.Contains(" ") ? "\"" + argument + "\"" : argument;
        }
    }
}
