/*
 * Contract for showing and dismissing a progress overlay and for showing short toast messages.
 */
namespace Mellavio.TM
{
    public interface IHud
    {
        void Show();
        void Dismiss();
        void ShowToast(string message);
    }
}
