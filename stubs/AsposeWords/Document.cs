// Stand-in for Aspose.Words' Document, written for this project: it loads a Word package and
// saves it again, the work done by DocumentFormat.OpenXml. It has only the members the project calls.
// Rendering is not rebuilt: saved to an .xps path it writes a blank one-page XPS document.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace Aspose.Words
{
    public class Document
    {
        private readonly byte[] m_Package;

        /// <summary>Loads a Word package; a file that is no readable Word package throws.</summary>
        public Document(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            using (var stream = new MemoryStream())
            {
                stream.Write(bytes, 0, bytes.Length);
                using (WordprocessingDocument document = WordprocessingDocument.Open(stream, true))
                {
                    if (document.MainDocumentPart?.Document == null)
                        throw new InvalidDataException(fileName + " has no main document part.");
                    document.MainDocumentPart.Document.Save();
                }
                m_Package = stream.ToArray();
            }
        }

        /// <summary>Writes the loaded package to the file; to an .xps path, a blank XPS page.</summary>
        public void Save(string fileName)
        {
            if (!string.Equals(Path.GetExtension(fileName), ".xps", StringComparison.OrdinalIgnoreCase))
            {
                File.WriteAllBytes(fileName, m_Package);
                return;
            }

            const string Xps = "http://schemas.microsoft.com/xps/2005/06";
            using (ZipArchive xps = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
            {
                WriteEntry(xps, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/>"
                    + "<Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/>"
                    + "<Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/></Types>");
                WriteEntry(xps, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\"/></Relationships>");
                WriteEntry(xps, "FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"" + Xps + "\"><DocumentReference Source=\"/Documents/1/FixedDocument.fdoc\"/></FixedDocumentSequence>");
                WriteEntry(xps, "Documents/1/FixedDocument.fdoc", "<FixedDocument xmlns=\"" + Xps + "\"><PageContent Source=\"/Documents/1/Pages/1.fpage\"/></FixedDocument>");
                WriteEntry(xps, "Documents/1/Pages/1.fpage", "<FixedPage xmlns=\"" + Xps + "\" Width=\"816\" Height=\"1056\" xml:lang=\"und\"/>");
            }
        }

        private static void WriteEntry(ZipArchive p_Archive, string p_strName, string p_strXml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(p_strXml);
            using (Stream stream = p_Archive.CreateEntry(p_strName).Open())
                stream.Write(bytes, 0, bytes.Length);
        }
    }
}
