// Stand-in for BarcodeScanner.Mobile (not served by NuGet): the types that ScanPage uses. The camera
// is a device; see Camera.cs for what it looks at.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BarcodeScanner.Mobile
{
    [Flags]
    public enum BarcodeFormats
    {
        Code128 = 1,
        Code39 = 2,
        Code93 = 4,
        CodaBar = 8,
        DataMatrix = 16,
        Ean13 = 32,
        Ean8 = 64,
        Itf = 128,
        QRCode = 256,
        Upca = 512,
        Upce = 1024,
        Pdf417 = 2048,
        Aztec = 4096,
        All = 0xFFFF
    }

    public enum CameraFacing
    {
        Back,
        Front
    }

    public class BarcodeResult
    {
        public string RawValue { get; set; }

        public string DisplayValue { get; set; }

        public BarcodeFormats BarcodeFormat { get; set; }
    }

    public class OnDetectedEventArg : EventArgs
    {
        public List<BarcodeResult> BarcodeResults { get; set; } = new List<BarcodeResult>();
    }

    public static class Methods
    {
        /// <summary>The formats that detection reports.</summary>
        public static BarcodeFormats SupportedFormats { get; private set; } = BarcodeFormats.All;

        public static void SetSupportBarcodeFormat(BarcodeFormats formats)
        {
            SupportedFormats = formats;
        }
    }

    public class CameraView : View
    {
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(CameraView), true);

        public static readonly BindableProperty TorchOnProperty =
            BindableProperty.Create(nameof(TorchOn), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty CameraFacingProperty =
            BindableProperty.Create(nameof(CameraFacing), typeof(CameraFacing), typeof(CameraView), CameraFacing.Back);

        public event EventHandler<OnDetectedEventArg> OnDetected;

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool TorchOn
        {
            get => (bool)GetValue(TorchOnProperty);
            set => SetValue(TorchOnProperty, value);
        }

        public CameraFacing CameraFacing
        {
            get => (CameraFacing)GetValue(CameraFacingProperty);
            set => SetValue(CameraFacingProperty, value);
        }

        protected void RaiseDetected(OnDetectedEventArg args)
        {
            OnDetected?.Invoke(this, args);
        }
    }
}
