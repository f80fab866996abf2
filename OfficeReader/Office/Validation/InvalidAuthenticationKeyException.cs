using System;

namespace PrinoVex.Office.Validation
{
    /// <summary>
    /// InvalidAuthenticationKeyException is thrown when a reader is created with a key other than its own.
    /// </summary>
    public class InvalidAuthenticationKeyException : Exception
    {
        private String m_strAuthenticationKey;
        public String AuthenticationKey
        {
            get { return m_strAuthenticationKey; }
            set { }
        }

        /// <summary>
        /// The refused key is kept apart from the message, so a handler can read AuthenticationKey
        /// without parsing the message text.
        /// </summary>
        public InvalidAuthenticationKeyException(String p_strAuthenticationKey, String p_strMessage)
            : base(p_strMessage)
        {
            m_strAuthenticationKey = p_strAuthenticationKey;
        }
    }
}
