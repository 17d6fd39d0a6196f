/*
 * Shared wizard enums, DWDBWay and DatabaseType (SQL Server or Oracle), plus a HasRunning struct
 * whose only member is a static IsInitializing flag, a single value for the whole process.
 */
using bms.Common.Component;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module
{
    public enum DWDBWay
    {
        New,
        Existing,
        GenerateScripte
    }

    public enum DatabaseType
    {
        MSSQLSERVER,
        Oracle
    }

    #region concurrent synchronization

    public struct HasRunning
    {
        public static bool IsInitializing;
    }
    #endregion
}
