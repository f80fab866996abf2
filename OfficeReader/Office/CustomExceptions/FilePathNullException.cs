/*
 * Exception that carries only the message given to its constructor.
 */
using System;

namespace PrinoVex.Office.CustomExceptions
{
    public class FilePathNullException : Exception
    {
        public FilePathNullException(String p_strMessage) : base(p_strMessage) { }
    }
}
