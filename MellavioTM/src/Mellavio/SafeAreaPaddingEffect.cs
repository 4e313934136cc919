/*
 * A Xamarin.Forms routing effect that platform code looks up by its string name.
 */
using Xamarin.Forms;

namespace Mellavio
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaPaddingEffect() : base("Mellavio.SafeAreaPaddingEffect") { }
    }
}
