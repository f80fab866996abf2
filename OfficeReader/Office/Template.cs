/*
 * Declares Template as an empty class, internal to its assembly by default.
 */
using PrinoVex.Office.IOffice;
using System.Xml.XPath;
using Aspose.Words;

namespace PrinoVex.Office
{
    class Template
    {
    }
}
