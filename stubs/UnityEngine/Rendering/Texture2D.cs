// Stand-in for UnityEngine.Texture2D: a size; pixels set on it are checked against it and not kept
// (nothing reads them back); LoadImage takes the size from a PNG's header and decodes nothing.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new System.ArgumentException("Texture2D.SetPixels: block out of the texture or too few colours");
        }

        public void Apply() { }

        // True for PNG data (whose header gives the new size) and JPEG data (size kept).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
    }
}
