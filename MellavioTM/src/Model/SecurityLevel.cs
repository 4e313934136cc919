/*
 * Same names and values as Mellavio.TM.SecurityLevel, but a separate type that needs an explicit
 * cast to convert.
 */
namespace Mellavio.TM.Model
{
    public enum SecurityLevel
    {
        Admin = 0,
        Manager = 2,
        User = 5
    }
}
