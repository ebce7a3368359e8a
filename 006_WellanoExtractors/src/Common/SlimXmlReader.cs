using System;
using System.IO;
using System.Xml;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// Forward-only reading of the element trees of legacy XML settings.
    /// </summary>
    public sealed class SlimXmlReader : IDisposable
    {
        private readonly XmlReader reader;

        public SlimXmlReader(TextReader text)
        {
            reader = XmlReader.Create(text, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true });
            reader.MoveToContent();
        }

        /// <summary>
        /// Calls readElement for each child element of the current element, which must read or
        /// skip that element, then moves past the end of the current element.
        /// </summary>
        public void ReadElements(Action<string> readElement)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                readElement(reader.LocalName);
            }

            reader.ReadEndElement();
        }

        public string ReadElementString() => reader.ReadElementContentAsString();

        public void Skip() => reader.Skip();

        public void Dispose() => reader.Dispose();
    }
}
