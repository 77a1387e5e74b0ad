/*
 * Tests SignalInfo's naming, equality, key and loading rules, each test building signals from
 * channel ID, channel name, type and optional label. Regular channels rebuild their name and key
 * from those fields, while other cases fall back to the stored name. Saving and loading go through
 * DataContractSerializer as a UTF-8 string, and loading turns a stored name back into a channel
 * ID. Equality checks run in both directions, so a one-sided rule would show.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Xunit;

namespace TelroVel.Tests
{
    public class SignalInfoTests
    {
        internal static SignalInfo Signal(EnumChannelDefine id, string channelName, EnumChannelSignalType type, string label = null)
        {
            var signal = new SignalInfo();
            signal.ChannelID = id;
            signal.ChannelName = channelName;
            signal.ChannelSignalType = type;
            signal.Label = label;
            return signal;
        }

        internal static T Load<T>(string xml)
        {
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        internal static string Save<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static string Without(string xml, string element)
        {
            var document = XDocument.Parse(xml);
            // Single throws unless the root has exactly one direct child with that local name, so
            // a misspelled element fails the test instead of passing silently.
            document.Root.Elements().Single(e => e.Name.LocalName == element).Remove();
            return document.ToString();
        }

        [Fact]
        public void SignalName_IsRebuiltFromLabelChannelAndType()
        {
            var signal = Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A, "CD4");
            // For a regular channel the stored name is ignored and rebuilt as label, space,
            // channel name, dash, type: CD4, FL1, A give "CD4 FL1-A"; a null or empty label drops
            // the prefix and space.
            signal.SignalName = "stale";

            Assert.Equal("CD4 FL1-A", signal.SignalName);
            Assert.Equal("FL1-A", signal.SignalNameWithoutLable);
            Assert.Equal("FL1-A", Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A).SignalName);
            Assert.Equal("FL1-A", Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A, "").SignalName);
        }

        /// <summary>
        /// Time, count, unknown, width and custom IDs keep the stored name in both name forms,
        /// though label and channel name are set.
        /// </summary>
        [Theory]
        [InlineData(EnumChannelDefine.TIME, EnumChannelSignalType.None)]
        [InlineData(EnumChannelDefine.COUNT, EnumChannelSignalType.None)]
        [InlineData(EnumChannelDefine.UNKNOWN, EnumChannelSignalType.A)]
        [InlineData(EnumChannelDefine.WIDTH, EnumChannelSignalType.W)]
        [InlineData(EnumChannelDefine.CUSTOM, EnumChannelSignalType.C)]
        public void SignalName_KeepsStoredNameOutsideRegularChannels(EnumChannelDefine id, EnumChannelSignalType type)
        {
            var signal = Signal(id, "FL1", type, "CD4");
            signal.SignalName = "Stored";

            Assert.Equal("Stored", signal.SignalName);
            Assert.Equal("Stored", signal.SignalNameWithoutLable);
        }

        [Fact]
        public void Equality_MatchesChannelNameIgnoringCaseAndType()
        {
            var left = Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A, "CD4");
            // Range and label differ and channel names differ in case, yet the signals are equal:
            // range and label are not compared, and names match ignoring case.
            left.RangeDeviceMax = 100;
            var right = Signal(EnumChannelDefine.FL1, "fl1", EnumChannelSignalType.A, "CD8");

            Assert.True(left.IsEqual(right));
            Assert.True(left == right);
            Assert.True(left != Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.H));
        }

        /// <summary>
        /// Time matches only time and count only count; width-typed WIDTH matches a width-typed FL2
        /// sharing its channel name; None matches None but not FL1.
        /// </summary>
        [Theory]
        [InlineData(EnumChannelDefine.TIME, EnumChannelDefine.TIME, true)]
        [InlineData(EnumChannelDefine.TIME, EnumChannelDefine.WIDTH, false)]
        [InlineData(EnumChannelDefine.COUNT, EnumChannelDefine.COUNT, true)]
        [InlineData(EnumChannelDefine.COUNT, EnumChannelDefine.WIDTH, false)]
        [InlineData(EnumChannelDefine.WIDTH, EnumChannelDefine.FL2, true)]
        [InlineData(EnumChannelDefine.None, EnumChannelDefine.None, true)]
        [InlineData(EnumChannelDefine.None, EnumChannelDefine.FL1, false)]
        public void Equality_CategoriesDecideInFixedOrder(EnumChannelDefine leftId, EnumChannelDefine rightId, bool expected)
        {
            // The sides share a channel name and are width-typed (type A for None), so only the category order decides.
            var left = Signal(leftId, "FL1", leftId == EnumChannelDefine.None ? EnumChannelSignalType.A : EnumChannelSignalType.W);
            var right = Signal(rightId, "FL1", rightId == EnumChannelDefine.None ? EnumChannelSignalType.A : EnumChannelSignalType.W);

            Assert.Equal(expected, left.IsEqual(right));
            Assert.Equal(expected, right.IsEqual(left));
        }

        [Fact]
        public void Equality_WidthAndCustomRules()
        {
            var width = Signal(EnumChannelDefine.WIDTH, "FL1", EnumChannelSignalType.W);
            // A width signal does not match an area-typed FL1 with the same channel name.
            Assert.False(width.IsEqual(Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A)));

            var custom = Signal(EnumChannelDefine.CUSTOM, "", EnumChannelSignalType.C);
            custom.SignalName = "Ratio";
            var other = Signal(EnumChannelDefine.CUSTOM, "", EnumChannelSignalType.C);
            other.SignalName = "RATIO";
            // Custom signals match by stored name ignoring case; a non-custom ID with type C does
            // not match a custom one.
            Assert.True(custom.IsEqual(other));
            other.SignalName = "Sum";
            Assert.False(custom.IsEqual(other));
            Assert.False(custom.IsEqual(Signal(EnumChannelDefine.FL1, "", EnumChannelSignalType.C)));
        }

        [Fact]
        public void ToString_GivesLowercaseKeyAndHashFollowsIt()
        {
            var signal = Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A, "CD4");

            // The key is channel name, dash, type letter, lower-cased: "fl1-a". A null channel
            // name drops the dash ("a"), but an empty one keeps it ("-c"). GetHashCode equals the
            // key string's hash, so signals with equal keys share a hash.
            Assert.Equal("fl1-a", signal.ToString());
            Assert.Equal("a", Signal(EnumChannelDefine.FL1, null, EnumChannelSignalType.A).ToString());
            Assert.Equal("-c", Signal(EnumChannelDefine.CUSTOM, "", EnumChannelSignalType.C).ToString());
            Assert.Equal("fl1-a".GetHashCode(), signal.GetHashCode());
        }

        [Theory]
        [InlineData(EnumChannelDefine.TIME, EnumChannelSignalType.None)]
        [InlineData(EnumChannelDefine.COUNT, EnumChannelSignalType.None)]
        [InlineData(EnumChannelDefine.UNKNOWN, EnumChannelSignalType.A)]
        [InlineData(EnumChannelDefine.FL1, EnumChannelSignalType.W)]
        public void ToString_UsesStoredNameOutsideRegularChannels(EnumChannelDefine id, EnumChannelSignalType type)
        {
            var signal = Signal(id, "FL1", type);
            // With no stored name set the key is empty; once set, the key is the stored name
            // lower-cased, and a W type on FL1 also counts as outside regular channels.
            Assert.Equal("", signal.ToString());

            signal.SignalName = "Stored";
            Assert.Equal("stored", signal.ToString());
        }

        [Fact]
        public void IsFluorescenceChannel_CoversFl1ToFlEnd()
        {
            // FL1 through FL_End count as fluorescence, FL33 included; FSC, SSC and Time do not.
            foreach (var id in new[] { EnumChannelDefine.FL1, EnumChannelDefine.FL33, EnumChannelDefine.FL_End })
            {
                Assert.True(Signal(id, "", EnumChannelSignalType.A).IsFluorescenceChannel());
            }
            foreach (var id in new[] { EnumChannelDefine.FSC, EnumChannelDefine.SSC, EnumChannelDefine.TIME })
            {
                Assert.False(Signal(id, "", EnumChannelSignalType.A).IsFluorescenceChannel());
            }
        }

        [Fact]
        public void CopyConstructor_CarriesFieldsAndDerivedName()
        {
            var source = Signal(EnumChannelDefine.FL2, "FL2", EnumChannelSignalType.H, "CD8");
            source.RangeDeviceMin = 5;
            source.RangeDeviceMax = 1024;

            var copy = new SignalInfo(source);

            Assert.Equal(EnumChannelDefine.FL2, copy.ChannelID);
            Assert.Equal("FL2", copy.ChannelName);
            Assert.Equal(EnumChannelSignalType.H, copy.ChannelSignalType);
            Assert.Equal(5, copy.RangeDeviceMin);
            Assert.Equal(1024, copy.RangeDeviceMax);
            Assert.Equal("CD8", copy.Label);
            // Under UNKNOWN the name comes from the stored value, so "CD8 FL2-H" shows the copy
            // stored the source's derived name.
            copy.ChannelID = EnumChannelDefine.UNKNOWN;
            Assert.Equal("CD8 FL2-H", copy.SignalName);
        }

        [Theory]
        [InlineData("time", EnumChannelDefine.TIME, EnumChannelSignalType.A)]
        [InlineData("COUNT", EnumChannelDefine.COUNT, EnumChannelSignalType.A)]
        [InlineData(SignalNamesConstDefines.WIDTH_NAME, EnumChannelDefine.WIDTH, EnumChannelSignalType.W)]
        [InlineData("FL1-A", EnumChannelDefine.UNKNOWN, EnumChannelSignalType.A)]
        public void Loading_RestoresChannelFromStoredName(string name, EnumChannelDefine id, EnumChannelSignalType type)
        {
            // UNKNOWN with type A keeps the chosen name as the stored one, so that name is what
            // gets saved. Loading maps "time" and "COUNT" to their IDs keeping type A, the width
            // name to WIDTH with type W, and other names to UNKNOWN. Channel name comes back empty
            // rather than null.
            var saved = Signal(EnumChannelDefine.UNKNOWN, null, EnumChannelSignalType.A, "CD4");
            saved.SignalName = name;

            var loaded = Load<SignalInfo>(Save(saved));

            Assert.Equal(id, loaded.ChannelID);
            Assert.Equal(type, loaded.ChannelSignalType);
            Assert.Equal("", loaded.ChannelName);
            Assert.Equal("CD4", loaded.Label);
        }

        [Fact]
        public void Loading_OlderDataWithoutLabelGivesEmptyLabel()
        {
            var xml = Save(Signal(EnumChannelDefine.FL1, "FL1", EnumChannelSignalType.A, "CD4"));

            // Dropping m_Label mimics data saved without a label; loading gives an empty label,
            // not null, and the name still rebuilds as "FL1-A".
            var loaded = Load<SignalInfo>(Without(xml, "m_Label"));

            Assert.Equal("", loaded.Label);
            Assert.Equal("FL1-A", loaded.SignalName);
        }
    }
}
