using System;

namespace PrinoVex.Zip.SysZipUtils.CustomExceptions
{
    /// <summary>
    /// Thrown when the archive is held by another process.
    /// </summary>
    public class FileIsBeingAccessedException : Exception
    {
        public FileIsBeingAccessedException(string p_strMessage) : base(p_strMessage)
        {
        }
    }
}
