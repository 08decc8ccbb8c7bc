using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BSMSuche
{
    /// <summary>
    /// Writes the accepted entry as the XML file that the calling program reads.
    /// </summary>
    class XmlWriterToFile
    {
        private string _SavePath;

        public XmlWriterToFile(string savePath)
        {
            _SavePath = savePath;
        }

        /// <summary>
        /// Replaces the file at the save path. A path that can't be written throws.
        /// </summary>
        public void CreateXML(BSMDaten daten)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true };
            using (XmlWriter writer = XmlWriter.Create(_SavePath, settings))
            {
                new XmlSerializer(typeof(BSMDaten)).Serialize(writer, daten);
            }
        }
    }
}
