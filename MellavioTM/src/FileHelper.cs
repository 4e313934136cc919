/*
 * Resolves the platform IFileHelper through the Xamarin.Forms DependencyService on first access
 * and caches it for later calls.
 */
using Xamarin.Forms;

namespace Mellavio.TM
{
    public static class FileHelper
    {
        private static IFileHelper _current;
        public static IFileHelper Current
        {
            get
            {
                if(_current == null)
                {
                    _current = DependencyService.Get<IFileHelper>();
                }
                return _current;
            }
        }
    }
}
