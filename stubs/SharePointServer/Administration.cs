// Stand-in for Microsoft.SharePoint.Administration: the farm, its feature definitions, solutions, web applications and timer jobs, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public abstract class SPSchedule
    {
        public abstract DateTime NextOccurrence(DateTime lastRunTime);
    }

    public class SPMinuteSchedule : SPSchedule
    {
        public int Interval { get; set; } = 1;
        public int BeginSecond { get; set; }
        public int EndSecond { get; set; }
        /// <summary>
        /// Adds Interval minutes to the last run time and ignores BeginSecond and EndSecond, which
        /// the server library uses to place each start within that window of seconds.
        /// </summary>
        public override DateTime NextOccurrence(DateTime lastRunTime) => lastRunTime.AddMinutes(Interval);
    }

    public class SPServiceContext
    {
        public SPSite Site { get; private set; }
        public static SPServiceContext GetContext(SPSite site) => new SPServiceContext { Site = site };
    }
}

namespace Microsoft.SharePoint.Administration
{
    public enum TraceSeverity : byte { None = 0, Unexpected = 10, Monitorable = 15, High = 20, Medium = 50, Verbose = 100, VerboseEx = 200 }
    public enum SPUrlZone { Default = 0, Intranet = 1, Internet = 2, Custom = 3, Extranet = 4 }
    public enum SPJobLockType { None = 0, ContentDatabase = 1, Job = 2 }

    /// <summary>An installed feature: the folder it was deployed to and the receiver class it names.</summary>
    public class SPFeatureDefinition
    {
        public SPFeatureDefinition(Guid id, string displayName, string rootDirectory, Type receiverType)
        {
            Id = id; DisplayName = displayName; RootDirectory = rootDirectory; ReceiverType = receiverType;
        }
        public Guid Id { get; }
        public string DisplayName { get; }
        public string RootDirectory { get; }
        public Type ReceiverType { get; }
        internal SPFeatureReceiver CreateReceiver() => ReceiverType == null ? null : (SPFeatureReceiver)Activator.CreateInstance(ReceiverType);
    }

    public class SPSolution
    {
        public SPSolution(string name) { Name = name; }
        public string Name { get; }
        public List<SPWebApplication> DeployedWebApplications { get; } = new List<SPWebApplication>();
    }

    public class SPServer { public string Name { get; set; } = Environment.MachineName; public static SPServer Local { get; } = new SPServer(); }

    public class SPService
    {
        public string Name { get; set; }
        public SPJobDefinitionCollection JobDefinitions { get; } = new SPJobDefinitionCollection();
    }

    public class SPJobDefinitionCollection : List<SPJobDefinition>
    {
        public SPJobDefinition this[Guid id] => this.FirstOrDefault(j => j.Id == id);
        public SPJobDefinition this[string name] => this.FirstOrDefault(j => j.Name == name);
        public new IEnumerator<SPJobDefinition> GetEnumerator() => new List<SPJobDefinition>(this).GetEnumerator();
    }

    public class SPSiteCollection : List<SPSite>
    {
        public SPSite this[string url] => new SPSite(url);
        public new IEnumerator<SPSite> GetEnumerator() => new List<SPSite>(this).GetEnumerator();
    }

    public class SPWebService : SPService
    {
        public List<SPWebApplication> WebApplications { get; } = new List<SPWebApplication>();
    }

    public class SPServiceCollection : List<SPService>
    {
        public T GetValue<T>(string name) where T : SPService => this.OfType<T>().FirstOrDefault(s => string.IsNullOrEmpty(name) || s.Name == name);
    }

    /// <summary>The local farm: what is installed (features, solutions) and its services.</summary>
    public class SPFarm
    {
        public static SPFarm Local { get; } = new SPFarm();
        public List<SPFeatureDefinition> FeatureDefinitions { get; } = new List<SPFeatureDefinition>();
        public List<SPSolution> Solutions { get; } = new List<SPSolution>();
        public SPServiceCollection Services { get; } = new SPServiceCollection { new SPWebService() };

        /// <summary>Installs a feature definition, running its receiver's FeatureInstalled.</summary>
        public SPFeatureDefinition InstallFeature(SPFeatureDefinition definition)
        {
            FeatureDefinitions.Add(definition);
            definition.CreateReceiver()?.FeatureInstalled(new SPFeatureReceiverProperties { Feature = new SPFeature { Definition = definition, Parent = this } });
            return definition;
        }
    }

    public class SPWebApplication : SPService
    {
        public SPWebApplication(string name, Uri responseUri)
        {
            Name = name; ResponseUri = responseUri;
            SPFarm.Local.Services.GetValue<SPWebService>("").WebApplications.Add(this);
        }
        public Uri ResponseUri { get; }
        public SPSiteCollection Sites { get; } = new SPSiteCollection();
        /// <summary>
        /// Returns the same URI for every zone in this stub; SharePoint gives each zone its own URL
        /// through alternate access mappings.
        /// </summary>
        public Uri GetResponseUri(SPUrlZone zone) => ResponseUri;
    }

    public class SPAdministrationWebApplication : SPWebApplication
    {
        private static SPAdministrationWebApplication _local;
        private SPAdministrationWebApplication() : base("SharePoint Central Administration v4", new Uri("http://localhost:2013/")) { }
        /// <summary>The farm's central administration, with its root site.</summary>
        public static SPAdministrationWebApplication Local
        {
            get
            {
                if (_local == null)
                {
                    _local = new SPAdministrationWebApplication();
                    SPSite.Create(_local.ResponseUri.ToString(), "Central Administration", _local);
                }
                return _local;
            }
        }
    }

    /// <summary>A timer job. Update() registers it with its service; the timer service calls Execute.</summary>
    public abstract class SPJobDefinition
    {
        protected SPJobDefinition() { }

        protected SPJobDefinition(string name, SPService service, SPServer server, SPJobLockType lockType)
        {
            Name = name; Service = service; Server = server; LockType = lockType;
        }

        protected SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
            : this(name, (SPService)webApplication, server, lockType)
        {
            WebApplication = webApplication;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; }
        public string Title { get; set; }
        public SPService Service { get; }
        public SPWebApplication WebApplication { get; }
        public SPServer Server { get; }
        public SPJobLockType LockType { get; }
        public SPSchedule Schedule { get; set; }
        public bool IsDisabled { get; set; }
        public DateTime LastRunTime { get; internal set; }
        public Hashtable Properties { get; } = new Hashtable();

        public virtual void Execute(Guid targetInstanceId) { }

        public virtual void Update()
        {
            // Registration lives only in the service's in-memory list here; SharePoint saves the
            // job to the configuration database on Update.
            if (Service != null && !Service.JobDefinitions.Contains(this)) Service.JobDefinitions.Add(this);
        }

        public virtual void Delete() { Service?.JobDefinitions.Remove(this); }

        /// <summary>Runs the job now, as the timer service does when its schedule is due.</summary>
        public void RunNow()
        {
            // Runs Execute at once on the calling thread with an empty target id; SharePoint's
            // RunNow instead asks the timer service to run the job soon.
            Execute(Guid.Empty);
            LastRunTime = DateTime.Now;
        }
    }
}
