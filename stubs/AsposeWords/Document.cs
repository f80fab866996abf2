// Stand-in for Aspose.Words' Document, written for this project: it loads a Word package and
// saves it again, the work done by DocumentFormat.OpenXml. It has only the members the project calls.
using System.IO;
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

        /// <summary>Writes the loaded package to the file.</summary>
        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, m_Package);
        }
    }
}
