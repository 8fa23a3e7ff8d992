// Stand-in for swftools' swfdump, which the whiteboard export runs to size a page: with --width
// (-X) and --height (-Y) it prints "-X <width> -Y <height>", in pixels, from the frame size in the
// header of an SWF file (plain "FWS" or zlib-compressed "CWS").
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace SwfDump
{
    /// <summary>
    /// Main collects -X and -Y in the order given and prints one "option value" pair for each.
    /// ReadFrameSize and BitReader parse only the frame rectangle of the header.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            List<string> items = new List<string>();
            string file = null;
            foreach (string arg in args)
            {
                if (arg == "--width" || arg == "-X")
                {
                    items.Add("-X");
                }
                else if (arg == "--height" || arg == "-Y")
                {
                    items.Add("-Y");
                }
                else
                {
                    // Any other argument is taken as the file name here, even an option that
                    // swfdump accepts, and the last such argument wins. With neither -X nor -Y
                    // this stub prints an empty line, unlike swfdump, which then dumps the file's
                    // tags.
                    file = arg;
                }
            }
            if (file == null)
            {
                Console.Error.WriteLine("Usage: swfdump [--width] [--height] file.swf");
                return 1;
            }

            int width, height;
            try
            {
                ReadFrameSize(file, out width, out height);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Couldn't read " + file + ": " + e.Message);
                return 1;
            }

            List<string> output = new List<string>();
            foreach (string item in items)
            {
                output.Add(item + " " + (item == "-X" ? width : height));
            }
            Console.WriteLine(string.Join(" ", output.ToArray()));
            return 0;
        }

        /// <summary>
        /// Reads the frame RECT after the 8-byte header: 5 bits giving n, then Xmin, Xmax, Ymin and
        /// Ymax as n-bit signed numbers in twips (1/20 pixel).
        /// </summary>
        private static void ReadFrameSize(string file, out int width, out int height)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                byte[] header = new byte[8];
                if (stream.Read(header, 0, 8) != 8 || header[1] != 'W' || header[2] != 'S')
                {
                    throw new InvalidDataException("not an SWF file");
                }
                Stream body = stream;
                if (header[0] == 'C')
                {
                    // zlib: two header bytes, then deflate data.
                    stream.ReadByte();
                    stream.ReadByte();
                    body = new DeflateStream(stream, CompressionMode.Decompress);
                }
                else if (header[0] != 'F')
                {
                    throw new InvalidDataException("unsupported compression");
                }

                BitReader bits = new BitReader(body);
                int n = bits.Read(5, false);
                int xMin = bits.Read(n, true);
                int xMax = bits.Read(n, true);
                int yMin = bits.Read(n, true);
                int yMax = bits.Read(n, true);
                width = (xMax - xMin) / 20;
                height = (yMax - yMin) / 20;
            }
        }

        private class BitReader
        {
            private Stream stream;
            private int current;
            private int left;

            public BitReader(Stream stream)
            {
                this.stream = stream;
            }

            public int Read(int count, bool signed)
            {
                int value = 0;
                for (int i = 0; i < count; i++)
                {
                    if (left == 0)
                    {
                        current = stream.ReadByte();
                        if (current < 0)
                        {
                            throw new EndOfStreamException();
                        }
                        left = 8;
                    }
                    left--;
                    value = (value << 1) | ((current >> left) & 1);
                }
                if (signed && count > 0 && (value & (1 << (count - 1))) != 0)
                {
                    value -= 1 << count;
                }
                return value;
            }
        }
    }
}
