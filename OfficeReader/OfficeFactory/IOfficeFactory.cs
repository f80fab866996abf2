using System;
using PrinoVex.Office.IOffice;
using log4net;
namespace PrinoVex.OfficeFactory
{
    /// <summary>
    /// Abstract class despite the interface-style name; subclasses create the reader that the
    /// configured product repairs, given the reader's authentication key.
    /// </summary>
    public abstract class IOfficeFactory
    {
        public abstract IOfficeReader CreateInstance(String p_strAuthenticationKey);
    }
}
