/*
 * Base for entities whose identity is an integer Id: an Id above zero decides equality, otherwise
 * only the same instance is equal. The hash code is computed once and cached, so it stays fixed
 * even if Id changes afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CALVILIO.POS.Common
{
    [SuppressMessage("Microsoft.ReSharper.VisualStudio", "OverridesEqualsButNotOperatorEquals")]
    public abstract class Entity<T> : CALVILIO.Common.IWithIdentity where T : Entity<T>
    {
        private int? hashCode;

        private readonly int id;

        public virtual int Id
        {
            get { return id; }
        }

        public virtual bool Equals(Entity<T> entity)
        {
            if (entity == null)
            {
                return false;
            }

            if (Id > 0)
            {
                return Id == entity.Id;
            }

            return ReferenceEquals(this, entity);
        }

        [SuppressMessage("Microsoft.ReSharper.VisualStudio", "OverridesEqualsButNotOperatorEquals")]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return Equals(obj as Entity<T>);
        }

        public override int GetHashCode()
        {
            if (hashCode.HasValue)
            {
                return hashCode.Value;
            }

            // A nonzero Id hashes the type name joined with the Id, for example "Order/5", so
            // equal ids of one type share a hash.
            if (Id != 0)
            {
                hashCode = string.Format("{0}/{1}", GetType().Name, Id).GetHashCode();
                return hashCode.Value;
            }

            // With no Id a random value is cached under a lock, so concurrent first calls all get
            // the same hash.
            lock (this)
            {
                if (!hashCode.HasValue)
                {
                    hashCode = Guid.NewGuid().GetHashCode();
                }
            }

            return hashCode.Value;
        }

        public abstract override string ToString();
    }
}
