/*
 * Exercises SysZipUtility's static Compress and Decompress on archives built by the base class in
 * a fresh scratch folder for each test. Decompress is checked on stored and deflated entries, on
 * an archive with a damaged local header, on one with a truncated central directory, on an entry
 * that climbs out of the output folder and on a missing file. Compress is checked on folders,
 * single files, nested subfolders and a locked file, mostly by reading the result back with
 * SharpZipLib or Decompress. The progress event and the stop flags are static, shared state, so
 * each test that sets them restores them in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrinoVex.Zip.SysZipUtils;
using PrinoVex.Zip.SysZipUtils.CustomExceptions;
using Xunit;

namespace OfficeRecovery.Tests
{
    public class SysZipUtilityTests : TestFiles
    {
        /// <summary>
        /// Entry names alternate with their contents, and a trailing "*" makes WriteArchive store
        /// that entry instead of deflating it. The 5000-character body gives the deflated entry
        /// real compression work, and Entries[3] is that body.
        /// </summary>
        private static readonly string[] Entries =
        {
            "[Content_Types].xml*", "<Types/>",
            "word/document.xml", "<w:document>" + new string('x', 5000) + "</w:document>",
            "word/_rels/document.xml.rels*", "<Relationships/>",
        };

        /// <summary>
        /// Reads back all three entries, including those under word and word/_rels, so a pass shows
        /// that Decompress created the nested folders from the entry paths.
        /// </summary>
        private void AssertEntriesWritten(string p_strFolder)
        {
            Assert.Equal("<Types/>", File.ReadAllText(Path.Combine(p_strFolder, "[Content_Types].xml")));
            Assert.Equal(Entries[3], File.ReadAllText(Path.Combine(p_strFolder, "word", "document.xml")));
            Assert.Equal("<Relationships/>", File.ReadAllText(Path.Combine(p_strFolder, "word", "_rels", "document.xml.rels")));
        }

        [Fact]
        public void Decompress_WritesStoredAndDeflatedEntriesIntoSubfolders()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            string strOutput = PathOf("out");

            Assert.True(SysZipUtility.Decompress(strArchive, strOutput));

            AssertEntriesWritten(strOutput);
            // The archive is released once Decompress returns.
            File.Open(strArchive, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void Decompress_ReportsFailureWhenAnEntryStopsTheUnpacking()
        {
            string strArchive = WriteArchive("a.zip", "first.txt", "first", "second.txt", "second");
            byte[] bytes = File.ReadAllBytes(strArchive);
            // The first local header's extra field length becomes -32768, so its data lies before the archive's start.
            bytes[28] = 0x00;
            // Offset 28 holds the low byte and offset 29 the high byte of the little-endian field,
            // giving 0x8000.
            bytes[29] = 0x80;
            File.WriteAllBytes(strArchive, bytes);

            // The broken entry is reported through a false return value, not an exception.
            Assert.False(SysZipUtility.Decompress(strArchive, PathOf("out")));
        }

        [Fact]
        public void Decompress_SalvagesEntriesOfAnArchiveWhoseCentralDirectoryIsCutOff()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            byte[] bytes = File.ReadAllBytes(strArchive);
            // With no archive comment, the end-of-central-directory record is the last 22 bytes,
            // and its offset 16 holds the central directory's start. Zip64 is off in WriteArchive,
            // so this record is the final one.
            int intCentralDirectory = System.BitConverter.ToInt32(bytes, bytes.Length - 22 + 16);
            // Keeping only 10 bytes past that start leaves a fragment of the first central header,
            // so a pass means the entries were read without a usable central directory.
            File.WriteAllBytes(strArchive, bytes.Take(intCentralDirectory + 10).ToArray());
            string strOutput = PathOf("out");

            Assert.True(SysZipUtility.Decompress(strArchive, strOutput));

            AssertEntriesWritten(strOutput);
        }

        [Fact]
        public void Compress_NamesEntriesRelativeToTheFolderAndDecompressReadsThemBack()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            string strUnpacked = PathOf("unpacked");
            // Its result is not checked here, because the repack and the second unpack below cover
            // it.
            SysZipUtility.Decompress(strArchive, strUnpacked);
            string strRepacked = PathOf("repacked.zip");

            Assert.True(SysZipUtility.Compress(strUnpacked, strRepacked));

            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(strRepacked))
            {
                // The names are sorted so that the comparison does not depend on the order in
                // which Compress walks the folder. The expected names use forward slashes and have
                // no leading folder.
                var names = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).OrderBy(n => n);
                Assert.Equal(new[] { "[Content_Types].xml", "word/_rels/document.xml.rels", "word/document.xml" }, names);
            }
            string strOutput = PathOf("out");
            Assert.True(SysZipUtility.Decompress(strRepacked, strOutput));
            AssertEntriesWritten(strOutput);
        }

        [Fact]
        public void Compress_SingleFileBecomesTheOnlyEntry()
        {
            File.WriteAllText(PathOf("note.txt"), "single file");

            Assert.True(SysZipUtility.Compress(PathOf("note.txt"), PathOf("note.zip")));

            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(PathOf("note.zip")))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Single();
                // Only the ending is checked, so any path prefix that Compress puts on the name
                // still passes.
                Assert.EndsWith("note.txt", entry.Name);
                Assert.Equal("single file", new StreamReader(zip.GetInputStream(entry)).ReadToEnd());
            }
        }

        [Fact]
        public void Compress_IntoAnExistingFolderWritesTheArchiveNamedAfterTheSource()
        {
            string strSource = PathOf("report");
            Directory.CreateDirectory(strSource);
            File.WriteAllText(Path.Combine(strSource, "a.txt"), "a");
            Directory.CreateDirectory(PathOf("archives"));

            // The target is an existing folder, so the archive goes inside it, named after the
            // source folder with .zip added.
            Assert.True(SysZipUtility.Compress(strSource, PathOf("archives")));

            Assert.True(File.Exists(PathOf(Path.Combine("archives", "report.zip"))));
        }

        [Fact]
        public void Compress_ResultCountsTheFilesOfEverySubfolder()
        {
            string strSource = PathOf("src");
            Directory.CreateDirectory(Path.Combine(strSource, "sub"));
            File.WriteAllText(Path.Combine(strSource, "sub", "inner.txt"), "inner");

            // A folder that holds files only in a subfolder is compressed.
            Assert.True(SysZipUtility.Compress(strSource, PathOf("only-sub.zip")));

            // A subfolder file that cannot be read fails the whole compression.
            File.WriteAllText(Path.Combine(strSource, "top.txt"), "top");
            // The exclusive handle keeps inner.txt unreadable while Compress runs. Disposing it
            // after the assert frees the file for cleanup.
            using (File.Open(Path.Combine(strSource, "sub", "inner.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.False(SysZipUtility.Compress(strSource, PathOf("locked.zip")));
        }

        [Fact]
        public void DeflateProgressChanged_EndsAt100()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            var progress = new List<int>();
            // The event is static, so the handler is removed in finally to stop it from collecting
            // progress in later tests.
            DeflateProgress handler = p => progress.Add(p);
            SysZipUtility.DeflateProgressChanged += handler;
            try
            {
                SysZipUtility.Decompress(strArchive, PathOf("out"));
            }
            finally
            {
                SysZipUtility.DeflateProgressChanged -= handler;
            }

            Assert.Equal(100, progress.Last());
            // More than two reports shows that progress is raised during the work, not only at the
            // start and the end.
            Assert.True(progress.Count > 2);
        }

        [Fact]
        public void StopFlags_StopDecompressionAndCompression()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            string strOutput = PathOf("out");
            try
            {
                // Setting the flag before the call makes Decompress return false without creating
                // the output folder.
                SysZipUtility.StopDecompress = true;
                Assert.False(SysZipUtility.Decompress(strArchive, strOutput));
                Assert.False(Directory.Exists(strOutput));

                SysZipUtility.StopCompress = true;
                // Folder is this test's scratch folder, which already holds the archive.
                Assert.False(SysZipUtility.Compress(Folder, PathOf("b.zip")));
            }
            finally
            {
                // Both flags are static and are reset here so that later tests start without a
                // stop request.
                SysZipUtility.StopDecompress = false;
                SysZipUtility.StopCompress = false;
            }
        }

        [Fact]
        public void Decompress_WritesNoEntryOutsideTheOutputFolder()
        {
            // The first entry name climbs one level, which from out would land directly in the
            // scratch folder.
            string strArchive = WriteArchive("a.zip", "../escaped.txt", "outside", "inside.txt", "inside");

            // Only where the files end up is checked, not the returned value.
            SysZipUtility.Decompress(strArchive, PathOf("out"));

            Assert.False(File.Exists(PathOf("escaped.txt")));
            Assert.Equal("inside", File.ReadAllText(PathOf(Path.Combine("out", "inside.txt"))));
        }

        [Fact]
        public void Decompress_MissingArchiveThrows()
        {
            // A missing archive surfaces as an exception, not as a false result.
            Assert.Throws<FileDoesNotExistException>(() => SysZipUtility.Decompress(PathOf("missing.zip"), PathOf("out")));
        }
    }
}
