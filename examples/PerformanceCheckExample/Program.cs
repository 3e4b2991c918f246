/*
 * Works out one performance check version from all the codes given on the command line and prints
 * it. It then turns each code into raw bytes and parses them under that version, printing the code
 * number, the status and, when a parsed code comes back, its CRC as two hex digits. An
 * ArgumentException from any step prints its message and returns 1; otherwise the result is 0.
 */
using System;
using System.Linq;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;
using Zentevik.Obtedex.TherapyParsing.PerformanceCheck;

namespace PerformanceCheckExample
{
    /// <summary>
    /// Prints the performance check version of the obfuscated codes given as arguments, then each code parsed with it
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                // The version comes from the whole argument list once, before the loop, so every
                // code is parsed under the same version.
                PerformanceCheckVersion version = PerformanceCheckCodeParser.GetPerformanceCheckVersion(args.ToList());
                Console.WriteLine("Version: {0}", version);
                foreach (string obfuscatedCode in args)
                {
                    PerformanceCheckCodeRaw rawCode = PerformanceCheckCodeParser.ParseObfuscatedPerformanceCheckCodeToRaw(obfuscatedCode);
                    PerformanceCheckCodeParseResult result = PerformanceCheckCodeParser.ParsePerformanceCheckCodeBlock(rawCode.RawCode, version);
                    Console.Write("Code {0}: {1}", rawCode.CodeNumber, result.Status);
                    // ParsedCode is null on a CRC failure, so the CRC is printed only for codes
                    // that produced a parsed result.
                    if (result.ParsedCode != null)
                    {
                        Console.Write(", CRC 0x{0:X2}", result.ParsedCode.CRC);
                    }
                    Console.WriteLine();
                }
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }
    }
}
