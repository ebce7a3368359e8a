/*
 * Copies everything a TextReader yields to standard error in chunks of up to 4,096 characters,
 * stopping when Read returns 0.
 */
using System;
using System.IO;

namespace Wellano.Common
{
    public static class ConsoleHelper
    {
        public static void RedirectToError(TextReader output)
        {
            var buffer = new char[4096];
            int numCharsRead;
            while ((numCharsRead = output.Read(buffer, 0, buffer.Length)) != 0)
            {
                Console.Error.Write(buffer, 0, numCharsRead);
            }
        }
    }
}
