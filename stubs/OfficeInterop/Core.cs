// Stand-in for Microsoft Office's core interop types (Microsoft.Office.Core), written for this
// project: Office is a host program that is not rebuilt here; only the members the project names.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}
