/*
 * Reads an XML FormatConfiguration embedded in this assembly by opening the named manifest
 * resource stream and deserializing it, so callers must pass the resource's full embedded name
 * exactly.
 */
using System.Reflection;
using System.Xml.Serialization;
using Zentevik.Obtedex.TherapyParsing.BitArgumentParser;
namespace Zentevik.Obtedex.TherapyParsing.PerformanceCheck
{
    public class Utilities
    {
        public static FormatConfiguration LoadConfigResource(string resourceLocation)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof (FormatConfiguration));
            Assembly curAssembly = Assembly.GetExecutingAssembly();
            return (FormatConfiguration) xmlSerializer.Deserialize(curAssembly.GetManifestResourceStream(resourceLocation));
        }
    }
}
