/*
 * Represents one map tile: its position, its frame in a sprite sheet (texLoc), a bounding
 * rectangle and four one-pixel strips along its edges. All tiles share the static tileWidth and
 * tileHeight, which feed every rectangle and texture offset. ChangeType and FlipOut move texLoc to
 * other frames of the sheet, and ResetEdgeRectangles rebuilds the edge strips from Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GolemRumble
{
    class Tile
    {


        /// <summary>
        /// Static, so changing either size affects every rectangle and texLoc computed afterwards
        /// for all tiles, but not those already built.
        /// </summary>
        public static int tileWidth = 64;
        public static int tileHeight = 45;
        
        public Vector2 Position;
        public Vector2 texLoc;
        public Rectangle tileRect;

        public Rectangle topRect, leftRect, bottomRect, rightRect;

        public int tileType;


        /// <summary>
        /// texLoc is set to column 2, row 1 (pixel 128, 45), whatever newType is.
        /// </summary>
        public void ChangeType(int newType){
            tileType = newType;
            texLoc.X = 2 * tileWidth;
            texLoc.Y = 1 * tileHeight;
        }

        /// <summary>
        /// The code here leaves this at its default 0, so the edge strips span each full side; a
        /// value of 5 would shift the 64-wide top strip 5 pixels right and shorten it to 54.
        /// </summary>
        private int indenter;
        /// <summary>
        /// Steps row by row through a 3 by 3 block of frames, showing the current frame before
        /// advancing, so calls show column and row (0,0), (1,0), (2,0), (0,1) and so on, and the
        /// tenth call wraps back to (0,0).
        /// </summary>
        public void FlipOut()
        {
            texLoc.X = flipColumn * tileWidth;
            texLoc.Y = flipRow * tileHeight;
            flipColumn++;
            if (flipColumn > 2)
            {
                flipColumn = 0;
                flipRow++;
            }
            if (flipRow > 2)
            {
                flipRow = 0;
            }
        }
        int flipColumn = 0;
        int flipRow = 0;

        public Tile(Vector2 Pos, Vector2 TextureLocation){
            Position = Pos;

            texLoc = TextureLocation;
            // Covers X to X+63 and Y to Y+44, so the bottom and right strips below sit one pixel
            // past its edges.
            tileRect = new Rectangle((int)Pos.X, (int)Pos.Y, tileWidth, tileHeight);
            topRect = new Rectangle((int)Position.X + indenter, (int)Position.Y, tileWidth - (2 * indenter), 1);
            bottomRect = new Rectangle((int)Position.X + indenter, (int)Position.Y + tileHeight, tileWidth - (2 * indenter), 1);
            leftRect = new Rectangle((int)Position.X, (int)Position.Y + indenter, 1, tileHeight - (2 * indenter));
            rightRect = new Rectangle((int)Position.X + tileWidth, (int)Position.Y + indenter, 1, tileHeight - (2 * indenter));
            
        }

        /// <summary>
        /// Leaves Position at zero and every rectangle empty.
        /// </summary>
        public Tile()
        {

        }

        /// <summary>
        /// Rebuilds only the four edge strips from Position, with the same formulas as the
        /// constructor; tileRect keeps its earlier value.
        /// </summary>
        public void ResetEdgeRectangles()
        {
            topRect = new Rectangle((int)Position.X + indenter, (int)Position.Y, tileWidth - (2 * indenter), 1);
            bottomRect = new Rectangle((int)Position.X + indenter, (int)Position.Y + tileHeight, tileWidth - (2 * indenter), 1);
            leftRect = new Rectangle((int)Position.X, (int)Position.Y + indenter, 1, tileHeight - (2 * indenter));
            rightRect = new Rectangle((int)Position.X + tileWidth, (int)Position.Y + indenter, 1, tileHeight - (2 * indenter));
        }
    }
}
