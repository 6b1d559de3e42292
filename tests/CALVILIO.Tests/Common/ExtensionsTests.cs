/*
 * Unit tests pin down the shared extension methods: equality and duplicate checks on collections,
 * pass-through iteration and copying, second truncation, membership tests, enum description
 * lookup, and string formatting and parsing. Each fact only calls an extension and compares the
 * result, so nothing is shared between the tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALVILIO.Common.Extensions;
using Xunit;

namespace CALVILIO.Tests.Common
{
	public class ExtensionsTests
	{
		/// <summary>
		/// Red carries a Description and Green has none, so both the attribute path and the name
		/// fallback of GetDescription and ToEnum get exercised.
		/// </summary>
		enum Colour
		{
			[Description("Rojo")] Red,
			Green
		}

		[Fact]
		public void CollectionExtensions()
		{
			// StrictEquals compares items by position, accepts null items, and works across a List
			// and an array.
			Assert.True(new List<string> { "a", null }.StrictEquals(new[] { "a", null }));
			// Order and length both count, so a swapped pair or a shorter sequence is unequal.
			Assert.False(new[] { 1, 2 }.StrictEquals(new[] { 2, 1 }));
			Assert.False(new[] { 1, 2 }.StrictEquals(new[] { 1 }));
			// For dictionaries both the key and the value of each entry must match.
			Assert.True(new Dictionary<int, string> { { 1, "a" } }.StrictEquals(new Dictionary<int, string> { { 1, "a" } }));
			Assert.False(new Dictionary<int, string> { { 1, "a" } }.StrictEquals(new Dictionary<int, string> { { 1, "b" } }));
			Assert.False(new Dictionary<int, string> { { 1, "a" } }.StrictEquals(new Dictionary<int, string> { { 2, "a" } }));
			Assert.True(new[] { 1, 2, 1 }.HasDuplicates());
			Assert.False(new[] { 1, 2, 3 }.HasDuplicates());

			var seen = new List<int>();
			var source = new[] { 1, 2 };
			// Each calls the action on every item in order and returns the same instance, not a
			// copy, so calls can be chained.
			Assert.Same(source, source.Each(seen.Add));
			Assert.Equal(source, seen);
			var copy = source.Copy();
			Assert.NotSame(source, copy);
			Assert.Equal(source, copy);
		}

		[Fact]
		public void DateObjectAndEnumExtensions()
		{
			// Only the 750 milliseconds are dropped; the date and the whole seconds stay.
			Assert.Equal(new DateTime(2024, 5, 6, 10, 15, 30), new DateTime(2024, 5, 6, 10, 15, 30, 750).TruncToSeconds());
			Assert.True(3.IsIn(1, 2, 3));
			Assert.False("x".IsIn("a", "b"));
			Assert.Equal("Rojo", Colour.Red.GetDescription());
			Assert.Equal("Green", Colour.Green.GetDescription());
		}

		[Fact]
		public void StringExtensions()
		{
			Assert.Equal("a 1 b", "a {0} {1}".FormatWith(1, "b"));
			Assert.Equal("x-2", "x-{0}".F(2));
			// The first field is read as the day and the second as the month; the ISO layout below
			// is refused with FormatException.
			Assert.Equal(new DateTime(2024, 2, 3), "03/02/2024".ToDate());
			Assert.Equal(new DateTime(2024, 2, 3, 17, 4, 5), "03/02/2024 17:04:05".ToDateTime());
			Assert.Throws<FormatException>(() => "2024-02-03".ToDate());
		}

		[Fact]
		public void ToEnumMatchesTheDescriptionAndRefusesAnythingElse()
		{
			// ToEnum matches a member's Description text when it has one, so the bare name "Red"
			// is refused with a message that quotes the input, while Green matches by its name; a
			// non-enum type argument also throws ArgumentException.
			Assert.Equal(Colour.Red, "Rojo".ToEnum<Colour>());
			Assert.Equal(Colour.Green, "Green".ToEnum<Colour>());
			var ex = Assert.Throws<ArgumentException>(() => "Red".ToEnum<Colour>());
			Assert.Contains("Red", ex.Message);
			Assert.Throws<ArgumentException>(() => "1".ToEnum<int>());
		}
	}
}
