using PrinoVex.Office.IOffice;
using Aspose.Words.Drawing;
using System.Xml.XPath;
using Aspose.Words;
using SysZip;

namespace PrinoVex.Office
{
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    class Template
    {
    }
}
