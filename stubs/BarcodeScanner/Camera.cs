// Stand-in for the phone's camera (a device) and BarcodeScanner.Mobile's detection. The camera
// looks at an image file that the phone stand-in names; each frame is that image. The codes in it
// are read by ZXing.Net, the image file by StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using ZXing;
using ZXing.Common;

namespace BarcodeScanner.Mobile
{
    public static class Camera
    {
        private static readonly (BarcodeFormats, BarcodeFormat)[] Formats =
        {
            (BarcodeFormats.Code128, BarcodeFormat.CODE_128),
            (BarcodeFormats.Code39, BarcodeFormat.CODE_39),
            (BarcodeFormats.Code93, BarcodeFormat.CODE_93),
            (BarcodeFormats.CodaBar, BarcodeFormat.CODABAR),
            (BarcodeFormats.DataMatrix, BarcodeFormat.DATA_MATRIX),
            (BarcodeFormats.Ean13, BarcodeFormat.EAN_13),
            (BarcodeFormats.Ean8, BarcodeFormat.EAN_8),
            (BarcodeFormats.Itf, BarcodeFormat.ITF),
            (BarcodeFormats.QRCode, BarcodeFormat.QR_CODE),
            (BarcodeFormats.Upca, BarcodeFormat.UPC_A),
            (BarcodeFormats.Upce, BarcodeFormat.UPC_E),
            (BarcodeFormats.Pdf417, BarcodeFormat.PDF_417),
            (BarcodeFormats.Aztec, BarcodeFormat.AZTEC)
        };

        /// <summary>The image file the camera looks at; null when it looks at nothing.</summary>
        public static string Image { get; set; }

        // The image is still, so each frame of it reads the same: the codes are read once.
        private static (string, DateTime, BarcodeFormats) lastFrame;
        private static List<BarcodeResult> lastCodes;

        /// <summary>Reads one frame: every code of the given formats that the image holds.</summary>
        public static List<BarcodeResult> Detect(BarcodeFormats formats)
        {
            var frame = (Image, File.GetLastWriteTimeUtc(Image), formats);
            if (frame != lastFrame)
            {
                lastCodes = Read(formats);
                lastFrame = frame;
            }
            return lastCodes.Select(c => new BarcodeResult { RawValue = c.RawValue, DisplayValue = c.DisplayValue, BarcodeFormat = c.BarcodeFormat }).ToList();
        }

        private static List<BarcodeResult> Read(BarcodeFormats formats)
        {
            ImageResult image;
            using (var stream = File.OpenRead(Image))
            {
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlue);
            }

            var reader = new BarcodeReaderGeneric
            {
                Options = new DecodingOptions
                {
                    TryHarder = true,
                    PossibleFormats = Formats.Where(f => formats.HasFlag(f.Item1)).Select(f => f.Item2).ToList()
                }
            };
            var source = new RGBLuminanceSource(image.Data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGB24);
            var found = reader.DecodeMultiple(source) ?? Array.Empty<Result>();

            return found
                .GroupBy(r => r.Text)
                .Select(g => new BarcodeResult
                {
                    RawValue = g.Key,
                    DisplayValue = g.Key,
                    BarcodeFormat = Formats.First(f => f.Item2 == g.First().BarcodeFormat).Item1
                })
                .ToList();
        }
    }
}
