// DFUnit: a stand-in for the DF units, which can't be had here. It plays DDF6001 direction finders
// on their CI-V style bus, each with a receiver (ICOM or AOR, told apart by the frames it gets) at
// its own address, and the MPT unit and MPT mobile with their receiver behind them. Every unit
// stands at the position it is given and reports the true bearing to the transmitter position it
// is given, in the control point's flat model (longitude as x, latitude as y), with its S-meter.
//
//   mono DFUnit.exe --tx LAT,LON SITE...        SITE = KIND:LAT,LON[:key=value...]
//   KIND: tcp (a TCP server), udp, com (a serial line; several units on one line make a polled
//         bus), mpt (the MPT unit over TCP), mobile (the MPT mobile over TCP)
//   keys: at=HOST:PORT or at=/dev/pts/N (default 127.0.0.1:2101), df=N (DF address, 1),
//         rx=N (receiver address, 74), s=N (S-meter 0..9, 7), course=DEG, speed=KM/H (mobile),
//         jitter=DEG (up to so much noise on each reported bearing, 0)
// Units of one kind at the same "at" share it, told apart by their addresses.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DFUnit
{
    class Unit
    {
        public double Lat, Lon, Course, Speed, Jitter;
        /// <summary>
        /// The S-meter reading stays at the number given on the command line. Only commands 0x16
        /// and 0x17 or MPT command 25 change it, so it does not follow any received signal the way
        /// a real receiver's meter does.
        /// </summary>
        public int DfAddr = 1, RxAddr = 74, SMeter = 7;
        // DDF6001: averages, sweep and mode as the command offsets give them
        public int Averages = 1, Sweep = 3, Mode, CalBearing, Band, RxType;
        public bool SelfTest, Dimmed, Attenuator, AutoOut;
        // MPT: sweep, average count, DF volume, antenna, DF mode, receiver type
        public int MptSweep = 2, MptAverages = 2, DfVolume, Antenna, MptMode, MptRxType = 1;
        // the receiver
        public long Hz = 146520000;
        public bool Scanning;
        public int ScanBank, ScanIndex;
        public SortedDictionary<int, byte[]> IcomMemories = new SortedDictionary<int, byte[]>();
        public Dictionary<string, string> AorMemories = new Dictionary<string, string>();
    }

    class Endpoint
    {
        public string Kind, At;
        public List<Unit> Units = new List<Unit>();
        public List<Action<byte[]>> Sinks = new List<Action<byte[]>>();

        public bool Mpt { get { return Kind == "mpt" || Kind == "mobile"; } }

        public void Send(byte[] data)
        {
            foreach (Action<byte[]> sink in Sinks.ToArray())
            {
                try { sink(data); }
                catch (Exception) { lock (Sinks) Sinks.Remove(sink); }
            }
        }
    }

    static class Program
    {
        static double txLat, txLon;
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// The fixed seed makes the jitter noise the same sequence on every run, so reported
        /// bearings repeat from run to run, unlike a real DF, whose bearing noise does not repeat.
        /// </summary>
        static readonly Random random = new Random(19);

        static int Main(string[] args)
        {
            List<Endpoint> endpoints = new List<Endpoint>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tx" && i + 1 < args.Length)
                {
                    double[] p = LatLon(args[++i]);
                    txLat = p[0];
                    txLon = p[1];
                    continue;
                }
                string[] parts = args[i].Split(':');
                if (parts.Length < 2)
                    return Usage();
                Unit u = new Unit();
                double[] pos = LatLon(parts[1]);
                u.Lat = pos[0];
                u.Lon = pos[1];
                string at = "127.0.0.1:2101";
                for (int k = 2; k < parts.Length; k++)
                {
                    string[] kv = parts[k].Split('=');
                    switch (kv[0])
                    {
                        case "at": at = kv[1] + (k + 1 < parts.Length && !parts[k + 1].Contains("=") ? ":" + parts[++k] : ""); break;
                        case "df": u.DfAddr = int.Parse(kv[1]); break;
                        case "rx": u.RxAddr = int.Parse(kv[1]); break;
                        case "s": u.SMeter = int.Parse(kv[1]); break;
                        case "course": u.Course = double.Parse(kv[1], inv); break;
                        case "speed": u.Speed = double.Parse(kv[1], inv); break;
                        case "jitter": u.Jitter = double.Parse(kv[1], inv); break;
                        default: return Usage();
                    }
                }
                Endpoint ep = endpoints.FirstOrDefault(e => e.Kind == parts[0] && e.At == at);
                if (ep == null)
                {
                    ep = new Endpoint { Kind = parts[0], At = at };
                    endpoints.Add(ep);
                }
                ep.Units.Add(u);
            }
            if (endpoints.Count == 0)
                return Usage();
            foreach (Endpoint ep in endpoints)
            {
                switch (ep.Kind)
                {
                    case "tcp": case "mpt": case "mobile": StartTcp(ep); break;
                    case "udp": StartUdp(ep); break;
                    case "com": StartSerial(ep); break;
                    default: return Usage();
                }
                Console.WriteLine("{0} at {1}: {2}", ep.Kind, ep.At, string.Join(", ", ep.Units.Select(u =>
                    string.Format(inv, "DF {0} at {1:0.#####},{2:0.#####} bearing {3:0.0}", u.DfAddr, u.Lat, u.Lon, TrueBearing(u)))));
            }
            // About once a second: the bearings of units whose output is on, the mobile's position.
            while (true)
            {
                Thread.Sleep(1000);
                foreach (Endpoint ep in endpoints)
                    foreach (Unit u in ep.Units.ToArray())
                        lock (u)
                            Tick(ep, u);
            }
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: DFUnit.exe --tx LAT,LON KIND:LAT,LON[:at=HOST:PORT|at=/dev/pts/N][:df=N][:rx=N][:s=N][:course=DEG][:speed=KMH][:jitter=DEG]...\n" +
                "KIND: tcp, udp, com, mpt, mobile");
            return 2;
        }

        static double[] LatLon(string s)
        {
            string[] p = s.Split(',');
            return new[] { double.Parse(p[0], inv), double.Parse(p[1], inv) };
        }

        static double TrueBearing(Unit u)
        {
            double b = Math.Atan2(txLon - u.Lon, txLat - u.Lat) * 180 / Math.PI;
            return (b + 360) % 360;
        }

        /// <summary>
        /// The bearing a unit reports: the true one with up to its jitter of noise.
        /// </summary>
        static double ReportedBearing(Unit u)
        {
            lock (random)
                return (TrueBearing(u) + (random.NextDouble() * 2 - 1) * u.Jitter + 360) % 360;
        }

        static void Tick(Endpoint ep, Unit u)
        {
            if (u.Scanning)
            {
                int[] bank = u.IcomMemories.Keys.Where(k => k / 10000 == u.ScanBank).ToArray();
                if (bank.Length > 0)
                    u.Hz = IcomMemoryHz(u.IcomMemories[bank[u.ScanIndex++ % bank.Length]]);
            }
            if (ep.Kind == "mobile")
            {
                // Moves along its course, then reports position, course and speed, and the bearing
                // relative to its heading.
                double d = u.Speed / 3.6, c = u.Course * Math.PI / 180;
                u.Lat += d * Math.Cos(c) / 111205.7;
                u.Lon += d * Math.Sin(c) / (111205.7 * Math.Cos(u.Lat * Math.PI / 180));
                string time = DateTime.UtcNow.ToString("HHmmss", inv);
                ep.Send(Mpt(0x26, Encoding.ASCII.GetBytes("\0" + string.Format(inv, "GPGGA,{0},{1},{2},{3},{4},1,08,1.0,100.0,M,0.0,M,,",
                    time, NmeaAngle(Math.Abs(u.Lat), 2), u.Lat < 0 ? "S" : "N", NmeaAngle(Math.Abs(u.Lon), 3), u.Lon < 0 ? "W" : "E") + "\r\n")));
                ep.Send(Mpt(0x26, Encoding.ASCII.GetBytes("\0" + string.Format(inv, "GPVTG,{0:0.0},T,,M,{1:0.0},N,{2:0.0},K,A", u.Course, u.Speed / 1.852, u.Speed) + "\r\n")));
            }
            if (ep.Mpt && u.MptMode > 0)
            {
                double b = (ReportedBearing(u) - (ep.Kind == "mobile" ? u.Course : 0) + 360) % 360;
                ep.Send(Mpt(0, Encoding.ASCII.GetBytes(string.Format(inv, "{0:0.0},{1}", b, u.SMeter * 16))));
            }
            else if (!ep.Mpt && u.AutoOut)
                ep.Send(BearingFrame(u));
        }

        static string NmeaAngle(double deg, int width)
        {
            int d = (int)deg;
            return d.ToString(new string('0', width), inv) + ((deg - d) * 60).ToString("00.0000", inv);
        }

        #region Transports

        static IPEndPoint EndPoint(string at)
        {
            int colon = at.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(at.Substring(0, colon)), int.Parse(at.Substring(colon + 1)));
        }

        static void StartTcp(Endpoint ep)
        {
            TcpListener listener = new TcpListener(EndPoint(ep.At));
            listener.Start();
            Background(delegate
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    Action<byte[]> sink = data => { lock (stream) stream.Write(data, 0, data.Length); };
                    Console.WriteLine("{0} {1}: connected", ep.Kind, ep.At);
                    Background(delegate { Serve(ep, stream, sink); client.Close(); });
                }
            });
        }

        static void StartUdp(Endpoint ep)
        {
            // Replies and bearings leave from the site's own address, to whoever asked last.
            UdpClient udp = new UdpClient(EndPoint(ep.At));
            Background(delegate
            {
                List<byte> acc = new List<byte>();
                IPEndPoint peer = null;
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = udp.Receive(ref from);
                    if (peer == null || !peer.Equals(from))
                    {
                        IPEndPoint to = peer = from;
                        lock (ep.Sinks)
                        {
                            ep.Sinks.Clear();
                            ep.Sinks.Add(b => udp.Send(b, b.Length, to));
                        }
                    }
                    acc.AddRange(data);
                    Feed(ep, acc, ep.Sinks[0]);
                }
            });
        }

        static void StartSerial(Endpoint ep)
        {
            // The other end of a pty pair: raw bytes, no echo.
            Process.Start("stty", "-F " + ep.At + " raw -echo").WaitForExit();
            // One stream each way: a stream that both reads and writes sends what it read again.
            FileStream input = new FileStream(ep.At, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            FileStream output = new FileStream(ep.At, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            Action<byte[]> sink = data => { lock (output) { output.Write(data, 0, data.Length); output.Flush(); } };
            Background(delegate { Serve(ep, input, sink); });
        }

        static void Serve(Endpoint ep, Stream stream, Action<byte[]> sink)
        {
            lock (ep.Sinks)
                ep.Sinks.Add(sink);
            List<byte> acc = new List<byte>();
            byte[] buffer = new byte[2048];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    acc.AddRange(buffer.Take(n));
                    Feed(ep, acc, sink);
                }
            }
            catch (IOException) { }
            lock (ep.Sinks)
                ep.Sinks.Remove(sink);
            Console.WriteLine("{0} {1}: closed", ep.Kind, ep.At);
        }

        static void Background(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        static void Feed(Endpoint ep, List<byte> acc, Action<byte[]> reply)
        {
            byte[] frame;
            while ((frame = ep.Mpt ? NextMptFrame(acc) : NextCivFrame(acc)) != null)
            {
                Console.WriteLine("{0} {1}: {2}", ep.Kind, ep.At, Hex(frame));
                foreach (Unit u in ep.Units)
                {
                    byte[] answer;
                    lock (u)
                        answer = ep.Mpt ? MptCommand(u, frame) : CivCommand(u, frame);
                    if (answer != null)
                    {
                        Console.WriteLine("  DF {0} answers {1}", u.DfAddr, Hex(answer));
                        reply(answer);
                    }
                }
            }
        }

        static string Hex(byte[] b)
        {
            return BitConverter.ToString(b).Replace('-', ' ');
        }

        #endregion

        #region DDF6001 and its receiver on the CI-V style bus

        /// <summary>
        /// The next FE FE to FD frame in acc, or null when none is complete.
        /// </summary>
        static byte[] NextCivFrame(List<byte> acc)
        {
            int start = acc.IndexOf(0xFE);
            if (start < 0)
            {
                acc.Clear();
                return null;
            }
            acc.RemoveRange(0, start);
            int end = acc.IndexOf(0xFD);
            if (end < 0)
                return null;
            byte[] frame = acc.GetRange(0, end + 1).ToArray();
            acc.RemoveRange(0, end + 1);
            return frame;
        }

        static byte[] Frame(int addr, params byte[] body)
        {
            return new byte[] { 0xFE, 0xFE, 0xE0, (byte)addr }.Concat(body).Concat(new byte[] { 0xFD }).ToArray();
        }

        static byte Bcd(int v)
        {
            return (byte)(v / 10 * 16 + v % 10);
        }

        static byte[] BearingFrame(Unit u)
        {
            int b = (int)Math.Round(ReportedBearing(u)) % 360;
            // A DF whose sweep is stopped is blanked: its bearing is not valid.
            return Frame(u.DfAddr, 0x11, Bcd(b / 100), Bcd(b % 100), (byte)u.SMeter, (byte)(u.Sweep == 0 ? 0 : 1));
        }

        /// <summary>
        /// The reply of a unit to a request FE FE addr E0 body FD, or null when it is not addressed.
        /// </summary>
        static byte[] CivCommand(Unit u, byte[] f)
        {
            if (f.Length < 5 || f[1] != 0xFE || f[3] != 0xE0)
                return null;
            byte[] body = f.Skip(4).Take(f.Length - 5).ToArray();
            if (f[2] == u.RxAddr)
                return body.Length > 0 && body[0] >= 'A' ? AorCommand(u, body) : IcomCommand(u, body);
            if (f[2] != u.DfAddr)
                return null;
            byte[] ack = Frame(u.DfAddr, 0xFB);
            int cmd = body.Length == 0 ? -1 : body.Length == 1 ? body[0] : body[0] << 8 | body[1];
            if (cmd >= 0x01 && cmd <= 0x05) u.Averages = cmd - 0x01;
            else if (cmd >= 0x06 && cmd <= 0x0A) u.Sweep = cmd - 0x06;
            else if (cmd >= 0x0B && cmd <= 0x0D) u.Mode = cmd - 0x0B;
            else if (cmd == 0x0E || cmd == 0x0F) u.SelfTest = cmd == 0x0E;
            else if (cmd == 0x10) return ack.Concat(BearingFrame(u)).ToArray();
            else if (cmd == 0x11) return BearingFrame(u);
            else if (cmd == 0x12 || cmd == 0x13) u.Dimmed = cmd == 0x12;
            else if (cmd == 0x14 || cmd == 0x15) u.Attenuator = cmd == 0x14;
            else if (cmd == 0x16 || cmd == 0x17) u.SMeter = cmd == 0x16 ? 0 : 9;
            else if (cmd >= 0x18 && cmd <= 0x1A) u.Band = cmd - 0x18;
            else if (cmd >= 33 && cmd <= 239) u.CalBearing = cmd - 33;
            else if (cmd >= 256 && cmd <= 49 + 359) u.CalBearing = cmd - 49;
            else if (cmd >= 0x2A0 && cmd <= 0x2A5) u.RxType = cmd;
            else if (cmd == 0x3AF) return Frame(u.DfAddr, 0x03, 0xAF, (byte)u.Mode, (byte)(u.SelfTest ? 1 : 0));
            else if (cmd >= 0x3B0 && cmd < 0x3D4) u.DfAddr = cmd - 0x3B0;
            else if (cmd == 0x3D4 || cmd == 0x3D5) u.AutoOut = cmd == 0x3D4;
            else if (cmd == 0x3E5) return Frame(u.DfAddr, 0x03, 0xE5, (byte)u.Averages, (byte)u.Sweep, (byte)((u.Dimmed ? 0 : 1) | (u.Attenuator ? 2 : 0)));
            else if (cmd == 0x3E6)
            {
                // Defaults: the unit answers to address 0 until it is given one.
                Unit d = new Unit();
                u.Averages = d.Averages; u.Sweep = d.Sweep; u.Mode = d.Mode; u.SelfTest = u.Dimmed = u.Attenuator = u.AutoOut = false;
                u.CalBearing = 0; u.RxType = 0; u.DfAddr = 0;
            }
            else if (cmd == 0x3E7) u.AutoOut = false;
            else if (cmd != -1) return Frame(u.DfAddr, 0xFA);
            return ack;
        }

        static byte[] HzBcd(long hz)
        {
            byte[] b = new byte[5];
            for (int i = 0; i < 5; i++, hz /= 100)
                b[i] = Bcd((int)(hz % 100));
            return b;
        }

        static long BcdHz(byte[] b, int start)
        {
            long hz = 0;
            for (int i = start + 4; i >= start; i--)
                hz = hz * 100 + (b[i] >> 4) * 10 + (b[i] & 0xF);
            return hz;
        }

        static long IcomMemoryHz(byte[] memory)
        {
            return BcdHz(memory, 0);
        }

        static byte[] IcomCommand(Unit u, byte[] body)
        {
            byte[] ack = Frame(u.RxAddr, 0xFB);
            if (body.Length == 6 && body[0] == 0x05)
            {
                u.Hz = BcdHz(body, 1);
                u.Scanning = false;
            }
            else if (body.Length == 1 && body[0] == 0x03)
                return Frame(u.RxAddr, new byte[] { 0x03 }.Concat(HzBcd(u.Hz)).ToArray());
            else if (body.Length >= 5 && body[0] == 0x1A)
            {
                // Memories by bank and channel: 1A 00 writes one (FF clears it), 1A 01 reads it.
                int key = body[2] * 10000 + body[3] * 100 + body[4];
                if (body[1] == 0x01)
                {
                    byte[] memory;
                    byte[] head = body.Take(5).ToArray();
                    return Frame(u.RxAddr, u.IcomMemories.TryGetValue(key, out memory) ? head.Concat(memory).ToArray() : head.Concat(new byte[] { 0xFF }).ToArray());
                }
                if (body.Length == 6 && body[5] == 0xFF)
                    u.IcomMemories.Remove(key);
                else
                    u.IcomMemories[key] = body.Skip(5).ToArray();
            }
            else if (body.Length == 3 && body[0] == 0x08 && body[1] == 0xA0)
                u.ScanBank = body[2];
            else if (body.Length == 2 && body[0] == 0x0E)
            {
                u.Scanning = body[1] != 0;
                u.ScanIndex = 0;
            }
            else if (!(body.Length == 4 && body[0] == 0x14))
                return Frame(u.RxAddr, 0xFA);
            return ack;
        }

        /// <summary>
        /// AOR commands are text lines inside the frame; the reply is text in one frame.
        /// </summary>
        static byte[] AorCommand(Unit u, byte[] body)
        {
            StringBuilder reply = new StringBuilder();
            foreach (string cmd in Encoding.ASCII.GetString(body).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string line = cmd.Trim();
                // RX answers with the last frequency stored in the unit, and VR answers with a
                // fixed version text. Neither value is read from a receiver.
                if (line == "RX")
                    reply.Append("RF" + u.Hz.ToString("D10", inv) + "\r\n");
                else if (line == "VR")
                    reply.Append("VER-1.00\r\n");
                else if (line.StartsWith("RF"))
                {
                    u.Hz = AorHz(line.Substring(2));
                    u.Scanning = false;
                }
                else if (line.StartsWith("MR"))
                {
                    string memory;
                    reply.Append((u.AorMemories.TryGetValue(line.Substring(2), out memory) ? memory : "---") + "\r\n");
                }
                else
                {
                    if (line.StartsWith("MX"))
                    {
                        // Kept with its frequency in Hz, as a memory read gives it.
                        string[] fields = line.Split(' ');
                        for (int i = 0; i < fields.Length; i++)
                            if (fields[i].StartsWith("RF"))
                                fields[i] = "RF" + AorHz(fields[i].Substring(2)).ToString("D10", inv);
                        u.AorMemories[fields[0].Substring(2)] = string.Join(" ", fields);
                    }
                    reply.Append(line + "\r\n");
                }
            }
            return Frame(u.RxAddr, Encoding.ASCII.GetBytes(reply.ToString()));
        }

        static long AorHz(string value)
        {
            return value.Contains(".") ? (long)Math.Round(double.Parse(value, inv) * 1e6) : long.Parse(value, inv);
        }

        #endregion

        #region MPT unit

        /// <summary>
        /// The payload (command and data) of the next STX, length, payload, CRC, ETX frame in acc.
        /// </summary>
        static byte[] NextMptFrame(List<byte> acc)
        {
            int start = acc.IndexOf(0x02);
            if (start < 0)
            {
                acc.Clear();
                return null;
            }
            acc.RemoveRange(0, start);
            if (acc.Count < 3)
                return null;
            int length = acc[1] | acc[2] << 8;
            if (acc.Count < length + 6)
                return null;
            byte[] payload = acc.GetRange(3, length).ToArray();
            acc.RemoveRange(0, length + 6);
            return payload;
        }

        static byte[] Mpt(int cmd, byte[] data)
        {
            int length = data.Length + 2;
            byte[] crcd = new byte[] { (byte)length, (byte)(length >> 8), (byte)cmd, (byte)(cmd >> 8) }.Concat(data).ToArray();
            uint crc = Crc16(crcd);
            return new byte[] { 0x02 }.Concat(crcd).Concat(new byte[] { (byte)crc, (byte)(crc >> 8), 0x03 }).ToArray();
        }

        /// <summary>
        /// CRC-16/ARC, which the MPT frames carry.
        /// </summary>
        static uint Crc16(byte[] data)
        {
            uint crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        static byte[] MptCommand(Unit u, byte[] p)
        {
            if (p.Length < 2)
                return null;
            int cmd = p[0] | p[1] << 8;
            byte[] data = p.Skip(2).ToArray();
            Func<string, byte[]> text = s => Mpt(cmd, Encoding.ASCII.GetBytes(s));
            switch (cmd)
            {
                case 1: if (data.Length > 0) u.MptSweep = data[0]; return Mpt(cmd, new[] { (byte)u.MptSweep });
                case 2: if (data.Length > 0) u.MptAverages = data[0]; return Mpt(cmd, new[] { (byte)u.MptAverages });
                case 3: if (data.Length > 0) u.Attenuator = data[0] != 0; return Mpt(cmd, new[] { (byte)(u.Attenuator ? 1 : 0) });
                case 4: if (data.Length > 0) u.DfVolume = data[0]; break;
                case 6: if (data.Length > 0) u.MptRxType = data[0]; break;
                case 8: if (data.Length > 0) u.MptMode = data[0]; break;
                case 10: if (data.Length > 0) u.Antenna = data[0]; break;
                case 13: if (data.Length > 1) u.CalBearing = (data[0] | data[1] << 8) / 10; break;
                // The hardware and software version texts, and the 1.0 versions in MptParameters,
                // are fixed here rather than read from a unit.
                case 14: return text("MPT stand-in hardware 1.0");
                case 15: return text("MPT stand-in software 1.0");
                case 16: return text("DF\r");
                case 0x17:
                    // A receiver command passed through to the receiver at address 74: a whole CI-V
                    // frame for an ICOM, the text alone for an AOR.
                    if (data.Length > 0 && data[0] == 0xFE)
                    {
                        byte[] r = CivCommand(u, data);
                        return r == null ? null : Mpt(cmd, r);
                    }
                    byte[] aor = AorCommand(u, data);
                    return Mpt(cmd, aor.Skip(4).Take(aor.Length - 5).ToArray());
                case 19: return text(MptParameters(u));
                case 20:
                    // The PCR1500 behind the unit: a frequency in Hz sets it, zero asks for it.
                    if (data.Length == 4 && BitConverter.ToInt32(data, 0) != 0)
                        u.Hz = BitConverter.ToInt32(data, 0);
                    return Mpt(cmd, BitConverter.GetBytes((int)u.Hz));
                case 25: if (data.Length > 0) u.SMeter = data[0]; break;
                case 35:
                    Unit d = new Unit();
                    u.MptSweep = d.MptSweep; u.MptAverages = d.MptAverages; u.Attenuator = false; u.DfVolume = 0; u.Antenna = 0;
                    return text(MptParameters(u));
            }
            return Mpt(cmd, data);
        }

        static string MptParameters(Unit u)
        {
            return string.Format(inv, "1,{0}\r2,{1}\r3,{2}\r4,{3}\r8,{4}\r10,{5}\r14,1.0\r15,1.0\r",
                u.MptSweep, u.MptAverages, u.Attenuator ? 1 : 0, u.DfVolume, Math.Max(u.MptMode, 1), u.Antenna);
        }

        #endregion
    }
}
