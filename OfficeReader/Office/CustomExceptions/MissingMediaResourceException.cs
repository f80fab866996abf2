using System;

namespace PrinoVex.Office.CustomExceptions
{
    /// <summary>
    /// MissingMediaResourceException exception is useful when a particular media resource could not be located within the document, when it was looked up through the manifest file
    /// </summary>
    public class MissingMediaResourceException : Exception
    {
        public String m_strMediaResource;
        public String MediaResource
        {
            get { return m_strMediaResource; }
            set { }
        }

        /// <summary>
        /// Keeps the looked-up resource name in MediaResource, separate from the message, so
        /// handlers can report which media file was absent.
        /// </summary>
        public MissingMediaResourceException(String p_strResourceName, String p_strMessage)
            : base(p_strMessage)
        {
            m_strMediaResource = String.Empty;
            m_strMediaResource = p_strResourceName;
        }
    }
}
