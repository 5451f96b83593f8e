// Stand-in (a small working replacement) of the web back ends the code talks to: the catalogue
// (producers, collections, priced entries), read from catalogue.xml in the data folder at each query.
//
// <catalogue>
//   <producer name="Full name" short_name="SHORT">
//     <collection id="1" name="Collection">
//       <entry id="101" element_id="asset_name" name="Shown name" price="1299.00" group="SOFY"
//              image="/edit/catalogue/thumbs/x.png" object3d="/edit/catalogue/bundles/x.unity3d"
//              description="..." product_link="" />
// A link starting with "/" is a path on this server (files/ in the data folder); the replies make it
// absolute with the host the request came to. Other values (full URLs, a tile's "30x60") pass as they are.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace BackEnd
{
    public class Catalogue
    {
        readonly string file;

        public Catalogue(string file) { this.file = file; }

        XElement Root()
        {
            if (!File.Exists(file)) return new XElement("catalogue");
            return XDocument.Load(file).Root;
        }

        static string A(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a == null ? "" : a.Value;
        }

        static string Doc(XElement root)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting);
        }

        XElement Producer(string shortName)
        {
            foreach (XElement p in Root().Elements("producer"))
                if (A(p, "short_name") == shortName) return p;
            return null;
        }

        // <producers><producer producer_name producer_short_name/>…</producers>
        public string Producers()
        {
            var list = new XElement("producers");
            foreach (XElement p in Root().Elements("producer"))
                list.Add(new XElement("producer", new XAttribute("producer_name", A(p, "name")), new XAttribute("producer_short_name", A(p, "short_name"))));
            return Doc(list);
        }

        // <collections><collection id collection_name/>…</collections>; empty for an unknown producer.
        public string Collections(string shortName)
        {
            var list = new XElement("collections");
            XElement p = Producer(shortName);
            if (p != null)
                foreach (XElement c in p.Elements("collection"))
                    list.Add(new XElement("collection", new XAttribute("id", A(c, "id")), new XAttribute("collection_name", A(c, "name"))));
            return Doc(list);
        }

        // <prices><price id element_id el_name el_price el_description el_image_link el_object3d_link
        //   producer_name collection_id group_short_name el_product_link/>…</prices>
        public string Prices(string shortName, string host)
        {
            var list = new XElement("prices");
            XElement p = Producer(shortName);
            if (p != null)
                foreach (XElement c in p.Elements("collection"))
                    foreach (XElement e in c.Elements("entry"))
                        list.Add(new XElement("price",
                            new XAttribute("id", A(e, "id")),
                            new XAttribute("element_id", A(e, "element_id")),
                            new XAttribute("el_name", A(e, "name")),
                            new XAttribute("el_price", A(e, "price")),
                            new XAttribute("el_description", A(e, "description")),
                            new XAttribute("el_image_link", Link(A(e, "image"), host)),
                            new XAttribute("el_object3d_link", Link(A(e, "object3d"), host)),
                            new XAttribute("producer_name", A(p, "name")),
                            new XAttribute("collection_id", A(c, "id")),
                            new XAttribute("group_short_name", A(e, "group")),
                            new XAttribute("el_product_link", Link(A(e, "product_link"), host))));
            return Doc(list);
        }

        static string Link(string value, string host)
        {
            return value.StartsWith("/") ? "http://" + host + value : value;
        }
    }
}
