using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
    // IMPORTANT: To display an explanation when the migration stops with an error, ensure with the UI developer that UiLogLines_CustomErrorMessages.json has an entry (also with the same names in different languages) whose key is the same as the name of the derrived task class (and for those whose part of an application integration manger, their name must be the same as that given for their return value of NucleusOneAppIntegrationManager.IntegrationApplicationKvpKey).
    public abstract class NucleusOneMigrationTask
    {
        public abstract string UiSectionId               { get; }
        public abstract string Name                      { get; }

        /// <summary>
        /// This is the runtime type name, e.g. "NucleusOneMigrationTask_Users". Renaming a derived
        /// class changes this key and breaks the matching UI message entry.
        /// </summary>
        public           string IntegrationApplicationKvpKey => GetType().Name;

        public               string    Description    { get; set; }

        // The date and time when the task was completed, or null if the task has not yet been completed.
        public DateTime?      DateCompleted  { get; set; }

        // The number of sent items, some of which may not have been completed (e.g. receiving asynchronous responses) yet.
        public int            ItemsSent      { get; set; }
        /// <summary>
        /// Can lag ItemsSent until asynchronous responses arrive.
        /// </summary>
        public int            ItemsCompleted { get; set; }
        public int            TotalItems     { get; set; }

        public bool StoppedAtError { get; set; }

        public double PercentCompleted
        {
            get
            {
                // Without this check, 0 of 0 would give NaN, and any completed items over 0 would
                // give Infinity.
                if (TotalItems == 0)
                {
                    return 0.0;
                }

                // Example: 3 of 8 completed gives 37.5.
                return (double)ItemsCompleted / TotalItems * 100.0;
            }
        }

        /// <summary>
        /// The % sign sits outside the braces, so it is literal and does not multiply by 100. 37.5
        /// becomes "37.50%", with the decimal separator taken from the current culture.
        /// </summary>
        public string PercentCompletedAsString => $"{PercentCompleted:0.00}%";
    }
    
    public sealed class NucleusOneMigrationTask_CatalogsAndDocTypes : NucleusOneMigrationTask
    {
        public override string UiSectionId => "CatalogsAndDocTypes";
        public override string Name        => "Catalogs & Document Types";

        private HashSet<Guid> _completedCatalogIds = new HashSet<Guid>();
        public HashSet<Guid> CompletedCatalogIds
        {
            get => _completedCatalogIds;
            // A null value is replaced with an empty set, so the getter never returns null.
            set => _completedCatalogIds = value ?? new HashSet<Guid>();
        }
    }
    
    public sealed class NucleusOneMigrationTask_Users : NucleusOneMigrationTask
    {
        public override string UiSectionId => "Users";
        public override string Name        => "Users";
    }

    public sealed class NucleusOneMigrationTask_DocsAndFolders : NucleusOneMigrationTask
    {
        public override string UiSectionId => "DocsAndFolders";
        public override string Name        => "Documents";
    }
    
    public sealed class NucleusOneMigrationTask_FinalizeMigration : NucleusOneMigrationTask
    {
        public override string UiSectionId => "Finalization";
        public override string Name        => "Finalization";
    }
}
