/*
 * Static front for the platform HUD: the first use resolves the IHud implementation through the
 * Xamarin.Forms DependencyService and caches it, and Show, Dismiss and Toast forward to it.
 */
using Xamarin.Forms;

namespace Mellavio.TM
{
    public static class AppHud
    {
        private static IHud _instance;
        public static IHud Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = DependencyService.Get<IHud>();
                }
                return _instance;
            }
        }

        public static void Show()
        {
            Instance.Show();
        }

        public static void Dismiss()
        {
            Instance.Dismiss();
        }

        public static void Toast(string message)
        {
            Instance.ShowToast(message);
        }
    }
}
