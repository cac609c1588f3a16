// Stand-in for the serial devices of the control point, none of which can be had here: the
// DDF6002 mobile DF unit (with its GPS, compass and ICOM receiver), the PCR1500 receiver, a GPS
// receiver for GPS time, and a mobile on the radio modem running "Galtebex Remote". It holds the
// device's end of a serial line (one end of a pty pair made by socat) and works out what it sends
// from its arguments and from what it receives: a vehicle that starts at a position and moves
// along a course at a speed, and a transmitter at a position and frequency. It prints what the
// program sends it.
//
//   mono SerialDevices.exe MODE PORT [name=value ...]
//   ddf6002  at=LAT,LON course=DEG speed=KMH tx=LAT,LON jitter=DEG
//   pcr1500  txfreq=MHZ level=0-255
//   gps      at=LAT,LON offset=SECONDS nofix=1
//   mobile   id=N version=MAJOR.MINOR at=LAT,LON course=DEG speed=KMH tx=LAT,LON
//   modem    line=PTY  (a phone modem; PTY is this end of the telephone line, a second pty pair)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace SerialDevices
{
    static class Program
    {
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;
        static Dictionary<string, string> args = new Dictionary<string, string>();
        static Stream input, output;
        static double lat, lon, course, speed, txLat, txLon;
        static DateTime moved = DateTime.UtcNow;
        static Random random = new Random(19);

        static int Main(string[] argv)
        {
            if (argv.Length < 2)
            {
                Console.WriteLine("usage: SerialDevices.exe ddf6002|pcr1500|gps|mobile|modem PORT [name=value ...]");
                return 1;
            }
            for (int i = 2; i < argv.Length; i++)
            {
                string[] kv = argv[i].Split(new[] { '=' }, 2);
                args[kv[0]] = kv.Length > 1 ? kv[1] : "1";
            }
            double[] at = Pair("at", "40.0,-75.0"), tx = Pair("tx", "40.05,-74.95");
            lat = at[0]; lon = at[1]; txLat = tx[0]; txLon = tx[1];
            course = Num("course", 45); speed = Num("speed", 30);

            Process.Start("stty", "-F " + argv[1] + " raw -echo").WaitForExit();
            input = new FileStream(argv[1], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            output = new FileStream(argv[1], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            Console.WriteLine(argv[0] + " on " + argv[1]);
            switch (argv[0])
            {
                case "ddf6002": Ddf6002(); break;
                case "pcr1500": Pcr1500(); break;
                case "gps": Gps(); break;
                case "mobile": Mobile(); break;
                case "modem": Modem(); break;
                default: Console.WriteLine("unknown mode " + argv[0]); return 1;
            }
            return 0;
        }

        static double Num(string name, double dflt)
        {
            return args.ContainsKey(name) ? double.Parse(args[name], CI) : dflt;
        }

        static double[] Pair(string name, string dflt)
        {
            string[] p = (args.ContainsKey(name) ? args[name] : dflt).Split(',');
            return new[] { double.Parse(p[0], CI), double.Parse(p[1], CI) };
        }

        static void Send(byte[] b)
        {
            lock (output)
            {
                output.Write(b, 0, b.Length);
                output.Flush();
            }
        }

        static void Send(string s)
        {
            Send(Encoding.ASCII.GetBytes(s));
        }

        // Calls handle for every byte received, on its own thread.
        static void ReadBytes(Action<byte> handle)
        {
            Thread t = new Thread(() =>
            {
                byte[] buf = new byte[256];
                int n;
                while ((n = input.Read(buf, 0, buf.Length)) > 0)
                    for (int i = 0; i < n; i++)
                        handle(buf[i]);
            });
            t.IsBackground = true;
            t.Start();
        }

        // Moves the vehicle along its course for the time since the last move (flat earth).
        static void Move()
        {
            DateTime now = DateTime.UtcNow;
            double m = speed / 3.6 * (now - moved).TotalSeconds;
            moved = now;
            lat += m * Math.Cos(course * Math.PI / 180) / 111320;
            lon += m * Math.Sin(course * Math.PI / 180) / (111320 * Math.Cos(lat * Math.PI / 180));
        }

        // True bearing and distance (km) from the vehicle to the transmitter.
        static double BearingToTx(out double km)
        {
            double f1 = lat * Math.PI / 180, f2 = txLat * Math.PI / 180, dl = (txLon - lon) * Math.PI / 180;
            double b = Math.Atan2(Math.Sin(dl) * Math.Cos(f2), Math.Cos(f1) * Math.Sin(f2) - Math.Sin(f1) * Math.Cos(f2) * Math.Cos(dl));
            km = 6371 * Math.Acos(Math.Min(1, Math.Sin(f1) * Math.Sin(f2) + Math.Cos(f1) * Math.Cos(f2) * Math.Cos(dl)));
            return (b * 180 / Math.PI + 360) % 360;
        }

        // S-meter 0 to 9 from the distance to the transmitter.
        static int SMeter(double km)
        {
            return (int)Math.Max(0, Math.Min(9, 10 - km / 2));
        }

        static string Nmea(string body)
        {
            int x = 0;
            foreach (char c in body)
                x ^= c;
            return "$" + body + "*" + x.ToString("X2") + "\r\n";
        }

        static string Gga(DateTime t, bool fix)
        {
            if (!fix)
                return Nmea("GPGGA," + t.ToString("HHmmss.00", CI) + ",,,,,0,00,,,M,,M,,");
            double alat = Math.Abs(lat), alon = Math.Abs(lon);
            return Nmea(string.Format(CI, "GPGGA,{0:HHmmss.00},{1:00}{2:00.0000},{3},{4:000}{5:00.0000},{6},1,08,0.9,100.0,M,0.0,M,,",
                t, Math.Floor(alat), (alat - Math.Floor(alat)) * 60, lat < 0 ? "S" : "N",
                Math.Floor(alon), (alon - Math.Floor(alon)) * 60, lon < 0 ? "W" : "E"));
        }

        #region DDF6002

        static bool autoOutput = true;
        static double rxFrequency = 146.52;
        static int calStep = -1;
        static double calNoise;

        // Sends a payload on one of the unit's ports: frames of the port byte, a length byte and
        // up to 15 payload bytes.
        static void SendFramed(byte port, byte[] payload)
        {
            List<byte> f = new List<byte>();
            for (int i = 0; i < payload.Length; i += 15)
            {
                int n = Math.Min(15, payload.Length - i);
                f.Add(port);
                f.Add((byte)n);
                for (int j = 0; j < n; j++)
                    f.Add(payload[i + j]);
            }
            Send(f.ToArray());
        }

        static void SendFramed(byte port, string s)
        {
            SendFramed(port, Encoding.ASCII.GetBytes(s));
        }

        static void Ddf6002()
        {
            double jitter = Num("jitter", 2);
            byte port = 0;
            int state = 0, left = 0;
            Dictionary<byte, List<byte>> lines = new Dictionary<byte, List<byte>>();
            ReadBytes(b =>
            {
                if (b >= 0xF0 && b <= 0xF4)
                {
                    port = b;
                    state = 1;
                }
                else if (state == 1)
                {
                    left = b;
                    state = left > 0 ? 2 : 0;
                }
                else if (state == 2)
                {
                    if (!lines.ContainsKey(port))
                        lines[port] = new List<byte>();
                    List<byte> line = lines[port];
                    line.Add(b);
                    if (--left == 0)
                        state = 0;
                    if (port == 0xF1 ? b == 0xFD : b == '\r')
                    {
                        lock (output)
                            DdfCommand(port, line.ToArray(), jitter);
                        line.Clear();
                    }
                }
            });
            while (true)
            {
                Thread.Sleep(1000);
                lock (output)
                {
                    Move();
                    double km, heading = course + (random.NextDouble() * 2 - 1) * jitter;
                    double bearing = BearingToTx(out km);
                    SendFramed(0xF3, Gga(DateTime.UtcNow, true));
                    SendFramed(0xF3, Nmea(string.Format(CI, "GPVTG,{0:000.0},T,{0:000.0},M,{1:0.0},N,{2:0.0},K", course, speed / 1.852, speed)));
                    if (calStep < 0)
                        SendFramed(0xF4, Nmea(string.Format(CI, "HCHDM,{0:0.0},M", (heading + 360) % 360)));
                    if (autoOutput)
                        SendFramed(0xF0, Nmea(string.Format(CI, "DFBRG,{0:0},{1},1", ((bearing - course) % 360 + 360) % 360, SMeter(km))));
                }
            }
        }

        static void DdfCommand(byte port, byte[] line, double jitter)
        {
            if (port == 0xF1)
            {
                IcomCommand(line);
                return;
            }
            string s = Encoding.ASCII.GetString(line).TrimEnd('\r');
            Console.WriteLine("F" + (port - 0xF0) + " " + s);
            if (s == "$980" || s == "$981")
                autoOutput = s == "$980";
            else if (s == "$982")
                SendFramed(0xF0, Nmea("DFHW,6002"));
            else if (s == "$983")
                SendFramed(0xF0, Nmea("DFSW,6002"));
            else if (s == "$997")
                SendFramed(0xF0, Nmea("DFPNL,0,0,1"));
            else if (s == "=ce1")
            {
                // Each step the vehicle is turned to the next of eight headings; the compass's
                // reading there differs from it by its noise. After the eighth, the noise score
                // (9 best: an RMS error of 2^(8-score) degrees) and the magnetic environment (0 to
                // 9, 9 best) from that error.
                if (calStep < 0)
                {
                    calStep = 0;
                    calNoise = 0;
                }
                if (calStep < 8)
                {
                    double err = (random.NextDouble() * 2 - 1) * jitter;
                    calNoise += err * err;
                    SendFramed(port, string.Format(CI, "${0:000.0}\r", calStep++ * 45.0));
                }
                else
                {
                    double rms = Math.Sqrt(calNoise / 8);
                    int score = (int)Math.Max(0, Math.Min(9, Math.Round(8 - Math.Log(rms, 2))));
                    SendFramed(port, string.Format(CI, "Noise score:{0:00},{1}\r", score, (int)Math.Max(0, Math.Min(9, 9 - Math.Round(rms)))));
                    calStep = -1;
                }
            }
            else if (s == "=cez" || s == "s")
                calStep = -1;
        }

        // ICOM CI-V frame FE FE addr E0 cmd ... FD: 03 reports the frequency, 05 sets it, others
        // are acknowledged.
        static void IcomCommand(byte[] f)
        {
            Console.WriteLine("F1 " + BitConverter.ToString(f));
            if (f.Length < 6 || f[0] != 0xFE || f[1] != 0xFE)
                return;
            List<byte> reply = new List<byte> { 0xFE, 0xFE, 0xE0, f[2] };
            if (f[4] == 0x03)
            {
                reply.Add(0x03);
                long hz = (long)Math.Round(rxFrequency * 1e6);
                for (int i = 0; i < 5; i++, hz /= 100)
                    reply.Add((byte)((hz % 100 / 10) << 4 | hz % 10));
            }
            else
            {
                if (f[4] == 0x05 && f.Length >= 11)
                {
                    long hz = 0;
                    for (int i = 9; i >= 5; i--)
                        hz = hz * 100 + (f[i] >> 4) * 10 + (f[i] & 0xF);
                    rxFrequency = hz / 1e6;
                    Console.WriteLine("tuned to " + rxFrequency.ToString(CI) + " MHz");
                }
                reply.Add(0xFB);
            }
            reply.Add(0xFD);
            SendFramed(0xF1, reply.ToArray());
        }

        #endregion

        #region PCR1500

        // ASCII commands, with or without a line end: H1? asks power, H100/H101 switch it,
        // G300/G301 stop and start S-meter reports, J40xx volume, J41xx squelch, K0 + 10 digits of
        // Hz + mode/filter tunes. Each but H1? is answered G000.
        static void Pcr1500()
        {
            double txFreq = Num("txfreq", 162.55), level = Num("level", 200), tuned = 0;
            bool on = false, meter = false;
            StringBuilder buf = new StringBuilder();
            ReadBytes(b =>
            {
                if (b != '\r' && b != '\n')
                    buf.Append((char)b);
                while (buf.Length > 0)
                {
                    string s = buf.ToString();
                    int len = s.StartsWith("H1?") ? 3 : s[0] == 'K' ? 18 : s[0] == 'J' ? 5 : "HG".IndexOf(s[0]) >= 0 ? 4 : 1;
                    if (s.Length < len)
                        break;
                    string cmd = s.Substring(0, len);
                    buf.Remove(0, len);
                    Console.WriteLine(cmd);
                    if (len == 1)
                        continue;
                    if (cmd == "H1?")
                    {
                        Send(on ? "H101\r\n" : "H100\r\n");
                        continue;
                    }
                    if (cmd.StartsWith("H10"))
                        on = cmd == "H101";
                    else if (cmd.StartsWith("G30"))
                        meter = cmd == "G301";
                    else if (cmd.StartsWith("J40"))
                        Console.WriteLine("volume " + Convert.ToInt32(cmd.Substring(3), 16));
                    else if (cmd.StartsWith("J41"))
                        Console.WriteLine("squelch " + Convert.ToInt32(cmd.Substring(3), 16));
                    else if (cmd.StartsWith("K0"))
                    {
                        tuned = long.Parse(cmd.Substring(2, 10), CI) / 1e6;
                        Console.WriteLine("tuned to " + tuned.ToString(CI) + " MHz");
                    }
                    Send("G000\r\n");
                }
            });
            while (true)
            {
                Thread.Sleep(250);
                // The signal falls off by 10 a kHz away from the transmitter's frequency.
                if (on && meter)
                    Send("I1" + ((int)Math.Max(0, level - Math.Abs(tuned - txFreq) * 1e4)).ToString("X2") + "\r\n");
            }
        }

        #endregion

        #region GPS

        // A GGA fix each second with this PC's UTC clock moved by offset seconds; with nofix=1 a
        // no-fix GGA with the unmoved clock half a second later.
        static void Gps()
        {
            double offset = Num("offset", 0);
            bool nofix = args.ContainsKey("nofix");
            ReadBytes(b => { });
            while (true)
            {
                Send(Gga(DateTime.UtcNow.AddSeconds(offset), true));
                Thread.Sleep(500);
                if (nofix)
                    Send(Gga(DateTime.UtcNow, false));
                Thread.Sleep(500);
            }
        }

        #endregion

        #region Radio-modem mobile

        static ushort Crc(List<byte> b, int from)
        {
            int crc = 0;
            for (int i = from; i < b.Count; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }

        static void AddCoord(List<byte> b, double deg)
        {
            int v = (int)(Math.Abs(deg) * 46603.0) | (deg < 0 ? 0x800000 : 0);
            b.AddRange(new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16) });
        }

        // STX, 6, id, length, body, CRC-16/ARC of the body (low byte first), ETX.
        static void SendMessage(byte id, List<byte> body)
        {
            List<byte> f = new List<byte> { 2, 6, id, (byte)body.Count };
            f.AddRange(body);
            ushort crc = Crc(f, 4);
            f.AddRange(new[] { (byte)crc, (byte)(crc >> 8), (byte)3 });
            Send(f.ToArray());
        }

        // Reads the control point's frames (STX, 5, id, length, body, CRC, ETX). After each sync
        // (id 1) it registers (id 16) if its id is not in the sync's list, otherwise it sends its
        // data (id 17) in its slot: heading, position, the sync's frequency and one bearing.
        static void Mobile()
        {
            byte myId = (byte)Num("id", 7);
            string[] version = (args.ContainsKey("version") ? args["version"] : "1.1").Split('.');
            List<byte> frame = new List<byte>();
            ReadBytes(b =>
            {
                if (frame.Count == 0 && b != 2 || frame.Count == 1 && b != 5)
                {
                    frame.Clear();
                    return;
                }
                frame.Add(b);
                if (frame.Count < 4 || frame.Count < frame[3] + 7)
                    return;
                byte[] f = frame.ToArray();
                frame.Clear();
                Console.WriteLine("received message " + f[2] + ", " + f.Length + " bytes");
                if (f[2] == 3)
                    Console.WriteLine("the sync is encrypted: choose no encryption in Options");
                if (f[2] != 1)
                    return;
                int count = f[4], slot = Array.IndexOf(f, myId, 5, count) - 5;
                uint hz = BitConverter.ToUInt32(f, 5 + count);
                int slotTime = f[9 + count] * 10;
                Move();
                List<byte> body = new List<byte> { myId, (byte)course, (byte)((int)course >> 8) };
                AddCoord(body, lat);
                AddCoord(body, lon);
                if (slot < 0)
                {
                    body.Add(byte.Parse(version[0], CI));
                    body.Add(byte.Parse(version[1], CI));
                    Thread.Sleep(20);
                    Console.WriteLine("registering as " + myId + ", version " + string.Join(".", version));
                    SendMessage(16, body);
                    return;
                }
                double km;
                int bs = (int)Math.Round(BearingToTx(out km)) % 360 | SMeter(km) << 9;
                body.AddRange(BitConverter.GetBytes(hz));
                body.AddRange(new byte[] { 1, (byte)bs, (byte)(bs >> 8), 0, 0 });
                Thread.Sleep((slot + 1) * slotTime);
                Console.WriteLine(string.Format(CI, "slot {0}: at {1:0.0000},{2:0.0000}, bearing {3}", slot + 1, lat, lon, bs & 0x1ff));
                SendMessage(17, body);
            });
            Thread.Sleep(Timeout.Infinite);
        }

        #endregion

        #region Phone modem

        static volatile bool online;

        // A Hayes-style modem. In command mode each AT line is answered OK and ATD<number> with
        // CONNECT: the call is up at once. On line, bytes pass both ways unchanged until "+++"
        // after a second of silence; back in command mode, ATH ends the call. The far side's
        // bytes are passed only on line.
        static void Modem()
        {
            string linePath = args["line"];
            Process.Start("stty", "-F " + linePath + " raw -echo").WaitForExit();
            Stream lineIn = new FileStream(linePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            Stream lineOut = new FileStream(linePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            StringBuilder command = new StringBuilder();
            DateTime last = DateTime.MinValue;
            int plus = 0;
            ReadBytes(b =>
            {
                bool quiet = (DateTime.UtcNow - last).TotalSeconds >= 1;
                last = DateTime.UtcNow;
                if (online)
                {
                    if (b == '+' && (plus > 0 || quiet))
                    {
                        if (++plus == 3)
                        {
                            online = false;
                            plus = 0;
                            Console.WriteLine("+++: command mode");
                        }
                    }
                    else
                    {
                        byte[] data = new byte[plus + 1];
                        for (int i = 0; i < plus; i++)
                            data[i] = (byte)'+';
                        data[plus] = b;
                        plus = 0;
                        lineOut.Write(data, 0, data.Length);
                        lineOut.Flush();
                    }
                }
                else if (b == '\r')
                {
                    string line = command.ToString().Trim().ToUpperInvariant();
                    command.Length = 0;
                    if (!line.StartsWith("AT"))
                        return;
                    Console.WriteLine(line);
                    if (line.StartsWith("ATD"))
                    {
                        Console.WriteLine("dialled " + line.Substring(line.StartsWith("ATDT") ? 4 : 3) + ": connected");
                        Send("\r\nCONNECT\r\n");
                        online = true;
                        return;
                    }
                    if (line.StartsWith("ATH"))
                        Console.WriteLine("hung up");
                    Send("\r\nOK\r\n");
                }
                else if (b != '\n')
                    command.Append((char)b);
            });
            byte[] buf = new byte[256];
            int n;
            while ((n = lineIn.Read(buf, 0, buf.Length)) > 0)
                if (online)
                    lock (output)
                    {
                        output.Write(buf, 0, n);
                        output.Flush();
                    }
        }

        #endregion
    }
}
