/*
 * Builds a grid of game tiles from one layer of a map loaded through TiledLib. CreateMap walks the
 * chosen tile layer column by column. It gives each cell a pixel position from the map's tile
 * size, a source offset into the tile sheet and a numeric type from the tile's type property.
 * Empty cells become type-0 tiles drawn from one fixed sheet cell. The result is indexed [x][y].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TiledLib;

namespace GolemRumble
{
    class MapLoader
    {
        const int TILESHEETWIDE = 192;
        const int TILESHEETTALL = 135;


        public enum tileTypes
        {
            FLOOR,
            WALL,
        }


        public List<List<Tile>> CreateMap(Map tiledMap, int layerSel)
        {
            List<List<Tile>> newMap = new List<List<Tile>>();
            int mapWidth, mapHeight, tileWidth, tileHeight, selectedLayer;

            
            tileWidth = tiledMap.TileWidth;
            tileHeight = tiledMap.TileHeight;
            mapWidth = tiledMap.Width;
            mapHeight = tiledMap.Height;
            // Integer division gives the sheet size in whole tiles; with 32-pixel tiles that is 6
            // by 4.
            int tsWidth = TILESHEETWIDE / tileWidth;
            int tsHeight = TILESHEETTALL / tileHeight;

            selectedLayer = 0;
            // An index at or above the layer count falls back to layer 0.
            if (layerSel < tiledMap.Layers.Count())
            {
                selectedLayer = layerSel;
            }

            Vector2 pos;
            Vector2 sourcePos;

                    Layer layer = tiledMap.Layers[selectedLayer];
                    // The cast requires a tile layer; any other layer kind makes it throw
                    // InvalidCastException.
                    TileLayer ground = (TileLayer)layer;
                    TileGrid tileGrid = ground.Tiles;

                    for (int i = 0; i < mapWidth; i++)
                    {
                        newMap.Add(new List<Tile>());
                        for (int j = 0; j < mapHeight; j++)
                        {
                            TiledLib.Tile tiledTile = tileGrid[i, j];
                            // Pixel position is the cell index times the tile size: with 32-pixel
                            // tiles, cell (3, 2) lands at (96, 64).
                            pos.X = i * tileWidth;
                            pos.Y = j * tileHeight;
                            Tile newTile;

                            if (tiledTile != null)
                            {

                                // Retrieving the correct the corresponding sprite in the tile sheet and
                                // saving source x and y of the sprite
                                sourcePos.X = tiledTile.Source.X;
                                sourcePos.Y = tiledTile.Source.Y;
                                newTile = new Tile(pos, sourcePos);
                                newTile.tileType = 0;


                                PropertyCollection properties = tiledTile.Properties;
                                if (properties["type"] != null)
                                {
                                    // Convert.ToInt32 throws if the raw value is not an integer
                                    // string. Platform tiles keep their type only when layerSel is
                                    // 2; the test uses the requested index, not the clamped
                                    // selectedLayer.
                                    newTile.tileType = Convert.ToInt32(properties["type"].RawValue);
                                    if (newTile.tileType == (int)GameManager.tileTypes.Platform
                                        && layerSel != 2)
                                    {
                                        newTile.tileType = (int)GameManager.tileTypes.Floor;
                                    }
                                }
                            }
                            else
                            {
                                // Empty cells take the sheet cell at column 7, row 4, converted to
                                // pixels.
                                sourcePos.X = 7 * tileWidth;
                                sourcePos.Y = 4 * tileHeight;
                                newTile = new Tile(pos, sourcePos);
                                newTile.tileType = 0;
                            }
                            newMap[i].Add(newTile);
                        }
                    }

            return newMap;
        }

    }
}
