// Stand-in for Microsoft.SharePoint.Workflow: workflow associations of a list and the manager that starts them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Workflow
{
    public class SPWorkflowAssociation
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public bool AutoStartCreate { get; set; }
        public bool AutoStartChange { get; set; }
        public bool IsDeclarative { get; set; }
        public string AssociationData { get; set; }
    }

    public class SPWorkflowAssociationCollection : List<SPWorkflowAssociation>
    {
        public SPWorkflowAssociation this[Guid id] => this.FirstOrDefault(a => a.Id == id);
        /// <summary>
        /// The culture is ignored and names are compared exactly, whereas SharePoint looks up the
        /// name as localized for that culture.
        /// </summary>
        public SPWorkflowAssociation GetAssociationByName(string name, System.Globalization.CultureInfo culture) => this.FirstOrDefault(a => a.Name == name);
    }

    public class SPWorkflow
    {
        public SPWorkflowAssociation Association { get; internal set; }
        public SPListItem Item { get; internal set; }
    }

    /// <summary>Records each workflow started: the stand-in has no workflow engine.</summary>
    public class SPWorkflowManager
    {
        public List<SPWorkflow> Started { get; } = new List<SPWorkflow>();
        public SPWorkflow StartWorkflow(object context, SPWorkflowAssociation association, string eventData)
        {
            var workflow = new SPWorkflow { Association = association, Item = context as SPListItem };
            Started.Add(workflow);
            return workflow;
        }
    }
}
