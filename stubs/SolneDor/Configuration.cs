// Stand-in for the maker's configuration library (SolneDor.Base.Configuration): XML files read and
// written with XmlSerializer.
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SolneDor.Base.Configuration
{
    public class ConfigurationUtils<T> where T : class
    {
        /// <summary>
        /// True writes the XML without indentation.
        /// </summary>
        public bool ShortFormat { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Null when the file is missing or can't be read.
        /// </summary>
        public T LoadFromFile()
        {
            try
            {
                using (FileStream stream = File.OpenRead(this.FileName))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the folder and writes the file; false when that fails.
        /// </summary>
        public bool StoreToFile(T value)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this.FileName)));
                using (XmlWriter writer = XmlWriter.Create(this.FileName, new XmlWriterSettings { Indent = !this.ShortFormat }))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, value);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
