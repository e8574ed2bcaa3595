// Stand-in for TiledLib, the library that loaded Tiled editor maps through the content pipeline.
// Written from the game's calls: a map of tile layers, read from the map's Tiled XML (one inline
// tileset with per-tile properties, CSV layer data).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace TiledLib
{
    public class Map
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public List<Layer> Layers { get; private set; }

        public static Map FromXml(string xml)
        {
            XElement root = XElement.Parse(xml);
            Map map = new Map
            {
                Width = Int(root, "width"),
                Height = Int(root, "height"),
                TileWidth = Int(root, "tilewidth"),
                TileHeight = Int(root, "tileheight"),
                Layers = new List<Layer>()
            };

            // Every gid of the tileset gets its cell in the sheet and its properties.
            XElement tileset = root.Element("tileset");
            int firstGid = Int(tileset, "firstgid");
            int tileWidth = Int(tileset, "tilewidth");
            int tileHeight = Int(tileset, "tileheight");
            int columns = Int(tileset.Element("image"), "width") / tileWidth;
            int count = columns * (Int(tileset.Element("image"), "height") / tileHeight);
            Dictionary<int, Tile> tiles = new Dictionary<int, Tile>();
            for (int id = 0; id < count; id++)
            {
                tiles[firstGid + id] = new Tile
                {
                    Source = new Rectangle(id % columns * tileWidth, id / columns * tileHeight, tileWidth, tileHeight),
                    Properties = new PropertyCollection()
                };
            }
            foreach (XElement tile in tileset.Elements("tile"))
            {
                foreach (XElement property in tile.Descendants("property"))
                {
                    tiles[firstGid + Int(tile, "id")].Properties.Add((string)property.Attribute("name"), new Property { RawValue = (string)property.Attribute("value") });
                }
            }

            foreach (XElement layer in root.Elements("layer"))
            {
                int[] gids = layer.Element("data").Value
                    .Split(new[] { ',', '\n', '\r', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                TileGrid grid = new TileGrid(map.Width, map.Height);
                for (int i = 0; i < gids.Length; i++)
                {
                    // A gid of 0 is an empty cell, left null.
                    if (gids[i] != 0)
                    {
                        grid.tiles[i % map.Width, i / map.Width] = tiles[gids[i]];
                    }
                }
                map.Layers.Add(new TileLayer { Tiles = grid });
            }
            return map;
        }

        static int Int(XElement element, string name)
        {
            return int.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture);
        }
    }

    public class Layer
    {
    }

    public class TileLayer : Layer
    {
        public TileGrid Tiles { get; set; }
    }

    public class TileGrid
    {
        internal Tile[,] tiles;

        public TileGrid(int width, int height)
        {
            tiles = new Tile[width, height];
        }

        public Tile this[int x, int y]
        {
            get { return tiles[x, y]; }
        }
    }

    public class Tile
    {
        public Rectangle Source { get; set; }
        public PropertyCollection Properties { get; set; }
    }

    public class PropertyCollection : Dictionary<string, Property>
    {
        // An absent property reads as null.
        public new Property this[string name]
        {
            get { Property property; return TryGetValue(name, out property) ? property : null; }
        }
    }

    public class Property
    {
        public string RawValue { get; set; }
    }

    // Reads the map that the .tmx importer stored as its Tiled XML.
    public class MapReader : ContentTypeReader<Map>
    {
        protected override Map Read(ContentReader input, Map existingInstance)
        {
            return Map.FromXml(input.ReadString());
        }
    }
}
