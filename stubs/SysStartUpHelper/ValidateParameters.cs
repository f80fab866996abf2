// Stand-in for SysStartUpHelper's ValidateParameters, the licence check on the program's start
// arguments, written for this project. There is no licence server here: it refuses every token, so
// the program starts as the demo it is without a valid licence.
using System;

namespace SysStartUpHelper
{
    public static class ValidateParameters
    {
        /// <summary>Would return the licence the token grants; every token is refused.</summary>
        public static string ValidateJwtToken(string p_strToken, string p_strProductId)
        {
            throw new UnauthorizedAccessException("The licence token is not valid.");
        }
    }
}
