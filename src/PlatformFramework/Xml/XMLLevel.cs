/*
 * Reads and writes levels as XML: a PlatformLevel root with Width, Height and Code attributes plus
 * optional timestamp, levelid and questvariant attributes, and one Cell child per cell with X, Y,
 * Name and Params. Loading builds a level of the stated size with empty cells and then overwrites
 * the name and parameters of each listed cell, so unlisted cells stay empty. Saving writes every
 * non-null cell. Both string and file loading go through ProcessXmlDocument.
 */
using System;
using System.Xml;
using PlatformFramework.Core;

namespace PlatformFramework.Xml
{
    public class XMLLevel
    {
        public static Level ProcessXmlDocument(XmlDocument document)
        {
            // Width and Height are required on the document's first child; a missing or
            // non-numeric value throws.
            int width = Int32.Parse(document.FirstChild.Attributes["Width"].Value);
            int height = Int32.Parse(document.FirstChild.Attributes["Height"].Value);
            Level level = new Level(width, height);
            // When an optional attribute is absent, the indexer returns null and .Value throws;
            // the empty catch then leaves the property at its default.
            try
            {
                level.TimeStamp = document.FirstChild.Attributes["timestamp"].Value;
            }
            catch 
            {
            }
            try
            {
                level.LevelId = document.FirstChild.Attributes["levelid"].Value;
            }
            catch
            {
            }
            try
            {
                level.QuestVariant = document.FirstChild.Attributes["questvariant"].Value;
            }
            catch
            {
            }
			string confirmationCode = String.Empty;
			try
			{
                confirmationCode = document.FirstChild.Attributes["Code"].Value;
			}
			catch
			{
    		}
    		level.ConfirmationCode = confirmationCode;

            // Each Cell element needs all four attributes, and X and Y must lie inside the
            // declared size, or the load throws.
            XmlNodeList nodeList = document.FirstChild.SelectNodes("Cell");
            foreach (XmlNode cell in nodeList)
            {
                int x = Int32.Parse(cell.Attributes["X"].Value);
                int y = Int32.Parse(cell.Attributes["Y"].Value);
                string name = cell.Attributes["Name"].Value;
                string parameters = cell.Attributes["Params"].Value;
                level.Cells[x, y].Name = name;
                level.Cells[x, y].Params = parameters;
            }
            return level;
        }
        public static Level LoadFromString(string s)
        {
            XmlDocument document = new XmlDocument();
            // Without a resolver, the loader does not fetch external resources such as DTDs
            // referenced by the document.
            document.XmlResolver = null;
            document.LoadXml(s);
            return ProcessXmlDocument(document);
        }
        public static Level LoadFromXML(string filename)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(filename);
            return ProcessXmlDocument(document);
        }
        public static void SaveToXML(Level level, string filename)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("PlatformLevel");
            document.AppendChild(root);
            root.SetAttribute("Width", level.Width.ToString());
            root.SetAttribute("Height", level.Height.ToString());
            root.SetAttribute("Code", level.ConfirmationCode);
            // Optional attributes are written only when set, so a load gives null again otherwise.
            if (level.TimeStamp != null)
                root.SetAttribute("timestamp", level.TimeStamp);
            if (level.LevelId != null)
                root.SetAttribute("levelid", level.LevelId);
            if (level.QuestVariant != null)
                root.SetAttribute("questvariant", level.QuestVariant);
            // Cells are written with x outer and y inner; loading places them by their X and Y
            // attributes, so the order does not matter.
            for (int x = 0; x < level.Width; x++)
                for (int y = 0; y < level.Height; y++)
                    if (level.Cells[x, y] != null)
                    {
                        XmlElement cell = document.CreateElement("Cell");
                        cell.SetAttribute("X", x.ToString());
                        cell.SetAttribute("Y", y.ToString());
                        cell.SetAttribute("Name", level.Cells[x, y].Name);
                        cell.SetAttribute("Params", level.Cells[x, y].Params);
                        root.AppendChild(cell);
                    }
            document.Save(filename);
        }
    }
}
