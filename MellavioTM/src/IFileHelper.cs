/*
 * Contract that maps a bare file name to a full local path; implementers choose where.
 */
namespace Mellavio.TM
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
