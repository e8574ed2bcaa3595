using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GolemRumble
{
    /// <summary>
    /// A map item: a flag (types 0 and 2) that players carry, or type 1, an animated sheet with 29
    /// frames.
    /// </summary>
    class Collectible
    {
        /// <summary>
        /// Variables needed for position, animation, and movement.
        /// </summary>
        public Vector2 Position; // Where the thing is.
        public Vector2 trackingPosition; // Position for binding the thing to the player.
        public Vector2 move; // Movement styling.
        public Vector2 middlePosition;
        public Rectangle collRect;
        public Rectangle drawRect;
        public Rectangle sourceRect;
        public Texture2D collTex;
        public bool collected; // Flag item as collected.
        public bool init;
        bool reverseX;
        bool reverseY;
        public int collector; // Binding player if holding flag.
        public int type; // Items are flags or bones.
        public int goalSel;
        private float hoverStep = 0.2f; // How much flags hover.
        System.Random random = new System.Random();
        public int animFrame;
        public int animRow;
        double animTimer;
        double currTime;
        double prevTime;
        double deltaTime;
        public int collHeight;
        public int collWidth;
        Color flagParticleColor = new Color(0.522f, 0.169f, 0.631f);
        // The color of the explosion created by the collectible flags.

        public Collectible(Vector2 startPos, int colltype, ContentManager Content)
        {
            Position = startPos;
            type = colltype;
            collected = false;
            init = true;
            reverseX = false;
            reverseY = false;
            move = new Vector2(0, 0);
            deltaTime = 0;
            init = true;
            switch (type)
            {
                case 0: // If the item is a flag: Boilerplate item drawing, position adjusting.
                    collTex = Content.Load<Texture2D>("Flag_yellow");
                    // The flag sheets are 18 frames across and 4 rows down, which is what
                    // UpdateAnimation steps through.
                    collHeight = collTex.Height / 4;
                    collWidth = collTex.Width / 18;
                    this.Position.X = startPos.X - collWidth / 2;
                    this.Position.Y = startPos.Y - collHeight / 2;
                    break;
                case 1:
                    collTex = Content.Load<Texture2D>("rwood_sheet4_big");
                    // Type 1 keeps startPos as its top-left corner, while the flag types centre
                    // themselves on it.
                    collHeight = collTex.Height; // Adjustment for boilerplate item.
                    collWidth = collTex.Width / 29;
                    break;
                case 2: // Second flag variant
                    collTex = Content.Load<Texture2D>("Flag_test_3");
                    collHeight = collTex.Height / 4;
                    collWidth = collTex.Width / 18;
                    this.Position.X = startPos.X - collWidth / 2;
                    this.Position.Y = startPos.Y - collHeight / 2;
                    break;
            }
            trackingPosition = Position;
            sourceRect = new Rectangle(0, 0, collWidth, collHeight);
            // Collision uses the middle third of the sprite, so a 60-pixel frame has a 20-pixel
            // hit box offset by 20.
            collRect = new Rectangle((int)(Position.X + collWidth/3), (int)(Position.Y + collHeight/3), 
                collWidth / 3, collHeight / 3);
            drawRect = new Rectangle((int)trackingPosition.X, (int)trackingPosition.Y,
                collWidth, collHeight);

        }
        /// <summary>
        /// A method for animating item assets. Not that much code to do this, and a description
        /// of the logic is probably not needed. Some of the dimensioning here didn't work with constructor.
        /// </summary>
        public void UpdateAnimation(GameTime gameTime)
        {
            // prevTime starts at zero, so the first call sees the whole elapsed game time as one
            // delta and advances at most one frame.
            if (init) {init = !init;}
            currTime = gameTime.TotalGameTime.TotalMilliseconds;
            deltaTime = currTime - prevTime;
            prevTime = currTime;
            animTimer += deltaTime;
            // The timer resets to zero rather than subtracting 25, so frames step no faster than
            // once per update and drift with frame time.
            if (animTimer > 25)
            {
                animFrame++;
                animTimer = 0;
            }
            if (type == 0 || type == 2)
            {
                if (animFrame > 17)
                {
                    animRow++;
                    animFrame = 0;
                }
                // After row 3, frame 17 it wraps to row 0, frame 0, giving 72 frames in a loop.
                if (animRow > 3)
                {
                    animRow = 0;
                }
            }
            else
            {
                // Frame 28 is the last of the 29 columns of the type 1 sheet.
                if (animFrame > 28)
                {
                    animFrame = 0;
                }
            }
            trackingPosition = Position;
            UpdateRectangles();
        }

        private void UpdateRectangles()
        {
            collRect.X = (int)(Position.X + collWidth / 3);
            collRect.Y = (int)(Position.Y + collHeight / 3);
            drawRect.X = (int)trackingPosition.X;
            drawRect.Y = (int)trackingPosition.Y;
            sourceRect.X = animFrame * collWidth;
            sourceRect.Y = animRow * collHeight;
        }
        /// <summary>
        /// Updates the animation and, for a carried flag, makes it hover above the player holding it.
        /// Also refreshes the rectangles and the middle position of the item.
        /// </summary>
        public void Update(List<Player> players, GameTime gameTime)
        {
            UpdateAnimation(gameTime);
            // Both flag types follow their carrier.
            if ((type == 0 || type == 2) && collected)
            {
                // reverseX is toggled but never read, so the float is vertical only.
                if (move.X < -5 || move.X > 5)
                {
                    reverseX = !reverseX;
                }
                // move.Y bounces between 0 and 5 in steps of 0.2, so the flag bobs up and down by
                // about 5 pixels.
                if (move.Y < 0 || move.Y > 5)
                {
                    reverseY = !reverseY;
                }
                if (!reverseY)
                {
                    move.Y -= hoverStep;
                }
                if (reverseY)
                {
                    move.Y += hoverStep;
                }
                // collector must be a valid index into players while collected is set; Reset sets
                // it to 2, which fits only a list of at least three.
                trackingPosition.X = players[collector].PlayerRectangle.X +
                    players[collector].PlayerRectangle.Width / 2 - collWidth / 2;
                // Hovers the flag 40 pixels above the top edge of the carrier, centred
                // horizontally.
                trackingPosition.Y = players[collector].PlayerRectangle.Y -
                    collHeight / 2 - 40;
                Position = trackingPosition + move;
            }
            else
            {
                trackingPosition = Position;
            }
            UpdateRectangles();
            middlePosition.X = Position.X + collWidth / 2;
            middlePosition.Y = Position.Y + collHeight / 2;
        }

        /// <summary>
        /// When the item is dropped (flag), this method creates explosives and changes the position of the
        /// object. It's an important piece of logic because the flag can't rest on some tiles.
        /// </summary>
        /// <param name="map">The current level map.</param>
        /// <param name="PE">The particle engine.</param>
        /// <param name="gameTime">A reference to gametime.</param>
        public void DropOff(List<List<Tile>> map, ref ParticleEngine PE, GameTime gameTime)
        {
            // Keeps drawing random tiles near the flag until a usable one is found; if none in
            // range qualifies, this never returns.
            bool selected = true;
            while (selected)
            {
                // Offsets cover columns -2 to +2 but rows 0 to +4, so a dropped flag never lands
                // above its current tile.
                int xAdd = random.Next(0, 5);
                int yAdd = random.Next(0, 5);
                xAdd -= 2;
                // The map is indexed column first, then row; the bounds checks must come before
                // the tileType reads or the indexer throws.
                if ((xAdd + (int)(Position.X / Tile.tileWidth)) < map.Count() &&
                    (xAdd + (int)(Position.X / Tile.tileWidth)) >= 0 &&
                    (yAdd + (int)(Position.Y / Tile.tileHeight)) < map[xAdd +
                    (int)(Position.X / Tile.tileWidth)].Count() &&
                    (yAdd + (int)(Position.Y / Tile.tileHeight)) >= 0 &&
                    map[xAdd + (int)(Position.X / Tile.tileWidth)]
                    [yAdd + (int)(Position.Y / Tile.tileHeight)].tileType != 1 &&
                    map[xAdd + (int)(Position.X / Tile.tileWidth)]
                    [yAdd + (int)(Position.Y / Tile.tileHeight)].tileType != 2 &&
                    map[xAdd + (int)(Position.X / Tile.tileWidth)]
                    [yAdd + (int)(Position.Y / Tile.tileHeight)].tileType != 3)
                {
                    // The chosen tile must lie more than 30 pixels from the flag on some axis, so
                    // offsets that leave it on its own tile are tried again.
                    if ((Position.X > map[xAdd + (int)(Position.X / Tile.tileWidth)]
                        [yAdd + (int)(Position.Y / Tile.tileHeight)].Position.X + 30) ||
                        Position.X < map[xAdd + (int)(Position.X / Tile.tileWidth)]
                        [yAdd + (int)(Position.Y / Tile.tileHeight)].Position.X - 30 ||
                        (Position.Y > map[xAdd + (int)(Position.X / Tile.tileWidth)]
                        [yAdd + (int)(Position.Y / Tile.tileHeight)].Position.Y + 30) ||
                        Position.Y < map[xAdd + (int)(Position.X / Tile.tileWidth)]
                        [yAdd + (int)(Position.Y / Tile.tileHeight)].Position.Y - 30)
                    {
                        // The old position is saved because Position.X is changed before the Y
                        // index is worked out from it.
                        Vector2 oldPosition = Position;
                        Position.X = map[xAdd + (int)(oldPosition.X / Tile.tileWidth)]
                            [yAdd + (int)(oldPosition.Y / Tile.tileHeight)].tileRect.X + 
                            (map[xAdd + (int)(oldPosition.X / Tile.tileWidth)]
                            [yAdd + (int)(oldPosition.Y / Tile.tileHeight)].tileRect.Width / 2) -
                            collWidth / 2 - 2;
                        // The 2- and 10-pixel nudges match those in Reset, so dropped and reset
                        // flags sit alike on a tile.
                        Position.Y = map[xAdd + (int)(oldPosition.X / Tile.tileWidth)]
                            [yAdd + (int)(oldPosition.Y / Tile.tileHeight)].tileRect.Y + 
                            (map[xAdd + (int)(oldPosition.X / Tile.tileWidth)]
                            [yAdd + (int)(oldPosition.Y / Tile.tileHeight)].tileRect.Height / 2)
                            - collHeight / 2 - 10;
                        selected = false;
                        Vector2 flagParticlePos = Position;
                        // The burst comes from two thirds down the sprite, near the flag's base,
                        // and sprays both left and right.
                        flagParticlePos.Y += collHeight * (2f / 3f);
                        flagParticlePos.X += collWidth / 2;
                        PE.CreateDirectedExplosion(flagParticlePos, 450, gameTime,
                            1000, new Vector2(1, 0), 10, flagParticleColor);
                        PE.CreateDirectedExplosion(flagParticlePos, 450, gameTime,
                            1000, new Vector2(-1, 0), 10, flagParticleColor);
                    }
                }
            }
        }

        /// <summary>
        /// Reset all the flags.
        /// </summary>
        /// <param name="Map">Current level map, or rather, set of boulders.</param>
        /// <param name="Goals">Vector array list for goal positions in 2 dimensions.</param>
        public void Reset(List<List<Tile>> Map, List<Vector2> Goals)
        {
            move.X = 0;
            move.Y = 0;
            reverseX = false;
            reverseY = false;
            // Needs at least two goals; with one goal that equals goalSel this loop never ends,
            // and with none Next throws.
            int selector = random.Next(0, Goals.Count());
            while (selector == goalSel)
            {
                selector = random.Next(0, Goals.Count());
            }
            goalSel = selector;
            Position.X = Map[(int)Goals[selector].X][(int)Goals[selector].Y].tileRect.X +
                Map[(int)Goals[selector].X][(int)Goals[selector].Y].tileRect.Width / 2
                - collWidth / 2 - 2;
            Position.Y = Map[(int)Goals[selector].X][(int)Goals[selector].Y].tileRect.Y +
                Map[(int)Goals[selector].X][(int)Goals[selector].Y].tileRect.Height / 2
                - collHeight / 2 - 10;
            // Two points past the players at indexes 0 and 1, so the flag has no carrier.
            collector = 2;
            collected = false;
        }
    }
}
