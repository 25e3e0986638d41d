// Stand-in for the app's backend: blank placeholder bytes for sound and video.

namespace EvveNix.Server
{
    public static class Media
    {
        public static byte[] Placeholder(string kind)
        {
            switch ((kind ?? "").ToLowerInvariant())
            {
                case "video":
                    // The start of an MP4 file (an ftyp box); nothing here decodes it.
                    return new byte[] { 0, 0, 0, 0x18, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'m', (byte)'p', (byte)'4', (byte)'2',
                        0, 0, 0, 0, (byte)'m', (byte)'p', (byte)'4', (byte)'2', (byte)'i', (byte)'s', (byte)'o', (byte)'m' };
                default:
                    // An MP3 frame header followed by silence.
                    var b = new byte[417];
                    b[0] = 0xFF; b[1] = 0xFB; b[2] = 0x90; b[3] = 0x64;
                    return b;
            }
        }
    }
}
