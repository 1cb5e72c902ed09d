// Stand-in for the health plan's report server: writes the one-page PDFs and the ID-card PNGs by hand.
using System.IO.Compression;
using System.Text;

namespace ApiServer;

/// <summary>
/// Writes small but valid documents: a one-page PDF of Helvetica text lines and a plain PNG card.
/// </summary>
public static class Documents
{
    private static readonly uint[] _crcTable = BuildCrcTable();

    /// <summary>
    /// One letter-size page: the title in 16 pt, then each line in 11 pt. Non-Latin-1 characters become '?'.
    /// </summary>
    public static byte[] Pdf(string title, IEnumerable<string> lines)
    {
        var text = new StringBuilder();
        text.Append("BT /F1 16 Tf 72 720 Td (").Append(Escape(title)).Append(") Tj /F1 11 Tf 0 -28 Td 15 TL\n");
        foreach (var line in lines)
        {
            text.Append('(').Append(Escape(line)).Append(") Tj T*\n");
        }
        text.Append("ET");
        var content = text.ToString();

        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            // Every character is one Latin-1 byte, so the string length is the byte offset.
            offsets.Add(pdf.Length);
            pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
        foreach (var offset in offsets)
        {
            pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
        }
        pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    /// <summary>
    /// A card-shaped RGB image: a background colour, a darker header band, and one bar per character of
    /// <paramref name="code"/> whose height follows the character, so each member gets a different picture.
    /// </summary>
    public static byte[] Png(int width, int height, (byte R, byte G, byte B) colour, string code)
    {
        var raw = new byte[height * (width * 3 + 1)];
        for (var y = 0; y < height; y++)
        {
            var row = y * (width * 3 + 1);
            raw[row] = 0;
            for (var x = 0; x < width; x++)
            {
                var c = colour;
                if (y < height / 5)
                {
                    c = ((byte)(c.R / 2), (byte)(c.G / 2), (byte)(c.B / 2));
                }
                var bar = (x - 20) / 12;
                if (x >= 20 && bar < code.Length && (x - 20) % 12 < 8 && y > height - 20 - (code[bar] % 10 + 3) * 6 && y < height - 20)
                {
                    c = (255, 255, 255);
                }
                raw[row + 1 + x * 3] = c.R;
                raw[row + 2 + x * 3] = c.G;
                raw[row + 3 + x * 3] = c.B;
            }
        }
        using var compressed = new MemoryStream();
        using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
        {
            z.Write(raw);
        }

        var header = new byte[13];
        WriteBigEndian(header, 0, (uint)width);
        WriteBigEndian(header, 4, (uint)height);
        header[8] = 8;  // bit depth
        header[9] = 2;  // truecolour RGB
        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        WriteChunk(png, "IHDR", header);
        WriteChunk(png, "IDAT", compressed.ToArray());
        WriteChunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static string Escape(string s)
    {
        var sb = new StringBuilder();
        foreach (var ch in s ?? string.Empty)
        {
            sb.Append(ch switch
            {
                '(' or ')' or '\\' => "\\" + ch,
                _ when ch < 32 || ch > 255 => "?",
                _ => ch.ToString(),
            });
        }
        return sb.ToString();
    }

    private static void WriteChunk(Stream s, string type, byte[] data)
    {
        var buffer = new byte[12 + data.Length];
        WriteBigEndian(buffer, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
        data.CopyTo(buffer, 8);
        WriteBigEndian(buffer, 8 + data.Length, Crc(buffer, 4, 4 + data.Length));
        s.Write(buffer);
    }

    private static void WriteBigEndian(byte[] b, int at, uint v)
    {
        b[at] = (byte)(v >> 24);
        b[at + 1] = (byte)(v >> 16);
        b[at + 2] = (byte)(v >> 8);
        b[at + 3] = (byte)v;
    }

    private static uint Crc(byte[] b, int start, int count)
    {
        var crc = 0xFFFFFFFFu;
        for (var i = start; i < start + count; i++)
        {
            crc = _crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }

    private static uint[] BuildCrcTable()
    {
        var table = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            var c = n;
            for (var k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            table[n] = c;
        }
        return table;
    }
}
