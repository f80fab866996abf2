using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Params;
using Xunit;

namespace OfficeRecovery.Tests
{
    public class OfficeReaderSaveTests : OfficePackages
    {
        private OfficeFile RepairOne(IOfficeReader p_Reader, params string[] p_Sources)
        {
            p_Reader.RepairFile(new OfficeParams { RepairFileList = p_Sources.ToList(), RepairMode = OfficeParams.RepairType.ADVANCED });
            // The file reported last, which is the last source when several are given.
            return Files.Last();
        }

        [Fact]
        public void SaveFile_WritesRepairedCopyAndNumbersItWhenTaken()
        {
            IOfficeReader reader = CreateReader(Word);
            OfficeFile file = RepairOne(reader, WritePackage(Word, "letter.docx"));
            string strDestination = PathOf("saved");
            Directory.CreateDirectory(strDestination);
            // The same parameters are used twice, so the second save finds the name already taken.
            var save = new SaveFileParams { File = file, DestinationPath = strDestination };

            // Both saves stop in the Office stand-in's health check, at this host's ReleaseComObject,
            // after the repaired copy is written.
            Assert.True(reader.SaveFile(save));
            Assert.True(reader.SaveFile(save));

            Assert.Contains("Recovered words", ReadEntry(Path.Combine(strDestination, "Repaired_letter.docx"), "word/document.xml"));
            // The second copy takes (1) before the extension, and the first keeps the plain
            // Repaired_ name.
            Assert.True(File.Exists(Path.Combine(strDestination, "Repaired_letter(1).docx")));
        }

        [Fact]
        public void SaveFile_TextOnlyCopiesTheExtractedTextAfterAStoppedExport()
        {
            // PowerPoint's save reaches the text copy: its health check needs no Office instance.
            IOfficeReader reader = CreateReader(PowerPoint);
            OfficeFile file = RepairOne(reader, WritePackage(PowerPoint, "talk.pptx"));
            // The extracted text is replaced by a file written here, so the copy's content is
            // known.
            file.ExtractedTextPath = PathOf("text.txt");
            File.WriteAllText(file.ExtractedTextPath, "slide text");
            // A stop made before the save must not block the text copy.
            reader.StopExport();

            Assert.True(reader.SaveFile(new SaveFileParams { File = file, DestinationPath = Folder, ExtractTextOnly = true }));

            Assert.True(File.Exists(PathOf("Repaired_talk.pptx")));
            // The text copy is named Filtered_ plus the source's base name, with .txt as its
            // extension.
            Assert.Equal("slide text", File.ReadAllText(PathOf("Filtered_talk.txt")));
        }

        [Fact]
        public void SaveFile_FileThatFailedToUnpackDoesNotTakeThePreviousFilesContent()
        {
            IOfficeReader reader = CreateReader(PowerPoint);
            string strGarbage = PathOf("garbage.pptx");
            // Not a zip, so unpacking fails. It comes after a good file, whose unpacked content it
            // must not reuse.
            File.WriteAllText(strGarbage, "plain text, no zip");
            RepairOne(reader, WritePackage(PowerPoint, "talk.pptx"), strGarbage);
            OfficeFile failed = Files.Single(f => f.FilePath == strGarbage);

            reader.SaveFile(new SaveFileParams { File = failed, DestinationPath = Folder });

            string strSaved = PathOf("Repaired_garbage.pptx");
            // Passes when nothing is saved, or when the saved file lacks the good file's
            // presentation part.
            Assert.False(File.Exists(strSaved) && ReadEntry(strSaved, "ppt/presentation.xml") != null);
        }

        [Fact]
        public void GetFileForPreview_AddsCustomUIPartsAndTheirRelationships()
        {
            IOfficeReader reader = CreateReader(Excel);
            OfficeFile file = RepairOne(reader, WritePackage(Excel, "sales.xlsx"));

            Assert.True(reader.GetFileForPreview(file));

            // The preview copy is ~1 plus the source's extension, inside PreviewMetaData.
            Assert.Equal(Path.Combine(file.PreviewMetaData, "~1.xlsx"), file.RepairedFilePath);
            Assert.Contains("customui", ReadEntry(file.RepairedFilePath, "customUI/customUI.xml"));
            Assert.Contains("customui", ReadEntry(file.RepairedFilePath, "customUI/customUI14.xml"));
            string strRels = ReadEntry(file.RepairedFilePath, "_rels/.rels");
            Assert.Contains("Target=\"customUI/customUI.xml\"", strRels);
            Assert.Contains("Target=\"customUI/customUI14.xml\"", strRels);
            // The custom UI parts go only into the preview copy, and the unpacked folder stays
            // without them.
            Assert.False(Directory.Exists(Path.Combine(file.TemporaryLocation, "customUI")));
        }

        /// <summary>Runs the reader's raw rebuild; it stops at this host's ReleaseComObject once the file is saved.</summary>
        private static void RepairAsRaw(IOfficeReader p_Reader, OfficeFile p_File, string p_strDestination)
        {
            // Looked up by name on the reader's own type; GetMethod gives null if no public method
            // of that name exists.
            MethodInfo method = p_Reader.GetType().GetMethod("RepairFileAsRaw");
            // Invoke wraps whatever the method throws, so the expected ArgumentException is
            // checked as the inner exception.
            var ex = Assert.Throws<TargetInvocationException>(() => method.Invoke(p_Reader, new object[] { p_File, p_strDestination }));
            Assert.IsType<ArgumentException>(ex.InnerException);
        }

        [Fact]
        public void RepairFileAsRaw_Word_TypesTheTextOfAMalformedDocumentIntoANewDocument()
        {
            IOfficeReader reader = CreateReader(Word);
            // The string occurs once, so only the last paragraph loses its closing run tag, which
            // leaves document.xml malformed.
            string strMalformed = WordDocument("Recovered words", "Second paragraph").Replace("</w:r></w:p></w:body>", "</w:p></w:body>");
            OfficeFile file = RepairOne(reader, WritePackage(Word, "letter.docx", p_strMainPart: strMalformed));

            RepairAsRaw(reader, file, PathOf("raw.docx"));

            string strDocument = ReadEntry(PathOf("raw.docx"), "word/document.xml");
            Assert.Contains("Recovered words", strDocument);
            Assert.Contains("Second paragraph", strDocument);
        }

        [Fact]
        public void RepairFileAsRaw_Excel_RebuildsTheWorkbookFromSheetXmlAndSharedStrings()
        {
            IOfficeReader reader = CreateReader(Excel);
            OfficeFile file = RepairOne(reader, WritePackage(Excel, "sales.xlsx"));

            RepairAsRaw(reader, file, PathOf("raw.xlsx"));

            string strSheet = ReadEntry(PathOf("raw.xlsx"), "xl/worksheets/sheet1.xml");
            Assert.Contains("Recovered cell", strSheet);
            // Both values come from the source: the shared string at index 0 and the number in B1.
            Assert.Contains("42.5", strSheet);
        }
    }
}
