/*
 * Loads config.xml from the folder of the running assembly and reads the UsePolicy setting. Init
 * reports success as a bool and swallows every load error, such as a missing file or malformed
 * XML. GetUsePolicy returns false whenever the value is absent or cannot be parsed. For example,
 * <UsePolicy enabled="true"/> under the root element yields true.
 */
using System.Reflection.Emit;
using System.Xml;



namespace RightfulOwnership
{
    public class Settings
    {
        private XmlDocument xml;
        private string PATH = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/config.xml";

        public Settings()
        {
            xml = new XmlDocument();
        }

        public bool Init()
        {
            try
            {
                XmlReaderSettings config = new XmlReaderSettings();
                config.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(PATH, config))
                {
                    xml.Load(reader);
                }
                return true;
            }
            catch 
            {
            }
            return false;
        }

        private string ReadAttribute(string id, string attribute)
        {
            // ChildNodes[1] is the root element when an XML declaration comes first;
            // SelectSingleNode(id) then matches a direct child element named id.
            return xml.ChildNodes[1].SelectSingleNode(id)?.Attributes.GetNamedItem(attribute)?.Value;
        }

        private string ReadValue(string id)
        {
            return xml.ChildNodes[1].SelectSingleNode(id)?.Value;
        }

        public bool GetUsePolicy()
        {
            try
            {
                // bool.Parse accepts only true or false, ignoring case; null or other text throws
                // and ends in the false below.
                return bool.Parse(ReadAttribute("UsePolicy", "enabled"));
            } catch
            {
            }
            return false;
        }
    }
}
