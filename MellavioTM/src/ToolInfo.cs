/*
 * A plain holder of tool details, all kept as strings, including the maintenance date and
 * interval.
 */
namespace Mellavio.TM
{
    public class ToolInfo
    {
        public string ToolId { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string MaintenanceDate { get; set; }
        public string MaintenanceInterval { get; set; }

        public ToolInfo()
        {
        }
    }
}
