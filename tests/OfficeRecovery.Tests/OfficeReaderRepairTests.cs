using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Params;
using Xunit;

namespace OfficeRecovery.Tests
{
    public class OfficeReaderRepairTests : OfficePackages
    {
        private static readonly XNamespace ContentTypesNs = "http://schemas.openxmlformats.org/package/2006/content-types";

        /// <summary>
        /// The reader's overall result for all the files, not the status of any one file.
        /// </summary>
        private bool Repair(IOfficeReader p_Reader, OfficeParams.RepairType p_Mode, params string[] p_Files)
        {
            return p_Reader.RepairFile(new OfficeParams { RepairFileList = p_Files.ToList(), RepairMode = p_Mode });
        }

        private void AssertRebuiltManifest(OfficeFile p_File, string p_strMainPart, string p_strContentType)
        {
            // TemporaryLocation is where the reader unpacked the file, so the rebuilt manifest is
            // read from there.
            XDocument manifest = XDocument.Load(Path.Combine(p_File.TemporaryLocation, "[Content_Types].xml"));
            // Single fails the test if the part has no Override or has more than one.
            XElement main = manifest.Root.Elements(ContentTypesNs + "Override").Single(e => (string)e.Attribute("PartName") == p_strMainPart);
            Assert.Equal(p_strContentType, (string)main.Attribute("ContentType"));
        }

        [Fact]
        public void AdvancedRepair_Word_RebuildsMalformedManifestAndExtractsText()
        {
            IOfficeReader reader = CreateReader(Word);
            // The people part is an extra entry. It checks that the rebuild types parts other than
            // the main one.
            string strSource = WritePackage(Word, "letter.docx", p_ExtraEntries: new[] { "word/people.xml", "<w15:people xmlns:w15=\"http://schemas.microsoft.com/office/word/2012/wordml\"/>" });

            Assert.True(Repair(reader, OfficeParams.RepairType.ADVANCED, strSource));

            Assert.Equal("PrinoVex Word Recovery", Folders.Single().FolderName);
            OfficeFile file = Files.Single();
            Assert.True(file.RepairStatus);
            Assert.Equal(strSource, file.FilePath);
            AssertRebuiltManifest(file, "/word/document.xml", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
            AssertRebuiltManifest(file, "/word/people.xml", "application/vnd.openxmlformats-officedocument.wordprocessingml.people+xml");
            // The two paragraphs come out joined with no separator between them.
            Assert.Contains("Recovered wordsSecond paragraph", File.ReadAllText(file.ExtractedTextPath));
            // The last progress event must report 100.
            Assert.Equal(100, Progress.Last().Pecentage);
        }

        [Fact]
        public void AdvancedRepair_Excel_RebuildsMissingManifestAndFindsTheWorkbookMedia()
        {
            IOfficeReader reader = CreateReader(Excel);
            // null leaves [Content_Types].xml out entirely, so the manifest has to be built from
            // nothing rather than repaired.
            string strSource = WritePackage(Excel, "sales.xlsx", p_strContentTypes: null);

            Assert.True(Repair(reader, OfficeParams.RepairType.ADVANCED, strSource));

            Assert.Equal("PrinoVex Excel Recovery", Folders.Single().FolderName);
            OfficeFile file = Files.Single();
            Assert.True(file.RepairStatus);
            AssertRebuiltManifest(file, "/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
            AssertRebuiltManifest(file, "/xl/worksheets/sheet1.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
            Assert.Equal(100, Progress.Last().Pecentage);
        }

        [Fact]
        public void AdvancedRepair_PowerPoint_RebuildsMalformedManifest()
        {
            IOfficeReader reader = CreateReader(PowerPoint);
            string strSource = WritePackage(PowerPoint, "talk.pptx");

            Assert.True(Repair(reader, OfficeParams.RepairType.ADVANCED, strSource));

            Assert.Equal("PrinoVex PowerPoint Recovery", Folders.Single().FolderName);
            OfficeFile file = Files.Single();
            Assert.True(file.RepairStatus);
            AssertRebuiltManifest(file, "/ppt/presentation.xml", "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml");
            AssertRebuiltManifest(file, "/ppt/slides/slide1.xml", "application/vnd.openxmlformats-officedocument.presentationml.slide+xml");
            Assert.Equal(100, Progress.Last().Pecentage);
        }

        [Fact]
        public void AdvancedRepair_ReportsEachProgressStepOnceForEveryFile()
        {
            IOfficeReader reader = CreateReader(Word);
            string strFirst = WritePackage(Word, "first.docx");
            string strSecond = WritePackage(Word, "second.docx");

            Repair(reader, OfficeParams.RepairType.ADVANCED, strFirst);
            int intFirstCount = Progress.Count(p => p.OwnerModule == ProgressUpdateEventArgs.ProgressCategory.PROGRESS_REPAIR);
            // The list is cleared so that the second count holds only the second repair.
            Progress.Clear();
            Repair(reader, OfficeParams.RepairType.ADVANCED, strSecond);

            // Equal counts show that steps do not pile up from one RepairFile call to the next on
            // the same reader.
            Assert.Equal(intFirstCount, Progress.Count(p => p.OwnerModule == ProgressUpdateEventArgs.ProgressCategory.PROGRESS_REPAIR));
        }

        [Theory]
        [InlineData(Word, ".docx")]
        [InlineData(Excel, ".xlsx")]
        [InlineData(PowerPoint, ".pptx")]
        public void AdvancedRepair_FileWithoutMainPartFailsWithoutTakingThePreviousStatus(string p_strProduct, string p_strExtension)
        {
            IOfficeReader reader = CreateReader(p_strProduct);
            string strGood = WritePackage(p_strProduct, "good" + p_strExtension);
            // The broken package has a well-formed manifest naming the main part, but the part
            // itself is missing.
            string strBroken = WritePackage(p_strProduct, "broken" + p_strExtension, IntactManifest(p_strProduct), p_blnWithMainPart: false);

            // One failed file makes the whole call return false.
            Assert.False(Repair(reader, OfficeParams.RepairType.ADVANCED, strGood, strBroken));

            // Statuses follow the order of the list. The broken file, reported after the good one,
            // must not carry over its true.
            Assert.Equal(new[] { true, false }, Files.Select(f => f.RepairStatus));
        }

        [Fact]
        public void NormalRepair_Word_WritesRepairedPackageBesideSourceUnderDottedFolder()
        {
            IOfficeReader reader = CreateReader(Word);
            // A dotted folder name checks that _REPAIRED goes before the file's extension:
            // v1.2/report.docx gives v1.2/report_REPAIRED.docx.
            Directory.CreateDirectory(PathOf("v1.2"));
            string strSource = WritePackage(Word, Path.Combine("v1.2", "report.docx"));

            Assert.True(Repair(reader, OfficeParams.RepairType.NORMAL, strSource));

            string strRepaired = PathOf(Path.Combine("v1.2", "report_REPAIRED.docx"));
            Assert.True(File.Exists(strRepaired));
            Assert.NotNull(ReadEntry(strRepaired, "_rels/.rels"));
        }

        [Theory]
        [InlineData(Word, ".docx", "/word/document.xml")]
        [InlineData(Excel, ".xlsx", "/xl/workbook.xml")]
        [InlineData(PowerPoint, ".pptx", "/ppt/presentation.xml")]
        public void NormalRepair_WritesRepairedPackageWithRebuiltManifestBesideSource(string p_strProduct, string p_strExtension, string p_strMainPart)
        {
            IOfficeReader reader = CreateReader(p_strProduct);
            // The source has no manifest, so the output beside it must have one that names the
            // main part.
            string strSource = WritePackage(p_strProduct, "report" + p_strExtension, p_strContentTypes: null);

            Assert.True(Repair(reader, OfficeParams.RepairType.NORMAL, strSource));

            XDocument manifest = XDocument.Parse(ReadEntry(PathOf("report_REPAIRED" + p_strExtension), "[Content_Types].xml"));
            Assert.Contains(manifest.Root.Elements(ContentTypesNs + "Override"), e => (string)e.Attribute("PartName") == p_strMainPart);
        }

        [Fact]
        public void AdvancedRepair_SkipsMissingAndNonOOXMLFiles()
        {
            IOfficeReader reader = CreateReader(Word);
            // A well-formed package under the .doc extension. It and the path that was never
            // written must both be left out.
            string strOldFormat = WritePackage(Word, "old.doc");

            Repair(reader, OfficeParams.RepairType.ADVANCED, PathOf("missing.docx"), strOldFormat);

            Assert.Empty(Files);
        }

        [Fact]
        public void RepairFile_RepairsAgainAfterAStoppedRepair()
        {
            IOfficeReader reader = CreateReader(Word);
            // Stopping before any repair must not stop the next one.
            reader.StopRepair();

            Assert.True(Repair(reader, OfficeParams.RepairType.ADVANCED, WritePackage(Word, "letter.docx")));

            Assert.True(Files.Single().RepairStatus);
        }

        [Fact]
        public void CreateInstance_RefusesAnyOtherKey()
        {
            CreateReader(Word);

            Assert.Throws<PrinoVex.Office.Validation.InvalidAuthenticationKeyException>(
                () => new PrinoVex.Office.Factory.OfficeReaderFactory().CreateInstance("{00000000-0000-0000-0000-000000000000}"));
        }
    }
}
