// Stand-in for BarcodeScanner.Mobile (not served by NuGet): the types that ScanPage uses. The camera
// is a device; see Camera.cs for what it looks at and how its frames are read.
using System;
using System.Collections.Generic;
using System.Threading;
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

    /// <summary>
    /// While IsScanning is on, the camera delivers a frame of what it looks at every
    /// FrameInterval: each frame turns IsScanning off and raises OnDetected with the codes found
    /// in it, none, one or several.
    /// </summary>
    public class CameraView : View
    {
        public static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(150);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(CameraView), true,
                propertyChanged: (b, o, n) => ((CameraView)b).scanning = (bool)n);

        public static readonly BindableProperty TorchOnProperty =
            BindableProperty.Create(nameof(TorchOn), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty CameraFacingProperty =
            BindableProperty.Create(nameof(CameraFacing), typeof(CameraFacing), typeof(CameraView), CameraFacing.Back);

        public event EventHandler<OnDetectedEventArg> OnDetected;

        private readonly Timer frames;
        private volatile bool scanning = true;
        private int framePending;
        private bool shown;

        public CameraView()
        {
            frames = new Timer(_ => NextFrame(), null, FrameInterval, FrameInterval);
        }

        // Runs on the camera's timer; the frame itself is handed to the UI thread.
        private void NextFrame()
        {
            if (!scanning || Camera.Image == null || Interlocked.Exchange(ref framePending, 1) == 1)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    Deliver();
                }
                finally
                {
                    framePending = 0;
                }
            });
        }

        private void Deliver()
        {
            // The camera runs while its page is on screen, and stops for good once the page is
            // gone from the app.
            Element page = this;
            while (page != null && !(page is Page))
                page = page.Parent;
            if (page?.Parent == null)
            {
                if (shown)
                    frames.Dispose();
                return;
            }
            shown = true;

            if (!IsScanning || Camera.Image == null)
                return;
            IsScanning = false;
            var args = new OnDetectedEventArg { BarcodeResults = Camera.Detect(Methods.SupportedFormats) };
            OnDetected?.Invoke(this, args);
        }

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
    }
}
