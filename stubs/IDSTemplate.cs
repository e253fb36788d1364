// Stand-in for the IDS fingerprint template generator, which no registry serves. It computes a
// coarse template from the pixels of the BMP file it is handed: width and height, then the mean
// grey level of each cell of an 8 x 8 grid.
using System;
using System.Drawing;
using System.IO;

namespace Calbevex.BELVIZA.Utilities
{
    public class IDSTemplate
    {
        private const int Grid = 8;
        private const int HeaderLength = 8;

        public byte[] GenerateTemplate(byte[] bmpFile)
        {
            using (var bitmap = new Bitmap(new MemoryStream(bmpFile)))
            {
                var template = new byte[HeaderLength + Grid * Grid];
                BitConverter.GetBytes(bitmap.Width).CopyTo(template, 0);
                BitConverter.GetBytes(bitmap.Height).CopyTo(template, 4);
                var sums = new long[Grid * Grid];
                var counts = new int[Grid * Grid];

                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        int cell = y * Grid / bitmap.Height * Grid + x * Grid / bitmap.Width;
                        Color pixel = bitmap.GetPixel(x, y);
                        sums[cell] += (pixel.R + pixel.G + pixel.B) / 3;
                        counts[cell]++;
                    }
                }

                for (int cell = 0; cell < sums.Length; cell++)
                    template[HeaderLength + cell] = (byte)(counts[cell] == 0 ? 0 : sums[cell] / counts[cell]);

                return template;
            }
        }
    }
}
