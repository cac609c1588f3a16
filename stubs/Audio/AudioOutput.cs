// Stand-in for the sound card that plays the audio monitored from the sites; no audio device
// can be had here. It takes the audio as the monitor receives it and counts it, so that the
// monitor's code runs as it would with a device.
namespace Audio
{
    public class AudioOutput
    {
        private long bytesPlayed;

        /// <summary>
        /// The number of audio bytes handed to the device.
        /// </summary>
        public long BytesPlayed
        {
            get { return bytesPlayed; }
        }

        public void Write(byte[] buffer, int count)
        {
            bytesPlayed += count;
        }
    }
}
