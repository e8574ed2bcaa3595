/*
 * Runs one frame of collision and scoring for the arena. For each player in turn it tests that
 * player's projectiles against their owner, against the opposing player and against the solid
 * tiles around them. It then handles power-up pickups, the pickup and delivery of the carried item
 * held at Collectibles[0], and contact with the two weapon trails. A wall hit rewrites a
 * projectile's angle by reflecting it off a tile corner or edge, then nudges it out of the tile
 * one pixel at a time. Weapon-4 projectiles leave particles in trailOfDoom or trailOfDoom2; these
 * lists persist across calls, are pruned when lifeTime runs out, and stun the other player on
 * contact. Update relies on the texture loaded by the constructor, because the trail hit test
 * reads its height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GolemRumble
{
    /// <summary>
    /// Holds the state that outlives a single Update call: the random source for goal choice, the
    /// two trail particle lists, the trail stun time and the four sector limits that say which side
    /// of a tile a projectile is on.
    /// </summary>
    class CollisionHandler
    {
        /// <summary>
        /// Used only to pick the next goal index when the carried item is picked up.
        /// </summary>
        Random random = new Random();
        /// <summary>
        /// Trail particles from the weapon-4 projectiles of the player with playerSel 1, tagged
        /// 666. They stay across calls until their lifeTime reaches zero. They hit players[1] when
        /// the player with playerSel 2 comes within the trail radius.
        /// </summary>
        public List<Particle> trailOfDoom = new List<Particle>();
        /// <summary>
        /// Same as trailOfDoom but for playerSel 2, tagged 667; these particles hit players[0] when
        /// the player with playerSel 1 comes within the radius.
        /// </summary>
        public List<Particle> trailOfDoom2 = new List<Particle>();
        /// <summary>
        /// Static, so every CollisionHandler shares it and each new instance reloads it; its Height
        /// also sizes the trail hit radius.
        /// </summary>
        static Texture2D wpnTrailTexture;
        /// <summary>
        /// Stun length from touching a trail. Grace after a trail hit is three times this, so 2000
        /// gives 6000.
        /// </summary>
        float wpnTrailStunTime = 2000f;
        
        /// <summary>
        /// The four limits split the circle of tileAngle into sectors. 140.88159 is 180 minus
        /// 39.11841, 219.11841 is 180 plus it, and 320.88160 is about 360 minus it, so the sectors
        /// are symmetric about both axes. With Y growing downward, limitA to limitB is the side
        /// below the tile centre, limitB to limitC the left side, limitC to limitD the side above,
        /// and everything else the right side.
        /// </summary>
        float limitA = MathHelper.ToRadians(39.11841f);
        float limitB = MathHelper.ToRadians(140.88159f);
        float limitC = MathHelper.ToRadians(219.11841f);
        float limitD = MathHelper.ToRadians(320.88160f);

        /// <summary>
        /// Loads the trail texture into the static field, so the instance created last sets it for
        /// every instance.
        /// </summary>
        public CollisionHandler(ContentManager Content)
        {
            wpnTrailTexture = Content.Load<Texture2D>("TRAILOFDOOM2");
        }

        /// <summary>
        /// Processes players by index in a single pass. Preconditions: Collectibles[0] is read on
        /// every pass, so the list must not be empty; Map is indexed [column][row]; FX.FX must hold
        /// every sound key used here; and the trail code touches players[0] and players[1]
        /// directly.
        /// </summary>
        public void Update(List<List<Tile>> Map, List<Player> players, List<Collectible> Collectibles, List<Vector2> Goals, Audio FX, ParticleEngine PE, ContentManager Content, GameTime gameTime, HudPainter hudPainter)
        {
            // Set once any player delivers the carried item during this call; players processed
            // after that cannot pick the item up again in the same call.
            bool bounty = false;
            // Scratch value shared by all the angle reflections below.
            float reflected;

            for (int i = 0; i < players.Count(); i++)
            {
                // Not a frame time but a fixed factor that makes grace outlast stun; for example,
                // a stunTime of 1000 gives a graceTimer of 1250.
                double deltaTime = 1.25;

                // Runs backward so that RemoveAt on j does not shift projectiles that are still to
                // be visited.
                for (int j = players[i].Projectiles.Count() - 1; j >= 0; j--)
                {
                    // Count taken before any test. Each later block compares against it and runs
                    // only when nothing was removed in this pass, because after RemoveAt the index
                    // j no longer holds the same projectile or may be out of range.
                    int ProjCount = players[i].Projectiles.Count();

                    // The owner catches its own projectile only while towards is set, and towards
                    // is set by a wall bounce. Both paths break, which ends this player's
                    // projectile loop for the frame.
                    if (players[i].PlayerRectangle.Intersects(players[i].Projectiles[j].projRectangle) && players[i].Projectiles[j].towards)
                    {
                        players[i].Projectiles.RemoveAt(j);
                        // Combo falls back to 1 only when it has not changed since prevCombo and
                        // this was the last projectile out. For example, combo 3 with prevCombo 3
                        // and no projectiles left becomes 1, while a hit that raised combo keeps
                        // it.
                        if (players[i].prevCombo != players[i].combo || players[i].Projectiles.Count() != 0)
                            break;
                        players[i].combo = 1;
                        break;
                    }


                    // Only the last player in the list can hit players[0], and the test further
                    // down lets every other player hit the last one, so with two players each can
                    // hit the other. The two conditions are exclusive on i, so the second never
                    // reads index j after this one has removed it. A target still in grace cannot
                    // be hit.
                    if (i == players.Count() - 1 && players[i].Projectiles[j].projRectangle.Intersects(players[0].PlayerRectangle) && players[0].graceTimer == 0)
                    {
                        PE.CreateExplosion(players[0].middlePosition, 1000, gameTime, 750, Color.Red);
                        FX.FX["golemHit"].Play();
                        players[0].SetControllerRumble(300, 0.5f, 0.5f);
                        // Stun comes from the projectile, and grace is stun times 1.25.
                        players[0].stunTimer = players[i].Projectiles[j].stunTime;
                        players[0].graceTimer = (float)(players[i].Projectiles[j].stunTime * deltaTime);
                        // Being hit ends carrying. animState gains 8 when it is below 8 and then 8
                        // more unconditionally, so 3 becomes 19 and 10 becomes 18.
                        players[0].isCarrying = false;
                        if (players[0].animState < 8)
                            players[0].animState += 8;
                        players[0].animState += 8;
                        // The shooter's combo grows; it scales the 5-point and 10-point awards
                        // further down.
                        players[i].combo++;
                        if (Game1.gameOptions.ComboLimitOn)
                            hudPainter.PlayerGotCombo(players[i].playerSel);

                        // If the hit player held the carried item, the item is released: collector
                        // 2 matches neither index 0 nor index 1, and DropOff places the item on
                        // the map.
                        if (Collectibles[0].collected && Collectibles[0].collector == 0)
                        {
                            Collectibles[0].collected = false;
                            Collectibles[0].collector = 2;
                            Collectibles[0].DropOff(Map, ref PE, gameTime);
                        }

                        // After this removal the count no longer equals ProjCount, so the wall and
                        // trail blocks skip this index.
                        players[i].Projectiles.RemoveAt(j);
                    }


                    // Mirror of the block above, aimed at the last player in the list.
                    if (i != players.Count() - 1 && players[i].Projectiles[j].projRectangle.Intersects(players[players.Count() - 1].PlayerRectangle) && players[players.Count() - 1].graceTimer == 0f)
                    {
                        PE.CreateExplosion(players[players.Count() - 1].middlePosition, 1000, gameTime, 750, Color.Red);
                        FX.FX["golemHit"].Play();
                        players[players.Count() - 1].SetControllerRumble(300, 0.5f, 0.5f);
                        players[players.Count() - 1].stunTimer = players[i].Projectiles[j].stunTime;
                        players[players.Count() - 1].graceTimer = (float)(players[i].Projectiles[j].stunTime * deltaTime);
                        players[players.Count() - 1].isCarrying = false;
                        if (players[players.Count() - 1].animState < 8)
                            players[players.Count() - 1].animState += 8;
                        players[players.Count() - 1].animState += 8;
                        players[i].combo++;
                        if (Game1.gameOptions.ComboLimitOn)
                            hudPainter.PlayerGotCombo(players[i].playerSel);

                        // Drops the item only if the last player was its collector.
                        if (Collectibles[0].collected && Collectibles[0].collector == players.Count() - 1)
                        {
                            Collectibles[0].collected = false;
                            Collectibles[0].collector = 2;
                            Collectibles[0].DropOff(Map, ref PE, gameTime);
                        }

                        players[i].Projectiles.RemoveAt(j);
                    }

                    // Wall tests run only for a projectile that survived the hit tests above.
                    if (ProjCount == players[i].Projectiles.Count())
                    {
                        // A projectile flagged as stuck by the position count below no longer
                        // collides with walls.
                        if (!players[i].Projectiles[j].rageQuit)
                        {

                            // With the jumps at the end of each loop, the nine cells around the
                            // projectile's own cell are tested centre column first, then left,
                            // then right. Within each column the order is same row, then below,
                            // then above. The column is floor(middle.X / tileWidth) - 1 + ii; with
                            // a middle X of 70 and a width of 32 the columns are 2, 1, 3.
                            for (int ii = 1; ii < 3; ii++)
                            {
                                for (int jj = 1; jj >= 0; jj--)
                                {

                                    // Leaves the row loop if the projectile list has changed size.
                                    if (ProjCount != players[i].Projectiles.Count())
                                        break;
                                    // Bounds test on the column and row so the cell can be indexed
                                    // in Map.
                                    if (((int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii) >= 0 &&
                                        ((int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii) <= (Map.Count() - 1) &&
                                        ((int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj) >= 0 &&
                                        ((int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj) <= (Map[ii].Count() - 1))
                                    {
                                        // Only tiles of tileType 1 reflect projectiles, and only
                                        // when the projectile's rectangle overlaps the cell's
                                        // tileRect.
                                        if (players[i].Projectiles[j].projRectangle.Intersects(Map[(int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii][(int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj].tileRect)
                                            && Map[(int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii][(int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj].tileType == 1)
                                        {

                                            #region ...COLLISION RESPONSE
                                            // Every sound in the FX dictionary is stopped before
                                            // the two impact sounds are played.
                                            foreach (var fx in FX.FX)
                                                fx.Value.Stop();

                                            FX.FX["weaponFly"].Play();
                                            FX.FX["weaponHit"].Play();

                                            bool removed = false;
                                            bool sideBounce = false;
                                            Tile hitTile = new Tile();
                                            // Placeholder with tileType 0. It is kept whenever the
                                            // neighbour index falls outside the map, so a
                                            // neighbour beyond the edge counts as open.
                                            Tile neighbourTile = new Tile(new Vector2(0, 0), new Vector2(0, 0));
                                            neighbourTile.tileType = 0;
                                            // Same cell index as the test above, clamped into the
                                            // map.
                                            int mapx = (int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii;
                                            int mapy = (int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj;
                                            if (mapx < 0) mapx = 0;
                                            if (mapx > Map.Count() - 1) mapx = Map.Count() - 1;
                                            if (mapy < 0) mapy = 0;
                                            if (mapy > Map[mapx].Count() - 1) mapy = Map[mapx].Count() - 1;

                                            // hitTile is the overlapped solid cell; its strip
                                            // rectangles are rewritten during this block.
                                            hitTile = Map[mapx][mapy];

                                            Vector2 hitTileCentre = new Vector2();
                                            hitTileCentre.X = hitTile.Position.X + Tile.tileWidth / 2;
                                            hitTileCentre.Y = hitTile.Position.Y + Tile.tileHeight / 2;
                                            // atan2 of the vector from the projectile to the tile
                                            // centre.
                                            float tileAngle = (float)Math.Atan2(hitTileCentre.Y - players[i].Projectiles[j].middlePosition.Y, hitTileCentre.X - players[i].Projectiles[j].middlePosition.X);

                                            // Both branches add π, which turns this into the
                                            // direction from the tile centre to the projectile, in
                                            // [0, 2π]. An exact 0 stays 0, which lies in the
                                            // right-hand sector. For a projectile straight below
                                            // the centre, atan2 gives -π/2 and tileAngle becomes
                                            // π/2, inside limitA..limitB.
                                            if (tileAngle < 0)
                                                tileAngle = MathHelper.Pi - (-tileAngle);
                                            else if (tileAngle > 0)
                                                tileAngle = MathHelper.Pi + tileAngle;

                                            // Called again after the corner tests and at the end
                                            // of the block, bracketing the trimmed strips used
                                            // here.
                                            hitTile.ResetEdgeRectangles();

                                            // bounceAngle is the outgoing direction. Each branch below
                                            // rewrites it, and it is stored back into the
                                            // projectile at the end.
                                            float bounceAngle = (float)players[i].Projectiles[j].angle;


                                            // Each strip is made one pixel thick and cut short by
                                            // speed pixels at both ends; with speed 4, a top strip
                                            // 32 wide becomes 24 wide starting 4 in. A corner
                                            // branch below fires only when the projectile's
                                            // rectangle overlaps two of these trimmed strips at
                                            // once.
                                            hitTile.topRect = new Rectangle(hitTile.topRect.X + players[i].Projectiles[j].speed, hitTile.topRect.Y, hitTile.topRect.Width - 2 * players[i].Projectiles[j].speed, 1);
                                            hitTile.bottomRect = new Rectangle(hitTile.bottomRect.X + players[i].Projectiles[j].speed, hitTile.bottomRect.Y, hitTile.bottomRect.Width - 2 * players[i].Projectiles[j].speed, 1);
                                            hitTile.leftRect = new Rectangle(hitTile.leftRect.X, hitTile.leftRect.Y + players[i].Projectiles[j].speed, 1, hitTile.leftRect.Height - players[i].Projectiles[j].speed * 2);
                                            hitTile.rightRect = new Rectangle(hitTile.rightRect.X, hitTile.rightRect.Y + players[i].Projectiles[j].speed, 1, hitTile.rightRect.Height - players[i].Projectiles[j].speed * 2);

                                            // Corner case for overlap with both bottomRect and
                                            // leftRect. The neighbour checked is the cell one row
                                            // further down (row index + 1) in the same column.
                                            if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.bottomRect) && players[i].Projectiles[j].projRectangle.Intersects(hitTile.leftRect))
                                            {
                                                #region TOPRIGHT
                                                int neighbourX = (int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii;
                                                int neighbourY = (int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj + 1;
                                                if (neighbourX >= 0 && neighbourX < Map.Count() && neighbourY >= 0 && neighbourY < Map[mapx].Count())
                                                    neighbourTile = Map[neighbourX][neighbourY];

                                                sideBounce = false;
                                                // If the projectile lies past limitB or that
                                                // neighbour is solid, it takes the side-bounce
                                                // reflection and is pushed left. Otherwise it takes
                                                // the other reflection and is pushed toward larger
                                                // Y.
                                                if (tileAngle > limitB || neighbourTile.tileType == 1)
                                                {
                                                    // Together with the next line this gives bounceAngle = 2π -
                                                    // bounceAngle, which negates the sine component of the
                                                    // direction.
                                                    reflected = (float)(Math.PI * 3 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI / 2 + reflected);
                                                    sideBounce = true;
                                                }
                                                else
                                                {
                                                    // Together with the next line this gives bounceAngle = 3π -
                                                    // bounceAngle, which is the same as π - bounceAngle and negates the
                                                    // cosine component.
                                                    reflected = (float)(Math.PI * 2 - bounceAngle);
                                                    bounceAngle = MathHelper.Pi + reflected;
                                                }
                                                // Moves the projectile one pixel per step and
                                                // rebuilds its middle and rectangle so the loop test
                                                // sees the new position. The loop ends once the
                                                // rectangle is clear of the tile's tileRect.
                                                while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                {
                                                    players[i].Projectiles[j].CalculateMiddlePosition();
                                                    if (!sideBounce)
                                                    {
                                                        players[i].Projectiles[j].Position.Y++;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();

                                                    }
                                                    else
                                                    {
                                                        players[i].Projectiles[j].Position.X--;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                // Marks that a corner case ran, so the single-edge
                                                // pass below is skipped.
                                                removed = true;
                                                #endregion
                                            }
                                            else if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.topRect) && players[i].Projectiles[j].projRectangle.Intersects(hitTile.leftRect))
                                            {
                                                #region BOTTOMRIGHT
                                                // Corner case for overlap with topRect and leftRect;
                                                // the neighbour is the cell one row up (row index -
                                                // 1).
                                                int neighbourX = (int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii;
                                                int neighbourY = (int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj - 1;
                                                if (neighbourX >= 0 && neighbourX < Map.Count() && neighbourY >= 0 && neighbourY < Map[mapx].Count())
                                                    neighbourTile = Map[neighbourX][neighbourY];

                                                sideBounce = false;
                                                // Only past limitC with an open neighbour does it
                                                // use π - bounceAngle and push toward smaller Y.
                                                // Otherwise it side-bounces with 2π - bounceAngle
                                                // and is pushed left.
                                                if (tileAngle > limitC && neighbourTile.tileType != 1)
                                                {
                                                    bounceAngle = (float)(Math.PI - bounceAngle);
                                                }
                                                else
                                                {
                                                    reflected = (float)(Math.PI * 3 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI / 2 + reflected);
                                                    sideBounce = true;
                                                }
                                                // Same one-pixel push-out, either upward or
                                                // leftward.
                                                while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                {
                                                    players[i].Projectiles[j].CalculateMiddlePosition();
                                                    if (!sideBounce)
                                                    {
                                                        players[i].Projectiles[j].Position.Y--;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();

                                                    }
                                                    else
                                                    {
                                                        players[i].Projectiles[j].Position.X--;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                removed = true;
                                                #endregion
                                            }
                                            else if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.topRect) && players[i].Projectiles[j].projRectangle.Intersects(hitTile.rightRect))
                                            {
                                                #region BOTTOMLEFT
                                                // Corner case for overlap with topRect and
                                                // rightRect, checking the cell one row up. This
                                                // branch uses its own sideBounceLeft flag in place
                                                // of sideBounce.
                                                bool sideBounceLeft = false;
                                                int neighbourX = (int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii;
                                                int neighbourY = (int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj - 1;
                                                if (neighbourX >= 0 && neighbourX < Map.Count() && neighbourY >= 0 && neighbourY < Map[mapx].Count())
                                                    neighbourTile = Map[neighbourX][neighbourY];

                                                // The side bounce, which pushes right, covers angles
                                                // past limitD, angles below π/2 (the right sector
                                                // plus the right half of the lower one) and a solid
                                                // neighbour. Otherwise bounceAngle becomes π -
                                                // bounceAngle and the projectile is pushed up.
                                                if (tileAngle > limitD || tileAngle < MathHelper.PiOver2 || neighbourTile.tileType == 1)
                                                {
                                                    // Gives bounceAngle = 4π - bounceAngle, the same as -bounceAngle, and
                                                    // is then wrapped back into [0, 2π].
                                                    reflected = (float)(Math.PI * 5 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI * 3 / 2 + reflected);
                                                    if (bounceAngle < 0)
                                                        bounceAngle += MathHelper.TwoPi;
                                                    if (bounceAngle > Math.PI * 2)
                                                        bounceAngle -= MathHelper.TwoPi;

                                                    sideBounceLeft = true;
                                                }
                                                else
                                                {
                                                    bounceAngle = (float)(Math.PI - bounceAngle);
                                                }

                                                // Same push-out, either upward or to the right.
                                                while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                {
                                                    players[i].Projectiles[j].CalculateMiddlePosition();
                                                    if (!sideBounceLeft)
                                                    {
                                                        players[i].Projectiles[j].Position.Y--;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();

                                                    }
                                                    else
                                                    {
                                                        players[i].Projectiles[j].Position.X++;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                removed = true;
                                                #endregion
                                            }
                                            else if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.bottomRect) && players[i].Projectiles[j].projRectangle.Intersects(hitTile.rightRect))
                                            {
                                                #region TOPLEFT
                                                // Corner case for overlap with bottomRect and
                                                // rightRect, checking the cell one row down.
                                                bool sideBounceLeft = false;
                                                int neighbourX = (int)Math.Floor((players[i].Projectiles[j].middlePosition.X / Tile.tileWidth)) - 1 + ii;
                                                int neighbourY = (int)Math.Floor((players[i].Projectiles[j].middlePosition.Y / Tile.tileHeight)) - 1 + jj + 1;
                                                if (neighbourX >= 0 && neighbourX < Map.Count() && neighbourY >= 0 && neighbourY < Map[mapx].Count())
                                                    neighbourTile = Map[neighbourX][neighbourY];

                                                // Past limitA with an open neighbour, bounceAngle
                                                // becomes 3π - bounceAngle and the projectile is
                                                // pushed toward larger Y. Otherwise the wrapped side
                                                // bounce pushes it right.
                                                if (tileAngle > limitA && neighbourTile.tileType != 1)
                                                {
                                                    reflected = (float)(Math.PI * 2 - bounceAngle);
                                                    bounceAngle = (MathHelper.Pi + reflected);
                                                }
                                                else
                                                {
                                                    // Gives bounceAngle = 4π - bounceAngle, which is the same as -bounceAngle,
                                                    // and is wrapped into [0, 2π]. Either way it negates
                                                    // the sine component.
                                                    reflected = (float)(Math.PI * 5 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI * 3 / 2 + reflected);
                                                    if (bounceAngle < 0)
                                                        bounceAngle += MathHelper.TwoPi;
                                                    if (bounceAngle > Math.PI * 2)
                                                        bounceAngle -= MathHelper.TwoPi;
                                                    sideBounceLeft = true;
                                                }

                                                // Push-out, either downward or to the right.
                                                while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                {
                                                    players[i].Projectiles[j].CalculateMiddlePosition();
                                                    if (!sideBounceLeft)
                                                    {
                                                        players[i].Projectiles[j].Position.Y++;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();

                                                    }
                                                    else
                                                    {
                                                        players[i].Projectiles[j].Position.X++;
                                                        players[i].Projectiles[j].CalculateMiddlePosition();
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                removed = true;
                                                #endregion
                                            }

                                            // Resets the strips and rebuilds the projectile
                                            // rectangle from the pushed-out position before any
                                            // edge test.
                                            hitTile.ResetEdgeRectangles();
                                            players[i].Projectiles[j].UpdateCollisionRectangle();

                                            // Single-edge pass, run only when no corner branch
                                            // matched.
                                            if (!removed)
                                            {
                                                // Trims all four strips as before. Then the sector
                                                // holding tileAngle widens one strip by speed at
                                                // each end, which undoes its trim: the below and
                                                // above sectors both restore topRect, the left
                                                // sector restores leftRect, and the right sector
                                                // restores rightRect. At tileAngle π/2, for example,
                                                // topRect is back to its untrimmed size while the
                                                // other three stay trimmed.
                                                hitTile.topRect = new Rectangle(hitTile.topRect.X + players[i].Projectiles[j].speed, hitTile.topRect.Y, hitTile.topRect.Width - 2 * players[i].Projectiles[j].speed, 1);
                                                hitTile.bottomRect = new Rectangle(hitTile.bottomRect.X + players[i].Projectiles[j].speed, hitTile.bottomRect.Y, hitTile.bottomRect.Width - 2 * players[i].Projectiles[j].speed, 1);
                                                hitTile.leftRect = new Rectangle(hitTile.leftRect.X, hitTile.leftRect.Y + players[i].Projectiles[j].speed, 1, hitTile.leftRect.Height - players[i].Projectiles[j].speed * 2);
                                                hitTile.rightRect = new Rectangle(hitTile.rightRect.X, hitTile.rightRect.Y + players[i].Projectiles[j].speed, 1, hitTile.rightRect.Height - players[i].Projectiles[j].speed * 2);

                                                if (tileAngle >= limitA && tileAngle < limitB)
                                                {
                                                    hitTile.topRect = new Rectangle(hitTile.topRect.X - players[i].Projectiles[j].speed, hitTile.topRect.Y, hitTile.topRect.Width + 2 * players[i].Projectiles[j].speed, 1);
                                                }
                                                else if (tileAngle >= limitB && tileAngle < limitC)
                                                {
                                                    hitTile.leftRect = new Rectangle(hitTile.leftRect.X, hitTile.leftRect.Y - players[i].Projectiles[j].speed, 1, hitTile.leftRect.Height + players[i].Projectiles[j].speed * 2);
                                                }
                                                else if (tileAngle >= limitC && tileAngle < limitD)
                                                {
                                                    hitTile.topRect = new Rectangle(hitTile.topRect.X - players[i].Projectiles[j].speed, hitTile.topRect.Y, hitTile.topRect.Width + 2 * players[i].Projectiles[j].speed, 1);
                                                }
                                                else
                                                {
                                                    hitTile.rightRect = new Rectangle(hitTile.rightRect.X, hitTile.rightRect.Y - players[i].Projectiles[j].speed, 1, hitTile.rightRect.Height + players[i].Projectiles[j].speed * 2);
                                                }

                                                // The four edge checks are separate ifs, so more
                                                // than one can fire in a pass. Each one reflects
                                                // bounceAngle again and pushes the projectile out in
                                                // its own direction.
                                                if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.topRect))
                                                {
                                                    // Top-edge bounce: π - bounceAngle negates the cosine
                                                    // component. The projectile is then lifted out one
                                                    // pixel per step.
                                                    bounceAngle = (float)(Math.PI - bounceAngle);

                                                    // This push loop rebuilds only the rectangle, not
                                                    // the middle position.
                                                    while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                    {
                                                        players[i].Projectiles[j].Position.Y--;
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.bottomRect))
                                                {
                                                    // Bottom-edge bounce: bounceAngle becomes 3π - bounceAngle, the same
                                                    // as π - bounceAngle, and the projectile is pushed down
                                                    // until it is clear of the tile.
                                                    reflected = (float)(Math.PI * 2 - bounceAngle);
                                                    bounceAngle = MathHelper.Pi + reflected;

                                                    while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                    {
                                                        players[i].Projectiles[j].Position.Y++;
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.rightRect))
                                                {
                                                    // Right-edge bounce: bounceAngle becomes 4π - bounceAngle, the same
                                                    // as -bounceAngle, wrapped into [0, 2π], and the projectile
                                                    // is pushed right until it is clear.
                                                    reflected = (float)(Math.PI * 5 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI * 3 / 2 + reflected);
                                                    if (bounceAngle < 0)
                                                        bounceAngle += MathHelper.TwoPi;
                                                    if (bounceAngle > Math.PI * 2)
                                                        bounceAngle -= MathHelper.TwoPi;
                                                    while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                    {
                                                        players[i].Projectiles[j].Position.X++;
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }

                                                if (players[i].Projectiles[j].projRectangle.Intersects(hitTile.leftRect))
                                                {
                                                    // Left-edge bounce: bounceAngle becomes 2π - bounceAngle, and the
                                                    // projectile is pushed left until it is clear.
                                                    reflected = (float)(Math.PI * 3 / 2 - bounceAngle);
                                                    bounceAngle = (float)(Math.PI / 2 + reflected);
                                                    while (players[i].Projectiles[j].projRectangle.Intersects(hitTile.tileRect))
                                                    {
                                                        players[i].Projectiles[j].Position.X--;
                                                        players[i].Projectiles[j].UpdateCollisionRectangle();
                                                    }
                                                }
                                            }

                                            // The angle is written back once, after every branch
                                            // has run; if no branch matched, it is the original
                                            // angle unchanged.
                                            players[i].Projectiles[j].angle = bounceAngle;
                                            // Leaves the strips reset for the next test against
                                            // this tile.
                                            hitTile.ResetEdgeRectangles();
                                            #endregion

                                            // After any wall hit, allowDirectMovement is cleared
                                            // and towards is set, which lets the owner catch the
                                            // projectile through the test at the top of the loop.
                                            players[i].Projectiles[j].allowDirectMovement = false;
                                            players[i].Projectiles[j].towards = true;

                                            // Counts stored previous positions within 2 pixels of
                                            // the current Position on both axes; at (100, 50), a
                                            // stored (101, 48) counts but (103, 50) does not. More
                                            // than 10 such matches marks the projectile as stuck:
                                            // rageQuit stops further wall tests, and rageTimer is
                                            // set to 100.
                                            int count = 0;
                                            for (int k = players[i].Projectiles[j].prevPositions.Count() - 1; k >= 0; k--)
                                            {
                                                if (players[i].Projectiles[j].Position.X <= players[i].Projectiles[j].prevPositions[k].X + 2 && players[i].Projectiles[j].Position.X >= players[i].Projectiles[j].prevPositions[k].X - 2
                                                    && players[i].Projectiles[j].Position.Y <= players[i].Projectiles[j].prevPositions[k].Y + 2 && players[i].Projectiles[j].Position.Y >= players[i].Projectiles[j].prevPositions[k].Y - 2)
                                                    count++;
                                            }
                                            if (count > 10)
                                            {
                                                players[i].Projectiles[j].rageQuit = true;
                                                players[i].Projectiles[j].rageTimer = 100;
                                            }
                                            // Leaves only the row loop. The column loop still goes
                                            // on through its remaining columns, testing them with
                                            // the moved projectile.
                                            break;
                                        }
                                    }
                                    // After jj 1 it becomes 3 and jj-- gives 2; after jj 2 it
                                    // becomes 1 and jj-- gives 0; after 0, jj-- gives -1 and the
                                    // loop ends.
                                    if (jj == 1)
                                        jj = 3;
                                    if (jj == 2)
                                        jj = 1;
                                }
                                // After ii 1 it becomes -1 and ii++ gives 0; after 0 it becomes 1
                                // and ii++ gives 2; after 2, ii++ gives 3 and the loop ends.
                                if (ii == 1)
                                    ii = -1;
                                if (ii == 0)
                                    ii = 1;
                            }
                        }
                    }

                    // A weapon-4 projectile that is still present adds one trail particle per pass
                    // at its middle. The particle goes into the list for its owner's playerSel,
                    // which is 1 or 2; any other value adds nothing. The angle argument points
                    // from the new particle toward the previous last particle, or is 0 for the
                    // first one. The 666 and 667 tags are what the trail hit tests check as
                    // fxSelect.
                    if (ProjCount == players[i].Projectiles.Count())
                    {
                        if (players[i].Projectiles[j].wpnSelect == 4)
                        {
                            switch (players[i].playerSel)
                            {
                                case 1:
                                    if (trailOfDoom.Count() != 0)
                                        trailOfDoom.Add(new Particle(players[i].Projectiles[j].middlePosition, players[i].Projectiles[j].middlePosition, wpnTrailTexture, (int)wpnTrailStunTime, (float)Math.Atan2(trailOfDoom[trailOfDoom.Count() - 1].middlePosition.Y - players[i].Projectiles[j].middlePosition.Y, trailOfDoom[trailOfDoom.Count() - 1].middlePosition.X - players[i].Projectiles[j].middlePosition.X), gameTime, 666, Color.White));
                                    else
                                        trailOfDoom.Add(new Particle(players[i].Projectiles[j].middlePosition, players[i].Projectiles[j].middlePosition, wpnTrailTexture, (int)wpnTrailStunTime, 0, gameTime, 666, Color.White));
                                    break;
                                case 2:
                                    if (trailOfDoom2.Count() != 0)
                                        trailOfDoom2.Add(new Particle(players[i].Projectiles[j].middlePosition, players[i].Projectiles[j].middlePosition, wpnTrailTexture, (int)wpnTrailStunTime, (float)Math.Atan2(trailOfDoom2[trailOfDoom2.Count() - 1].middlePosition.Y - players[i].Projectiles[j].middlePosition.Y, trailOfDoom2[trailOfDoom2.Count() - 1].middlePosition.X - players[i].Projectiles[j].middlePosition.X), gameTime, 667, Color.White));
                                    else
                                        trailOfDoom2.Add(new Particle(players[i].Projectiles[j].middlePosition, players[i].Projectiles[j].middlePosition, wpnTrailTexture, (int)wpnTrailStunTime, 0, gameTime, 667, Color.White));
                                    break;
                            }
                        }
                    }

                }

                // Index 0 is the carried item and is handled separately, so this backward loop
                // stops before it. Touching any other collectible applies it and removes it.
                for (int j = Collectibles.Count() - 1; j > 0; j--)
                {
                    if (players[i].PlayerRectangle.Intersects(Collectibles[j].collRect))
                    {     
                        HandleCollectibles(players[i], Collectibles[j], hudPainter);
                        Collectibles.RemoveAt(j);
                        FX.FX["golemPowerUp"].Play();
                    }
                }
                                        

                // Picking up the carried item requires the item to be free, the player to be
                // unstunned and no delivery to have happened yet in this call.
                if (players[i].PlayerRectangle.Intersects(Collectibles[0].collRect) && !Collectibles[0].collected && players[i].stunTimer == 0 && !bounty)
                {

                    FX.FX["golemPickFlag"].Play();
                    Collectibles[0].collected = true;
                    Collectibles[0].collector = i;
                    // Rerolls until the new goal index differs from the current one, so the
                    // delivery target moves on every pickup.
                    int newGoalSel = Collectibles[0].goalSel;
                    while (newGoalSel == Collectibles[0].goalSel)
                        newGoalSel = random.Next(0, Goals.Count());
                    Collectibles[0].goalSel = newGoalSel;
                    players[i].isCarrying = true;

                    // A pickup is worth 5 × combo, so combo 3 gives 15; scoreTimer is zeroed on
                    // every pickup and every delivery.
                    if (Game1.gameOptions.ScoreLimitOn)
                        hudPainter.PlayerGotPoints(players[i].playerSel, 5 * players[i].combo);

                    players[i].score += 5 * players[i].combo;
                    players[i].scoreTimer = 0;


                }


                // Goals hold map cell indices [X][Y]. A delivery requires this player to overlap
                // the goal tile that goalSel names while being the collector of the carried item.
                for (int j = 0; j < Goals.Count(); j++)
                {

                    if (players[i].PlayerRectangle.Intersects(Map[(int)Goals[j].X][(int)Goals[j].Y].tileRect) &&
                        Collectibles[0].goalSel == j && Collectibles[0].collected && i == Collectibles[0].collector)
                    {

                        // The HUD flag notice depends on CoresOn, the points notice on
                        // ScoreLimitOn, and the combo notice on ComboLimitOn.
                        if (Game1.gameOptions.CoresOn)
                            hudPainter.PlayerGotFlag(players[i].playerSel);

                        // The effects are centred on the goal tile's rectangle.
                        Vector2 explosionPos = new Vector2(Map[(int)Goals[j].X][(int)Goals[j].Y].tileRect.X + Map[(int)Goals[j].X][(int)Goals[j].Y].tileRect.Width / 2, Map[(int)Goals[j].X][(int)Goals[j].Y].tileRect.Y + Map[(int)Goals[j].X][(int)Goals[j].Y].tileRect.Height / 2);
                        Color explodingColor = new Color(0, 0.902f, 0);
                        explodingColor = Color.YellowGreen; PE.CreateCircle(explosionPos, 1200, gameTime, 3000, explodingColor, true); PE.TimedEffects.Add(new ParticleEffectHolder(explosionPos, 1200, 3000, explodingColor, 500, 0, 3));

                        // Reset receives the map and goals. Carrying is then cleared, and bounty
                        // blocks a re-pickup by later players in this call.
                        Collectibles[0].Reset(Map, Goals);
                        players[i].SetControllerRumble(500, 0, 1);
                        players[i].isCarrying = false;
                        bounty = true;

                        

                        // A delivery is worth 10 × combo, so combo 2 gives 20. With combo
                        // unchanged between pickup and delivery, the two together give 15 × combo.
                        players[i].score += 10 * players[i].combo;

                        if (Game1.gameOptions.ScoreLimitOn)
                            hudPainter.PlayerGotPoints(players[i].playerSel, 10 * players[i].combo);

                        players[i].scoreTimer = 0;

                        players[i].goalMarks++;

                        FX.FX["flagToGoal"].Play();


                    }



                }

                // These prunes sit inside the player loop, so they run once per player in each
                // call. Going backward keeps RemoveAt safe.
                for (int k = trailOfDoom.Count() - 1; k >= 0; k--)
                {
                    if (trailOfDoom[k].lifeTime <= 0)
                        trailOfDoom.RemoveAt(k);
                }
                for (int k = trailOfDoom2.Count() - 1; k >= 0; k--)
                {
                    if (trailOfDoom2[k].lifeTime <= 0)
                        trailOfDoom2.RemoveAt(k);
                }
                // The trail hit radius is (Height/2 + (playerWidth + playerHeight)/2) / 2 - 20,
                // with Height/2 in integer division; a 40-high texture and a 64×64 player give (20
                // + 64) / 2 - 20 = 22. Distance is measured to players[i] and gated on that player
                // having playerSel 2, while stun, grace and drop are applied to players[1]. The
                // 6000 grace then stops the remaining particles from hitting.
                for (int k = 0; k < trailOfDoom.Count(); k++)
                {

                    Vector2 distance = (trailOfDoom[k].middlePosition - players[i].middlePosition);

                    if (distance.Length() < -20f + (wpnTrailTexture.Height / 2 + (players[i].playerWidth + players[i].playerHeight) / 2f) / 2f && players[i].playerSel == 2 && trailOfDoom[k].fxSelect == 666 && players[1].graceTimer == 0)
                    {
                        // Unlike a projectile hit, a trail hit plays no rumble and changes no
                        // combo.
                        PE.CreateExplosion(players[1].middlePosition, 1000, gameTime, 750, Color.Red); FX.FX["golemHit"].Play();
                        players[1].stunTimer = wpnTrailStunTime;
                        players[1].graceTimer = wpnTrailStunTime * 3;
                        players[1].isCarrying = false;
                        if (players[1].animState < 8)
                            players[1].animState += 8;
                        players[1].animState += 8;
                        // If players[1] held the carried item, it is dropped as it is after a
                        // projectile hit.
                        if (Collectibles[0].collected && Collectibles[0].collector == 1)
                        {
                            Collectibles[0].collected = false;
                            Collectibles[0].collector = 2;
                            Collectibles[0].DropOff(Map, ref PE, gameTime);
                        }
                    }


                }
                // Mirror for trailOfDoom2: the player with playerSel 1 is tested, and players[0]
                // takes the hit.
                for (int k = 0; k < trailOfDoom2.Count(); k++)
                {

                    Vector2 distance = (trailOfDoom2[k].middlePosition - players[i].middlePosition);
                    if (distance.Length() < -20f + (wpnTrailTexture.Height / 2 + (players[i].playerWidth + players[i].playerHeight) / 2f) / 2f && players[i].playerSel == 1 && trailOfDoom2[k].fxSelect == 667 && players[0].graceTimer == 0)
                    {
                        PE.CreateExplosion(players[0].middlePosition, 1000, gameTime, 750, Color.Red); FX.FX["golemHit"].Play();
                        players[0].stunTimer = wpnTrailStunTime;
                        players[0].graceTimer = wpnTrailStunTime * 3;
                        players[0].isCarrying = false;
                        if (players[0].animState < 8)
                            players[0].animState += 8;
                        players[0].animState += 8;
                        if (Collectibles[0].collected && Collectibles[0].collector == 0)
                        {
                            Collectibles[0].collected = false;
                            Collectibles[0].collector = 2;
                            Collectibles[0].DropOff(Map, ref PE, gameTime);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Applies a collected power-up to the player. Only type 1 has an effect here: it starts
        /// the HUD slot machine for the player's playerSel and sets slotMachineIsRunning. The
        /// caller removes collectibles of other types with no effect.
        /// </summary>
        private void HandleCollectibles(Player player, Collectible collectible, HudPainter hudPainter)
        {
            switch (collectible.type)
                {
                case 1:
                    hudPainter.StartSlotMachine(player.playerSel);
                    player.slotMachineIsRunning = true;
                    break;
                default:
                    break;

            }
        }
    }
}
