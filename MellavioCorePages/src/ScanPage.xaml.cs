/*
 * Shows a camera barcode scanner page, opened only through PushAsync after camera permission is
 * granted, and reports chosen codes as BarcodeScannedMessage broadcasts carrying the page's tag. A
 * single code must be read in two consecutive detections before it is sent. Several codes at once
 * are shown on up to six buttons so the user picks one. Once a code is sent, scanning stays off
 * until some other code sends ResumeBarcodeScanningMessage while the page is visible.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BarcodeScanner.Mobile;
using CommunityToolkit.Mvvm.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.Core.Pages
{
    public partial class ScanPage : ContentPage
    {
        /// <summary>
        /// Copied into every BarcodeScannedMessage so receivers can match a result to the PushAsync
        /// call that opened this page.
        /// </summary>
        private readonly string tag;

        private ScanPage(string tag)
        {
            InitializeComponent();

            // Buttons start hidden and blank; CameraView_OnDetected fills them in order, so list
            // order sets which button shows which sorted code.
            CodeButtons = new List<Button> { codeButton0, codeButton1, codeButton2, codeButton3, codeButton4, codeButton5 };
            
            foreach (Button button in CodeButtons)
            {
                button.IsVisible = false;
                button.Text = string.Empty;
            }

            Methods.SetSupportBarcodeFormat(BarcodeFormats.Code128 | BarcodeFormats.Code93);

            this.tag = tag;
        }

        private string PreviousBarcode { get; set; }

        private List<Button> CodeButtons { get; set; }

        private bool DidPressCodeButton { get; set; }

        public static async Task<bool> PushAsync(INavigation navigation, string tag)
        {
            // Returns false without navigating when permission is refused.
            if (!await RequestCameraPermissionIfNeeded())
            {
                return false;
            }
            await navigation.PushAsync(new ScanPage(tag));
            return true;
        }

        private static async Task<bool> RequestCameraPermissionIfNeeded()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }
            return status == PermissionStatus.Granted;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unregistering first keeps a second appearance from registering the same recipient
            // and message type twice, which the messenger rejects.
            WeakReferenceMessenger.Default.UnregisterAll(this);
            WeakReferenceMessenger.Default.Register<ResumeBarcodeScanningMessage>(this, (r, m) =>
            {
                // Uses the recipient argument rather than capturing this, and switches to the main
                // thread because the message may be sent from any thread.
                var self = (ScanPage)r;
                Device.BeginInvokeOnMainThread(() =>
                {
                    self.cameraView.IsScanning = true;
                });
            });
        }

        protected override void OnDisappearing()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
            base.OnDisappearing();
        }

        private void OnBackPressed(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void CameraView_OnDetected(object sender, OnDetectedEventArg e)
        {
            int count = e.BarcodeResults.Count;

            if (count == 0)
            {
                PreviousBarcode = null;
                cameraView.IsScanning = true;
                return;
            }

            if (count == 1)
            {
                string barcodeString = e.BarcodeResults[0].RawValue.Trim();
                // Debounce: reads "A" then "A" send on the second read; "A" then "B" sends nothing
                // and "B" becomes the new candidate.
                if (PreviousBarcode == null || PreviousBarcode != barcodeString)
                {
                    PreviousBarcode = barcodeString;
                    cameraView.IsScanning = true;
                    return;
                }

                // Scanning is not turned back on here; it stays off until a
                // ResumeBarcodeScanningMessage arrives.
                WeakReferenceMessenger.Default.Send(new BarcodeScannedMessage(barcodeString, tag));
                return;
            }

            // Report multiple barcodes through the buttons UI
            PreviousBarcode = null;

            // Sorting keeps a code on the same button across detections; with more than six codes,
            // the six that sort first are shown.
            e.BarcodeResults.Sort((x, y) => x.RawValue.CompareTo(y.RawValue));

            for (int i = 0; i < CodeButtons.Count; i++)
            {
                Button button = CodeButtons[i];
                button.IsVisible = (i < count);
                button.Text = (i < count) ? e.BarcodeResults[i].RawValue.Trim() : string.Empty;
            }

            // After any button press, detections still refresh the buttons but no longer turn
            // scanning back on.
            if (!DidPressCodeButton)
            {
                cameraView.IsScanning = true;
            }
        }

        private void OnTorchClicked(object sender, EventArgs e)
        {
            cameraView.TorchOn = !cameraView.TorchOn;
        }

        private async void OnFixClicked(object sender, EventArgs e)
        {
            // Switches to the front camera and, 250 ms later, back to the rear one.
            cameraView.CameraFacing = CameraFacing.Front;
            await Task.Delay(250);
            cameraView.CameraFacing = CameraFacing.Back;
        }

        private void OnCodeButton_Clicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            string barcodeString = button.Text;

            // Hidden buttons have empty text, so this check stops them from sending a code.
            if (!string.IsNullOrWhiteSpace(barcodeString))
            {
                DidPressCodeButton = true;
                WeakReferenceMessenger.Default.Send(new BarcodeScannedMessage(barcodeString, tag));
            }
        }
    }

    public class ResumeBarcodeScanningMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<bool>
    {
        public ResumeBarcodeScanningMessage(bool value) : base(value)
        {
        }
    }

    public class BarcodeScannedMessage : CommunityToolkit.Mvvm.Messaging.Messages.ValueChangedMessage<string>
    {
        public string Tag { get; }

        public BarcodeScannedMessage(string barcode, string tag) : base(barcode)
        {
            Tag = tag;
        }
    }
}
