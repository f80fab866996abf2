using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using PrinoVex.Office.Factory;
using PrinoVex.Office.IOffice;

namespace OfficeRecovery.Tests
{
    /// <summary>
    /// Small Word, Excel and PowerPoint packages, damaged on demand, and a reader for the configured product.
    /// </summary>
    public class OfficePackages : TestFiles
    {
        /// <summary>
        /// The only key the factory takes; CreateInstance_RefusesAnyOtherKey expects any other key
        /// to throw.
        /// </summary>
        public const string ReaderKey = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        /// <summary>
        /// These values are written as the ProductName setting, and the repair tests expect the
        /// reported folder to carry the same name.
        /// </summary>
        public const string Word = "PrinoVex Word Recovery";
        public const string Excel = "PrinoVex Excel Recovery";
        public const string PowerPoint = "PrinoVex PowerPoint Recovery";

        private const string RelsNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string MainNs = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        public readonly List<OfficeFile> Files = new List<OfficeFile>();
        public readonly List<OfficeFolder> Folders = new List<OfficeFolder>();
        public readonly List<ProgressUpdateEventArgs> Progress = new List<ProgressUpdateEventArgs>();

        /// <summary>Chooses the product as the program's App.config would, then creates its reader through the factory.</summary>
        public IOfficeReader CreateReader(string p_strProductName)
        {
            // The test host's own config file is rewritten on disk, so the product stays chosen
            // until the next CreateReader call.
            string strConfigFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XDocument config = XDocument.Load(strConfigFile);
            // Single throws unless exactly one add element has the key ProductName.
            config.Descendants("add").Single(e => (string)e.Attribute("key") == "ProductName").SetAttributeValue("value", p_strProductName);
            // The file is saved before the refresh, so that the refresh reads the new value.
            config.Save(strConfigFile);
            ConfigurationManager.RefreshSection("appSettings");
            // Mono keeps the whole configuration and does not refresh a section: drop it so it is read again.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            // Where either field is absent, the null-conditional calls make this a no-op.
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);

            IOfficeReader reader = new OfficeReaderFactory().CreateInstance(ReaderKey);
            // The events append to this instance's lists, so a test sees every file, folder and
            // step from all of its repairs in order.
            reader.eventFileFound += Files.Add;
            reader.eventFolderFound += Folders.Add;
            reader.eventProgress += Progress.Add;
            return reader;
        }

        /// <summary>Writes a package of the product's kind. contentTypes: null leaves [Content_Types].xml out; extra entries are (name, text) pairs.</summary>
        public string WritePackage(string p_strProductName, string p_strName, string p_strContentTypes = "<Types", bool p_blnWithMainPart = true, string p_strMainPart = null, params string[] p_ExtraEntries)
        {
            // One flat list that alternates entry name and entry text, with the extra entries
            // first.
            var entries = new List<string>(p_ExtraEntries);
            // The default "<Types" is an unclosed element, so the package gets a manifest that is
            // not well-formed XML.
            if (p_strContentTypes != null)
                entries.AddRange(new[] { "[Content_Types].xml", p_strContentTypes });
            if (p_strProductName == Word)
            {
                // Rels() with no targets gives an empty Relationships element for the document.
                entries.AddRange(new[] { "_rels/.rels", Rels("word/document.xml"), "word/_rels/document.xml.rels", Rels() });
                // Without the main part, the relationship in _rels/.rels points at an entry that
                // is not there.
                if (p_blnWithMainPart)
                    entries.AddRange(new[] { "word/document.xml", p_strMainPart ?? WordDocument("Recovered words", "Second paragraph") });
            }
            else if (p_strProductName == Excel)
            {
                // The image entry holds the three letters "png" rather than picture data. Cell A1
                // is the shared string at index 0 ("Recovered cell"), and B1 is the number 42.5.
                entries.AddRange(new[] {
                    "_rels/.rels", Rels("xl/workbook.xml"),
                    "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + RelsNs + "\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/>"
                        + "<Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"media/image1.png\"/></Relationships>",
                    "xl/media/image1.png", "png",
                    "xl/sharedStrings.xml", "<sst xmlns=\"" + MainNs + "\"><si><t>Recovered cell</t></si></sst>",
                    "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + MainNs + "\"><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\"><v>42.5</v></c></row></sheetData></worksheet>" });
                if (p_blnWithMainPart)
                    entries.AddRange(new[] { "xl/workbook.xml", "<workbook xmlns=\"" + MainNs + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sales\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" });
            }
            else
            {
                entries.AddRange(new[] { "_rels/.rels", Rels("ppt/presentation.xml"), "ppt/slides/slide1.xml", "<p:sld xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"/>" });
                if (p_blnWithMainPart)
                    entries.AddRange(new[] { "ppt/presentation.xml", "<p:presentation xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"/>" });
            }
            return WriteArchive(p_strName, entries.ToArray());
        }

        /// <summary>A [Content_Types].xml that names the product's main part.</summary>
        public static string IntactManifest(string p_strProductName)
        {
            // Any name other than Word or Excel is treated as PowerPoint.
            string strMainPart = p_strProductName == Word ? "/word/document.xml" : p_strProductName == Excel ? "/xl/workbook.xml" : "/ppt/presentation.xml";
            // The main part is given the generic application/xml type, so this manifest is
            // well-formed but does not carry the product's own main type.
            return "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                + "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"" + strMainPart + "\" ContentType=\"application/xml\"/></Types>";
        }

        /// <summary>
        /// Paragraph text goes in unescaped. RepairFileAsRaw_Word replaces this exact closing
        /// markup, so changing it changes that test.
        /// </summary>
        public static string WordDocument(params string[] p_Paragraphs)
        {
            return "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>"
                + string.Concat(p_Paragraphs.Select(p => "<w:p><w:r><w:t>" + p + "</w:t></w:r></w:p>")) + "</w:body></w:document>";
        }

        private static string Rels(params string[] p_Targets)
        {
            // Ids count from rId1. For example, Rels("word/document.xml") gives one officeDocument
            // relationship with the Id rId1.
            return "<Relationships xmlns=\"" + RelsNs + "\">" + string.Concat(p_Targets.Select((t, i) =>
                "<Relationship Id=\"rId" + (i + 1) + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"" + t + "\"/>")) + "</Relationships>";
        }

        /// <summary>The text of one entry of a package.</summary>
        public static string ReadEntry(string p_strPackage, string p_strEntry)
        {
            using (ZipArchive zip = ZipFile.OpenRead(p_strPackage))
            {
                ZipArchiveEntry entry = zip.GetEntry(p_strEntry);
                // Callers use null to tell an absent entry from an empty one.
                if (entry == null)
                    return null;
                using (var reader = new StreamReader(entry.Open()))
                    return reader.ReadToEnd();
            }
        }
    }
}
