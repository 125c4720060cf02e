// Part of the game server stand-in: reads the catalogues the game ships (src/Resources/XML) and the server's
// own shop table, so that prices and items come from the same data files.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public class Catalog
    {
        readonly Dictionary<string, List<XElement>> lists = new Dictionary<string, List<XElement>>();

        public Catalog(string dataDir)
        {
            if (dataDir == null || !Directory.Exists(Path.Combine(dataDir, "XML")))
                return;
            foreach (var file in Directory.GetFiles(Path.Combine(dataDir, "XML"), "*.xml"))
            {
                var root = XDocument.Load(file).Root;
                // dataset/<list>/<item>: the XmlSerializer shape of the game's catalogue classes
                var items = root.Elements().SelectMany(list => list.Elements()).ToList();
                lists[Path.GetFileNameWithoutExtension(file)] = items;
            }
        }

        /// <summary>The entries of a catalogue file (robo, weapon, pet, avatar, emoji, achievement, mission, ...).</summary>
        public List<XElement> Items(string name)
        {
            return lists.TryGetValue(name, out var l) ? l : new List<XElement>();
        }

        public int Count(string name) { return Items(name).Count; }

        /// <summary>The index of a catalogue's entry with that code; -1 when there is none.</summary>
        public int IndexOf(string name, string code) { return Items(name).FindIndex(e => CodeOf(e) == code); }

        public static string CodeOf(XElement e)
        {
            return (string)e.Attribute("code") ?? (string)e.Attribute("id") ?? (string)e.Element("code");
        }

        /// <summary>An entry's price (an item's or a skin's, in shards); an entry without one throws.</summary>
        public static int Price(XElement e) { return (int)float.Parse((string)e.Element("price"), CultureInfo.InvariantCulture); }

        public int Price(string name, int idx) { return Price(Items(name)[idx]); }

        /// <summary>The skins of a fighter, weapon or pet entry, in their order.</summary>
        public static List<XElement> Skins(XElement item) { return item.Element("skins").Elements("skin").ToList(); }
    }
}
