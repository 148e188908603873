// Stand-in for an Eto platform (no Eto platform package is served): bitmaps and icons. A bitmap keeps
// its size (read from the PNG/GIF/BMP/JPEG/ICO header when it is loaded) and an in-memory pixel buffer
// for Lock/GetPixel; saving writes a PNG of that buffer. Nothing is ever drawn into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Drawing;

namespace Eto.Headless.Handlers
{
  public class BitmapHandler : HeadlessHandler
  {
    private int width;
    private int height;
    private IntPtr pixels;

    public Size Size => new Size(width, height);

    public void Create(string fileName)
    {
      using (var stream = File.OpenRead(fileName))
        Create(stream);
    }

    public void Create(Stream stream) => SetSize(ImageHeader.ReadSize(ImageHeader.ReadAll(stream)));

    /// <summary>
    /// The pixel format is ignored, and the buffer always holds 4 bytes a pixel.
    /// </summary>
    public void Create(int width, int height, PixelFormat pixelFormat) => SetSize(new Size(width, height));

    public void Create(int width, int height, Graphics graphics) => SetSize(new Size(width, height));

    /// <summary>
    /// Only the new size is kept; the source image's pixels are not copied or scaled, and the
    /// interpolation is ignored.
    /// </summary>
    public void Create(Image image, int width, int height, ImageInterpolation interpolation) => SetSize(new Size(width, height));

    private void SetSize(Size size)
    {
      width = Math.Max(0, size.Width);
      height = Math.Max(0, size.Height);
    }

    private IntPtr Pixels
    {
      get
      {
        if (pixels == IntPtr.Zero && width > 0 && height > 0)
        {
          var length = width * height * 4;
          pixels = Marshal.AllocHGlobal(length);
          Marshal.Copy(new byte[length], 0, pixels, length);
        }
        return pixels;
      }
    }

    public BitmapData Lock() => new HeadlessBitmapData((Image)Widget, Pixels, width * 4, this);

    public void Unlock(BitmapData bitmapData)
    {
    }

    public Color GetPixel(int x, int y)
    {
      if (x < 0 || y < 0 || x >= width || y >= height)
        throw new ArgumentOutOfRangeException(nameof(x));
      return pixels == IntPtr.Zero ? Colors.Transparent : Color.FromArgb(Marshal.ReadInt32(pixels, (y * width + x) * 4));
    }

    /// <summary>
    /// Gives a new blank 32-bit bitmap of the rectangle's size (or of the whole size when the
    /// rectangle is null). Eto's Clone copies the pixels of that region.
    /// </summary>
    public Bitmap Clone(Rectangle? rectangle)
    {
      var size = rectangle?.Size ?? Size;
      return new Bitmap(size.Width, size.Height, PixelFormat.Format32bppRgba);
    }

    /// <summary>
    /// The format argument is ignored, so JPEG, BMP or any other requested format still produces
    /// PNG bytes.
    /// </summary>
    public void Save(Stream stream, ImageFormat format) => ImageHeader.WritePng(stream, width, height, pixels);

    public void Save(string fileName, ImageFormat format)
    {
      using (var stream = File.Create(fileName))
        Save(stream, format);
    }

    public override void Dispose()
    {
      if (pixels != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(pixels);
        pixels = IntPtr.Zero;
      }
    }
  }

  /// <summary>Pixels as 32-bit ARGB values, one int a pixel.</summary>
  public class HeadlessBitmapData : BitmapData
  {
    public HeadlessBitmapData(Image image, IntPtr data, int scanWidth, object controlObject)
      : base(image, data, scanWidth, 32, controlObject, false)
    {
    }

    public override int TranslateArgbToData(int argb) => argb;

    public override int TranslateDataToArgb(int bitmapData) => bitmapData;

    public override Color GetPixel(int x, int y) => Data == IntPtr.Zero ? Colors.Transparent : Color.FromArgb(Marshal.ReadInt32(Data, y * ScanWidth + x * 4));

    public override void SetPixel(int x, int y, Color color)
    {
      if (Data != IntPtr.Zero)
        Marshal.WriteInt32(Data, y * ScanWidth + x * 4, color.ToArgb());
    }
  }

  public class IconHandler : HeadlessHandler
  {
    private List<IconFrame> frames = new List<IconFrame>();

    public void Create(Stream stream)
    {
      var bytes = ImageHeader.ReadAll(stream);
      var sizes = ImageHeader.IconSizes(bytes) ?? new[] { ImageHeader.ReadSize(bytes) };
      // Each frame is a blank bitmap of the size read from the header, at scale 1; no image data
      // is decoded, unlike a real Eto platform, which loads the icon's pictures.
      frames = sizes.Select(s => new IconFrame(1f, new Bitmap(s.Width, s.Height, PixelFormat.Format32bppRgba))).ToList();
    }

    public void Create(string fileName)
    {
      using (var stream = File.OpenRead(fileName))
        Create(stream);
    }

    public void Create(IEnumerable<IconFrame> frames) => this.frames = frames?.ToList() ?? new List<IconFrame>();

    public IEnumerable<IconFrame> Frames => frames;

    public Size Size
    {
      get
      {
        var frame = frames.Where(f => f.Scale == 1f).OrderByDescending(f => f.PixelSize.Width).FirstOrDefault()
          ?? frames.OrderBy(f => f.Scale).FirstOrDefault();
        return frame?.Size ?? Size.Empty;
      }
    }
  }

  public class IconFrameHandler : HeadlessHandler
  {
    private sealed class Frame
    {
      public Bitmap Bitmap;
      public Func<Stream> Load;
    }

    public object Create(IconFrame frame, Stream stream) => new Frame { Bitmap = new Bitmap(stream) };

    public object Create(IconFrame frame, Func<Stream> load) => new Frame { Load = load };

    public object Create(IconFrame frame, Bitmap bitmap) => new Frame { Bitmap = bitmap };

    public Bitmap GetBitmap(IconFrame frame)
    {
      if (!(frame.ControlObject is Frame data))
        return frame.ControlObject as Bitmap;
      if (data.Bitmap == null && data.Load != null)
      {
        using (var stream = data.Load())
          data.Bitmap = new Bitmap(stream);
      }
      return data.Bitmap;
    }

    public Size GetPixelSize(IconFrame frame) => GetBitmap(frame)?.Size ?? Size.Empty;
  }

  internal static class ImageHeader
  {
    public static byte[] ReadAll(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));
      if (stream is MemoryStream memory && memory.Position == 0)
        return memory.ToArray();
      var copy = new MemoryStream();
      stream.CopyTo(copy);
      return copy.ToArray();
    }

    private static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

    private static int LittleEndian16(byte[] b, int i) => b[i] | (b[i + 1] << 8);

    private static int LittleEndian32(byte[] b, int i) => b[i] | (b[i + 1] << 8) | (b[i + 2] << 16) | (b[i + 3] << 24);

    /// <summary>The pixel size written in an image's header.</summary>
    public static Size ReadSize(byte[] b)
    {
      if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
        return new Size(BigEndian(b, 16), BigEndian(b, 20));
      if (b.Length >= 10 && b[0] == (byte)'G' && b[1] == (byte)'I' && b[2] == (byte)'F')
        return new Size(LittleEndian16(b, 6), LittleEndian16(b, 8));
      if (b.Length >= 26 && b[0] == (byte)'B' && b[1] == (byte)'M')
        return new Size(LittleEndian32(b, 18), Math.Abs(LittleEndian32(b, 22)));
      if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
      {
        int i = 2;
        while (i + 9 < b.Length && b[i] == 0xFF)
        {
          var marker = b[i + 1];
          if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
            return new Size((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
          i += 2 + ((b[i + 2] << 8) | b[i + 3]);
        }
      }
      var sizes = IconSizes(b);
      if (sizes != null && sizes.Length > 0)
        return sizes.OrderByDescending(s => s.Width).First();
      throw new ArgumentException("The data is not an image this platform can read");
    }

    /// <summary>The frame sizes of an .ico file, or null when the data is not one.</summary>
    public static Size[] IconSizes(byte[] b)
    {
      if (b.Length < 6 || LittleEndian16(b, 0) != 0 || LittleEndian16(b, 2) != 1)
        return null;
      var count = LittleEndian16(b, 4);
      if (count == 0 || b.Length < 6 + count * 16)
        return null;
      return Enumerable.Range(0, count)
        .Select(n => new Size(b[6 + n * 16] == 0 ? 256 : b[6 + n * 16], b[7 + n * 16] == 0 ? 256 : b[7 + n * 16]))
        .ToArray();
    }

    /// <summary>Writes the pixels (ARGB ints, or transparent when there are none) as a PNG.</summary>
    public static void WritePng(Stream stream, int width, int height, IntPtr pixels)
    {
      var raw = new byte[(width * 4 + 1) * height];
      for (int y = 0; y < height; y++)
      {
        for (int x = 0; x < width; x++)
        {
          var argb = pixels == IntPtr.Zero ? 0 : Marshal.ReadInt32(pixels, (y * width + x) * 4);
          var o = y * (width * 4 + 1) + 1 + x * 4;
          raw[o] = (byte)(argb >> 16);
          raw[o + 1] = (byte)(argb >> 8);
          raw[o + 2] = (byte)argb;
          raw[o + 3] = (byte)(argb >> 24);
        }
      }
      var header = new byte[13];
      Put(header, 0, width);
      Put(header, 4, height);
      header[8] = 8; // bit depth
      header[9] = 6; // RGBA
      var data = new MemoryStream();
      data.WriteByte(0x78);
      data.WriteByte(0x9C);
      using (var deflate = new DeflateStream(data, CompressionMode.Compress, true))
        deflate.Write(raw, 0, raw.Length);
      var adler = Adler32(raw);
      data.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);

      stream.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
      Chunk(stream, "IHDR", header);
      Chunk(stream, "IDAT", data.ToArray());
      Chunk(stream, "IEND", new byte[0]);
    }

    private static void Put(byte[] b, int i, int value)
    {
      b[i] = (byte)(value >> 24);
      b[i + 1] = (byte)(value >> 16);
      b[i + 2] = (byte)(value >> 8);
      b[i + 3] = (byte)value;
    }

    private static void Chunk(Stream stream, string type, byte[] data)
    {
      var bytes = new byte[12 + data.Length];
      Put(bytes, 0, data.Length);
      for (int i = 0; i < 4; i++)
        bytes[4 + i] = (byte)type[i];
      Array.Copy(data, 0, bytes, 8, data.Length);
      Put(bytes, 8 + data.Length, (int)Crc32(bytes, 4, 4 + data.Length));
      stream.Write(bytes, 0, bytes.Length);
    }

    private static uint Crc32(byte[] b, int offset, int count)
    {
      uint crc = 0xFFFFFFFF;
      for (int i = offset; i < offset + count; i++)
      {
        crc ^= b[i];
        for (int k = 0; k < 8; k++)
          crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
      }
      return ~crc;
    }

    private static uint Adler32(byte[] b)
    {
      uint a = 1, s = 0;
      foreach (var x in b)
      {
        a = (a + x) % 65521;
        s = (s + a) % 65521;
      }
      return (s << 16) | a;
    }
  }
}
