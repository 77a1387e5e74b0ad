/*
 * Holds a user-defined formula signal: its name and formula text, plus a companion SignalInfo
 * marked as custom type C that other signal code compares against. Every constructor and the
 * deserialization hook rebuild that companion through GeneratorSignalInfo, and the SignalName
 * setter keeps its name in step. Only the name and formula are persisted.
 */
using System;

namespace TelroVel
{
    /// <summary>
    /// SignalInfo.OnDeserialized matches these names, ignoring case, to restore the Time, Count and
    /// Width channels.
    /// </summary>
    public class SignalNamesConstDefines
    {
        public const string WIDTH_NAME = "Width";
        public const string WIDTH_NAME_SUFFIX = "-Width";
        public const string TIME_NAME = "Time";
        public const string COUNT_NAME = "Count";
    }

    [Serializable]
    public class CustomSignalInfo
    {
        #region Private methods

        private string m_signalName;

        private string m_formula;

        /// <summary>
        /// The companion is marked NonSerialized, and field initializers don't run when the
        /// formatter rebuilds an object, so it is recreated here from the restored name.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_SignalInfo = new SignalInfo();

            GeneratorSignalInfo();
        }

        /// <summary>
        /// This overwrites channel, type, name, channel name and label, so calling it again
        /// discards values that were assigned through the SignalInfo property.
        /// </summary>
        public void GeneratorSignalInfo()
        {
            m_SignalInfo.ChannelID = EnumChannelDefine.CUSTOM;
            m_SignalInfo.ChannelSignalType = EnumChannelSignalType.C;
            m_SignalInfo.SignalName = m_signalName;
            m_SignalInfo.ChannelName = string.Empty;
            m_SignalInfo.Label = string.Empty;
        }

        #endregion Private methods

        #region Public properties

        public string SignalName
        {
            get { return m_signalName; }
            set
            {
                // SignalInfo is a struct held in a field, so the stored copy is updated here, but
                // copies read earlier from the property keep the old name.
                m_signalName = value;
                m_SignalInfo.SignalName = m_signalName;
            }    
        }

        public string Formula
        {
            get { return m_formula; }
            set { m_formula = value; }
        }

        public SignalInfo SignalInfo
        {
            get { return m_SignalInfo; }
            set { m_SignalInfo = value; }
        }

        #endregion Public properties

        #region Public methods

        public CustomSignalInfo()
        {
            m_signalName = string.Empty;
            m_formula = string.Empty;
            GeneratorSignalInfo();
        }

        public CustomSignalInfo(string signalName, string formula)
        {
            m_signalName = signalName;
            m_formula = formula;
            GeneratorSignalInfo();
        }
        /// <summary>
        /// Only the name and formula are copied, and the companion is rebuilt rather than taken
        /// from the source.
        /// </summary>
        public CustomSignalInfo(CustomSignalInfo customSignal)
        {

            m_signalName = customSignal.SignalName;
            m_formula = customSignal.Formula;
            GeneratorSignalInfo();
        }

        // This method checks whether the provided signalInfo object is equal to the current object, considering the signal type and ignoring the case of the signal name.
        public bool IsEqual(SignalInfo signalInfo)
        {
            if (
                signalInfo.ChannelSignalType == EnumChannelSignalType.C &&
                string.Equals(m_signalName, signalInfo.SignalName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Both name and formula must match ignoring case, e.g. Ratio with fl1-a/fl2-a equals RATIO
        /// with FL1-A/FL2-A.
        /// </summary>
        public bool IsEqual(CustomSignalInfo customSignal)
        {
            if (string.Equals(m_signalName, customSignal.SignalName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(m_formula, customSignal.Formula, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        #endregion Public methods

        [NonSerialized]
        private SignalInfo m_SignalInfo = new SignalInfo();
    }
}
