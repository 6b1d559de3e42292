/*
 * Unit checks for the shared POS helpers: delivery-status transitions and groupings, Address and
 * entity equality, permission lookups, a size-bounded cache, logical deletion, cent conversion,
 * global ids, wrapping values as collections and the Maybe type. Each test builds its own inputs,
 * so no state passes between tests. The two nested types give the abstract entity bases concrete
 * ids to compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVILIO.POS.Common;
using CALVILIO.POS.Common.Restaurant;
using CALVILIO.POS.Common.Security;
using Xunit;

namespace CALVILIO.Tests.POS
{
	public class CommonTests
	{
		/// <summary>
		/// Concrete logical-deletion entity whose Id is whatever the constructor gets, so tests can
		/// pick equal, different or zero ids.
		/// </summary>
		class Table : LogicalDeletionEntity<Table>
		{
			readonly int id;
			public Table(int id) { this.id = id; }
			public override int Id => id;
			public override string ToString() => "Mesa " + id;
		}

		/// <summary>
		/// An entity of another type fixed at Id 7, to compare against a Table that also has id 7.
		/// </summary>
		class Room : Entity<Room>
		{
			public override int Id => 7;
			public override string ToString() => "Salón";
		}

		[Fact]
		public void DeliveryStatusTransitionsAndSets()
		{
			// New may go straight to Delivered, nothing goes back to New, Rejected cannot move to
			// itself, and Delivered can still become Rejected.
			Assert.True(DeliveryStatus.New.CanNavigateTo(DeliveryStatus.Delivered));
			Assert.False(DeliveryStatus.Delivered.CanNavigateTo(DeliveryStatus.New));
			Assert.False(DeliveryStatus.Rejected.CanNavigateTo(DeliveryStatus.Rejected));
			Assert.True(DeliveryStatus.Delivered.CanNavigateTo(DeliveryStatus.Rejected));
			// The delivery person can be changed while Delivering but not once Delivered.
			Assert.False(DeliveryStatus.Delivered.CanChangeDeliveryPerson());
			Assert.True(DeliveryStatus.Delivering.CanChangeDeliveryPerson());
			// The arrays are compared in order, so reordering Pending or Completed would fail
			// here.
			Assert.Equal(new[] { DeliveryStatus.New, DeliveryStatus.Accepted, DeliveryStatus.Preparing, DeliveryStatus.Prepared, DeliveryStatus.Delivering }, DeliveryStatusEx.Pending);
			Assert.Equal(new[] { DeliveryStatus.Delivered, DeliveryStatus.Rejected }, DeliveryStatusEx.Completed);
			// XOR: every status in All is in exactly one of the two groups, never both and never
			// neither.
			Assert.All(DeliveryStatusEx.All, s => Assert.True(s.IsPending() ^ s.IsCompleted()));
		}

		[Fact]
		public void AddressEquality()
		{
			// Equality and hash follow the field values: an instance with the same four arguments
			// matches, and changing only the third one breaks equality.
			var address = new Address("Mayor 1", "Madrid", "Madrid", "28001");
			Assert.Equal(address, new Address("Mayor 1", "Madrid", "Madrid", "28001"));
			Assert.Equal(address.GetHashCode(), new Address("Mayor 1", "Madrid", "Madrid", "28001").GetHashCode());
			Assert.NotEqual(address, new Address("Mayor 1", "Madrid", "Toledo", "28001"));
			// ToString gives street, a dash, postal code and city, as 'Mayor 1 - 28001 Madrid';
			// only one of the two 'Madrid' arguments appears.
			Assert.Equal("Mayor 1 - 28001 Madrid", address.ToString());
			// A null first argument breaks a precondition and throws PreconditionException instead
			// of building an Address.
			Assert.Throws<CALVILIO.Common.DBC.PreconditionException>(() => new Address(null, "", "", ""));
		}

		[Fact]
		public void PermissionListsAndApplication()
		{
			// GetPermissions covers every Permission value and the power-user list equals it,
			// while regular users at least get ScaleTicket_ShowList.
			Assert.Equal(Enum.GetValues(typeof(Permission)).Length, PermissionHelper.GetPermissions().Length);
			Assert.Contains(Permission.ScaleTicket_ShowList, PermissionHelper.GetRegularUserPermissions());
			Assert.Equal(PermissionHelper.GetPermissions(), PermissionHelper.GetPowerUserPermissions());
			Assert.False(PermissionHelper.IsObsolete(Permission.Ticket_Close));
			Assert.Equal("TPV", PermissionHelper.GetApplication(Permission.Ticket_Close));
			// A value outside the enum, 10000, still gets an application name, 'Administración',
			// while Ticket_Close maps to 'TPV'.
			Assert.Equal("Administración", PermissionHelper.GetApplication((Permission)10000));
		}

		[Fact]
		public void FixedSizeCacheEvictsTheLeastRecentlyUsed()
		{
			// Capacity 2: reading 'a' through Get marks it recently used, so adding 'c' evicts
			// 'b', the least recently used, rather than 'a', the oldest insert.
			var cache = new FixedSizeCache<string, int>(2);
			cache["a"] = 1;
			cache["b"] = 2;
			Assert.Equal(1, cache.Get("a"));
			cache["c"] = 3;
			Assert.True(cache.ContainsKey("a"));
			Assert.False(cache.ContainsKey("b"));
			Assert.Equal(2, cache.Count);
			// The indexer throws KeyNotFoundException for an evicted key instead of returning a
			// default.
			Assert.Throws<KeyNotFoundException>(() => cache["b"]);
		}

		[Fact]
		public void EntityEqualityAndHash()
		{
			// Entities with the same non-zero id are equal and hash alike; different ids are
			// unequal.
			Assert.Equal(new Table(3), new Table(3));
			Assert.Equal(new Table(3).GetHashCode(), new Table(3).GetHashCode());
			Assert.NotEqual(new Table(3), new Table(4));
			// Id 0 instances are unequal to each other, yet one instance's hash stays the same
			// across calls.
			var unsaved = new Table(0);
			Assert.NotEqual(unsaved, new Table(0));
			Assert.Equal(unsaved.GetHashCode(), unsaved.GetHashCode());
			// A Room and a Table both reporting id 7 hash differently, so the hash depends on more
			// than the id.
			Assert.NotEqual(new Room().GetHashCode(), new Table(7).GetHashCode());
		}

		[Fact]
		public void LogicalDeletionTruncatesToSeconds()
		{
			// IsDeleted follows DeletionDate: setting a date marks the entity deleted and null
			// clears it.
			var table = new Table(1);
			Assert.False(table.IsDeleted);
			// The 678 ms are dropped when assigned, so the stored value is 03:04:05 exactly.
			table.DeletionDate = new DateTime(2024, 1, 2, 3, 4, 5, 678);
			Assert.True(table.IsDeleted);
			Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), table.DeletionDate);
			table.DeletionDate = null;
			Assert.False(table.IsDeleted);
		}

		[Fact]
		public void CurrencyCents()
		{
			// 12.50 euros is 1250 cents; 1.005 euros is 100.5 cents and comes out as 100, so the
			// half cent is not rounded up.
			Assert.Equal(1250, 12.50m.ToCents());
			Assert.Equal(100, 1.005m.ToCents());
			// ToEuros reverses ToCents: 1250 cents back to 12.50.
			Assert.Equal(12.50m, 1250.ToEuros());
			// The no-symbol format must not contain Currency.Symbol anywhere.
			Assert.DoesNotContain(Currency.Symbol, 12.5m.ToCurrencyNoSymbolString());
		}

		[Fact]
		public void GlobalIdsAreEightAllowedCharacters()
		{
			// 200 ids, each exactly eight lowercase letters or digits, with no repeats among them.
			var ids = Enumerable.Range(0, 200).Select(x => GlobalId.Create()).ToArray();
			Assert.All(ids, id => Assert.Matches("^[a-z0-9]{8}$", id));
			Assert.Equal(ids.Length, ids.Distinct().Count());
		}

		[Fact]
		public void ObjectToCollection()
		{
			// AsArray wraps a single value in a one-element array.
			Assert.Equal(new[] { 5 }, 5.AsArray());
			object list = new[] { 1, 2 };
			// An array held as object is spread into its elements as a list of objects.
			Assert.Equal(new object[] { 1, 2 }, list.AsList());
			// A string held as its own type is one element, not its characters.
			Assert.Equal(new[] { "abc" }, "abc".AsList());
		}

		[Fact]
		public void MaybeValueOrEmpty()
		{
			var calls = new List<string>();
			// A plain value converts to a full Maybe and ToMaybe on null gives an empty one, so
			// Match runs the value branch, then the empty branch.
			Maybe<string> full = "a";
			full.Match(() => calls.Add("vacío"), v => calls.Add(v));
			((string)null).ToMaybe().Match(() => calls.Add("vacío"), v => calls.Add(v));
			Assert.Equal(new[] { "a", "vacío" }, calls);
			// Convert maps a full value (the length of 'a' is 1) and leaves an empty Maybe empty,
			// so GetValueOr returns the fallback 0.
			Assert.Equal(1, full.Convert(v => v.Length).GetValueOr(0));
			Assert.Equal(0, Maybe<string>.Empty.Convert(v => v.Length).GetValueOr(0));
			// Nullable ints work the same way: 3 stays 3 and null yields the given default 9.
			Assert.Equal(3, ((int?)3).ToMaybe().GetValueOr(0));
			Assert.Equal(9, ((int?)null).ToMaybe().GetValueOr(9));
		}
	}
}
