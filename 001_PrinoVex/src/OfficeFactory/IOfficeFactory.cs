using System;
using PrinoVex.Office.IOffice;
using log4net;
namespace PrinoVex.OfficeFactory
{
    /// <summary>
    /// Abstract class despite the interface-style name; subclasses pick the reader type that a
    /// given file path is opened with.
    /// </summary>
    public abstract class IOfficeFactory
    {
        public abstract IOfficeReader CreateInstance(String p_strFilePath);
    }
}
