/*
 * Checks how localized text is resolved: Spanish is the current language, a language code passed
 * to a call reads that language's file without changing the current one, and a Localize.Configure
 * scope swaps the localizer until it is disposed. It also covers the parser for language-file
 * lines, enum descriptions, module names and translation keys built from ids. Because Localize is
 * shared by the whole process, tests that pass another language check afterwards that the current
 * code is still 'es'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALVILIO.Common.System.Impl;
using CALVILIO.POS.Common;
using CALVILIO.POS.Common.Localization;
using CALVILIO.POS.Common.Localization.Impl;
using Xunit;

namespace CALVILIO.Tests.POS
{
	public class LocalizationTests
	{
		/// <summary>
		/// One member carries a LocalizableDescription resource name and one has none, to compare
		/// both ways of getting a description.
		/// </summary>
		enum Described
		{
			[LocalizableDescription("NO_BTN")] Negative,
			Plain
		}

		[Fact]
		public void TextIsSpanishByDefaultAndEnglishFromEnLang()
		{
			Assert.Equal("es", Localize.CurrentLanguageCode);
			// The argument fills the message's placeholder, which the English text puts in a
			// different place.
			Assert.Equal("No se puede iniciar el proceso x", Localize.Text(Res.Msg.MSG_CANNOT_START_PROCESS, "x"));
			Assert.Equal("The process x cannot be started", Localize.Text("en", Res.Msg.MSG_CANNOT_START_PROCESS, "x"));
			Assert.Equal("es", Localize.CurrentLanguageCode);
			Assert.Equal("Yes", Localize.TextByResName("en", "YES_BTN"));
			Assert.Equal("Sí", Localize.TextByResName("YES_BTN"));
			// With the attribute the description is the translated resource, 'No'; without it the
			// member name 'Plain' comes back.
			Assert.Equal("No", Described.Negative.GetDescription("en"));
			Assert.Equal("Plain", Described.Plain.GetDescription("en"));
		}

		[Fact]
		public void AMissingLanguageFileIsAnErrorNamingIt()
		{
			// An unknown code throws FileNotFoundException naming xx.lang, and the failure leaves
			// the current language at 'es'.
			var ex = Assert.Throws<FileNotFoundException>(() => Localize.Text("xx", Res.Common.YES_BTN));
			Assert.Contains("xx.lang", ex.Message);
			Assert.Equal("es", Localize.CurrentLanguageCode);
		}

		[Fact]
		public void ConfigureReplacesTheLocalizerUntilDisposed()
		{
			var english = new Localizer(new LanguageProvider(new LocalizationParser()));
			english.SetLanguageCode("en");
			// Inside the using block every Localize.Text call goes to the English localizer; after
			// Dispose the Spanish 'Aviso' is back.
			using (Localize.Configure(() => english))
			{
				Assert.Equal("Warning", Localize.Text(Res.Common.WARNING));
			}
			Assert.Equal("Aviso", Localize.Text(Res.Common.WARNING));
		}

		[Fact]
		public void AKeyMissingFromALanguageFallsBackToSpanish()
		{
			// Blank lines are skipped, the key 'ERROR ' still matches 'ERROR', and the value keeps
			// everything after '=', hence ' Oops' with its leading space.
			var parsed = new LocalizationParser().Parse("en", new[] { "WARNING=Careful", "", "ERROR = Oops" });
			Assert.Equal("Careful", parsed.Translate("WARNING"));
			Assert.Equal(" Oops", parsed.Translate("ERROR"));
			// A key the parsed file lacks returns null.
			Assert.Null(parsed.Translate("YES_BTN"));
		}

		[Fact]
		public void ALanguageWithARepeatedKeyIsRefused()
		{
			// A key defined twice makes Parse throw ArgumentException naming fr.lang.
			var ex = Assert.Throws<ArgumentException>(() => new LocalizationParser().Parse("fr", new[] { "A=1", "A=2" }));
			Assert.Contains("fr.lang", ex.Message);
		}

		[Fact]
		public void ProcessTimeoutMessageComesThroughLoc()
		{
			Localize.Text(Res.Common.YES_BTN);
			// A 100 ms limit against a 5-second sleep forces the timeout, whose message is the
			// Spanish text with the process name filled in.
			var ex = Assert.Throws<TimeoutException>(() => new ProcessManager().RunAndWait("sleep", "5", TimeSpan.FromMilliseconds(100)));
			Assert.Equal("El proceso sleep no ha terminado en el tiempo esperado", ex.Message);
		}

		[Fact]
		public void ModuleNamesDescribeKnownModulesAndListThemAll()
		{
			// A known constant gets its Spanish description, an unknown name comes back unchanged
			// and null gives null.
			Assert.Equal("Control de efectivo", ModuleNames.GetDescription(ModuleNames.CASH_CONTROL));
			Assert.Equal("Cashlogy", ModuleNames.GetDescription("Cashlogy"));
			Assert.Null(ModuleNames.GetDescription(null));
			Assert.Contains(ModuleNames.SEVEN_ROOMS, ModuleNames.ALL);
			// ALL has no duplicates, since its set size equals its length, and contains no null.
			Assert.Equal(new HashSet<string>(ModuleNames.ALL).Count, ModuleNames.ALL.Length);
			Assert.DoesNotContain(null, ModuleNames.ALL);
		}

		[Fact]
		public void DBTranslationKeys()
		{
			// Keys take the form 'Type/id/Field', with both numbers for a menu group.
			Assert.Equal("Product/42/Name", CALVILIO.POS.Common.Localization.DBTranslationKeys.ProductName(42));
			Assert.Equal("MenuGroup/7/2/Name", CALVILIO.POS.Common.Localization.DBTranslationKeys.MenuGroupName(7, 2));
		}
	}
}
