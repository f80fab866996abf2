/*
 * Message-only exception that shares its simple name with System.IO.FileNotFoundException.
 */
using System;

namespace PrinoVex.Office.CustomExceptions
{
    public class FileNotFoundException : Exception
    {
        public FileNotFoundException(String p_message) : base(p_message) { }
    }
}
