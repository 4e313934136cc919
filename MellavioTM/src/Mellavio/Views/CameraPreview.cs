using System;
using System.Collections.Generic;
using Xamarin.Forms;

/// <summary>
/// Main class of the Scandit XF library. It will create a View control that will manage the camera 
/// access and scan flow. It also provides necessary methods to start and stop the control.
/// </summary>
namespace Mellavio.Views
{
    /// <summary>
    /// Platform code raises the result, index and connection events through the On... methods. The
    /// front end calls StartScanning, ToggleScanning and SelectDevice, which platform code listens
    /// to.
    /// </summary>
    public class CameraPreview : View
    {
        /// <summary>
        /// This is a plain delegate field, not an event. Assigning it with = replaces any earlier
        /// handler, and any caller can invoke it.
        /// </summary>
        public EventHandler OnStartScanning = null;
        /// <summary>
        /// This event is used to send the result from the platform to the control whenever a code has been scanned.
        /// </summary>
        public event EventHandler<List<ScannedResult>> ResultReceived;

        /// <summary>
        /// This method is used from the platforms to send the result to the control.
        /// </summary>
        /// <param name="args"></param>
        public void OnResultReceived(List<ScannedResult> args)
        {
            // Handlers run synchronously on whichever thread the platform calls from.
            ResultReceived?.Invoke(this, args);
        }

        /// <summary>
        /// This event is used to send the current result index from the platform to the control whenever it changes.
        /// </summary>
        public event EventHandler<int> ListResultIndexChanged;

        /// <summary>
        /// This method is used from the platforms to send the index to the control.
        /// </summary>
        /// <param name="args"></param>
        public void OnListResultIndexChanged(int args)
        {
            ListResultIndexChanged?.Invoke(this, args);
        }

        /// <summary>
        /// This method is used from the front-end to tell the layer to start the listening
        /// </summary>
        public void StartScanning()
        {
            // Passes null as the EventArgs, so handlers must not read the args. The same holds for
            // the toggle and device requests.
            OnStartScanning?.Invoke(this, null);
        }

        /// <summary>
        /// This event is used to toggle the scanner on and off.
        /// </summary>
        public event EventHandler OnToggleScanning = null;

        /// <summary>
        /// This method is used from the front-end to pause and resume the scanning.
        /// </summary>
        public void ToggleScanning()
        {
            OnToggleScanning?.Invoke(this, null);
        }


        /// <summary>
        /// This event is used to request the selection of a scanning device.
        /// </summary>
        public event EventHandler OnSelectDevice = null;

        /// <summary>
        /// This method is used from the front-end to request the selection of a scanning device.
        /// </summary>
        public void SelectDevice()
        {
            OnSelectDevice?.Invoke(this, null);
        }

        /// <summary>
        /// This is a Xamarin.Forms bindable property that holds the currently selected scanning device.
        /// </summary>
        public static readonly BindableProperty SelectedDeviceProperty =
            BindableProperty.Create(nameof(SelectedDevice), typeof(ScanningDevice), typeof(CameraPreview), ScanningDevice.SelectFromList, BindingMode.TwoWay);
        /// <summary>
        /// Accessor for the selected scanning device.
        /// </summary>
        public ScanningDevice SelectedDevice
        {
            // Defaults to ScanningDevice.SelectFromList. TwoWay lets a value set on the control
            // flow back to its binding source.
            get => (ScanningDevice)GetValue(SelectedDeviceProperty);
            set
            {
                // Equal values are ignored, so re-assigning the current device raises no change
                // notification.
                if (SelectedDevice != value)
                {
                    SetValue(SelectedDeviceProperty, value);
                    OnPropertyChanged(nameof(SelectedDevice));
                }
            }
        }

        /// <summary>
        /// This is a Xamarin.Forms bindable property that holds the information about the 
        /// curreent status of the scanner.
        /// </summary>
        public static readonly BindableProperty ScanningPreviewEnableProperty =
            BindableProperty.Create(nameof(ScanningPreviewEnable), typeof(bool), typeof(CameraPreview), true, BindingMode.TwoWay);
        /// <summary>
        /// Accessor for the current scanner status.
        /// </summary>
        public bool ScanningPreviewEnable 
        {
            // Defaults to true, so the preview is enabled until something sets it false.
            get => (bool)GetValue(ScanningPreviewEnableProperty);
            set
            {
                if (ScanningPreviewEnable != value)
                {
                    SetValue(ScanningPreviewEnableProperty, value);
                    OnPropertyChanged(nameof(ScanningPreviewEnable));
                }
            }
        }

        /// <summary>
        /// This event is used to send the status of the scanner from the platform to the control.
        /// </summary>
        public event EventHandler<BarcodeScannerConnectionState> ConnectionStateChanged;

        /// <summary>
        /// This method is used from the platforms to send the status to the control.
        /// </summary>
        /// <param name="args"></param>
        public void OnConnectionStateChanged(BarcodeScannerConnectionState args)
        {
            ConnectionStateChanged?.Invoke(this, args);
        }
    }
}
