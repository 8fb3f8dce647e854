/*
 * Describes one synchronization connection: its name, enabled flag, FirstRun and Interval values,
 * the data entities it works on, the field mapping, conflict resolution, a consecutive-error
 * limit, a backup interval, a file version and notification settings. Connection-level conflict
 * resolution sits beside the per-entry ConflictResolution of each mapping.
 */
using System;

namespace Syrilix.Data.Synchronization.Common
{
    public interface IConnectionDefinition
    {
        DateTime FirstRun
        {
            get;
            set;
        }

        int Interval
        {
            get;
            set;
        }

        bool IsEnabled
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// There is no setter, so the array object itself is fixed by the implementation, but its
        /// elements can still be changed in place.
        /// </summary>
        IDataEntityDefinition[] DataEntityDefinitions
        {
            get;
        }

        /// <summary>
        /// Also get-only; mappings are changed through the add, remove and clear methods of
        /// IMappingDefinition.
        /// </summary>
        IMappingDefinition MappingDefinition
        {
            get;
        }

        IConflictResolutionDefinition ConflictResolution
        {
            get;
            set;
        }

        int MaximumConsecutiveErrors
        {
            get;
            set;
        }

        TimeSpan BackupInterval
        {
            get;
        }

        string FileVersion
        {
            get;
            set;
        }

        INotificationSettingsDefinition NotificationSettingsDefinition
        {
            get;
            set;
        }
    }
}
