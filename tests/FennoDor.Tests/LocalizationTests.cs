/*
 * Checks text lookup through CSLocalization: the plug-in's own file, the library's file chosen by
 * an empty name, and the fallbacks for keys that a file lacks. Keys built by cb.auh are passed
 * through as they are, so the assertions depend only on what each file maps them to. The last test
 * walks every value of the mark element enum in declaration order and checks that each one has a
 * name.
 */
using System;
using System.Linq;
using pelnovel;
using Xunit;

namespace FennoDor.Tests
{
    /// <summary>
    /// The texts read from the localization files beside the assembly, and their fallbacks.
    /// </summary>
    public class LocalizationTests
    {
        [Fact]
        public void ThePluginReadsItsPromptsFromItsOwnFile()
        {
            FennoDorPlugin plugin = new FennoDorPlugin(new PluginData());

            // The same plug-in instance answers both keys, so both prompts come from one file.
            Assert.Equal("Pick the floor panel", plugin.CSLocalization.GetText(cb.auh(89334)));
            Assert.Equal("Pick the third point", plugin.CSLocalization.GetText(cb.auh(89257)));
        }

        [Fact]
        public void AnEmptyNameReadsTheLibrarysOwnFile()
        {
            CSLocalization localization = new CSLocalization("");

            Assert.Equal("mm", localization.GetText("cs_general_text46"));
            Assert.Equal("The serial number is not valid", localization.GetText("SYS_LOC_T_INVALID", "SYS_LOC_T_INVALID"));
            // The library's file has no entry for the plug-in's key, and without a default the key
            // itself comes back.
            Assert.Equal(cb.auh(89334), localization.GetText(cb.auh(89334)));
        }

        [Fact]
        public void AnUnknownKeyGivesTheDefaultElseTheKeyItself()
        {
            CSLocalization localization = new CSLocalization("pelnovel");

            Assert.Equal("Close", localization.GetText("cs_no_such_key", "Close"));
            // Without a default, a missing key returns the key string unchanged.
            Assert.Equal("cs_no_such_key", localization.GetText("cs_no_such_key"));
        }

        [Fact]
        public void EveryElementTypeOfAMarkHasItsName()
        {
            CSLocalization localization = new CSLocalization("pelnovel");

            string[] names = Enum.GetValues(typeof(Drawings.DrawingPartMark.AttributePartTypes))
                .Cast<Drawings.DrawingPartMark.AttributePartTypes>()
                .Select(partType => localization.GetText(Drawings.GetPartTranslationValue(partType)))
                .ToArray();

            // The names follow the enum's declared order, from Length first to Symbol last.
            Assert.Equal(new[] { "Length", "Size", "Template", "Text", "UDA", "Symbol" }, names);
        }
    }
}
