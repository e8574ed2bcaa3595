/*
 * Moves one player's thrown weapon each frame along one of several path types and brings it back
 * to its owner. The constructor sets speed, fly time, turn rate and launch angle per path. Update,
 * called once per frame, advances timers, runs the matching Move method, then resyncs the hit
 * rectangle, centre, trail and particles. Each Move method rotates a downward unit vector by
 * angle, scales it by speed and adds it to Position. Curving paths steer toward destPosition until
 * close, then set towards and retarget the owner, found at Game1.players[owner - 1].
 */
#region UsingStatements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace GolemRumble
{
    class Projectile
    {
        #region Variables
        /// <summary>
        /// Top-left corner used for drawing and for the rectangles; middlePosition is the centre,
        /// kept equal to Position plus half the size by CalculateMiddlePosition.
        /// </summary>
        public Vector2 Position;
        public Vector2 middlePosition;
        public Texture2D projectileTex;
        Vector2 destPosition;
        /// <summary>
        /// Starts as the zero vector and holds last frame's velocity; the steering code reads it
        /// before recomputing it.
        /// </summary>
        Vector2 Direction = new Vector2();
        Vector2 finalDestination;
        /// <summary>
        /// Recent top-left positions, oldest first, capped in Update.
        /// </summary>
        public List<Vector2> prevPositions = new List<Vector2>();
        public static Vector2 down = new Vector2(0,1);
        /// <summary>
        /// Update sets this back to true after moving, so code that clears it between frames
        /// suppresses steering and homing for a single Move call.
        /// </summary>
        public bool allowDirectMovement = true;
        Vector2 startPosition;
        public int speed = 10;
        /// <summary>
        /// Becomes true once the outbound leg is done; from then on destPosition follows the owner,
        /// and nothing here clears it.
        /// </summary>
        public bool towards;
        public float rotation;
        public bool rageQuit;
        public double rageTimer;
        public int stunTime;
        public bool clean = false;
        public int wpnSelect;
        public Rectangle projRectangle;
        public Rectangle drawRectangle;
        public Rectangle shadowRectangle;
        public double flyTimer;
        /// <summary>
        /// Radians fed to CreateRotationZ; rotating (0, 1) by a gives the heading (-sin a, cos a).
        /// </summary>
        public double angle = 0;
        double prevAngle = 0;
        bool side;
        /// <summary>
        /// Zigzag leg counter, running from 1 to 3.
        /// </summary>
        private int weaponInternalCounter;
        /// <summary>
        /// Lets MoveZigzagFan build its rotation matrix on its first call.
        /// </summary>
        bool init = true;
        public int width;
        public int height;
        public int animFrame;
        private int animationTimerLimit = 100;
        Matrix rotMatrix;
        public static int maxWeaponSelect = 5;
        private int owner;
        private double deltaTime;
        /// <summary>
        /// Time between turn-rate increases while homing, in Game1.deltaTime's unit.
        /// </summary>
        private double turnSpeedChangeTime = 20;
        private double flySoundTimer = 100;
        private double animTimer = 100;
        private Color trailColor = new Color(0.6f, 1f, 0.2f);
        #endregion
        #region Constructor
        /// <summary>
        /// Owner must be Player1 or Player2: any other value leaves projectileTex null, and reading
        /// its Height then throws. behaviourSubSelector only affects zigzagFan, and particleColor
        /// becomes the trail colour.
        /// </summary>
        public Projectile(ContentManager Content, Vector2 startPos, Vector2 destPos, int wpnselect, GameTime gameTime, int Owner, bool Side, int behaviourSubSelector, Color particleColor)
        {

            middlePosition = startPos;
            startPosition = middlePosition;

            // Assign Texture / Graphical Values
            switch (Owner)
            {
                case (int)GameManager.sides.Player1:
                    projectileTex = Content.Load<Texture2D>("cogwheel_ver1");
                    animationTimerLimit = 50;
                    break;
                case (int)GameManager.sides.Player2:
                    projectileTex = Content.Load<Texture2D>("zwood_sheet_ver1");
                    animationTimerLimit = 30;
                    break;
            }

            // One frame is as wide as the texture is tall; drawRectangle picks frame animFrame at
            // x = animFrame * width from a horizontal strip.
            width = projectileTex.Height;
            height = projectileTex.Height;

            // Calculate full position for the sprite-batch from the above locations
            Position.X = middlePosition.X - width / 2;
            Position.Y = middlePosition.Y - height / 2;
            destPosition = destPos;
            towards = false;
            clean = false;
            rotation = 0;
            
            owner = Owner;
            side = Side;
            finalDestination = destPosition;
            anglespeed = 0.066;
            wpnSelect = wpnselect;

            // fanShot is flown exactly like straight.
            if (wpnSelect == (int)BasicWeaponUtility.pathType.fanShot)
            { wpnSelect = (int)BasicWeaponUtility.pathType.straight; }

            switch (wpnSelect)
            {
                case (int)BasicWeaponUtility.pathType.straight:
                    flyTimer = 10000;
                    anglespeed = 0.066;
                    // Subtracting Pi turns the Atan2 heading into the rotation applied to the down
                    // vector (0,1) in the Move methods.
                    angle = (float)(Math.Atan2((destPos.Y - startPos.Y), (destPos.X - startPos.X))) - MathHelper.Pi;
                    // Rotating (0, 1) by heading φ minus π gives (sin φ, -cos φ), at right angles
                    // to the line toward the target. Subtracting another π flips this to (-sin φ,
                    // cos φ). So side picks which side of the target line the shot starts out on,
                    // and steering then bends it back in an arc.
                    if (side == true)
                    {
                        angle -= Math.PI;
                    }

                    stunTime = 2000;
                    break;

                case (int)BasicWeaponUtility.pathType.zigzagFan:
                    anglespeed = 0.066;
                    // Aiming straight at the target would be φ - π/2; this turns the shot by 60°
                    // minus 30° per sub-selector. 0 gives 60°, 2 flies straight at destPos, and 4
                    // gives -60°.
                    angle = (float)(Math.Atan2((destPos.Y - startPos.Y), (destPos.X - startPos.X)))
                        - MathHelper.ToRadians(30) - behaviourSubSelector * MathHelper.ToRadians(30);

                    // Flies straight for 300; Update then sets towards and the shot heads back to
                    // the owner.
                    flyTimer = 300;
                    speed = 10;
                    stunTime = 2500;
                    break;

                case (int)BasicWeaponUtility.pathType.twin_winder:
                    anglespeed = 0;
                    // φ - π/2 points straight at destPos; with anglespeed 0 the shot never curves,
                    // and Update marks it clean after 2500.
                    angle = (float)(Math.Atan2((destPos.Y - startPos.Y), (destPos.X - startPos.X))) - (float)(Math.PI / 2);
                    flyTimer = 2500;
                    speed = 15;
                    stunTime = 1500;
                    break;

                case (int)BasicWeaponUtility.pathType.backpack:
                    flyTimer = 10000;
                    anglespeed = 0.033;

                    // Moves the turn point to twice the thrown distance along the same line: from
                    // (0, 0) toward (100, 0) it becomes (200, 0). The launch angle still uses the
                    // original destPos.
                    Vector2 toTurnPoint = destPosition - middlePosition;
                    float dist = toTurnPoint.Length();
                    toTurnPoint.Normalize();
                    toTurnPoint *= 2 * dist;
                    destPosition = middlePosition + toTurnPoint;

                    angle = (float)(Math.Atan2((destPos.Y - startPos.Y), (destPos.X - startPos.X))) - MathHelper.Pi;
                    if (side == true)
                    {
                        angle -= Math.PI;
                    }

                    stunTime = 2000;
                    speed = 10;
                    break;
                case (int)BasicWeaponUtility.pathType.zigzag:
                    flyTimer = 10000;
                    anglespeed = 0.132;
                    // Stretches the end point to 1.5 times the thrown distance and aims the first
                    // leg at a third of that: from (0, 0) toward (100, 0), the end is (150, 0) and
                    // the first waypoint (50, 0).
                    Vector2 intermediate = (finalDestination - middlePosition);
                    intermediate *= 1.5f;

                    finalDestination = middlePosition + intermediate;
                    destPosition = middlePosition + (finalDestination - middlePosition) / 3f;
                    angle = (float)(Math.Atan2((destPos.Y - startPos.Y), (destPos.X - startPos.X))) - MathHelper.Pi;
                    if (side == true)
                    {
                        angle -= Math.PI;
                    }

                    stunTime = 2000;
                    weaponInternalCounter = 1;
                    break;
            }

            deltaTime = 0;
            prevAngle = angle;

            // Both hit and draw rectangles start at the top left of the sprite.
            projRectangle = new Rectangle((int)Position.X, (int)Position.Y, width, height);
            shadowRectangle = new Rectangle(projRectangle.X + 5, projRectangle.Bottom + 10, projRectangle.Width - 10, projRectangle.Height - 30);
            // Source rectangle starts on frame 0.
            drawRectangle = new Rectangle(animFrame * width, 0, width, height);

            trailColor = particleColor;
        }
        #endregion

        public void CalculateMiddlePosition()
        {
            // width / 2 is integer division, so a 63-pixel sprite is offset by 31.
            middlePosition.X = (Position.X + (width / 2));
            middlePosition.Y = (Position.Y + (height / 2));
        }
        public void UpdateCollisionRectangle()
        {
            // Only X and Y move, truncated toward zero to int; the sizes keep their constructor
            // values.
            projRectangle.X = (int)Position.X;
            projRectangle.Y = (int)Position.Y;
            shadowRectangle.X = projRectangle.X + 5;
            shadowRectangle.Y = projRectangle.Y + 10;
        }

        private void MoveStraight(List<Player> players)
        {

            // crossZ is the 2D cross product of the current heading and the vector to
            // destPosition. Raising angle turns the heading toward the positive side, so each sign
            // picks the turn that closes the gap by anglespeed. Zero means no turn, as on the
            // first call when Direction is still the zero vector.
            if ((towards == false && allowDirectMovement == true))
            {
                Vector2 toDestination = destPosition - middlePosition;
                float crossZ = -Direction.Y * toDestination.X + Direction.X * toDestination.Y;
                if (crossZ > 0)
                {
                    angle += anglespeed;
                }
                if (crossZ < 0)
                {
                    angle -= anglespeed;
                }
            }

            // Steering happens before the move and uses last frame's Direction; the new angle
            // takes effect this frame.
            rotMatrix = Matrix.CreateRotationZ((float)angle);


            Direction = Vector2.Transform(down, rotMatrix);
            Direction *= speed;

            Position += Direction;

            CalculateMiddlePosition();
            UpdateCollisionRectangle();

            // Projectile reached destination, head towards player
            if (Vector2.Distance(destPosition, middlePosition) < 30)
            {
                towards = true;
            }

            if (towards == true && allowDirectMovement == true)
            {

                // Owner's rectangle centre, recomputed every frame so the shot follows a moving
                // player.
                destPosition.X = players[owner - 1].PlayerRectangle.X + players[owner - 1].PlayerRectangle.Width / 2;
                destPosition.Y = players[owner - 1].PlayerRectangle.Y + players[owner - 1].PlayerRectangle.Height / 2;

                turnSpeedChangeTime -= deltaTime;

                // Each time 20 runs out, anglespeed grows by 0.01 while below maxTurnSpeed, so the
                // homing curve tightens; from 0.066 it takes 34 steps and stops at 0.406. With
                // 16.7 ms frames a step lands every second frame, since the timer resets to 20
                // instead of carrying its overshoot.
                if (turnSpeedChangeTime <= 0)
                {
                    turnSpeedChangeTime = 20;
                    if (anglespeed < maxTurnSpeed)
                    {
                        anglespeed += 0.01;
                    }
                }

                Vector2 toDestination = destPosition - middlePosition;
                float crossZ = -Direction.Y * toDestination.X + Direction.X * toDestination.Y;
                if (crossZ > 0)
                {
                    angle += anglespeed;
                }
                if (crossZ < 0)
                {
                    angle -= anglespeed;
                }
            }
        }

        /// <summary>
        /// maxTurnSpeed caps the homing turn rate in MoveStraight; the constructor overwrites
        /// anglespeed's initial value for every path.
        /// </summary>
        float maxTurnSpeed = 0.4f;
        double anglespeed = 0.035f;

        private void MoveZigzagFan(List<Player> players)
        {

            // The matrix is rebuilt only on the first call and while homing, so the outbound leg
            // is a straight line at the launch angle.
            if (init == true || towards == true)
            {
                rotMatrix = Matrix.CreateRotationZ((float)angle);
                init = false;
            }

            Direction = Vector2.Transform(down, rotMatrix);
            prevAngle = angle;
            Direction *= speed;

            Position += Direction;

            CalculateMiddlePosition();

            if (towards == true && allowDirectMovement == true)
            {

                
                destPosition.X = players[owner - 1].PlayerRectangle.X + players[owner - 1].PlayerRectangle.Width / 2;
                destPosition.Y = players[owner - 1].PlayerRectangle.Y + players[owner - 1].PlayerRectangle.Height / 2;

                // Points straight at the owner's centre; the matrix built from this angle is used
                // on the next call, so homing lags by one frame.
                angle = (float)(Math.Atan2((destPosition.Y - middlePosition.Y), (destPosition.X - middlePosition.X))) - (float)(Math.PI / 2);
                    
                
            }

        }

        private void MoveTwinWinder(List<Player> players)
        {
            // No steering: the heading is whatever angle holds, changed only by rage mode in
            // Update.
            rotMatrix = Matrix.CreateRotationZ((float)angle);

            Direction = Vector2.Transform(down, rotMatrix);

            Direction *= speed;

            Position += Direction;

            middlePosition.X = (Position.X + (width / 2));
            middlePosition.Y = (Position.Y + (height / 2));

            prevAngle = angle;
        }

        private void MoveZigzag(List<Player> players)
        {
            if ((towards == false && allowDirectMovement == true))
            {
                Vector2 toDestination = destPosition - middlePosition;
                float crossZ = -Direction.Y * toDestination.X + Direction.X * toDestination.Y;
                if (crossZ > 0)
                {
                    angle += anglespeed;
                }
                if (crossZ < 0)
                {
                    angle -= anglespeed;
                }
            }

            rotMatrix = Matrix.CreateRotationZ((float)angle);


            Direction = Vector2.Transform(down, rotMatrix);
            Direction *= speed;

            Position += Direction;

            UpdateCollisionRectangle();

            middlePosition.X = Position.X + width/2f;
            middlePosition.Y = Position.Y + height/2f;

            // Within 10 pixels of its waypoint, the shot gets the next one on the remaining line
            // to finalDestination, dividing by 2 and then by 1. In the constructor's example, from
            // (50, 0) the next waypoint is (100, 0), and from there (150, 0), when the counter
            // reaches 3.
            if (Vector2.Distance(destPosition, middlePosition) < 10 && weaponInternalCounter < 3)
            {
                destPosition = middlePosition + (finalDestination - middlePosition)/ (3-weaponInternalCounter);
                ++weaponInternalCounter;
            }

            // Projectile reached destination, head towards player
            if (Vector2.Distance(finalDestination, middlePosition) < 6 && weaponInternalCounter == 3)
            {
                // Homing starts only after the third leg ends within 6 pixels of finalDestination.
                towards = true;
            }

            if (towards == true && allowDirectMovement == true)
            {

                destPosition.X = players[owner - 1].PlayerRectangle.X + players[owner - 1].PlayerRectangle.Width / 2;
                destPosition.Y = players[owner - 1].PlayerRectangle.Y + players[owner - 1].PlayerRectangle.Height / 2;

                // Unlike MoveStraight, homing here snaps angle straight at the owner each frame
                // instead of turning gradually.
                angle = (float)(Math.Atan2((destPosition.Y - middlePosition.Y), (destPosition.X - middlePosition.X))) - (float)(Math.PI / 2);
                  
               
            }
        }

        private void MoveBackpack(List<Player> players)
        {

            if ((towards == false && allowDirectMovement == true))
            {

                Vector2 toDestination = destPosition - middlePosition;
                float crossZ = -Direction.Y * toDestination.X + Direction.X * toDestination.Y;
                if (crossZ > 0)
                {
                    angle += anglespeed;
                }
                if (crossZ < 0)
                {
                    angle -= anglespeed;
                }
            }

            rotMatrix = Matrix.CreateRotationZ((float)angle);
            Direction = Vector2.Transform(down, rotMatrix);
            Direction *= speed;

            Position += Direction;
            // The hit rectangle is rebuilt from Position before the centre moves; Update resyncs
            // both afterwards.
            projRectangle = new Rectangle((int)Position.X, (int)Position.Y, width, height);

            middlePosition.X = Position.X + width/2;
            middlePosition.Y = Position.Y + height/2;

            // Projectile reached destination, head towards player
            if (Vector2.Distance(destPosition, middlePosition) < 25)
            {
                // Arrival radius here is 25 pixels.
                towards = true;
            }

            if (towards == true && allowDirectMovement == true)
            {

                destPosition.X = players[owner - 1].PlayerRectangle.X + players[owner - 1].PlayerRectangle.Width / 2;
                destPosition.Y = players[owner - 1].PlayerRectangle.Y + players[owner - 1].PlayerRectangle.Height / 2;

                // Unlike MoveStraight, the turn rate here stays at the constructor's 0.033 while
                // homing.
                turnSpeedChangeTime -= deltaTime;
                if (turnSpeedChangeTime <= 0)
                {
                    turnSpeedChangeTime = 20;
                }

                Vector2 toDestination = destPosition - middlePosition;
                float crossZ = -Direction.Y * toDestination.X + Direction.X * toDestination.Y;
                if (crossZ > 0)
                {
                    angle += anglespeed;
                }
                if (crossZ < 0)
                {
                    angle -= anglespeed;
                }
            }
        }

        public void Update()
        {
            // Every timer in this class is decreased by Game1.deltaTime, so their constants share
            // its unit.
            deltaTime = Game1.deltaTime;

            flyTimer -= deltaTime;
            animTimer -= deltaTime;

            // Anim timer
            if (animTimer <= 0)
            {
                animTimer = animationTimerLimit;
                animFrame++;
            }
            if (animFrame > 15)
            {
                animFrame = 0;
            }

            // Once flyTimer runs out it stays at 0. twin_winder shots are then marked clean and
            // reset the owner's combo to 1, and zigzagFan shots start homing; other paths take no
            // action here.
            if (flyTimer < 0)
            {
                flyTimer = 0;
                if (wpnSelect == (int)BasicWeaponUtility.pathType.twin_winder)
                {
                    clean = true;
                    Game1.players[owner - 1].combo = 1;
                }

                if (wpnSelect == (int)BasicWeaponUtility.pathType.zigzagFan)
                {
                    towards = true;
                }
            }

            // Logic for when a player is rage quitting mode
            if (rageTimer > 0)
            {
                rageTimer -= deltaTime;
                if (rageTimer <= 0)
                {
                    rageTimer = 0;
                    rageQuit = false;
                }
                if (rageQuit == true)
                {
                    angle = (float)(Math.Atan2((destPosition.Y - middlePosition.Y), (destPosition.X - middlePosition.X))) - Math.PI / 2;
                }
            }

            // Each live projectile plays the weaponFly sound every 100 units of deltaTime.
            flySoundTimer -= deltaTime;
            if (flySoundTimer<0)
            {
                flySoundTimer = 100;
                Game1.FX.FX["weaponFly"].Play();
            }

            angle = Player.WrapAngle((float)angle);

            // Any other wpnSelect value moves nothing; timers, trail and particles still update.
            switch (wpnSelect)
            {
                case (int)BasicWeaponUtility.pathType.straight:
                    MoveStraight(Game1.players);
                    break;

                case (int)BasicWeaponUtility.pathType.zigzagFan:
                    MoveZigzagFan(Game1.players);
                    break;
                case (int)BasicWeaponUtility.pathType.twin_winder:
                    MoveTwinWinder(Game1.players);
                    break;
                case (int)BasicWeaponUtility.pathType.backpack:
                    MoveBackpack(Game1.players);
                    break;
                case (int)BasicWeaponUtility.pathType.zigzag:
                    MoveZigzag(Game1.players);
                    break;

            }

            // Resyncs the rectangle and centre after whichever Move method ran, since not all of
            // them update both.
            UpdateCollisionRectangle();
            CalculateMiddlePosition();

            allowDirectMovement = true;
            
            prevPositions.Add(Position);

            drawRectangle.X = animFrame * width;

            if (wpnSelect == (int)BasicWeaponUtility.pathType.zigzagFan)
            {
                // zigzagFan shots pass 50 instead of 250 times ParticleLevel to the effect.
                Game1.PE.TimedEffects.Add(new ParticleEffectHolder(middlePosition, 50 * Game1.gameOptions.ParticleLevel, 500, trailColor, 1));
            }
            else
            {
                Game1.PE.TimedEffects.Add(new ParticleEffectHolder(middlePosition, 250 * Game1.gameOptions.ParticleLevel, 500, trailColor, 1));
            }
            // The trim runs after the add, so once full the list holds 29 positions after each
            // Update.
            if (prevPositions.Count() >= 30)
            {
                prevPositions.RemoveAt(0);
            }
        }

    }
}
