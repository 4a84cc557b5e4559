// STAND-IN for NationalInstruments.VisaNS (the VISA library and the instrument behind it are not
// here). Only the members the program calls. It is a plain simulated instrument, a sampling
// scope: it keeps the settings written to it and answers queries from them and from a small
// simulated signal, so the program's own parsing runs on real replies.
// The resources it offers are in the environment variable SQT_VISA_RESOURCES (separated by ';',
// default "GPIB0::7::INSTR"); the identity it answers to *IDN? is in SQT_VISA_IDN. Its amplitude
// measurement (:MEASure:RESults?) is of the SQT output the probe is on: the line-card stand-in
// (QPVpSDK.dll) gives that level.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace NationalInstruments.VisaNS
{
    public class VisaException : Exception
    {
        public VisaException(string message) : base(message) { }
    }

    public class ResourceManager
    {
        private static readonly ResourceManager local = new ResourceManager();

        public static ResourceManager GetLocalManager() { return local; }

        public string[] FindResources(string expression)
        {
            string list = Environment.GetEnvironmentVariable("SQT_VISA_RESOURCES") ?? "GPIB0::7::INSTR";
            return list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public Session Open(string resourceName)
        {
            foreach (string name in FindResources("?*INSTR"))
                if (string.Equals(name, resourceName, StringComparison.OrdinalIgnoreCase))
                    return new MessageBasedSession(name);
            throw new VisaException("VI_ERROR_RSRC_NFOUND: " + resourceName);
        }
    }

    public abstract class Session : IDisposable
    {
        protected Session(string resourceName) { ResourceName = resourceName; Timeout = 2000; }
        public string ResourceName { get; private set; }
        public int Timeout { get; set; }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }

    public class MessageBasedSession : Session
    {
        private readonly SimulatedScope scope = new SimulatedScope();
        private readonly Queue<byte[]> replies = new Queue<byte[]>();

        public MessageBasedSession(string resourceName) : base(resourceName) { }

        public void Write(string message)
        {
            if (Disposed)
                throw new VisaException("VI_ERROR_INV_OBJECT");
            foreach (string command in message.Split(';', '\n'))
            {
                byte[] reply = scope.Execute(command.Trim());
                if (reply != null)
                    replies.Enqueue(reply);
            }
        }

        public byte[] ReadByteArray(int count)
        {
            if (replies.Count == 0)
                throw new VisaException("VI_ERROR_TMO: no reply within " + Timeout + " ms");
            return replies.Dequeue();
        }

        public byte[] ReadByteArray() { return ReadByteArray(int.MaxValue); }

        public string ReadString(int count) { return Encoding.ASCII.GetString(ReadByteArray(count)); }

        public string ReadString() { return ReadString(int.MaxValue); }

        public string Query(string message)
        {
            Write(message);
            return ReadString();
        }
    }

    // The simulated scope: settings by header, and a differential square wave whose amplitude
    // and offset can be set (":SIM:AMPLitude", ":SIM:OFFSet") like any other setting. Setups saved
    // with SAVE:SETUP are listed by FILESYSTEM:DIR?; an acquisition counts once the scope is run
    // (ACQUIRE:STATE RUN); CURVE? sends the samples from DATA:START to DATA:STOP as a definite
    // length block, scaled as the WFMPRE queries tell.
    internal class SimulatedScope
    {
        // The line-card stand-in's output level under the probe, in mV peak-to-peak.
        [DllImport("QPVpSDK.dll")]
        private static extern int SimOutputLevel();

        private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> savedSetups = new List<string>();
        private int acquisitions;

        private static string Header(string command)
        {
            int space = command.IndexOf(' ');
            return (space < 0 ? command : command.Substring(0, space)).TrimStart(':').ToUpperInvariant();
        }

        private double Setting(string header, double value)
        {
            string text;
            double number;
            return settings.TryGetValue(header, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : value;
        }

        private static byte[] Text(string reply) { return Encoding.ASCII.GetBytes(reply + "\n"); }

        private static string Number(double value) { return value.ToString("0.000###E+00", CultureInfo.InvariantCulture); }

        // A source in the scope's short form: CHANnel1 is CHAN1.
        private static string ShortSource(string source)
        {
            string name = source.Trim().ToUpperInvariant();
            return name.StartsWith("CHANNEL") ? "CHAN" + name.Substring(7) : name;
        }

        // Returns the reply of a query, or null for a setting.
        public byte[] Execute(string command)
        {
            if (command.Length == 0)
                return null;
            string header = Header(command);
            if (!header.EndsWith("?"))
            {
                int space = command.IndexOf(' ');
                settings[header] = space < 0 ? "" : command.Substring(space + 1).Trim();
                if (header == "SAVE:SETUP")
                    savedSetups.Add(settings[header].Trim('"').ToUpperInvariant());
                if (header == "ACQUIRE:STATE")
                    acquisitions = settings[header] == "RUN" || settings[header] == "1" || settings[header] == "ON" ? 1 : acquisitions;
                return null;
            }
            header = header.TrimEnd('?');
            double amplitude = Setting("SIM:AMPLITUDE", 0.4), offset = Setting("SIM:OFFSET", 1.2);
            double swing = Math.Max(1, (int)Math.Min(120, amplitude * 200));
            switch (header)
            {
                case "FILESYSTEM:DIR":
                    return Text("\".\",\"..\"" + string.Concat(savedSetups.ConvertAll(n => ",\"" + n + "\"").ToArray()));
                case "ACQUIRE:NUMACQ":
                    return Text(acquisitions.ToString(CultureInfo.InvariantCulture));
                case "WFMPRE:XINCR":
                    return Text(Number(1.0 / Setting("HORIZONTAL:SAMPLERATE", 1.0e10)));
                case "WFMPRE:XUNIT":
                    return Text("\"s\"");
                case "WFMPRE:YUNIT":
                    return Text("\"V\"");
                case "WFMPRE:YMULT":
                    return Text(Number(amplitude / swing));
                case "WFMPRE:YZERO":
                    return Text(Number(offset));
                case "WFMPRE:XZERO":
                    return Text(Number(0));
                case "*IDN":
                    return Text(Environment.GetEnvironmentVariable("SQT_VISA_IDN") ?? "TEKTRONIX,TDS7404,SIM0001,CF:91.1CT FV:4.0");
                case "*OPC":
                    return Text("1");
                case "BUSY":
                    return Text("0");
                case "MEASURE:SOURCE":      // both sources; the second is the first when one was set
                {
                    string set;
                    string[] sources = (settings.TryGetValue(header, out set) ? set : "CHANnel1").Split(',');
                    return Text(ShortSource(sources[0]) + "," + ShortSource(sources[sources.Length > 1 ? 1 : 0]));
                }
                case "MEASURE:RESULTS":     // name, current, minimum, maximum, mean, deviation, count
                {
                    string volts = Number(SimOutputLevel() / 1000.0);
                    return Text("VAMPLITUDE(1)," + volts + "," + volts + "," + volts + "," + volts + "," + Number(0) + ",1");
                }
            }
            string value;
            if (settings.TryGetValue(header, out value))
                return Text(value);
            if (header.Contains("AMPL") || header.Contains("PK2PK") || header.Contains("VPP"))
                return Text(Number(amplitude));
            if (header.Contains("MAX") || header.Contains("HIGH") || header.Contains("TOP"))
                return Text(Number(offset + amplitude / 2));
            if (header.Contains("MIN") || header.Contains("LOW") || header.Contains("BASE"))
                return Text(Number(offset - amplitude / 2));
            if (header.Contains("MEAN") || header.Contains("AVER") || header.Contains("VCM"))
                return Text(Number(offset));
            if (header.Contains("CURV") || header.Contains("DATA"))
                return Waveform((int)swing);
            return null;
        }

        // One byte a sample, 128 at the offset: a square wave of 10 samples a half period, in a
        // definite length block ("#", digit count, length, samples, newline).
        private byte[] Waveform(int swing)
        {
            int points = (int)Setting("HORIZONTAL:RECORDLENGTH", 500);
            if (settings.ContainsKey("DATA:STOP"))
                points = (int)Setting("DATA:STOP", points) - (int)Setting("DATA:START", 1) + 1;
            string length = Math.Max(0, points).ToString(CultureInfo.InvariantCulture);
            byte[] head = Encoding.ASCII.GetBytes("#" + length.Length + length);
            byte[] data = new byte[head.Length + Math.Max(0, points) + 1];
            head.CopyTo(data, 0);
            for (int i = 0; i < points; i++)
                data[head.Length + i] = (byte)(128 + ((i / 10) % 2 == 0 ? swing : -swing) / 2);
            data[data.Length - 1] = 10;
            return data;
        }
    }
}
