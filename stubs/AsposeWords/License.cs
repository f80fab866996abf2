// Stand-in for Aspose.Words' License, written for this project: there is no licence here, so it
// refuses every licence it is given.
using System;
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The licence is not valid.");
        }
    }
}
