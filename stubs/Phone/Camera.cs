// Part of the phone stand-in: what the camera looks at (an image file), and label images made with
// ZXing's writer for runs and tests (`camera label CODE...`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BarcodeScanner.Mobile;
using ZXing;
using ZXing.Common;

namespace Mellavio.Phone
{
    public static class Camera
    {
        public static void LookAt(string file)
        {
            BarcodeScanner.Mobile.Camera.Image = file;
        }

        public static string Describe(CameraView camera) =>
            $"camera looking at {BarcodeScanner.Mobile.Camera.Image ?? "nothing"}, scanning {(camera.IsScanning ? "on" : "off")}, torch {(camera.TorchOn ? "on" : "off")}";

        /// <summary>
        /// Writes one Code 128 label a code, stacked with white space between them, as a 24-bit
        /// BMP file, and returns its path.
        /// </summary>
        public static string MakeLabels(IEnumerable<string> codes)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = 400, Height = 100, Margin = 20 }
            };
            var labels = codes.Select(code => writer.Write(code)).ToList();
            int width = labels.Max(l => l.Width);
            const int gap = 60;
            int height = labels.Sum(l => l.Height + gap) + gap;

            // White canvas, then each label's pixels (BGRA) copied in.
            var rgb = Enumerable.Repeat((byte)255, width * height * 3).ToArray();
            int top = gap;
            foreach (var label in labels)
            {
                for (int y = 0; y < label.Height; y++)
                    for (int x = 0; x < label.Width; x++)
                        for (int c = 0; c < 3; c++)
                            rgb[((top + y) * width + x) * 3 + c] = label.Pixels[(y * label.Width + x) * 4 + c];
                top += label.Height + gap;
            }

            string file = Path.Combine(Xamarin.Essentials.Preferences.DataFolder, $"label-{string.Join("-", codes)}.bmp");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            WriteBmp(file, width, height, rgb);
            return file;
        }

        private static void WriteBmp(string file, int width, int height, byte[] bgr)
        {
            int stride = (width * 3 + 3) & ~3;
            using var output = new BinaryWriter(File.Create(file));
            output.Write((byte)'B');
            output.Write((byte)'M');
            output.Write(54 + stride * height);
            output.Write(0);
            output.Write(54);
            output.Write(40);
            output.Write(width);
            output.Write(height);
            output.Write((short)1);
            output.Write((short)24);
            output.Write(0);
            output.Write(stride * height);
            output.Write(2835);
            output.Write(2835);
            output.Write(0);
            output.Write(0);
            // Rows go bottom-up, each padded to four bytes.
            var padding = new byte[stride - width * 3];
            for (int y = height - 1; y >= 0; y--)
            {
                output.Write(bgr, y * width * 3, width * 3);
                output.Write(padding);
            }
        }
    }
}
