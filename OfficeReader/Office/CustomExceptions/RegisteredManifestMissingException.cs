using System;

namespace PrinoVex.Office.CustomExceptions
{
    /// <summary>
    /// RegisteredManifestMissingException is returned if an expected manifest file does not exist inside the given document
    /// </summary>
    public class RegisteredManifestMissingException : Exception
    {
        private String m_strManifestName;
        public String ManifestName
        {
            get { return m_strManifestName; }
            set { }
        }

        /// <summary>
        /// The manifest name is stored apart from the message, so a handler can read ManifestName
        /// without parsing the message text.
        /// </summary>
        public RegisteredManifestMissingException(String p_strManifestName, String p_strMessage)
            : base(p_strMessage)
        {
            m_strManifestName = String.Empty;
            m_strManifestName = p_strManifestName;
        }
    }
}
