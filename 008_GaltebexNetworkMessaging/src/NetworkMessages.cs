/*
 * Defines serializable packet classes and frames them as byte messages for the network.
 * NetworkMessages takes a packet (or, for text, raw ASCII bytes), serializes it with
 * BinaryFormatter, and encrypts it through Encryptor when asked. It then wraps the result as STX,
 * a two-byte length, a type byte, the payload, a two-byte CRC and ETX. Most Make methods take the
 * encrypt decision from Encryptor.EncryptionEnabled, so the shared Encryptor key must be set
 * before messages are built and must be the same on both ends.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Galtebex.GPSTime;
using Galtebex.CRC;
using Galtebex.GeoConversion;

namespace Galtebex.NetworkMessaging
{
    /// <summary>
    /// The Base Class for all network packet types used by Galtebex
    /// </summary>
    [Serializable]
    public class NetworkBasePacket
    {
        /// <summary>
        /// Set when the object is built, so it records when the packet was created rather than when
        /// it was sent.
        /// </summary>
        private DateTime timeStamp;


        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        /// <summary>
        /// Protected, so only subclasses can be created; each gets its timestamp from
        /// GPSTimeSynchronizer.Now.
        /// </summary>
        protected  NetworkBasePacket()
        {
            timeStamp = GPSTimeSynchronizer.Now;
        }
    }

    /// <summary>
    /// Adds the site name and number that identify which site a packet comes from.
    /// </summary>
    [Serializable]
    public class NetworkPacket : NetworkBasePacket
    {

        private string siteName;
        private int siteNum;


        public string SiteName
        {
            get { return siteName; }
            set { siteName = value; }
        }

        public int SiteNum
        {
            get { return siteNum; }
            set { siteNum = value; }
        }
        protected NetworkPacket(string siteName, int siteNum)
        {
            this.siteName = siteName;
            this.siteNum = siteNum;
        }
    }
    [Serializable]
    public class NetworkBearingPacket : NetworkPacket
    {
        /// <summary>
        /// Plain integers with no range check; callers decide the units.
        /// </summary>
        private int bearing;
        private int sMeter;
        private GeographicalLocation location;
        private double frequency;
        private int heading;


        public int Bearing
        {
            get { return bearing; }
            set { bearing = value; }
        }

        public int SMeter
        {
            get { return sMeter; }
            set { sMeter = value; }
        }

        public GeographicalLocation Location
        {
            get { return location; }
            set { location = value; }
        }

        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public int Heading
        {
            get { return heading; }
            set { heading = value; }
        }


        /// <summary>
        /// Uses -1 for heading, since this overload takes no heading.
        /// </summary>
        public NetworkBearingPacket(string siteName, int bearing, int sMeter, GeographicalLocation location, double frequency, int siteNum)
            : base(siteName, siteNum)
        {
            this.bearing = bearing;
            this.location = location;
            this.frequency = frequency;
            this.sMeter = sMeter;
            this.heading = -1;
        }

        public NetworkBearingPacket(string siteName, int bearing, int sMeter, GeographicalLocation location, double frequency, int heading, int siteNum)
            : base(siteName, siteNum)
        {
            this.bearing = bearing;
            this.location = location;
            this.frequency = frequency;
            this.sMeter = sMeter;
            this.heading = heading;
        }
    }
    /// <summary>
    /// Derives directly from NetworkBasePacket, so it carries no site name or number, only a
    /// network name and frequency.
    /// </summary>
    [Serializable]
    public class RegistrationPacket : NetworkBasePacket
    {
        private string networkName;
        private double frequency;

        public string NetworkName
        {
            get { return networkName; }
            set { networkName = value; }
        }

        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        
        public RegistrationPacket(string name, double freq)
        {
            networkName = name;
            frequency = freq;
        }

    }
    [Serializable]
    public class HeadingPacket : NetworkPacket
    {
        private int heading;

        public int Heading
        {
            get { return heading; }
            set { heading = value; }
        }
        public HeadingPacket(string siteName, int heading, int siteNum)
            : base(siteName, siteNum)
        {
            this.heading = heading;
        }
    }
    [Serializable]
    public class LocationPacket : NetworkPacket
    {
        private GeographicalLocation location;

        public GeographicalLocation Location
        {
            get { return location; }
            set { location = value; }
        }
        public LocationPacket(string siteName, GeographicalLocation location, int siteNum)
            : base(siteName, siteNum)
        {
            this.location = location;
        }

    }
    /// <summary>
    /// Like RegistrationPacket, it has no site fields.
    /// </summary>
    [Serializable]
    public class FrequencyPacket : NetworkBasePacket
    {
        private double frequency;

        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }
        public FrequencyPacket(double frequency)
        {
            this.frequency = frequency;
        }
    }

    public class NetworkMessages
    {
        /// <summary>
        /// These byte values open and close every framed message.
        /// </summary>
        public const byte STX = 2;
        public const byte ETX = 3;

        /// <summary>
        /// Written as the fourth byte of a frame and also passed to the CRC calculation.
        /// </summary>
        public enum NetworkMessageType
        {
            REGISTRATION = 0x31,
            TEXT = 0x32,
            BEARING = 0x33,
            HEADING = 0x34,
            FREQUENCY = 0x35,
            LOCATION = 0x36,
            DELETE = 0x37
        };

        /// <summary>
        /// BinaryFormatter writes the packet's fields, so the receiver needs the same serializable
        /// types to read the payload back.
        /// </summary>
        private static byte[] MakeMessage(NetworkMessageType type, object bp, bool encrypt)
        {
            // Serialize the packet to an array of bytes
            byte[] message;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binFormatter = new BinaryFormatter();
                binFormatter.Serialize(memoryStream, bp);
                message = MakeMessage(memoryStream, type, encrypt);
            }
            return message;
        }

        private static byte[] MakeMessage(MemoryStream ms, NetworkMessageType type)
        {
            // GetBuffer can return an array longer than the data written, so it is trimmed to
            // ms.Length before framing.
            byte[] buf = ms.GetBuffer();
            Array.Resize(ref buf, (int)ms.Length);
            buf = MakeMessage(type, buf);
            return buf;
        }

        /// <summary>
        /// Frames a payload of n bytes into n + 7 bytes: STX, length low, length high, type,
        /// payload, CRC low, CRC high, ETX.
        /// </summary>
        private static byte[] MakeMessage(NetworkMessageType type, byte[] msg)
        {
            // The CRC covers the type byte and the payload, which is ciphertext when encryption is
            // on; it is taken before the payload is moved.
            uint crc = CRCCalculator.CalcCRC((byte)type, msg);

            // Pad the buffer with 7 extra bytes
            int len = msg.Length + 1;
            // Adds 4 header bytes plus 3 trailer bytes; len counts the payload plus its type byte.
            Array.Resize(ref msg, msg.Length + 7);

            // Move all the bytes down 4 bytes
            for (int i = msg.Length - 1 - 7; i >= 0; i--)
            {
                // Copying from the end backwards keeps each byte from being overwritten before it
                // is moved. For a 10-byte payload the frame has 17 bytes and the payload sits at
                // indexes 4 to 13.
                msg[i + 4] = msg[i];
            }

            // Set the message start character
            msg[0] = STX;

            // Set the Length (Plus 1 for NetworkMessageType byte)
            msg[1] = (byte)len;
            // The length is stored little-endian in two bytes, so only its low 16 bits survive; a
            // 10-byte payload gives 11 and 0.
            msg[2] = (byte)(len >> 8);

            // Set the network message type
            msg[3] = (byte)type;

            // Set the byte pair CRC
            msg[msg.Length - 3] = (byte)(crc & 0xFF);
            // Only the low 16 bits of the CRC value are stored, also little-endian.
            msg[msg.Length - 2] = (byte)((crc >> 8) & 0xFF);

            // Set the message end character
            msg[msg.Length - 1] = ETX;

            return msg;
        }

        private static byte[] MakeMessage(MemoryStream ms, NetworkMessageType type, bool encrypt)
        {
            // The encrypted branch passes the stream's buffer to Encryptor.Encrypt and frames the
            // resulting ciphertext.
            if (encrypt)
            {
                byte[] encryptedBytes = Encryptor.Encrypt(ms.GetBuffer());
                return MakeMessage(type, encryptedBytes);
            }
            else
            {
                return MakeMessage(ms, type);
            }
        }

        /// <summary>
        /// Used for payloads that are already bytes, which therefore skip BinaryFormatter.
        /// </summary>
        private static byte[] MakeMessage(NetworkMessageType type, byte[] msg, bool encrypt)
        {
            if (encrypt)
            {
                return MakeMessage(type, Encryptor.Encrypt(msg));
            }
            else
            {
                return MakeMessage(type, msg);
            }
        }

        public static byte[] MakeRegistrationMessage(string name, double frequency)
        {
            RegistrationPacket rp = new RegistrationPacket(name, frequency);
            
            return MakeMessage(NetworkMessageType.REGISTRATION, rp, Encryptor.EncryptionEnabled);
        }
        public static byte[] MakeTextMessage(string message)
        {
            // Text is sent as raw ASCII bytes rather than a serialized object; non-ASCII
            // characters become '?'.
            byte[] buf = ASCIIEncoding.ASCII.GetBytes(message);

            return MakeMessage(NetworkMessageType.TEXT, buf, Encryptor.EncryptionEnabled);
        }
        public static byte[] MakeBearingMessage(string siteName, int bearing, int sMeter, GeographicalLocation location, double frequency, int siteNum)
        {
            NetworkBearingPacket bp = new NetworkBearingPacket(siteName, bearing, sMeter, location, frequency, siteNum);
            return MakeMessage(NetworkMessageType.BEARING, bp, Encryptor.EncryptionEnabled);
        }
        /// <summary>
        /// The caller's flag replaces EncryptionEnabled; passing true needs a valid EncryptionKey,
        /// since Encryptor has no transform under NONE.
        /// </summary>
        public static byte[] MakeBearingMessage(string siteName, int bearing, int sMeter, GeographicalLocation location, double frequency, int siteNum, bool encrypt)
        {
            NetworkBearingPacket bp = new NetworkBearingPacket(siteName, bearing, sMeter, location, frequency, siteNum);
            return MakeMessage(NetworkMessageType.BEARING, bp, encrypt);
        }
        /// <summary>
        /// Differs from the overload above only by taking an int heading before siteNum instead of
        /// a bool after it.
        /// </summary>
        public static byte[] MakeBearingMessage(string siteName, int bearing, int sMeter, GeographicalLocation location, double frequency, int heading, int siteNum)
        {
            NetworkBearingPacket bp = new NetworkBearingPacket(siteName, bearing, sMeter, location, frequency, heading, siteNum);
            return MakeMessage(NetworkMessageType.BEARING, bp, Encryptor.EncryptionEnabled);
        }

        public static byte[] MakeHeadingMessage(string siteName, int heading, int siteNum)
        {
            HeadingPacket bp = new HeadingPacket(siteName, heading, siteNum);
            return MakeMessage(NetworkMessageType.HEADING, bp, Encryptor.EncryptionEnabled);
        }
        public static byte[] MakeFrequencyMessage(double frequency)
        {
            FrequencyPacket bp = new FrequencyPacket(frequency);
            return MakeMessage(NetworkMessageType.FREQUENCY, bp, Encryptor.EncryptionEnabled);
        }
        public static byte[] MakeLocationMessage(string siteName, GeographicalLocation location, int siteNum)
        {
            LocationPacket bp = new LocationPacket(siteName,location, siteNum);
            return MakeMessage(NetworkMessageType.LOCATION, bp, Encryptor.EncryptionEnabled);
        }

        /// <summary>
        /// Uses the DELETE type so that receivers can tell it apart from the other site packets.
        /// </summary>
        public static byte[] MakeDeleteMessage(string siteName, int siteNum)
        {
            NetworkDeleteSitePacket dp = new NetworkDeleteSitePacket(siteName, siteNum);
            return MakeMessage(NetworkMessageType.DELETE, dp, Encryptor.EncryptionEnabled);
        }

    }
}
