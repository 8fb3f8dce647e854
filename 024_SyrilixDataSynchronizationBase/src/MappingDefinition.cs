using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>Stores the associated mappings between 2 <see cref="DataTable"/>s together with the necessary informations.</summary>
    internal class MappingDefinition : Mapping<IConflictResolutionStrategy>
    {
        /// <summary>The name of the explicit mapping kind, used in the message of a mapping conflict.</summary>
        private const string EXPLICIT_MAPPING_KIND = "explicit";
        /// <summary>The name of the exclusion mapping kind, used in the message of a mapping conflict.</summary>
        private const string EXCLUSION_MAPPING_KIND = "exclusion";

        /// <summary>Gets the default <see cref="IConflictResolutionStrategy"/> to be used when unspecified if defined at all, otherwise a <c>null</c> reference is returned.</summary>
        /// <value>Contains the default <see cref="IConflictResolutionStrategy"/> if it has been passed to the constructor as parameter.</value>
        public IConflictResolutionStrategy DefaultConflictResolution { get; }

        /// <summary>Stores the mappings that have been excluded explicitly.</summary>
        private readonly Mapping<IConflictResolutionStrategy> _excludedMappings = new Mapping<IConflictResolutionStrategy>();

        /// <summary>Initializes a new instance of the <see cref="MappingDefinition"/> class.</summary>
        public MappingDefinition()
        {
            _excludedMappings.AllowRedundantMappings = true;
        }

        /// <summary>Initializes a new instance of the <see cref="MappingDefinition"/> class using the given default conflict resolution strategy.</summary>
        /// <param name="defaultResolutionStrategy">The <see cref="IConflictResolutionStrategy"/> to be used by default.</param>
        public MappingDefinition(IConflictResolutionStrategy defaultResolutionStrategy) : this()
        {
            DefaultConflictResolution = defaultResolutionStrategy;
        }

        /// <summary>Determines whether built-in auto-mapping is enabled or not.</summary>
        /// <value>Contains <c>true</c> if built-in auto-mapping is enabled, otherwise <c>false</c>.</value>
        public bool IsAutoMappingEnabled { get; set; }

        /// <summary>Determines the <see cref="MappingType"/> of the 2 given <see cref="DataColumn"/>s.</summary>
        /// <param name="column1">The 1st <see cref="DataColumn"/> to determine the <see cref="MappingType"/> for.</param>
        /// <param name="column2">The 2nd <see cref="DataColumn"/> to determine the <see cref="MappingType"/> for.</param>
        /// <returns>Returns the <see cref="MappingType"/> of the 2 given <see cref="DataColumn"/>s.</returns>
        public MappingType GetMappingType(DataColumn column1, DataColumn column2)
        {
            if (IsExcluded(column1, column2))
            {
                return MappingType.ManuallyUnmapped;
            }
            if (MappingExists(column1, column2))
            {
                if (IsAutoMappingEnabled)
                {
                    return MappingType.AutomaticallyMapped;
                }
                return MappingType.ManuallyMapped;
            }
            return MappingType.NotMapped;
        }
       
        /// <summary>Determines whether the passed <paramref name="column1"/> and <paramref name="column2"/> have been excluded from mapping.</summary>
        /// <param name="column1">The first column to be verified.</param>
        /// <param name="column2">The second column to be verified.</param>
        /// <returns>Returns <c>true</c> when the <paramref name="column1"/> and <paramref name="column2"/> have been excluded from mapping otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="column1"/> or <paramref name="column2"/> parameter is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="column1"/> does not exist in <paramref name="column1"/>'s table or is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="column2"/> does not exist in <paramref name="column2"/>'s table or is <c>null</c>.</exception>
        private bool IsExcluded(DataColumn column1, DataColumn column2)
        {
            return _excludedMappings.MappingExists(column1, column2);
        }

        /// <summary>
        /// Adds a mapping between <paramref name="column1"/> and <paramref name="column2"/> with the given exclusion
        /// status using either the given, or the default conflict resolution strategy.
        /// </summary>
        /// <param name="column1">The left column of the mapping.</param>
        /// <param name="column2">The right column of the mapping.</param>
        /// <param name="isExclusion">Does the mapping represent an exclusion of the given columns?</param>
        /// <param name="conflictResolutionStrategy">The data-merge conflict resolution strategy that should be used to decide upon
        /// ambiguity when synchronizing adjoined data near elements</param>
        /// <exception cref="ArgumentException">One of the columns is <c>null</c>.</exception>
        public void AddMapping(DataColumn column1, DataColumn column2, bool isExclusion, IConflictResolutionStrategy conflictResolutionStrategy)
        {
            CheckForExistingMappings(column1, column2, isExclusion);
            if (isExclusion)
            {
                _excludedMappings.AddMapping(column1, column2, null);
            }
            else
            {
                AddMapping(column1, column2, conflictResolutionStrategy);
            }
        }

        /// <summary>Checks whether the exclusion and not exclusion mappings are well-defined, i.e. <paramref name="column1"/> can't both be explicitly mapped and explicitly unmapped with regard to
        /// <paramref name="column2"/>, and the same goes for <paramref name="column2"/> mapped and unmapped with regard to <paramref name="column1"/>.</summary>
        /// <param name="column1">The first column of the planned mapping definition.</param>
        /// <param name="column2">The second column of the planned mapping definition.</param>
        /// <param name="exclude">Is the current mapping definition an exclusion?</param>
        /// <exception cref="MappingConflictException"> <paramref name="column1"/> can't both be explicitly mapped and explicitly unmapped with regard to
        /// <paramref name="column2"/> or <paramref name="column2"/> can't both be mapped and unmapped with regard to <paramref name="column1"/> 
        /// with regular mapping defintions as well as with exclusion mapping defintions.</exception>
        private void CheckForExistingMappings(DataColumn column1, DataColumn column2, bool exclude)
        {
            if (exclude)
            {
                CheckForExistingMappings(column1, column2, EXPLICIT_MAPPING_KIND, this);
            }
            else
            {
                CheckForExistingMappings(column1, column2, EXCLUSION_MAPPING_KIND, _excludedMappings);
            }
        }

        private static void CheckForExistingMappings(DataColumn column1, DataColumn column2, string mappingKind, Mapping<IConflictResolutionStrategy> mappingDefinition)
        {
            if (mappingDefinition.MappingExists(column1, column2))
            {
                throw ErrorHandling.CreateException(Messages.MappingConflictErrorMessage, GetString(column1, "'{0}' of table '{1}'"), GetString(column2, "'{0}' of table '{1}'"), mappingKind);
            }
        }
    }
}
