/*
 * Holds fixed message texts for file-path, missing-file, manifest, media, XML-parsing and
 * authentication-key errors as public static strings shared across the namespace.
 */
using System;

namespace PrinoVex.Office.CustomExceptions
{
    class ExceptionMessages
    {
        public static String FILEPATH_NULL = "The parameter 'File Path' passed to this method is null";
        public static String FILE_NOT_FOUND_MESSAGE = "Could not find file";
        public static String FILE_NOT_FOUND = "The specified file could not be found.";
        public static String MANIFEST_MISSING = "The specified manifest file could not be found in the document";
        public static String MISSING_MEDIA = "The specified media resource file could not be found in the document";
        public static String MALFORMED_XML = "The specified XML File is malformed and hence failed to parse properly";
        public static String INVALID_AUTH_KEY = "The provided authentication key is invalid";
    }
}
