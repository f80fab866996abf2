using System;

namespace PrinoVex.Zip.SysZipUtils.CustomExceptions
{
    /// <summary>
    /// Thrown when the archive to decompress does not exist.
    /// </summary>
    public class FileDoesNotExistException : Exception
    {
        public FileDoesNotExistException(string p_strMessage) : base(p_strMessage)
        {
        }
    }
}
