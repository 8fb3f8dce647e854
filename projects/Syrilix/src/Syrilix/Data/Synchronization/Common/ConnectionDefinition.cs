/*
 * Holds one connection's settings in memory and fills in defaults. The parameterless constructor
 * chains to an empty name, the name-only one adds two new entities named Left and Right, and the
 * full one sets everything else. The entities are stored in a two-element array with the left
 * entity first, and the side lookup by index depends on that order.
 */
using System;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A connection definition held in memory: a name, the left and the right data entity, the mapping,
    /// the conflict resolution, the schedule and the notification settings.
    /// </summary>
    public class ConnectionDefinition : IConnectionDefinition
    {
        public ConnectionDefinition()
            : this(string.Empty)
        {
        }

        public ConnectionDefinition(string name)
            : this(name, new DataEntityDefinition { Name = "Left" }, new DataEntityDefinition { Name = "Right" })
        {
        }

        public ConnectionDefinition(string name, IDataEntityDefinition leftEntity, IDataEntityDefinition rightEntity)
        {
            Name = name;
            DataEntityDefinitions = new[] { leftEntity, rightEntity };
            // Both entities are set to Bidirectional here, overwriting whatever direction the
            // passed definitions had.
            leftEntity.Type = rightEntity.Type = EntityDirection.Bidirectional;
            MappingDefinition = new MappingDefinition();
            ConflictResolution = new ConflictResolutionDescription(ConflictResolutionMode.WinnerLoser);
            NotificationSettingsDefinition = new NotificationSettingsDefinition();
            // Local clock time at construction.
            FirstRun = DateTime.Now;
            Interval = 30;
            BackupInterval = TimeSpan.FromMinutes(60);
            FileVersion = "1.4";
        }

        public DateTime FirstRun { get; set; }

        public int Interval { get; set; }

        public bool IsEnabled { get; set; }

        public string Name { get; set; }

        public IDataEntityDefinition[] DataEntityDefinitions { get; }

        public IMappingDefinition MappingDefinition { get; set; }

        public IConflictResolutionDefinition ConflictResolution { get; set; }

        public int MaximumConsecutiveErrors { get; set; }

        /// <summary>
        /// Get-only, so it stays at the 60 minutes set in the constructor.
        /// </summary>
        public TimeSpan BackupInterval { get; }

        public string FileVersion { get; set; }

        public INotificationSettingsDefinition NotificationSettingsDefinition { get; set; }
    }
}
