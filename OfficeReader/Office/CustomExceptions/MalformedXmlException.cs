using System;

namespace PrinoVex.Office.CustomExceptions
{
    /// <summary>
    /// MalformedXmlException exception is useful when a particular XML file in the document is malformed, and fails to parse
    /// </summary>
    public class MalformedXmlException : Exception
    {
        public String m_strXmlFile;
        public String XmlFile
        {
            get { return m_strXmlFile; }
            set { }
        }

        /// <summary>
        /// The first argument names the XML file that failed to parse; XmlFile returns it, while
        /// Message holds the supplied text.
        /// </summary>
        public MalformedXmlException(String p_strResourceName, String p_strMessage)
            : base(p_strMessage)
        {
            m_strXmlFile = String.Empty;
            m_strXmlFile = p_strResourceName;
        }
    }
}
