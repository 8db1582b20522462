/*
 * Reads one object of a given type from an XML file or stream with XmlSerializer, and writes an
 * object to a file. A file name is opened only when Load runs. Load closes its stream afterward,
 * so one instance serves a single Load.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace Match3Engine
{
    public sealed class LevelLoaderXML 
    {
        private string _filename;
        private Stream _inputStream;

        public LevelLoaderXML(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }

            _filename = filename;
            _inputStream = null;
        }

        /// <summary>
        /// The caller's stream is closed by Load, so it can't be reused afterward.
        /// </summary>
        public LevelLoaderXML(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _filename = null;
            _inputStream = stream;
        }

        public T Load<T>()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
      
            if (_inputStream == null)
            {
                _inputStream = new FileStream(_filename, FileMode.Open, FileAccess.Read);
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            // DOCTYPE declarations are skipped, and no external resources are fetched while
            // reading.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;

            T loadResult;
            using (XmlReader reader = XmlReader.Create(_inputStream, settings))
            {
                loadResult = (T)serializer.Deserialize(reader);
            }

            _inputStream.Close();

            return loadResult;
        }
        
        public void Save<T>(T obj, string fileName, string encodingString = "UTF-8")
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // An unknown encoding name throws ArgumentException before the file is opened; the
            // file is overwritten, not appended to.
            var utf8 = Encoding.GetEncoding(encodingString);

            using (var sw = new StreamWriter(fileName, false, utf8))
            {
                serializer.Serialize(sw, obj);
            }

        }

    }
}
