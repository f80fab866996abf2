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
        private static readonly string[] Entries =
        {
            "[Content_Types].xml*", "<Types/>",
            "word/document.xml", "<w:document>" + new string('x', 5000) + "</w:document>",
            "word/_rels/document.xml.rels*", "<Relationships/>",
        };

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
        }

        [Fact]
        public void Decompress_SalvagesEntriesOfAnArchiveWhoseCentralDirectoryIsCutOff()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            byte[] bytes = File.ReadAllBytes(strArchive);
            int intCentralDirectory = System.BitConverter.ToInt32(bytes, bytes.Length - 22 + 16);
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
            SysZipUtility.Decompress(strArchive, strUnpacked);
            string strRepacked = PathOf("repacked.zip");

            Assert.True(SysZipUtility.Compress(strUnpacked, strRepacked));

            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(strRepacked))
            {
                var names = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).OrderBy(n => n);
                Assert.Equal(new[] { "[Content_Types].xml", "word/_rels/document.xml.rels", "word/document.xml" }, names);
            }
            string strOutput = PathOf("out");
            Assert.True(SysZipUtility.Decompress(strRepacked, strOutput));
            AssertEntriesWritten(strOutput);
        }

        [Fact]
        public void DeflateProgressChanged_EndsAt100()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            var progress = new List<int>();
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
            Assert.True(progress.Count > 2);
        }

        [Fact]
        public void StopFlags_StopDecompressionAndCompression()
        {
            string strArchive = WriteArchive("a.zip", Entries);
            string strOutput = PathOf("out");
            try
            {
                SysZipUtility.StopDecompress = true;
                Assert.False(SysZipUtility.Decompress(strArchive, strOutput));
                Assert.False(Directory.Exists(strOutput));

                SysZipUtility.StopCompress = true;
                Assert.False(SysZipUtility.Compress(Folder, PathOf("b.zip")));
            }
            finally
            {
                SysZipUtility.StopDecompress = false;
                SysZipUtility.StopCompress = false;
            }
        }

        [Fact]
        public void Decompress_WritesNoEntryOutsideTheOutputFolder()
        {
            string strArchive = WriteArchive("a.zip", "../escaped.txt", "outside", "inside.txt", "inside");

            SysZipUtility.Decompress(strArchive, PathOf("out"));

            Assert.False(File.Exists(PathOf("escaped.txt")));
            Assert.Equal("inside", File.ReadAllText(PathOf(Path.Combine("out", "inside.txt"))));
        }

        [Fact]
        public void Decompress_MissingArchiveThrows()
        {
            Assert.Throws<FileDoesNotExistException>(() => SysZipUtility.Decompress(PathOf("missing.zip"), PathOf("out")));
        }
    }
}
