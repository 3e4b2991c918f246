// Stand-in for the maker's Encore.Logger library (not served by any registry): writes each error as one line to standard error.
using System;

namespace Encore.Logger
{
    public static class Log
    {
        public static void LogError(string message, Type source)
        {
            Console.Error.WriteLine("{0}: {1}", source.Name, message);
        }

        public static void LogError(string message, Exception e, Type source)
        {
            Console.Error.WriteLine("{0}: {1} {2}", source.Name, message, e.Message);
        }
    }
}
