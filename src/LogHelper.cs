/*
 * Writes a message to standard error after the local time, with trailing whitespace trimmed.
 */
namespace EvveLix
{
    using System;

    public static class LogHelper
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine(DateTime.Now + " ERROR " + message.TrimEnd());
        }
    }
}
