/*
 * Wraps a DBConnectionBase held in CurrentDB as the bindable model for a database-connection
 * wizard page, and forwards most properties to it, casting to DBConnectionSQLServer or
 * DBConnectionOracle where a setting exists only for one type. The IDataErrorInfo indexer
 * validates one property, then runs CheckAll over the whole page and writes the result into the
 * wizard singleton's NextEnable flag. Credentials for Windows and SQL authentication are cached
 * separately, so flipping IsWin restores the pair for the new mode. For the connection named
 * "NDW_User", the Host, Port, SID, service and IsSID setters also copy their values into the
 * wizard's NormalizeDWDBADB connection.
 */
using bms.Common.Model;
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;


namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module
{
    /// <summary>
    /// Database Connect wizard page,property DataContext
    /// </summary>
    public class DBConnect : PropertyChangedBase, IDataErrorInfo,ICloneable
    {
        /// <summary>
        /// Backing connection for every forwarding property. Type-specific properties cast it, so
        /// they throw InvalidCastException when its runtime type is a different subclass or the
        /// plain DBConnectionBase the constructor creates for a null argument.
        /// </summary>
        public DBConnectionBase CurrentDB;
        /// <summary>
        /// Password confirmation entries are kept only here, never in CurrentDB, and are compared
        /// with Password by CheckPasswordConfirm.
        /// </summary>
        string dbPasswordSConfirm;
        string dbPasswordWConfirm;
        string dbPasswordConfirm;
        /// <summary>
        /// Per-mode credential caches: the W pair holds Windows-authentication values and the S
        /// pair holds SQL-authentication values, and IsWin copies one pair back into User and
        /// Password when the mode changes.
        /// </summary>
        string userW;
        string passwordW;
        string userS;
        string passwordS;

        /// <summary>
        /// IDataErrorInfo object-level error. The methods below declare local variables with the
        /// same name, which shadow this property, so nothing in this class assigns it.
        /// </summary>
        public String Error
        {
            get; set;
        }


        /// <summary>
        /// Builds the copy through the (DBConnectionBase, string) constructor with an empty
        /// connection and the current Name. It then walks the fields by reflection. GetFields()
        /// with no binding flags returns only public fields, so here the loop reaches CurrentDB,
        /// and the private caches keep whatever the constructor set.
        /// </summary>
        public Object Clone()
        {
            Object CloneObject = Activator.CreateInstance(this.GetType(), new Object[]
            {
                new DBConnectionBase(), this.Name
            });
            // The index i pairs each source field with the copy's field in the same position; both
            // arrays come from the same runtime type, so the positions match.
            FieldInfo[] cloneObjectFieldInfo = CloneObject.GetType().GetFields();
            int i = 0;

            foreach (FieldInfo fieldInfo in this.GetType().GetFields())
            {
                //Clone
                Type bCloneType = fieldInfo.FieldType.GetInterface("ICloneable", true);
                // A field whose type implements ICloneable gets a clone of its value; any other
                // field gets the same reference copied across.
                if (bCloneType != null)
                {
                    ICloneable cloneable = (ICloneable)fieldInfo.GetValue(this);
                    cloneObjectFieldInfo[i].SetValue(CloneObject, cloneable.Clone());
                }
                else
                {
                    cloneObjectFieldInfo[i].SetValue(CloneObject, fieldInfo.GetValue(this));
                }

                //Enumerable
                Type bIEnumerableType = fieldInfo.FieldType.GetInterface("IEnumerable", true);
                // Second pass for collection fields: after the field has been copied, each
                // ICloneable element is replaced with a clone inside the collection that the
                // copy's field now references.
                if (bIEnumerableType != null)
                {
                    IEnumerable thisList = (IEnumerable)fieldInfo.GetValue(this);

                    Type bIListType = cloneObjectFieldInfo[i].FieldType.GetInterface("IList", true);
                    Type bIDictionaryType = cloneObjectFieldInfo[i].FieldType.GetInterface("IDictionary", true);

                    int j = 0;
                    // Lists are rebuilt by position: element j of the source list replaces slot j
                    // of the copy's list. Elements that cannot be cloned keep the value already in
                    // that slot.
                    if (bIListType != null)
                    {
                        IList cloneObjectList = (IList)cloneObjectFieldInfo[i].GetValue(CloneObject);
                        foreach (var item in thisList)
                        {
                            bCloneType = item.GetType().GetInterface("ICloneable", true);
                            if (bCloneType != null)
                            {
                                ICloneable cloneable = (ICloneable)item;
                                cloneObjectList[j] = cloneable.Clone();
                            }
                            j++;
                        }
                    }
                    else if (bIDictionaryType != null)
                    {
                        IDictionary cloneObjectDic = (IDictionary)cloneObjectFieldInfo[i].GetValue(CloneObject);
                        j = 0;
                        // Dictionaries are rebuilt by key: each value that implements ICloneable
                        // is replaced under the same key with a clone of itself.
                        foreach (DictionaryEntry item in thisList)
                        {
                            bCloneType = item.Value.GetType().GetInterface("ICloneable", true);
                            if (bCloneType != null)
                            {
                                ICloneable cloneable = (ICloneable)item.Value;
                                cloneObjectDic[item.Key] = cloneable.Clone();
                            }
                            j++;
                        }
                    }
                }
                i++;
            }
            return CloneObject;
        }

        /// <summary>
        /// Port check, applied only to Oracle connections; for any other type it returns null. A
        /// null Port turns into an empty string and gives NullWarning. A value that does not fit in
        /// an int gives the numeric-port message. Otherwise the port must be within 1024..49151
        /// inclusive: 1521 passes, 80 and 50000 fail.
        /// </summary>
        string CheckPort()
        {
            string Error = null;
            if (this.ConnectionType == ConnectionType.Oracle)
            {
                int PortInt;
                if (string.IsNullOrWhiteSpace(Port.ToString()))
                    Error = Common.GetValueFromXAML("NullWarning");
                else if (!int.TryParse(Port.ToString(), out PortInt))
                {
                    return Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_numericPORT_Validating_You_must_enter_a_port_number_");
                }
                else if ((Port > 49151) || (Port < 1024))
                {
                    return string.Format(Common.GetValueFromXAML("overmaxnumber"), 5);
                }
            }
            return Error;
        }


        /// <summary>
        /// Returns "" when the wizard uses an existing DW database, because no confirmation is
        /// needed then. Returns null when the confirmation equals Password. Otherwise it returns an
        /// error message.
        /// </summary>
        string CheckPasswordConfirm(string password)
        {
            string Error = null;
            
            if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.Existing)
                return "";

            if (this.Password != password)
            {
                // A blank Password with a blank confirmation gives NullWarning only when the
                // wizard is creating a new DW database and its NormalizeDWDB uses Oracle or SQL
                // Server without Windows authentication. Every other mismatch gets the "confirm
                // your password" message. Example: Password "" and confirmation null differ, so on
                // a new Oracle DW this returns NullWarning.
                if (string.IsNullOrWhiteSpace(this.Password))
                {
                    if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.New
                        && (
                        (NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.SQLServer && !NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin)
                        || NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.Oracle)
                        && string.IsNullOrWhiteSpace(password))
                    {
                        Error = Common.GetValueFromXAML("NullWarning");
                    }
                    else
                    {
                        Error = Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                    }
                }
                else
                {
                    Error = Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                }
            }

            return Error;
        }




        /// <summary>
        /// Per-property validation for data binding. Each name must have its own case, because any
        /// name not listed throws ArgumentException. Reading a property also updates the wizard's
        /// NextEnable, so the field validated last decides the button state.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string Error = null;
                switch (property)
                {
                    case "Port":
                        Error = CheckPort();
                        break;
                    case "Sid_Name":
                        // Exactly one of SID and service name is required, chosen by IsSID. IsSID
                        // casts to DBConnectionOracle, so these cases need an Oracle connection.
                        if (this.IsSID && string.IsNullOrWhiteSpace(this.Sid_Name))
                            Error = Common.GetValueFromXAML("NullWarning");
                        break;
                    
                    case "Service_Name":
                        if (!this.IsSID && string.IsNullOrWhiteSpace(this.Service_Name))
                            Error = Common.GetValueFromXAML("NullWarning");
                        break;
                    
                    case "Host":
                        if (string.IsNullOrWhiteSpace(this.Host))
                            Error = Common.GetValueFromXAML("NullWarning");
                        break;

                    case "Catalog":
                        if (string.IsNullOrWhiteSpace(this.Catalog))
                        {
                            Error = Common.GetValueFromXAML("NullWarning");
                        }
                        break;

                    case "User":
                        if (string.IsNullOrWhiteSpace(this.User))
                        {
                            Error = Common.GetValueFromXAML("NullWarning");
                        }
                        else
                        {
                            // When a new DW database is being created, a blank PublishDB.User on
                            // the wizard is reported against this field even if User itself is
                            // filled. Any exception from that lookup is ignored, and the sysadmin
                            // check runs instead.
                            try
                            {
                                if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.New && string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().PublishDB.User))
                                {
                                    Error = Common.GetValueFromXAML("NullWarning");
                                    break;
                                }
                            }
                            catch { }


                            // The NDW_User account may not be a built-in administrator. Names are
                            // compared after Trim and ToLower, so " SA " or "System" is rejected:
                            // sys and system for Oracle, sa for any other type.
                            if (this.Name == "NDW_User")
                            {
                                if (this.ConnectionType == ConnectionType.Oracle)
                                {
                                    if (this.User.Trim().ToLower() == "sys" || this.User.Trim().ToLower() == "system")
                                    {
                                        Error = Common.GetValueFromXAML("sysadminaccounts");
                                    }
                                }
                                else
                                {
                                    if (this.User.Trim().ToLower() == "sa")
                                    {
                                        Error = Common.GetValueFromXAML("sysadminaccounts");
                                    }
                                }
                            }
                        }
                        break;
                    case "Password":
                        if (string.IsNullOrWhiteSpace(this.Password))
                        {
                            Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                        }
                         else if (this.ConnectionType==ConnectionType.Oracle&&this.Password.Contains("\""))
                        {
                            Error=I18N.Resource.DBConnect_this_The_password_can_not_contain_double_quote_;
                        }
                        break;

                    

                    case "UserW":
                        // The Windows account fields are validated only for Windows authentication
                        // without UseCurrentUser. With short-circuit evaluation the second cast is
                        // reached only when IsWin is true.
                        if (!this.IsWin || ((DBConnectionSQLServer)this.CurrentDB).UseCurrentUser)
                        {
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(this.UserW))
                                Error = Common.GetValueFromXAML("NullWarning");
                            else
                            {
                                // The account must look like DOMAIN\name: it needs a backslash,
                                // may not begin with ".\" and may not end with a backslash.
                                // "DOMAIN\bob" passes; ".\bob", "bob" and "DOMAIN\" fail.
                                if (this.UserW.StartsWith(".\\") || !this.UserW.Contains("\\")
                                    || this.UserW.EndsWith("\\"))
                                {
                                    Error = Common.GetValueFromXAML("notavaildwindowsntname");
                                }
                            }
                        }

                        break;

                    case "PasswordW":
                        if (!this.IsWin || ((DBConnectionSQLServer)this.CurrentDB).UseCurrentUser)
                        {
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(this.PasswordW))
                                Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                        }
                        break;

                    case "UserS":
                        // SQL-authentication user and password are required only when Windows
                        // authentication is off. For NDW_User, sa is rejected here as well.
                        if (this.IsWin)
                        {
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(this.UserS))
                                Error = Common.GetValueFromXAML("NullWarning");
                            else if (this.Name == "NDW_User")
                            {
                                if (this.UserS.Trim().ToLower() == "sa")
                                {
                                    Error = Common.GetValueFromXAML("sysadminaccounts");
                                    break;
                                }
                            }
                        }
                        break;

                    case "PasswordS":
                        if (this.IsWin)
                        {
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(this.PasswordS))
                                Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                        }
                        break;

                    // The three confirmation fields share one rule; each compares its own stored
                    // entry with the current Password.
                    case "DBPasswordSConfirm":
                        Error = CheckPasswordConfirm(this.DBPasswordSConfirm);
                        break;

                    case "DBPasswordWConfirm":
                        Error = CheckPasswordConfirm(this.DBPasswordWConfirm);
                        break;

                    case "DBPasswordConfirm":
                        Error = CheckPasswordConfirm(this.DBPasswordConfirm);
                        break;

                    default:
                        throw new ArgumentException("Unrecognized property: " + property);
                }

                // Next is enabled only when this property has no error and the whole-page check in
                // CheckAll also returns blank.
                if (string.IsNullOrWhiteSpace(Error))
                {
                    if (string.IsNullOrWhiteSpace(this.CheckAll()))
                    {
                        NormalizeBIWizard.GetInstance().NextEnable = true;
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().NextEnable = false;
                    }
                }
                else
                    NormalizeBIWizard.GetInstance().NextEnable = false;

                return Error;
            }
        }

        
        /// <summary>
        /// check every external interface setting information
        /// </summary>
        /// <returns>error message</returns>
        string CheckAll()
        {
            // Runs the page-wide checks in a fixed order and returns the first error it finds, or
            // "" when every check passes. The indexer relies on a blank result to enable Next.
            string Error = null;
            // Oracle checks come first: port, then SID or service name by IsSID, then the
            // DBPasswordConfirm entry for NDW_User.
            if (this.ConnectionType == ConnectionType.Oracle)
            {
                Error = CheckPort();

                if (!string.IsNullOrWhiteSpace(Error))
                    return Error;

               
              
                if (this.IsSID && string.IsNullOrWhiteSpace(this.Sid_Name))
                    Error = Common.GetValueFromXAML("NullWarning");
                if (!string.IsNullOrWhiteSpace(Error))
                    return Error;

                if (!this.IsSID && string.IsNullOrWhiteSpace(this.Service_Name))
                    Error = Common.GetValueFromXAML("NullWarning");
                if (!string.IsNullOrWhiteSpace(Error))
                    return Error;


                if (this.Name == "NDW_User")
                {
                    Error = CheckPasswordConfirm(this.DBPasswordConfirm);
                    if (!string.IsNullOrWhiteSpace(Error))
                        return Error;
                }

            }

            // Host is required for every connection type.
            if (string.IsNullOrWhiteSpace(this.Host))
                Error = Common.GetValueFromXAML("NullWarning");
            if (!string.IsNullOrWhiteSpace(Error))
                return Error;

            // SQL Server only. A blank Catalog error is held in Error and returned at the next
            // non-blank check inside or after this block.
            if (this.ConnectionType == ConnectionType.SQLServer)
            {
                if (string.IsNullOrWhiteSpace(this.Catalog))
                {
                    Error = Common.GetValueFromXAML("NullWarning");
                }

                if (((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication)
                {
                    // With Windows authentication and UseCurrentUser, this returns "" at once, and
                    // the User and Password checks below are skipped.
                    if (((DBConnectionSQLServer)this.CurrentDB).UseCurrentUser)
                        return "";
                    else
                    {
                        if (this.IsWin && string.IsNullOrWhiteSpace(this.UserW))
                            Error = Common.GetValueFromXAML("NullWarning");
                        if (!string.IsNullOrWhiteSpace(Error))
                            return Error;

                        if (this.IsWin && string.IsNullOrWhiteSpace(this.PasswordW))
                            Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                        if (!string.IsNullOrWhiteSpace(Error))
                            return Error;
                    }
                }
                else
                {
                    if (!this.IsWin && string.IsNullOrWhiteSpace(this.UserS))
                        Error = Common.GetValueFromXAML("NullWarning");
                    if (!string.IsNullOrWhiteSpace(Error))
                        return Error;

                    if (!this.IsWin && string.IsNullOrWhiteSpace(this.PasswordS))
                        Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                    if (!string.IsNullOrWhiteSpace(Error))
                        return Error;

                    // With SQL authentication, NDW_User must also match DBPasswordSConfirm unless
                    // the wizard uses an existing DW database.
                    if (this.Name == "NDW_User" && NormalizeBIWizard.GetInstance().DWDatabaseWay != DWDBWay.Existing)
                    {
                        Error = CheckPasswordConfirm(this.DBPasswordSConfirm);
                        if (!string.IsNullOrWhiteSpace(Error))
                            return Error;
                    }
                }

            }

            if (!string.IsNullOrWhiteSpace(Error))
                return Error;

            // User and Password are checked last for every type; a clean page returns "" instead
            // of null.
            if (string.IsNullOrWhiteSpace(this.User))
            {
                Error = Common.GetValueFromXAML("NullWarning");
            }
            if (!string.IsNullOrWhiteSpace(Error))
                return Error;

            if (string.IsNullOrWhiteSpace(this.Password))
                Error = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
            if (string.IsNullOrWhiteSpace(Error))
                return "";
            else
                return Error;
        }

        /// <summary>
        /// construct DBConnect object using dbConnection parameters
        /// </summary>
        /// <param name="DB"></param>
        /// <param name="Name"></param>
        public DBConnect(DBConnectionBase DB, string Name)
        {
            // A null argument gives an empty base connection and leaves Name unset, so properties
            // that cast CurrentDB will throw on this instance.
            if (DB == null)
            {
                CurrentDB = new DBConnectionBase();

            }
            else
            {
                this.CurrentDB = DB;
                // Name is assigned before the rest of setup, because the Port setter below checks
                // for "NDW_User" when mirroring its value.
                this.Name = Name;

                if (this.CurrentDB.ConnectionType == ConnectionType.SQLServer)
                {
                    // The NDW_DBA connection on SQL Server always has its catalog set to "Master".
                    if (this.CurrentDB.Name == "NDW_DBA")
                    {
                        ((DBConnectionSQLServer)this.CurrentDB).Catalog = "Master";
                    }

                    // A password already stored for NDW_User is copied into the confirmation entry
                    // for the active authentication mode, so a saved password counts as confirmed.
                    if (this.CurrentDB.Name == "NDW_User")
                    {
                        if (!string.IsNullOrWhiteSpace(this.CurrentDB.Password))
                        {
                            if (((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication)
                                this.DBPasswordWConfirm = this.Password;
                            else
                            {
                                this.DBPasswordSConfirm = this.Password;
                            }

                        }
                    }


                    
                    // Seeds only the cache for the active mode: Windows values come from
                    // ConnectAsUser and ConnectAsPassword, SQL values from User and Password. The
                    // other pair stays null until its setters run.
                    if (((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication)
                    {
                        this.userW = ((DBConnectionSQLServer)this.CurrentDB).ConnectAsUser;
                        this.passwordW = ((DBConnectionSQLServer)this.CurrentDB).ConnectAsPassword;
                    }
                    else
                    {
                        this.userS = this.CurrentDB.User;
                        this.passwordS = this.CurrentDB.Password;
                    }
                }
                else if (this.CurrentDB.ConnectionType == ConnectionType.Oracle)
                {
                    // The value goes through the Port setter, so for NDW_User it is also copied to
                    // the wizard's DBA connection and a change notification is raised.
                    Port = ((DBConnectionOracle)this.CurrentDB).Port;

                    if (!string.IsNullOrWhiteSpace(this.CurrentDB.Password))
                    {
                        this.DBPasswordConfirm = this.Password;

                    }
                }               
            }
        }

        public ConnectionType ConnectionType
        {
            get
            {
                return this.CurrentDB.ConnectionType;
            }
            set
            {
                this.CurrentDB.ConnectionType = value;
            }
        }





        public string Name
        {
            get
            {
                return CurrentDB.Name;
            }
            set
            {
                this.CurrentDB.Name = value;
                // Name lives in CurrentDB, so a rename also changes which "NDW_User" and "NDW_DBA"
                // rules apply.
                this.NotifyPropertyChanged(p => p.Name);
            }
        }

        /// <summary>
        /// On SQL Server the setter also writes the value into UserS or UserW, depending on
        /// WindowsAuthentication. Those setters write CurrentDB.User again and refresh the cache;
        /// UserW also updates ConnectAsUser.
        /// </summary>
        public string User
        {
            get
            {
                return this.CurrentDB.User;
            }
            set
            {
                this.CurrentDB.User = value;

                if (this.CurrentDB.ConnectionType == ConnectionType.SQLServer)
                {
                    if (!((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication)
                    {
                        this.UserS = value;
                    }
                    else
                    {
                        this.UserW = value;
                    }

                }

                this.NotifyPropertyChanged(p => p.User);
            }
        }

        /// <summary>
        /// Unlike User, this writes only CurrentDB.Password: it raises no notification and does not
        /// update the per-mode caches.
        /// </summary>
        public string Password
        {
            get
            {
                return this.CurrentDB.Password;
            }
            set
            {
                this.CurrentDB.Password = value;
            }
        }


        /// <summary>
        /// Write-only Oracle flag. A failed cast is caught, so on any other connection type the
        /// assignment has no effect.
        /// </summary>
        public bool IsDBAUser
        {
            set
            {
                try
                {
                    ((DBConnectionOracle)this.CurrentDB).IsDBA = value;
                }
                catch { }
            }
        }

        public string Host
        {
            get
            {
                return this.CurrentDB.Host;
            }
            set
            {
                this.CurrentDB.Host = value;
                // The Host of NDW_User is copied to the wizard's NormalizeDWDBADB connection so
                // both point at the same server.
                if (this.Name == "NDW_User")
                    NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB.Host = value;
            }
        }

        public string DBPasswordSConfirm
        {
            get
            {
                return dbPasswordSConfirm;
            }
            set
            {
                dbPasswordSConfirm = value;
                this.NotifyPropertyChanged(p => p.DBPasswordSConfirm);
            }
        }

        public string DBPasswordWConfirm
        {
            get
            {
                return dbPasswordWConfirm;
            }
            set
            {
                dbPasswordWConfirm = value;
                this.NotifyPropertyChanged(p => p.DBPasswordWConfirm);
            }
        }

        /// <summary>
        /// Oracle-only; both accessors cast CurrentDB.
        /// </summary>
        public bool IsSID
        {
            get
            {
                return ((DBConnectionOracle)this.CurrentDB).IsSID;
            }
            set
            {
                // When the value changes, the setter raises notifications for Sid_Name and
                // Service_Name so their validation runs again, because which of them is required
                // depends on IsSID. It then copies the value to the DBA connection for NDW_User.
                if (((DBConnectionOracle)this.CurrentDB).IsSID != value)
                {
                    ((DBConnectionOracle)this.CurrentDB).IsSID = value;

                    this.NotifyPropertyChanged(p => p.Sid_Name);
                    this.NotifyPropertyChanged(p => p.Service_Name);

                    if (this.Name == "NDW_User")
                        NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsSID = value;
                }


                ((DBConnectionOracle)this.CurrentDB).IsSID = value;
                // IsSID is written and notified on every set, even when the value is unchanged.
                this.NotifyPropertyChanged(p => p.IsSID);
            }
        }

        /// <summary>
        /// Oracle-only, nullable port. The setter copies the value to the DBA connection for
        /// NDW_User, but only when the wizard instance exists.
        /// </summary>
        public uint? Port
        {
            get
            {
                return ((DBConnectionOracle)this.CurrentDB).Port;
            }
            set
            {
                ((DBConnectionOracle)this.CurrentDB).Port = value;
                if (this.Name == "NDW_User" && NormalizeBIWizard.GetInstance() != null)
                    ((DBConnectionOracle)NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB).Port = value;
                this.NotifyPropertyChanged(p => p.Port);
            }
        }

        /// <summary>
        /// The service name and SID setters below both copy to the DBA connection for NDW_User, as
        /// Port does.
        /// </summary>
        public string Service_Name
        {
            get
            {
                return ((DBConnectionOracle)this.CurrentDB).Service_Name;
            }
            set
            {
                ((DBConnectionOracle)this.CurrentDB).Service_Name = value;
                if (this.Name == "NDW_User")
                    ((DBConnectionOracle)NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB).Service_Name = value;
                this.NotifyPropertyChanged(p => p.Service_Name);
            }
        }

        public string Sid_Name
        {
            get
            {
                return ((DBConnectionOracle)this.CurrentDB).SID;
            }
            set
            {
                ((DBConnectionOracle)this.CurrentDB).SID = value;
                if (this.Name == "NDW_User")
                    ((DBConnectionOracle)NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB).SID = value;
                this.NotifyPropertyChanged(p => p.Sid_Name);
            }
        }

        public string DBPasswordConfirm
        {
            get
            {
                return dbPasswordConfirm;
            }
            set
            {
                dbPasswordConfirm = value;
                this.NotifyPropertyChanged(p => p.DBPasswordConfirm);
            }
        }

        /// <summary>
        /// SQL Server only; no change notification is raised.
        /// </summary>
        public string Catalog
        {
            get
            {
                return ((DBConnectionSQLServer)this.CurrentDB).Catalog;
            }
            set
            {
                ((DBConnectionSQLServer)this.CurrentDB).Catalog = value;
            }
        }
       
        /// <summary>
        /// The setter switches the mode first and then restores that mode's cached credentials. The
        /// order matters: User reads WindowsAuthentication to choose UserW or UserS. Example:
        /// setting true assigns User = userW, which goes to UserW and also updates ConnectAsUser.
        /// </summary>
        public bool IsWin
        {
            get
            {
                return ((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication;
            }
            set
            {
                ((DBConnectionSQLServer)this.CurrentDB).WindowsAuthentication = value;
                if (value)
                {
                    this.User = userW;
                    this.Password = passwordW;
                }
                else
                {
                    this.User = userS;
                    this.Password = passwordS;
                }
                this.NotifyPropertyChanged(p => p.IsWin);
            }
        }

        /// <summary>
        /// Writes the active User, the Windows cache and ConnectAsUser together, so all three
        /// always hold the same value.
        /// </summary>
        public string UserW
        {
            get
            {
                return this.userW;
            }
            set
            {
                this.CurrentDB.User = value;
                this.userW = value;
                ((DBConnectionSQLServer)this.CurrentDB).ConnectAsUser = value;
                this.NotifyPropertyChanged(p => p.UserW);
            }
        }

        /// <summary>
        /// Writes the active Password, the Windows cache and ConnectAsPassword together.
        /// </summary>
        public string PasswordW
        {
            get
            {
                return this.passwordW;
            }
            set
            {
                this.CurrentDB.Password = value;
                this.passwordW = value;
                ((DBConnectionSQLServer)this.CurrentDB).ConnectAsPassword = value;
                this.NotifyPropertyChanged(p => p.PasswordW);
            }
        }

        /// <summary>
        /// Writes only CurrentDB.User and the SQL cache; the ConnectAs fields are left unchanged.
        /// </summary>
        public string UserS
        {
            get
            {
                return this.userS;
            }
            set
            {
                this.CurrentDB.User = value;
                this.userS = value;
                this.NotifyPropertyChanged(p => p.UserS);
            }
        }

        /// <summary>
        /// Writes only CurrentDB.Password and the SQL cache.
        /// </summary>
        public string PasswordS
        {
            get
            {
                return this.passwordS;
            }
            set
            {
                this.CurrentDB.Password = value;
                this.passwordS = value;
                this.NotifyPropertyChanged(p => p.PasswordS);
            }
        }
    }

}
