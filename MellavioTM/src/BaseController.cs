/*
 * Empty base class from which AuthenticationController, JobController and ToolController derive.
 */
namespace Mellavio.TM
{
    public class BaseController
    {
    }
}
