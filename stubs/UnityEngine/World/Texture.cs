// Stand-in for Unity's Texture, Texture2D and ImageConversion: textures know their size; loading an image reads
// the width and height from its PNG or JPEG header (nothing is decoded or drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        /// <summary>Takes the size from a PNG or JPEG header; false (texture unchanged) for other data.</summary>
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null || data == null || !ReadSize(data, out int w, out int h)) return false;
            tex.width = w;
            tex.height = h;
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            // PNG: 8-byte signature, then the IHDR chunk holding big-endian width and height.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker (C0..CF except C4, C8, CC).
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) return false;
                    int marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }
}
