/*
 * Plays the library's caller: names, compares and keys signals, makes a custom formula signal, and
 * saves a Time signal with DataContractSerializer and loads it back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace TelroVel.Example
{
    /// <summary>
    /// Main runs as one straight script with no shared state: a labelled FL1 signal is printed in
    /// its three name forms, a copy with only its type changed is compared with ==, a formula
    /// signal's companion channel is printed, and a Time signal is written to a memory stream and
    /// read back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            var fl1 = new SignalInfo();
            fl1.ChannelID = EnumChannelDefine.FL1;
            fl1.ChannelName = "FL1";
            fl1.ChannelSignalType = EnumChannelSignalType.A;
            fl1.Label = "CD4";
            Console.WriteLine("Display name: " + fl1.SignalName);
            Console.WriteLine("Without label: " + fl1.SignalNameWithoutLable);
            Console.WriteLine("Key: " + fl1.ToString());

            var fl1Height = new SignalInfo(fl1);
            fl1Height.ChannelSignalType = EnumChannelSignalType.H;
            // Prints False, since the two signals differ only in signal type and equality checks
            // the type.
            Console.WriteLine(fl1.SignalName + " == " + fl1Height.SignalName + ": " + (fl1 == fl1Height));

            var ratio = new CustomSignalInfo("Ratio", "FL1-A/FL2-A");
            Console.WriteLine("Custom signal: " + ratio.SignalName + " = " + ratio.Formula
                + ", channel " + ratio.SignalInfo.ChannelID + ", type " + ratio.SignalInfo.ChannelSignalType);

            var time = new SignalInfo();
            time.SignalName = SignalNamesConstDefines.TIME_NAME;
            var serializer = new DataContractSerializer(typeof(SignalInfo));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, time);
                // Rewinds the stream; ReadObject would otherwise start at the end, where no data
                // is left.
                stream.Position = 0;
                var loaded = (SignalInfo)serializer.ReadObject(stream);
                Console.WriteLine("Loaded " + loaded.SignalName + ": channel " + loaded.ChannelID);
            }
        }
    }
}
