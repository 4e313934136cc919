/*
 * Enumerations for a barcode scanner's connection lifecycle and the device that supplies scans;
 * unset fields default to Disconnected and MXScanner.
 */
namespace Mellavio.Views
{
    public enum BarcodeScannerConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        Unavailable
    }

    public enum ScanningDevice
    {
        MXScanner,
        MobileCamera,
        MobileCameraWithAimer,
        SelectFromList
    }
}
