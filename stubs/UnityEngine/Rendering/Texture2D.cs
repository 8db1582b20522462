// Stand-in for UnityEngine.Texture2D: a size and the pixels set on it (kept, read back); LoadImage
// takes the size from a PNG's header and decodes nothing.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }

        public TextureFormat format { get; private set; } = TextureFormat.ARGB32;

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        public Color GetPixel(int x, int y) { return pixels == null ? new Color(0, 0, 0, 0) : pixels[y * width + x]; }

        public void Apply() { }

        // True for PNG data (whose header gives the new size) and JPEG data (size kept).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                pixels = null;
                return true;
            }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
    }
}
