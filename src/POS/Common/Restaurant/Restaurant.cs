using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CALVILIO.Common.DBC;
using CALVILIO.Common.Extensions;

namespace CALVILIO.POS.Common.Restaurant
{
	/// <summary>
	/// Delivery statuses operations
	/// </summary>
	public static class DeliveryStatusEx
	{
		/// <summary>
		/// Possible state transitions of a delivery note / sales order
		/// </summary>
		public static readonly Dictionary<DeliveryStatus, DeliveryStatus[]> TRANSITIONS = new Dictionary<DeliveryStatus, DeliveryStatus[]>
		{
			{DeliveryStatus.Rejected, new DeliveryStatus[] {}},
			{DeliveryStatus.New, new[] {DeliveryStatus.Accepted, DeliveryStatus.Preparing, DeliveryStatus.Prepared, DeliveryStatus.Delivering, DeliveryStatus.Delivered, DeliveryStatus.Rejected}},
			{DeliveryStatus.Accepted, new[] {DeliveryStatus.Preparing, DeliveryStatus.Prepared, DeliveryStatus.Delivering, DeliveryStatus.Delivered, DeliveryStatus.Rejected}},
			{DeliveryStatus.Preparing, new[] {DeliveryStatus.Prepared, DeliveryStatus.Delivering, DeliveryStatus.Delivered, DeliveryStatus.Rejected}},
			{DeliveryStatus.Prepared, new[] {DeliveryStatus.Delivering, DeliveryStatus.Delivered, DeliveryStatus.Rejected}},
			{DeliveryStatus.Delivering, new[] {DeliveryStatus.Delivered, DeliveryStatus.Rejected}},
			{DeliveryStatus.Delivered, new[] {DeliveryStatus.Rejected}}
		};

		/// <summary>
		/// If true, the user can propose the state change to the delivery note / sales order. If false, this transition is not possible.
		/// </summary>
		/// <param name="current">Current state</param>
		/// <param name="next">Next state</param>
		public static bool CanNavigateTo(this DeliveryStatus current, DeliveryStatus next)
		{
			// The indexer throws KeyNotFoundException for a status that has no entry, so every
			// DeliveryStatus member needs a TRANSITIONS entry, even an empty one. Transitions only
			// move forward and may skip steps. No status lists itself. Rejected is terminal, and
			// Delivered can only become Rejected.
			return TRANSITIONS[current].Contains(next);
		}

		/// <summary>
		/// If true, the user can change the assigned delivery person to a delivery note / sales order
		/// </summary>
		/// <param name="current">Current state</param>
		public static bool CanChangeDeliveryPerson(this DeliveryStatus current)
		{
			// Uses the same two statuses as IsCompleted; keep both lists in step.
			return !current.IsIn(DeliveryStatus.Rejected, DeliveryStatus.Delivered);
		}

		/// <summary>
		/// Check if the delivery status represents "pending" document status, in other words, it means that the associated delivery note/sales order should still be picked.
		/// </summary>
		/// <param name="status">a delivery/sales order status</param>
		public static bool IsPending(this DeliveryStatus status)
		{
			// Together with IsCompleted this must cover every status exactly once. A new enum
			// member falls into neither Pending nor Completed until it is added to one of them.
			return status.IsIn(DeliveryStatus.New, DeliveryStatus.Accepted, DeliveryStatus.Preparing, DeliveryStatus.Prepared, DeliveryStatus.Delivering);
		}

		/// <summary>
		/// Check if the delivery status represents "complete" document status, in other words, it means that the associated delivery note/sales order shouldn't be picked.
		/// </summary>
		/// <param name="status">a delivery/sales order status</param>
		public static bool IsCompleted(this DeliveryStatus status)
		{
			return status.IsIn(DeliveryStatus.Delivered, DeliveryStatus.Rejected);
		}

		/// <summary>
		/// Retrieves an array of all the possible values of the DeliveryStatus enum type
		/// </summary>
		public static DeliveryStatus[] All
		{
			// A new array on each read, in ascending numeric order of the enum values.
			get { return ((IEnumerable<DeliveryStatus>)Enum.GetValues(typeof(DeliveryStatus))).ToArray(); }
		}
		
		/// <summary>
		/// Subset of <see cref="All"/>, returns also an array that only contains "complete" status.
		/// </summary>
		public static DeliveryStatus[] Completed
		{
			// Recomputed by filtering All on every access.
			get { return All.Where(IsCompleted).ToArray();}
		}
		
		/// <summary>
		/// Subset of <see cref="All"/>, returns also an array of all the "pending" status.
		/// </summary>
		public static DeliveryStatus[] Pending
		{
			get { return All.Where(IsPending).ToArray(); }
		}
	}

	/// <summary>
	/// Generic address model
	/// </summary>
	public class Address
	{
		/// <summary>
		/// Empty strings rather than nulls keep GetHashCode able to call each part.
		/// </summary>
		public Address() : this(string.Empty, string.Empty, string.Empty, string.Empty) {}

		public Address(string street, string city, string region, string zipCode)
		{
			// Every part must be non-null: GetHashCode dereferences all four fields.
			Check.Require(street != null, "La calle no puede ser nula");
			Check.Require(city != null, "La ciudad no puede ser nula");
			Check.Require(region != null, "La región no puede ser nula");
			Check.Require(zipCode != null, "El código postal no puede ser nulo");
			this.street = street;
			this.city = city;
			this.region = region;
			this.zipCode = zipCode;
		}

		readonly string street, city, region, zipCode;
		public string Street { get { return street; } }
		public string City { get { return city; } }
		public string Region { get { return region; } }
		public string ZipCode { get { return zipCode; } }

		/// <summary>
		/// To be used for friendly user output / UI
		/// </summary>
		public override string ToString()
		{
			// Region is left out of the display text but still takes part in Equals and
			// GetHashCode.
			return string.Format("{0} - {1} {2}",
			                     Street,
			                     ZipCode,
			                     City);
		}

		public bool Equals(Address other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// Ordinal, case-sensitive string comparison of all four parts.
			return Equals(other.City, City) && Equals(other.Region, Region) && Equals(other.Street, Street) && Equals(other.ZipCode, ZipCode);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Exact type match, so an instance of a subclass never equals an Address.
			if(obj.GetType() != typeof(Address))
				return false;
			return Equals((Address) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes the same four fields that Equals compares. unchecked lets the multiply
				// wrap instead of throwing.
				int result = City.GetHashCode();
				result = (result*397) ^ Region.GetHashCode();
				result = (result*397) ^ Street.GetHashCode();
				result = (result*397) ^ ZipCode.GetHashCode();
				return result;
			}
		}
	}
}
