/*
 * Describes one measured signal by channel, signal type, label and device range, and derives a
 * display name and a lowercase key from them. For regular channels, SignalName is rebuilt from
 * channel name and type on every read, while Time, Count, Width and custom signals keep the stored
 * name. Both equality operators go through IsEqual. The serialization hooks fill defaults for
 * fields that older data lacks and restore channel IDs from stored names.
 */
using System;

namespace TelroVel
{
    [Serializable]
    public struct SignalInfo
    {
        #region Private methods

        private EnumChannelDefine m_ChannelID;

        private string m_ChannelName;

        private EnumChannelSignalType m_ChannelSignalType;

        private int m_RangeDeviceMin;

        private int m_RangeDeviceMax;

        private string m_signalName;

        /// <summary>
        /// This field was added later, so streams without it leave it untouched; that is why
        /// OnDeserializing sets a default.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        private string m_Label;

        /// <summary>
        /// This runs before field values are read, so the label ends up empty rather than null when
        /// the stream has no label.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext sc)
        {
            m_Label = string.Empty;
        }

        #endregion Private method

        #region Public properties

        public string Label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }

        public EnumChannelDefine ChannelID
        {
            get { return m_ChannelID; }
            set { m_ChannelID = value; }
        }

        public int RangeDeviceMax
        {
            get { return m_RangeDeviceMax; }
            set { m_RangeDeviceMax = value; }
        }

        public int RangeDeviceMin
        {
            get { return m_RangeDeviceMin; }
            set { m_RangeDeviceMin = value; }
        }

        public string ChannelName
        {
            get { return m_ChannelName; }
            set { m_ChannelName = value; }
        }

        public EnumChannelSignalType ChannelSignalType
        {
            get { return m_ChannelSignalType; }
            set { m_ChannelSignalType = value; }
        }

        /// <summary>
        /// For an ordinary channel of type A, H or None, the name is rebuilt and cached on each
        /// read: label CD4, channel FL1, type A gives "CD4 FL1-A", and without a label "FL1-A".
        /// Time, Count, Unknown, width and custom signals return whatever the setter stored.
        /// </summary>
        public string SignalName
        {
            get
            {
                if (ChannelID != EnumChannelDefine.UNKNOWN
                    && ChannelID != EnumChannelDefine.TIME
                    && ChannelID != EnumChannelDefine.COUNT
                    && ChannelSignalType != EnumChannelSignalType.C
                    && ChannelSignalType != EnumChannelSignalType.W)
                {
                    if (!string.IsNullOrEmpty(m_Label))
                    {
                        m_signalName = Label + " " + ChannelName + "-" + ChannelSignalType;
                    }
                    else
                    {
                        m_signalName = ChannelName + "-" + ChannelSignalType;
                    }
                }

                return m_signalName;
            }
            // A stored value survives only for signals the getter doesn't rebuild; for regular
            // channels it is overwritten on the next read.
            set { m_signalName = value; }
        }

        /// <summary>
        /// property to get signal name without consideration of Label attribute
        /// </summary>
        public string SignalNameWithoutLable
        {
            // Same rule as SignalName but without the label, e.g. "FL1-A". It also overwrites the
            // cached name, so a later SignalName read recomputes it with the label.
            get
            {
                if (ChannelID != EnumChannelDefine.UNKNOWN
                    && ChannelID != EnumChannelDefine.TIME
                    && ChannelID != EnumChannelDefine.COUNT
                    && ChannelSignalType != EnumChannelSignalType.C
                    && ChannelSignalType != EnumChannelSignalType.W)
                {
                    m_signalName = ChannelName + "-" + ChannelSignalType;
                }

                return m_signalName;
            }
        }

        #endregion Public properties

        #region Public methods

        public SignalInfo(SignalInfo signalInfo)
        {
            m_ChannelID = signalInfo.ChannelID;
            m_ChannelName = signalInfo.ChannelName;
            m_ChannelSignalType = signalInfo.ChannelSignalType;
            // This reads the SignalName property, so a copy of a regular channel gets the freshly
            // derived name rather than the stale field.
            m_signalName = signalInfo.SignalName;
            m_RangeDeviceMin = signalInfo.m_RangeDeviceMin;
            m_RangeDeviceMax = signalInfo.RangeDeviceMax;
            m_Label = signalInfo.Label;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first category that applies to either side decides.
        /// Time and Count need the same ID, and any two width-type signals match regardless of
        /// channel. Custom signals compare names ignoring case, and None needs both sides None.
        /// Otherwise channel name (ignoring case) and type must match, so FL1-A equals fl1-A but
        /// not FL1-H. Ranges and labels never take part.
        /// </summary>
        public bool IsEqual(SignalInfo signalInfo)
        {
            if (signalInfo.ChannelID == EnumChannelDefine.TIME
                || ChannelID == EnumChannelDefine.TIME)
            {
                if (signalInfo.ChannelID == ChannelID)
                {
                    return true;
                }
                return false;
            }
            if (signalInfo.ChannelID == EnumChannelDefine.COUNT
                || ChannelID == EnumChannelDefine.COUNT)
            {
                if (signalInfo.ChannelID == ChannelID)
                {
                    return true;
                }
                return false;
            }

            if (signalInfo.ChannelSignalType == EnumChannelSignalType.W
                || ChannelSignalType == EnumChannelSignalType.W)
            {
                if (signalInfo.ChannelSignalType == ChannelSignalType)
                {
                    return true;
                }
                return false;
            }

            if (signalInfo.ChannelID == EnumChannelDefine.CUSTOM
                || ChannelID == EnumChannelDefine.CUSTOM)
            {
                // A custom signal has type C, which SignalName never rebuilds, so this compares
                // the stored formula names.
                if (string.Equals(signalInfo.SignalName, SignalName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }

            if (signalInfo.ChannelID == EnumChannelDefine.None
                || ChannelID == EnumChannelDefine.None)
            {
                if (signalInfo.ChannelID == ChannelID)
                {
                    return true;
                }
                return false;
            }

            if (string.Equals(ChannelName, signalInfo.ChannelName, StringComparison.OrdinalIgnoreCase)
                    && ChannelSignalType == signalInfo.ChannelSignalType)
            {
                return true;
            }
            return false;
        }

        public bool IsFluorescenceChannel()
        {
            // This relies on FL1 through FL_End being contiguous; both ends count, so ordinal
            // values 3 to 36 qualify.
            if (ChannelID >= EnumChannelDefine.FL1 && ChannelID <= EnumChannelDefine.FL_End)
            {
                return true;
            }
            return false;
        }
        #endregion Public methods
        #region Overrides

        /// <summary>
        /// == and != delegate to IsEqual, so they follow its category rules rather than comparing
        /// fields.
        /// </summary>
        public static bool operator ==(SignalInfo left, SignalInfo right)
        {
            return left.IsEqual(right);
        }

        public static bool operator !=(SignalInfo left, SignalInfo right)
        {
            return !left.IsEqual(right);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }


        // This method returns a string of the SignalInfo object, including the channel name and signal type if the ChannelID is not UNKNOWN, TIME, COUNT, or Width, otherwise it returns the signal name.
        public override string ToString()
        {
            // Gives a lowercase key: FL1 with type A yields "fl1-a", a null channel name yields
            // only "a", and a custom signal with an empty channel name yields "-c". Time, Count,
            // Unknown and width signals fall back to the stored name, lowercased, or empty when it
            // is null.
            if (ChannelID != EnumChannelDefine.UNKNOWN
                && ChannelID != EnumChannelDefine.TIME
                && ChannelID != EnumChannelDefine.COUNT
                && ChannelSignalType != EnumChannelSignalType.W)
            {
                if (ChannelName == null)
                    return ChannelSignalType.ToString().ToLower();

                return ChannelName.ToLower() + "-" + ChannelSignalType.ToString().ToLower();
            }

            if (m_signalName == null)
                return string.Empty;

            return m_signalName.ToLower();
        }

        /// <summary>
        /// Restores the channel ID from the stored name, so data saved as Time, Count or Width
        /// regains its channel after loading. A null channel name becomes empty so that ToString
        /// and comparisons never see null.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {

            if (string.Equals(m_signalName, SignalNamesConstDefines.TIME_NAME, StringComparison.OrdinalIgnoreCase))
            {
                ChannelID = EnumChannelDefine.TIME;
            }

            if (string.Equals(m_signalName, SignalNamesConstDefines.COUNT_NAME, StringComparison.OrdinalIgnoreCase))
            {
                ChannelID = EnumChannelDefine.COUNT;
            }

            if (string.Equals(m_signalName, SignalNamesConstDefines.WIDTH_NAME, StringComparison.OrdinalIgnoreCase))
            {
                ChannelID = EnumChannelDefine.WIDTH;
                ChannelSignalType = EnumChannelSignalType.W;
            }

            if (m_ChannelName == null)
            {
                m_ChannelName = string.Empty;
            }
        }
        #endregion Overrides
    }

    [Serializable]
    public struct Channel
    {
        public EnumChannelDefine ChannelID;
        public string ChannelName;
    }

    /// <summary>
    /// W marks width signals and C custom formula signals; both are excluded from the name
    /// rebuilding in SignalName.
    /// </summary>
    public enum EnumChannelSignalType
    {
        None,
        A,
        H,
        W,
        C
    }

    /// <summary>
    /// FL1 through FL_End must stay contiguous for IsFluorescenceChannel. The fixed values give
    /// UNKNOWN 257, COUNT 513, WIDTH 514 and CUSTOM 515, so inserting members before FL_End shifts
    /// every fluorescence value.
    /// </summary>
    public enum EnumChannelDefine
    {
        None,
        FSC,
        SSC,
        FL1,
        FL2,
        FL3,
        FL4,
        FL5,
        FL6,
        FL7,
        FL8,
        FL9,
        FL10,
        FL11,
        FL12,
        FL13,
        FL14,
        FL15,
        FL16,
        FL17,
        FL18,
        FL19,
        FL20,
        FL21,
        FL22,
        FL23,
        FL24,
        FL25,
        FL26,
        FL27,
        FL28,
        FL29,
        FL30,
        FL31,
        FL32,
        FL33,
        FL_End,
        FSCL = 256,
        UNKNOWN = FSCL + 1,
        SSC_1 = 300,
        SSC_2 = 301,
        SSC_3 = 302,
        SSC_4 = 303,
        TIME = 512,
        COUNT = TIME + 1,
        WIDTH = COUNT + 1,
        CUSTOM = WIDTH + 1,
    }
}
