/*
 * Gives each test a fresh, uniquely named temporary folder, builds zip archives in it from name
 * and text pairs with SharpZipLib, and deletes the folder on Dispose. Test classes derive from it,
 * and xUnit creates a new instance for each test, so no two tests share files. Parallel runs are
 * turned off for the whole assembly.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfficeRecovery.Tests
{
    /// <summary>
    /// A scratch folder per test and the archives the tests read.
    /// </summary>
    public class TestFiles : IDisposable
    {
        /// <summary>
        /// The GUID in N format is 32 hex digits without hyphens, which makes each instance's
        /// folder unique under the shared OfficeRecoveryTests parent.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "OfficeRecoveryTests", Guid.NewGuid().ToString("N"));

        public TestFiles()
        {
            Directory.CreateDirectory(Folder);
        }

        public string PathOf(string p_strName)
        {
            return Path.Combine(Folder, p_strName);
        }

        /// <summary>Writes an archive of (name, text) pairs; names ending in "*" are stored, the others deflated.</summary>
        public string WriteArchive(string p_strName, params string[] p_NamesAndTexts)
        {
            string strPath = PathOf(p_strName);
            using (var zip = new ZipOutputStream(File.Create(strPath)))
            {
                // With Zip64 off, the headers keep their classic layout, which the tests rely on
                // when they patch fixed byte offsets.
                zip.UseZip64 = UseZip64.Off;
                // The array must hold pairs: index i is a name and i + 1 its text, so three
                // entries need six strings.
                for (int i = 0; i < p_NamesAndTexts.Length; i += 2)
                {
                    bool blnStored = p_NamesAndTexts[i].EndsWith("*");
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(p_NamesAndTexts[i + 1]);
                    var entry = new ZipEntry(p_NamesAndTexts[i].TrimEnd('*')) { Size = data.Length };
                    // Stored entries get their CRC, their method and a compressed size equal to
                    // the raw size before PutNextEntry. Deflated entries leave these values to the
                    // stream.
                    if (blnStored)
                    {
                        var crc = new Crc32();
                        crc.Update(data);
                        entry.CompressionMethod = CompressionMethod.Stored;
                        entry.CompressedSize = data.Length;
                        entry.Crc = crc.Value;
                    }
                    zip.PutNextEntry(entry);
                    zip.Write(data, 0, data.Length);
                    zip.CloseEntry();
                }
            }
            return strPath;
        }

        public void Dispose()
        {
            // An IOException is swallowed so that a folder still in use does not fail the test,
            // and that folder is left behind.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
