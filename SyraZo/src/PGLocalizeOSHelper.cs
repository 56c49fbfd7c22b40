/*
 * Declares one Generate call taking a DataTable, a project name and a unique id.
 */
namespace SyraZo
{
    public interface PGLocalizeOSHelper
    {
        void Generate(System.Data.DataTable dt,string Project, string uniqueId);
    }
}
