// Part of the phone stand-in: what the camera looks at. The scanning issue gives it frames.
using BarcodeScanner.Mobile;

namespace Mellavio.Phone
{
    public static class Camera
    {
        public static string Target { get; private set; }

        public static void LookAt(string file)
        {
            Target = file;
        }

        public static string Describe(CameraView camera) =>
            $"camera looking at {Target ?? "nothing"}, scanning {(camera.IsScanning ? "on" : "off")}, torch {(camera.TorchOn ? "on" : "off")}";
    }
}
