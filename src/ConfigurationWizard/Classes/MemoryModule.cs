/*
 * Works out JVM heap sizes for two daemon commands of a service during setup, and writes them back
 * as -Xmx and -Xms parameters. The constructor loads thresholds into static fields that every
 * instance shares. GetMemoryModule reads each command's current -Xmx key into MemorySize or
 * SearchMemorySize, then calls SetInitSize, which measures available and physical memory and
 * derives the recommended sizes and the bounds exposed to the UI. SetMemoryModule later writes the
 * chosen sizes into the commands. Its heap arithmetic undoes the padding added when reading, so an
 * unchanged size writes the same -Xmx back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SOLDERA.NormalizeBI.Model;
using SOLDERALog;
using bms.Common.Util;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Classes
{
    /// <summary>
    /// Properties raise change notifications through PropertyChangedBase so bound controls refresh,
    /// and several setters also update dependent values.
    /// </summary>
    public class MemoryModule : PropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// These thresholds are static, so all MemoryModule instances share them, and each
        /// constructor call overwrites the values set by the previous one.
        /// </summary>
        public static double HighPercent;
        /// <summary>
        /// Size in megabytes above which the larger padding (1024) and the larger PermGen pair are
        /// used instead of 512. It is compared against both the parsed heap and the stored sizes.
        /// </summary>
        public static int EDGE;
        public static int MinValue;
        public static int SuggestMinValue;
        public static int MinSearchValue;
        public static int SuggestSearchMinValue;
        private NBIService nbiService;
        private int memorySize;
        private int searchMemorySize;
        private int availableSize;
        private string availableStr;
        private int requiredMemory;
        private int minSearchMemory;
        private int maxSearchMemory;
        private int maxTomcatMemory;
        private int minValueBinding4Numric;
        private int requireSearchValue;
        private int _physicalMemorySize;
        private bool showRecommanded;
        private int recommandedSize;
        private int recommandedSearchSize;
        private static string warnMessage;
        /// <summary>
        /// Set by GetMemoryModule; when true, SetInitSize replaces both sizes read from the
        /// commands with the recommended ones.
        /// </summary>
        private bool isUpgradeInstall = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Copies the limits from memoryEntity into the static fields. With containAnalyze,
        /// AnalyzeMemory is added to both Tomcat minimums but not to the search minimums; for
        /// example, MinValue 2048 with AnalyzeMemory 1024 becomes 3072.
        /// </summary>
        public MemoryModule(MemoryEntity memoryEntity, bool containAnalyze)
        {
            HighPercent = memoryEntity.HighPercent;
            EDGE = memoryEntity.EDGE;
            MinValue = memoryEntity.MinValue;
            SuggestMinValue = memoryEntity.SuggestMinValue;
            if (containAnalyze)
            {
                MinValue += memoryEntity.AnalyzeMemory;
                SuggestMinValue += memoryEntity.AnalyzeMemory;
            }
            MinSearchValue = memoryEntity.MinSearchValue;
            SuggestSearchMinValue = memoryEntity.SuggestSearchMinValue;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Static and raises no change notification, unlike the instance properties.
        /// </summary>
        public static string WarnMessage
        {
            get { return warnMessage; }
            set { warnMessage = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the arguments, reads the current heap settings and then calls SetInitSize. With a
        /// null service it returns before SetInitSize, so no bounds or recommendations are
        /// computed. Any exception is logged and swallowed; if it happens inside the loop,
        /// SetInitSize is skipped too.
        /// </summary>
        public void GetMemoryModule(NBIService nbiService, bool isUpgradeInstall)
        {
            this.isUpgradeInstall = isUpgradeInstall;
            this.nbiService = nbiService;
            if (nbiService == null)
            {
                return;
            }
            else
            {
                try
                {
                    // Becomes true when either daemon still has the -Xmx0m key, which makes
                    // SetInitSize replace both sizes with recommendations.
                    bool firstTimeRunning = false;
                    foreach (bms.Common.Model.Command command in this.nbiService.Commands)
                    {
                        // The name match ignores case and any whitespace around the command name.
                        if (command.Name.ToUpper().Trim() == "Start Tomcat Daemon".ToUpper())
                        {
                            foreach (var item in command.Parameters)
                            {
                                // Parameters are keyed by the whole option, so the heap value is
                                // taken from the key itself. The pattern accepts one digit, or
                                // three to twelve digits, before the m suffix.
                                var rgx = new Regex(@"\-Xmx(\d{3,12}|\d)m");
                                var m = rgx.Match(item.Key);
                                if (m.Success)
                                {
                                    if (item.Key == "-Xmx0m")
                                        firstTimeRunning = true;
                                    // With EDGE 4096, a heap of 3072 gives 3072 + 1024 = 4096,
                                    // which is not above EDGE, so MemorySize becomes 3072 + 512 =
                                    // 3584. A heap of 4096 gives 5120, which is above EDGE, so
                                    // MemorySize is 5120. The padding equals the MaxPermSize that
                                    // SetMemoryModule later writes for that size.
                                    int heapSize = int.Parse(m.Groups[1].ToString());
                                    if (heapSize + 1024 > EDGE)
                                        this.MemorySize = heapSize + 1024;
                                    else
                                    {
                                        this.MemorySize = heapSize + 512;
                                    }
                                    // Only the first matching -Xmx key of a command is used.
                                    break;
                                }
                            }
                        }
                        // Same parsing as for Tomcat, stored in SearchMemorySize instead.
                        if (command.Name.ToUpper().Trim() == "Start SearchEngine Daemon".ToUpper())
                        {
                            foreach (var item in command.Parameters)
                            {
                                var rgx = new Regex(@"\-Xmx(\d{3,12}|\d)m");
                                var m = rgx.Match(item.Key);
                                if (m.Success)
                                {
                                    if (item.Key == "-Xmx0m")
                                        firstTimeRunning = true;
                                    int heapSize = int.Parse(m.Groups[1].ToString());
                                    if (heapSize + 1024 > EDGE)
                                        this.SearchMemorySize = heapSize + 1024;
                                    else
                                    {
                                        this.SearchMemorySize = heapSize + 512;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Called after both commands are scanned, so firstTimeRunning reflects either
                    // daemon.
                    this.SetInitSize(firstTimeRunning);
                }
                catch (Exception e)
                {
                    SOLDERALog.SOLDERALogger.SETUP.Error(e);
                }
            }
        }

        /// <summary>
        /// Writes the current sizes back into the matching commands, changing nbiService in place.
        /// Exceptions, including those from a null nbiService, are logged and not rethrown; a
        /// failure partway through leaves earlier commands already updated.
        /// </summary>
        public void SetMemoryModule(NBIService nbiService)
        {
            try
            {
                for (int i = 0; i < nbiService.Commands.Count; i++)
                {
                    if (nbiService.Commands[i].Name.ToUpper().Trim() == "Start SearchEngine Daemon".ToUpper())
                    {
                        // Uses the same EDGE test as the padding: above EDGE the pair is 512m and
                        // 1024m, otherwise 256m and 512m.
                        nbiService.Commands[i].Parameters["-XX:PermSize"] = SearchMemorySize > EDGE ? "512m" : "256m";
                        nbiService.Commands[i].Parameters["-XX:MaxPermSize"] = SearchMemorySize > EDGE ? "1024m" : "512m";

                        // Every existing -Xmx and -Xms key is collected first and removed after
                        // the loop, so Parameters isn't changed while the foreach is still
                        // enumerating it.
                        var results = new List<string>();

                        foreach (var item in nbiService.Commands[i].Parameters)
                        {
                            var rgx = new Regex(@"\-Xm[xs](\d{3,12}|\d)m");
                            var m = rgx.Match(item.Key);
                            if (m.Success)
                            {
                                results.Add(item.Key);
                            }
                        }

                        foreach (var result in results)
                        {
                            nbiService.Commands[i].Parameters.Remove(result);
                        }

                        // Removing the padding recovers the heap that GetMemoryModule read. With
                        // EDGE 4096, SearchMemorySize 3584 gives -Xmx3072m.
                        int xmx = 0;
                        if (SearchMemorySize > EDGE)
                        {
                            xmx = SearchMemorySize - 1024;
                        }
                        else
                        {
                            xmx = SearchMemorySize - 512;
                        }
                        nbiService.Commands[i].Parameters.Add("-Xmx" + xmx + "m", "");

                        // The initial heap is 4096 above EDGE, equal to xmx when xmx is under
                        // 1024, 1024 below SuggestSearchMinValue, and 2048 otherwise. For example,
                        // SearchMemorySize 1000 under EDGE gives xmx 488 and xms 488, which the
                        // check below lowers to 487.
                        int xms = 0;
                        if (SearchMemorySize > EDGE)
                            xms = 4096;
                        else if (xmx < 1024)
                        {
                            xms = xmx;
                        }
                        else if (SearchMemorySize < SuggestSearchMinValue)
                        {
                            xms = 1024;
                        }
                        else
                        {
                            xms = 2048;
                        }
                        // Any xms at or above xmx is logged and forced to xmx - 1. For example,
                        // SearchMemorySize 2512 under EDGE gives xmx 2000 and xms 2048, written as
                        // -Xms1999m.
                        if (xms >= xmx)
                        {
                            SOLDERALog.SOLDERALogger.SETUP.WarnFormat("xms value:{0} can not higher than xmx value:{1}", xms, xmx);
                            xms = xmx - 1;
                        }
                        nbiService.Commands[i].Parameters.Add(string.Format("-Xms{0}m", xms), "");
                    }
                    // Tomcat follows the same steps, but takes xmx from CalculatedValue and has no
                    // branch tying xms to a small xmx, so the clamp covers that case. MemorySize
                    // 1536, under both EDGE and SuggestMinValue, gives xmx 1024 and xms 1024,
                    // written as 1023.
                    if (nbiService.Commands[i].Name.Trim().ToUpper() == "Start Tomcat Daemon".ToUpper())
                    {
                        nbiService.Commands[i].Parameters["-XX:PermSize"] = this.MemorySize > EDGE ? "512m" : "256m";
                        nbiService.Commands[i].Parameters["-XX:MaxPermSize"] = this.MemorySize > EDGE ? "1024m" : "512m";
                        var results = new List<string>();

                        foreach (var item in nbiService.Commands[i].Parameters)
                        {
                            var rgx = new Regex(@"\-Xm[xs](\d{3,12}|\d)m");
                            var m = rgx.Match(item.Key);
                            if (m.Success)
                            {
                                results.Add(item.Key);
                            }
                        }

                        foreach (var result in results)
                        {
                            nbiService.Commands[i].Parameters.Remove(result);
                        }

                        int xms = 0;

                        nbiService.Commands[i].Parameters.Add("-Xmx" + CalculatedValue + "m", "");
                        if (this.MemorySize > EDGE)
                        {
                            xms = 4096;
                        }
                        else if (this.MemorySize < SuggestMinValue)
                        {
                            xms = 1024;
                        }
                        else
                        {
                            xms = 2048;
                        }
                        if (xms >= CalculatedValue)
                        {
                            SOLDERALog.SOLDERALogger.SETUP.WarnFormat("xms value:{0} can not higher than xmx value:{1}", xms, CalculatedValue);
                            xms = CalculatedValue - 1;
                        }
                        nbiService.Commands[i].Parameters.Add(string.Format("-Xms{0}m", xms), "");
                    }
                }
            }
            catch(Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(e);
            }
        }
        
        /// <summary>
        /// Setting this also recomputes MaxSearchMemory as HighPercent of physical memory minus
        /// this size: physical 16384, HighPercent 0.8 and MemorySize 4096 give 13107 - 4096 = 9011.
        /// While PhysicalMemorySize is still 0 the result is negative, until SetInitSize recomputes
        /// it.
        /// </summary>
        public int MemorySize
        {
            get
            {
                return memorySize;
            }
            set
            {
                memorySize = value;
                this.MaxSearchMemory = Convert.ToInt32(this.PhysicalMemorySize * MemoryModule.HighPercent) - memorySize;
                this.NotifyPropertyChanged(p => p.MemorySize);
            }
        }
        /// <summary>
        /// Unlike MemorySize, setting this changes no other property; MaxTomcatMemory is computed
        /// from MinSearchMemory instead.
        /// </summary>
        public int SearchMemorySize
        {
            get
            {
                return searchMemorySize;
            }
            set
            {
                searchMemorySize = value;
                this.NotifyPropertyChanged(p => p.SearchMemorySize);
            }
        }
        /// <summary>
        /// Each set also refreshes AvailableStr with the number as text. SetInitSize sets
        /// AvailableStr to Unknown when measuring fails, and checks that text to skip the process
        /// adjustment.
        /// </summary>
        public int AvailableSize
        {
            get
            {
                return availableSize;
            }
            set
            {
                availableSize = value;
                this.AvailableStr = availableSize.ToString();
                this.NotifyPropertyChanged(p => p.AvailableSize);
            }
        }
        public string AvailableStr
        {
            get
            {
                return availableStr;
            }
            set
            {
                availableStr = value;
                this.NotifyPropertyChanged(p => p.AvailableStr);
            }
        }

        public int RequiredMemory
        {
            get { return requiredMemory; }
            set
            {
                requiredMemory = value;
                this.NotifyPropertyChanged(p => p.RequiredMemory);
            }
        }
        public int MinSearchMemory
        {
            get { return minSearchMemory; }
            set
            {
                minSearchMemory = value;
                this.NotifyPropertyChanged(p => p.MinSearchMemory);
            }
        }
        public int MaxSearchMemory
        {
            get { return maxSearchMemory; }
            set
            {
                maxSearchMemory = value;
                this.NotifyPropertyChanged(p => p.MaxSearchMemory);
            }
        }
        public int MaxTomcatMemory
        {
            get { return maxTomcatMemory; }
            set
            {
                maxTomcatMemory = value;
                this.NotifyPropertyChanged(p => p.MaxTomcatMemory);
            }
        }

        public int MinValueBinding4Numric
        {
            get { return minValueBinding4Numric; }
            set
            {
                minValueBinding4Numric = value;
                this.NotifyPropertyChanged(p => p.MinValueBinding4Numric);
            }
        }

        public int RequireSearchValue
        {
            get { return requireSearchValue; }
            set
            {
                requireSearchValue = value;
                this.NotifyPropertyChanged(p => p.RequireSearchValue);
            }
        }

        public int PhysicalMemorySize
        {
            get
            {
                return this._physicalMemorySize;
            }
            set
            {
                this._physicalMemorySize = value;
                this.NotifyPropertyChanged(p => p.PhysicalMemorySize);
            }
        }

        /// <summary>
        /// The getter is computed from PhysicalMemorySize and SuggestMinValue; a set only raises
        /// the notification so bindings re-read that result.
        /// </summary>
        public bool ShowRecommanded
        {
            get
            {
                return this.PhysicalMemorySize > SuggestMinValue;
            }
            set
            {
                this.showRecommanded = value;
                this.NotifyPropertyChanged(p => p.ShowRecommanded);
            }
        }

        public int RecommandedSize
        {
            get { return recommandedSize; }
            set
            {
                recommandedSize = value;
                this.NotifyPropertyChanged(p => p.RecommandedSize);
            }
        }
        public int RecommandedSearchSize
        {
            get { return recommandedSearchSize; }
            set
            {
                recommandedSearchSize = value;
                this.NotifyPropertyChanged(p => p.RecommandedSearchSize);
            }
        }
        /// <summary>
        /// The Tomcat -Xmx value, derived from MemorySize by GetCalculatedValue on every read;
        /// nothing is cached.
        /// </summary>
        public int CalculatedValue
        {
            get
            {
                return this.GetCalculatedValue();
            }
        }

        /// <summary>
        /// Removes the padding that GetMemoryModule added: 1024 above EDGE, otherwise 512. A
        /// MemorySize of 0 yields -512.
        /// </summary>
        private int GetCalculatedValue()
        {
            int xmx = 0;
            if (MemorySize > EDGE)
            {
                xmx = MemorySize - 1024;
            }
            else
            {
                xmx = MemorySize - 512;
            }
            return xmx;
        }

        /// <summary>
        /// Order matters. Bounds come first, then available memory plus the memory of the listed
        /// services, then physical memory, then recommendations split by the ratio of the two
        /// suggested minimums, and only then the sizes and the maxima that depend on them.
        /// Measuring failures are logged, and the method carries on with whatever values remain.
        /// </summary>
        private void SetInitSize(bool firstTimeRunning)
        {
            this.MinSearchMemory = MinSearchValue;
            this.MinValueBinding4Numric = MinValue;
            this.RequireSearchValue = SuggestSearchMinValue;
            this.RequiredMemory = SuggestMinValue;
            try
            {
                // If GetAvailMemory throws, AvailableSize keeps its earlier value and AvailableStr
                // becomes Unknown.
                this.AvailableSize = Convert.ToInt32(MemoryUtil.GetAvailMemory());
                SOLDERALog.SOLDERALogger.SETUP.Info("AvailableSize:" + this.AvailableSize);
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("GetAvailMemory", e);
                this.AvailableStr = "Unknown";
            }
            try
            {
                if (this.AvailableStr != "Unknown")
                {
                    // Service names come from a resource string separated by '|'. Memory those
                    // processes already use is added to AvailableSize, so it counts toward the
                    // recommendation.
                    string[] serviceNames = SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.Technopedia_Analyze_Service_Name.Trim().Split('|');
                    foreach (string name in serviceNames)
                    {
                        // A plain java entry could match an unrelated Java process, so its command
                        // line is read. The memory is counted only when that path, after any
                        // leading quote is stripped, starts with the machine-level
                        // NORMALIZE_BI_HOME variable.
                        if (name.ToLower().Trim() == "java" || name.ToLower().Trim() == "java.exe")
                        {
                            string procName = name.EndsWith(".exe") ? name : name + ".exe";
                            int procId = 0;
                            string cmd = MemoryUtil.GetCommandLineOfProcess(procName, ref procId);
                            if (cmd.StartsWith("\""))
                                cmd = cmd.Substring(1);
                            string home = Environment.GetEnvironmentVariable("NORMALIZE_BI_HOME",EnvironmentVariableTarget.Machine);
                            if (!string.IsNullOrEmpty(home) && cmd.StartsWith(home))
                            {
                                this.AvailableSize += MemoryUtil.GetProcessMemory(procId);
                            }
                        }
                        else
                        {
                            // Other names are looked up directly by process name.
                            this.AvailableSize += MemoryUtil.GetProcessMemory(name.Trim());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here stops the remaining names but keeps whatever was already added.
                SOLDERALog.SOLDERALogger.SETUP.Error("GetProcessMemory", ex);
            }

            try
            {
                this.PhysicalMemorySize = MemoryUtil.GetPhisicalMemory();
                SOLDERALog.SOLDERALogger.SETUP.DebugFormat("PhysicalMemorySize:{0}", this.PhysicalMemorySize);
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("GetPhisicalMemory:", e);
            }


            // Fallback when GetPhisicalMemory failed or returned 0: the total from GetMemoryInfo
            // is parsed as an int.
            if (this.PhysicalMemorySize < 1)
            {
                string dwTotal = MemoryUtil.GetMemoryInfo().dwTotalPhys.ToString();
                SOLDERALog.SOLDERALogger.SETUP.Debug("dwTotalPhys:" + dwTotal);
                this.PhysicalMemorySize = int.Parse(dwTotal);
                SOLDERALog.SOLDERALogger.SETUP.DebugFormat("PhysicalMemory Size:{0}", this.PhysicalMemorySize);
            }

            // These checks only log; none of them stops the method or changes a size.
            if (this.PhysicalMemorySize < MinValue)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(string.Format(SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.MemoryModule_SetInitSize_PhysicalMemory_is_less_than__0_, MinValue));
            }
            if (this.PhysicalMemorySize < SuggestMinValue)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(string.Format(SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.MemoryModule_SetInitSize_PhysicalMemory_is_less_than__0_, SuggestMinValue));
            }
            if (this.PhysicalMemorySize < (MinValue + SuggestMinValue))
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(string.Format(SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.MemoryModule_SetInitSize_PhysicalMemory_is_less_than__0_, (MinValue + SuggestMinValue)));
            }

            if (this.PhysicalMemorySize < SuggestMinValue)
            {
                SOLDERALog.SOLDERALogger.SETUP.Warn(string.Format(SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.MemoryModule_SetInitSize_PhysicalMemory_is_less_than_minsize__0_, SuggestMinValue));
            }

            // The split follows the ratio of the two suggested minimums; for example, 4096 and
            // 2048 give shares of 0.667 and 0.333.
            float proportionTomcat = (float)SuggestMinValue / (SuggestMinValue + SuggestSearchMinValue);
            float proportionSearch = (float)SuggestSearchMinValue / (SuggestMinValue + SuggestSearchMinValue);

            // With those shares, AvailableSize 12000 and physical memory above 8192: the Tomcat
            // share of 8000 passes, and (8000 - 1024) / 2 = 3488, which the floor below raises to
            // 4096. The search share of 4000 gives (4000 - 1024) / 2 = 1488, raised to 2048.
            if (this.AvailableSize * proportionTomcat < SuggestMinValue)
            {
                this.RecommandedSize = SuggestMinValue;
            }
            else
            {
                if (this.PhysicalMemorySize > 8192)
                    this.RecommandedSize = ((Convert.ToInt32(this.AvailableSize * proportionTomcat) - 1024) / 2);
                else
                    this.RecommandedSize = ((Convert.ToInt32(this.AvailableSize * proportionTomcat) - 512) / 2);
            }

            if (this.AvailableSize * proportionSearch < SuggestSearchMinValue)
            {
                this.RecommandedSearchSize = SuggestSearchMinValue;
            }
            else
            {
                if (this.PhysicalMemorySize > 8192)
                    this.RecommandedSearchSize = ((Convert.ToInt32(this.AvailableSize * proportionSearch) - 1024) / 2);
                else
                    this.RecommandedSearchSize = ((Convert.ToInt32(this.AvailableSize * proportionSearch) - 512) / 2);
            }

            // Floors are applied after halving, because halving can push a share that passed the
            // check back below the minimum.
            if (this.RecommandedSize < MemoryModule.SuggestMinValue)
            {
                this.RecommandedSize = MemoryModule.SuggestMinValue;
            }

            if (this.RecommandedSearchSize < MemoryModule.SuggestSearchMinValue)
            {
                this.RecommandedSearchSize = MemoryModule.SuggestSearchMinValue;
            }

            // On first run or upgrade, the values read from the commands are discarded. Otherwise
            // only a size still at 0, such as one whose command had no -Xmx key, is replaced.
            if (firstTimeRunning || isUpgradeInstall)
            {
                MemorySize = RecommandedSize;
                SearchMemorySize = RecommandedSearchSize;
            }

            if (SearchMemorySize == 0)
            {
                SearchMemorySize = RecommandedSearchSize;
            }
            if (MemorySize == 0)
            {
                MemorySize = RecommandedSize;
            }
            // If either size or their sum exceeds physical memory, physical memory is split by the
            // same shares; 6000 becomes 4000 and 2000. This can leave the sizes below the
            // suggested minimums.
            if (this.MemorySize > this.PhysicalMemorySize||this.SearchMemorySize>this.PhysicalMemorySize
                ||this.MemorySize+this.SearchMemorySize>this.PhysicalMemorySize)
            {
                this.MemorySize = Convert.ToInt32(this.PhysicalMemorySize * proportionTomcat);
                this.SearchMemorySize = Convert.ToInt32(this.PhysicalMemorySize * proportionSearch);
            }


            // The maxima are computed last so they use the final physical size and MemorySize.
            // This replaces the value the MemorySize setter produced earlier, when physical memory
            // may still have been 0.
            this.MaxTomcatMemory = Convert.ToInt32(this.PhysicalMemorySize * MemoryModule.HighPercent) - this.MinSearchMemory;
            this.MaxSearchMemory = Convert.ToInt32(this.PhysicalMemorySize * MemoryModule.HighPercent) - this.MemorySize;
        }
        #endregion

    }
}
