/*
 * Represents a named role within a tenant, together with the principals that hold it. Equality and
 * hashing both use Id, TenantId and Name, so two instances with the same values are treated as the
 * same role. The Principals and Tenant navigation properties play no part in either.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model.Entities;

namespace UiPath.ProcessMining.Core.Entities
{
    public class Role : IEntityWithId<RoleId>
    {
        public Role()
        {
         // Starting with an empty set means Principals is never null, and the other constructor
         // chains here to get the same set.
         Principals = new HashSet<Principal>();
     }

     public Role(RoleId id, TenantId tenantId, string name) : this()
     {
         Id = id;
         TenantId = tenantId;
         Name = name;
     }

     public RoleId Id { get; set; }
        public TenantId TenantId { get; set; }
        public string Name { get; set; } = null!;

        public ICollection<Principal> Principals { get; }
        public Tenant Tenant { get; set; } = null!;

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact runtime type means an instance of a subclass never equals a
            // plain Role, even when all three fields match.
            return obj.GetType() == GetType() && Equals((Role)obj);
        }

        /// <summary>
        /// These properties are settable, so changing one after the role is stored in a hash-based
        /// collection changes its hash.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Id, TenantId, Name);

        private bool Equals(Role other) => Id.Equals(other.Id) &&
                                           TenantId.Equals(other.TenantId) &&
                                           Name == other.Name;
    }
}
