/*
 * Tests CustomSignalInfo through its companion SignalInfo, the channel object it keeps alongside
 * its name and formula. One helper fixes the companion's expected shape, which copying and
 * renaming must keep in step. IsEqual compares differently against a bare SignalInfo than against
 * another custom signal. Saving leaves the companion out of the XML, so loading rebuilds it.
 */
using Xunit;

namespace TelroVel.Tests
{
    public class CustomSignalInfoTests
    {
        /// <summary>
        /// Expected companion: a CUSTOM channel of type C carrying the custom name, with empty
        /// channel name and label, even after the parameterless constructor.
        /// </summary>
        private static void AssertCompanion(CustomSignalInfo custom, string name)
        {
            Assert.Equal(EnumChannelDefine.CUSTOM, custom.SignalInfo.ChannelID);
            Assert.Equal(EnumChannelSignalType.C, custom.SignalInfo.ChannelSignalType);
            Assert.Equal(name, custom.SignalInfo.SignalName);
            Assert.Equal("", custom.SignalInfo.ChannelName);
            Assert.Equal("", custom.SignalInfo.Label);
        }

        [Fact]
        public void Constructors_BuildCustomCompanionThatFollowsRenames()
        {
            var ratio = new CustomSignalInfo("Ratio", "FL1-A/FL2-A");
            AssertCompanion(ratio, "Ratio");
            AssertCompanion(new CustomSignalInfo(), "");

            var copy = new CustomSignalInfo(ratio);
            AssertCompanion(copy, "Ratio");
            Assert.Equal("FL1-A/FL2-A", copy.Formula);

            // Renaming the copy renames only its own companion, so the copy does not share the
            // source's companion.
            copy.SignalName = "Sum";
            AssertCompanion(copy, "Sum");
            AssertCompanion(ratio, "Ratio");
        }

        [Fact]
        public void IsEqual_MatchesSignalInfoByTypeAndName()
        {
            var ratio = new CustomSignalInfo("Ratio", "FL1-A/FL2-A");
            var companion = new CustomSignalInfo("RATIO", "other").SignalInfo;

            // Against a SignalInfo only type and name count, case ignored: the formula "other"
            // does not matter, but type W or name Sum fails.
            Assert.True(ratio.IsEqual(companion));
            companion.ChannelSignalType = EnumChannelSignalType.W;
            Assert.False(ratio.IsEqual(companion));
            Assert.False(ratio.IsEqual(new CustomSignalInfo("Sum", "").SignalInfo));
        }

        [Fact]
        public void IsEqual_MatchesCustomSignalByNameAndFormula()
        {
            var ratio = new CustomSignalInfo("Ratio", "fl1-a/fl2-a");

            // Against another custom signal, name and formula both count, each matched ignoring
            // case.
            Assert.True(ratio.IsEqual(new CustomSignalInfo("RATIO", "FL1-A/FL2-A")));
            Assert.False(ratio.IsEqual(new CustomSignalInfo("Ratio", "FL1-A*FL2-A")));
            Assert.False(ratio.IsEqual(new CustomSignalInfo("Sum", "FL1-A/FL2-A")));
        }

        [Fact]
        public void Loading_KeepsNameAndFormulaAndRebuildsCompanion()
        {
            var saved = new CustomSignalInfo("Ratio", "FL1-A/FL2-A");
            var companion = saved.SignalInfo;
            companion.Label = "CD4";
            saved.SignalInfo = companion;

            var xml = SignalInfoTests.Save(saved);
            var loaded = SignalInfoTests.Load<CustomSignalInfo>(xml);

            // The label set on the companion is absent from the XML, showing the companion is
            // rebuilt on load rather than saved.
            Assert.DoesNotContain("CD4", xml);
            Assert.Equal("Ratio", loaded.SignalName);
            Assert.Equal("FL1-A/FL2-A", loaded.Formula);
            AssertCompanion(loaded, "Ratio");
        }
    }
}
