using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace MiveZa.CodeGenerator
{
    /// <summary>
    /// Applies an XSLT file to the XML text.
    /// </summary>
    public class XsltGenerator : IGenerator
    {
        public string GenerateFromFile(string templatePath, string xml)
        {
            var transform = new XslCompiledTransform();
            // The template is loaded and compiled again on every call.
            transform.Load(templatePath);
            using (var reader = XmlReader.Create(new StringReader(xml)))
            using (var writer = new StringWriter())
            {
                // No XSLT parameters or extension objects are passed.
                transform.Transform(reader, null, writer);
                return writer.ToString();
            }
        }
    }
}
