/*
 * Marks an entity as deleted by setting a deletion date instead of removing it; setting the date
 * back to null makes IsDeleted false again.
 */
using System;

namespace CALVILIO.POS.Common
{
    public abstract class LogicalDeletionEntity<T> : Entity<T> where T : Entity<T>
    {
        private DateTime? deletionDate;

        public virtual DateTime? DeletionDate
        {
            get { return deletionDate; }
            set
            {
                // Drops fractional seconds, so 10:15:30.750 is stored as 10:15:30, and the stored
                // value's Kind becomes Unspecified.
                deletionDate = value.HasValue
                    ? new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, value.Value.Hour, value.Value.Minute, value.Value.Second)
                    : new DateTime?();
            }
        }

        public virtual bool IsDeleted
        {
            get { return deletionDate.HasValue; }
        }
    }
}
