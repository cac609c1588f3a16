/*
 * Builds a bearing message and takes its frame apart by hand. The frame is STX, a 16-bit length
 * sent low byte first, a type byte, a BinaryFormatter payload, a 16-bit CRC sent low byte first,
 * then ETX. The test checks each framing byte and the CRC over type and payload, then deserializes
 * the payload to get back the sent values.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Galtebex.CRC;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;
using Xunit;

namespace ControlPoint.Tests
{
    public class NetworkMessagingTests
    {
        [Fact]
        public void BearingMessageIsFramedAndItsPayloadReadsBack()
        {
            byte[] frame = NetworkMessages.MakeBearingMessage("Site 1", 123, 7, new GeographicalLocation(-33.8568, 151.2153), 146.52, 3, false);

            // The length counts the type byte and the payload. So it is the frame length minus
            // six: STX, two length bytes, two CRC bytes and ETX.
            int len = frame[1] | (frame[2] << 8);
            Assert.Equal(NetworkMessages.STX, frame[0]);
            Assert.Equal(frame.Length - 6, len);
            Assert.Equal((byte)NetworkMessages.NetworkMessageType.BEARING, frame[3]);
            Assert.Equal(NetworkMessages.ETX, frame[frame.Length - 1]);
            // The payload is length − 1 bytes starting right after the type byte.
            byte[] payload = frame.Skip(4).Take(len - 1).ToArray();
            uint crc = CRCCalculator.CalcCRC(frame[3], payload);
            Assert.Equal(crc, (uint)(frame[frame.Length - 3] | (frame[frame.Length - 2] << 8)));

            NetworkBearingPacket packet = (NetworkBearingPacket)new BinaryFormatter().Deserialize(new MemoryStream(payload));
            Assert.Equal("Site 1", packet.SiteName);
            Assert.Equal(123, packet.Bearing);
            Assert.Equal(-33.8568, packet.Location.latitude.Value);
            Assert.Equal(151.2153, packet.Location.longitude.Value);
        }
    }
}
