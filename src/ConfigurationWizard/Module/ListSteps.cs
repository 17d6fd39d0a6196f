/*
 * Presents the installer's work items as observable steps for the wizard's execution view.
 * ListSteps builds one ExcuteStep per item of the installer's WorkerList when constructed, in list
 * order. Each step relays Name, Message and RunningMessage to its work item while keeping progress
 * and state itself, and all setters raise change notifications.
 */
using System;
using System.Collections.ObjectModel;
using bms.Common.Component;
using bms.Common;
using System.Linq.Expressions;
using SOLDERA.NormalizeBI.Setup;
using SOLDERA.NormalizeBI.Setup.BLL.WorkItem;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module
{
    public class ExcuteStep : PropertyChangedBase
    {
        private double pbValue;
        private WorkState state;

        public ExcuteStep()
        {
        }
        /// <summary>
        /// Keeps the given work item. The parameterless constructor leaves currentitem null, and
        /// Index, Name, Message and RunningMessage need it set before use.
        /// </summary>
        public ExcuteStep(WorkItemBase workItem)
            
        {
            this.currentitem =workItem;

        }

        public WorkItemBase currentitem;

       /// <summary>
       /// PbValue and State live only on the step, not on the work item.
       /// </summary>
       public double PbValue 
        {
            get { return pbValue; }
            set { pbValue = value;this.NotifyPropertyChanged(p => p.PbValue); }
        }

        public WorkState State
        {
            set { state = value; this.NotifyPropertyChanged(p => p.State); }
            get { return state; }
        }

        public int Index
        {
            get { return this.currentitem.Index; }
        }


        /// <summary>
        /// The item's Name.
        /// </summary>
        public string Name
        {
            set
            {
                this.currentitem.Name = value; this.NotifyPropertyChanged(p => p.Name);
            }
            get
            {
                return this.currentitem.Name;
            }
        }
        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            set {
                this.currentitem.Message = value;
                this.NotifyPropertyChanged(p => p.Message);
            }
            get {
                return this.currentitem.Message; 
            }
        }

        /// <summary>
        /// The message which will be displayed in wizard Excute UI when the worker is running.
        /// </summary>
        public string RunningMessage
        {
            set
            {
                this.currentitem.RunningMessage = value;
                this.NotifyPropertyChanged(p => p.RunningMessage);
            }
            get
            {
                return this.currentitem.RunningMessage;
            }
        }
    }

    public class ListSteps: ObservableCollection<ExcuteStep>
    {
        /// <summary>
        /// The list is built once, so items added to WorkerList later get no step.
        /// </summary>
        public ListSteps()
        {
            foreach (WorkItemBase item in NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.WorkerList)
            {
                this.Add(new ExcuteStep(item));
            }
        }

        /// <summary>
        /// Looks up a step by its work item's Index, not by position, using a linear scan; it
        /// returns the first match, or null when none matches. It hides the base indexer only when
        /// called through a ListSteps reference; a Collection or IList reference still indexes by
        /// position.
        /// </summary>
        public new ExcuteStep this[int Index]
        {
            get
            {
                foreach (ExcuteStep es in this)
                {
                    if (es.Index == Index)
                        return es;
                }
                return null;
            }
        }
    }
}
