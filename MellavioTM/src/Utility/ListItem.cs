/*
 * Plain pair of a key string and a text string, with no behavior.
 */
namespace Mellavio.TM.Utility
{
    public class ListItem
    {
        public string Key { get; set; }
        public string Text { get; set; }
    }
}
