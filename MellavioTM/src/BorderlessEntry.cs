/*
 * Subclasses Entry without adding members, giving a separate type that styles or renderers can
 * target.
 */
using Xamarin.Forms;

namespace Mellavio.TM
{
    public class BorderlessEntry : Entry
    {
    }
}
