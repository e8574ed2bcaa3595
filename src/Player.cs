/*
 * Runs one player-controlled character. On each update it advances millisecond timers, reads
 * keyboard and gamepad input, moves the sprite, and turns a crosshair around the character. It
 * also spawns projectiles, picks an animation state, pushes the collision circle out of blocking
 * tiles and rebuilds the aiming-arc markers. Update is the single entry point and runs these steps
 * in a fixed order, taking the clock, map, sound bank and HUD from static members of Game1.
 * Position is the stored location, and PlayerRectangle, collSphere, middlePosition and
 * crosshairPosition are all recomputed from it, so code that moves the player must refresh them
 * before reading them. SetControls must be called before any Update that handles input, because
 * every key query goes through the GameControls object it stores.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace GolemRumble
{
    /// <summary>
    /// Holds one player's state; playerSel (1 or 2) selects the colours, the gamepad index and
    /// which of the P1/P2 key bindings are read.
    /// </summary>
    class Player
    {
        //reference object
        private Rectangle Screen;

        //player related variables
        public Vector2 Position;
        /// <summary>
        /// Sits crossRadius pixels from middlePosition in the direction crossAngle, and is
        /// recomputed after every input pass.
        /// </summary>
        public Vector2 crosshairPosition;
        /// <summary>
        /// Centre of the sprite box (Position plus half of playerWidth and playerHeight), which is
        /// not the collision circle centre.
        /// </summary>
        public Vector2 middlePosition;
        /// <summary>
        /// Movement intent for the current frame; HandleInput zeroes it before reading input, so
        /// nothing carries over between frames.
        /// </summary>
        private Vector2 movePos = new Vector2();
        /// <summary>
        /// Centre of PlayerRectangle; collSphere is centred here and Update uses it to find the
        /// tile that sets movespeed.
        /// </summary>
        private Vector2 plrRectMiddle = new Vector2();
        private List<bool> Directions = new List<bool>();
        public int score;
        /// <summary>
        /// Starts at 1; a combo of 1 makes every Update tell the HUD to reset this player's combo
        /// display.
        /// </summary>
        public int combo = 1;
        /// <summary>
        /// Snapshot of combo taken at construction and again on every throw.
        /// </summary>
        public int prevCombo = 1;
        /// <summary>
        /// Each mark is worth 20 points in CalculateGoalPoints.
        /// </summary>
        public int goalMarks;
        public Color color = new Color();
        public Color particleColor;

        private Random random = new Random();
        /// <summary>
        /// Static, so it is shared by every Player; it holds the goal index of the last constructed
        /// player, so the next one avoids that goal whenever more than one goal exists.
        /// </summary>
        private static int previousPlayerSpawnPoint = 666;

        /// <summary>
        /// Largest change in radians that one update of stick aiming can make to crossAngle;
        /// keyboard aiming instead moves by keyboardCrosshairTurnSpeed on each frame the key is
        /// held.
        /// </summary>
        private float crosshairTurnSpeed = 0.1f;
        private float keyboardCrosshairTurnSpeed = 0.1f;
        /// <summary>
        /// Radians measured with screen y pointing down, so increasing the angle turns the
        /// crosshair clockwise on screen; the constructor resets it to 0, which points right.
        /// </summary>
        public double crossAngle = Math.PI / 2f;
        private Vector2 aimingDirection = new Vector2(0f, 0f);
        /// <summary>
        /// Edge arrows of the throw arc (or the fan of arrows for weapon 1), which
        /// CalculateThrowingAngle rebuilds every update.
        /// </summary>
        public List<AimingArrow> throwAngle = new List<AimingArrow>();
        /// <summary>
        /// Arrows spaced 0.02 rad apart that fill the arc between the two entries of throwAngle.
        /// </summary>
        public List<AimingArrow> pebblesBetweenThrowAngles = new List<AimingArrow>();
        /// <summary>
        /// Switched between 1 and 0.4 while graceTimer runs, and forced back to 1 when grace ends
        /// or a throw is made.
        /// </summary>
        public float opacity = 1f;

        /// <summary>
        /// A 50x40 foot box that is used for tile collision; the sprite at Position is drawn above
        /// it.
        /// </summary>
        public Rectangle PlayerRectangle;
        public Texture2D playerTexture;
        public Texture2D fallingTexture;
        public int playerWidth = 100;
        public int playerHeight = 150;
        /// <summary>
        /// Milliseconds per animation frame; the victory pose raises it to 60 or 45 for some
        /// characters, and it is never lowered again.
        /// </summary>
        private float maxAnimTimer = 30f;
        public int characterSelected;
        public int selectedCrosshair;
        /// <summary>
        /// Distance in pixels from middlePosition to the crosshair.
        /// </summary>
        public double crossRadius = 300;
        public enum directions { UP, LEFT, DOWN, RIGHT };

        private float movespeed = 5.0f;
        /// <summary>
        /// Stick deflection at or below this magnitude is ignored on each axis.
        /// </summary>
        private float thumbStickDeadZone = 0.1f;
        private Vector2 circleDistance = new Vector2();
        /// <summary>
        /// Owned by this player; UpdateProjectiles removes entries once they are flagged clean.
        /// </summary>
        public List<Projectile> Projectiles = new List<Projectile>();
        /// <summary>
        /// Set on a throw and cleared only once Projectiles is empty, so a new volley can't start
        /// while an earlier one is still in flight.
        /// </summary>
        public bool shoot = false;
        public bool isCarrying = false;
        public bool slotMachineIsRunning = false;
        public bool isWinner = false;
        public bool altAiming = false;
        /// <summary>
        /// Used as a 2D circle (Z stays 0) for tile collision; UpdatePlayerRectangle recentres it
        /// each update.
        /// </summary>
        public BoundingSphere collSphere = new BoundingSphere();

        /// <summary>
        /// Makes the grace-over sound play once each time graceTimer runs out; it is cleared only
        /// while graceTimer is positive.
        /// </summary>
        private bool graceOver = false;

        //timer related variables
        public int wpnSelect = 0;
        /// <summary>
        /// Accumulates milliseconds while isCarrying and pays combo points every 5000 ms.
        /// </summary>
        public float scoreTimer;
        /// <summary>
        /// While this is above zero, HandleInput ignores movement, aiming and shooting; a throw
        /// sets it to 500.
        /// </summary>
        public float stunTimer;
        public float graceTimer = 0;
        /// <summary>
        /// Cooldown after a throw (1000 ms) or after stopping the slot machine (300 ms); shooting
        /// waits until it is clamped back to 0.
        /// </summary>
        public float wpnTimer = 0f;
        private float blinkTimer = 0;
        /// <summary>
        /// Milliseconds left for the current vibration, after which both motor strengths are
        /// zeroed.
        /// </summary>
        private float rumbleTimer = 0f;
        private float ctrlLeftMotor = 0f;
        private float ctrlRightMotor = 0f;

        private float stickAngle;

        /// <summary>
        /// Rows 0-7 are the eight facing directions, 8-15 the same directions for a throw, and
        /// 16-31 and 32 are used by the sequences in HandleAnimationLogic.
        /// </summary>
        public int animState;
        public int animFrame;
        private float animTimer;
        /// <summary>
        /// A one-shot request to advance animTimer this update; HandleInput sets it while the
        /// player moves, and HandleAnimationLogic consumes and clears it.
        /// </summary>
        private bool animIsCounted;

        public int playerSel;

        // time
        private double currTime;
        /// <summary>
        /// Clock of the previous Update, so deltaTime is the number of milliseconds between two
        /// consecutive Update calls.
        /// </summary>
        private double prevTime;
        private double deltaTime;

        //controls related
        private GameControls gameControls;
        private KeyboardState keyb;
        private GamePadState gpad;

        /// <summary>
        /// Sets the colours and sprite size from playerSelect, places the foot box on a randomly
        /// chosen goal tile, and derives the sprite position, centre, crosshair and collision
        /// circle from it.
        /// </summary>
        public Player(int playerSelect, Rectangle screen, GameTime gameTime,int crosshairSel, List<Vector2> Goals, List<List<Tile>> map)
        {
            //load player into
            playerSel = playerSelect;
            Screen = screen;
            selectedCrosshair = crosshairSel;
            wpnSelect = 0;

            //we need a signed number
            int spawnPoint = 0;

            // Players 1 and 2 share the same 90x86 sprite size and differ only in colours; any
            // other value keeps the field defaults.
            switch (playerSel) {
                case 1:
                    animState = 0;
                    playerWidth = 90;
                    playerHeight = 86;
                    color = new Color(70, 222, 244);
                    particleColor = new Color(90, 255, 255);
                    altAiming = false;
                    wpnSelect = 0;
                    break;
                case 2:
                    playerWidth = 90;
                    playerHeight = 86;
                    animState = 0;
                    color = new Color(225, 100, 60);
                    particleColor = new Color(255, 90, 90);
                    wpnSelect = 0;
                    break;
            }

            // Picks again until the index differs from the previous player's goal; the check on
            // Goals.Count stops the loop from running forever when only one goal exists.
            spawnPoint = random.Next(0, Goals.Count());
            while (spawnPoint == previousPlayerSpawnPoint && Goals.Count() > 1) {
                spawnPoint = random.Next(0, Goals.Count());
            }
            previousPlayerSpawnPoint = spawnPoint;

            //position of the player in the map
            PlayerRectangle = new Rectangle((int)map[(int)Goals[spawnPoint].X][(int)Goals[spawnPoint].Y].tileRect.X, (int)map[(int)Goals[spawnPoint].X][(int)Goals[spawnPoint].Y].tileRect. Y, 50, 40);
            plrRectMiddle.X = PlayerRectangle.X + PlayerRectangle.Width/2;
            plrRectMiddle.Y = PlayerRectangle.Y + PlayerRectangle.Height/2;
            collSphere.Center.X = plrRectMiddle.X;
            collSphere.Center.Y = plrRectMiddle.Y;

            //position of the playerSprite
            Position.X = PlayerRectangle.X - (playerWidth-50)/2;
            Position.Y = PlayerRectangle.Y - (playerHeight-50);

            // deltatimes
            currTime = gameTime.TotalGameTime.TotalMilliseconds;
            prevTime = currTime;
            deltaTime = 0;

            //calculates the center of the character. needed for crosshair parent
            middlePosition.X = Position.X+playerWidth/2;
            middlePosition.Y = Position.Y+playerHeight/2;

            // Starting point only; the first Update moves the crosshair to crossRadius in
            // direction crossAngle (0, which points right).
            crosshairPosition = middlePosition;

            crossRadius = 300;
            shoot = false;
            crossAngle = 0;
            prevCombo = combo;

            // Replaces the earlier centre with middlePosition; UpdatePlayerRectangle later moves
            // it back to the foot-box centre and sets the radius to half the box height, which is
            // 20.
            collSphere.Radius = 15;
            collSphere.Center.X = middlePosition.X;
            collSphere.Center.Y = middlePosition.Y;
            collSphere.Center.Z = 0f;
        }

        /// <summary>
        /// Must be called before input is handled, because HandleInput and HandleStickAngle query
        /// keys through this object.
        /// </summary>
        public void SetControls(GameControls newGameControls)
        {
            gameControls = newGameControls;
        }

        /// <summary>
        /// Rebuilds the aiming markers from the aim direction θ = atan2(crosshair − middle). For
        /// weapons 0, 2, 4 and 5, the arrows are θ−180°+20° and θ−20°, and adding the later 90°
        /// gives θ−70° and θ+70°, a 140° arc centred on θ. For weapon 3 there is a single arrow at
        /// θ, and for weapon 1 there are five arrows 30° apart at θ+60°, θ+30°, θ, θ−30° and θ−60°.
        /// </summary>
        public void CalculateThrowingAngle() {
            throwAngle.Clear();
            pebblesBetweenThrowAngles.Clear();

            // Recreate throwangle array
            switch (wpnSelect)
            {
                //projectile amount
                case 0:
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - (float)Math.PI + MathHelper.ToRadians(20f), color));
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(20f), color));
                    break;
                case 3:
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(90f), color));
                    break;
                case 1:
                    //DISCS!!! 
                    for (int i = 0; i < 5; i++)
                    {
                        // For i = 0..4 this gives θ−30° … θ−150°, which becomes θ+60° … θ−60°
                        // after the 90° shift below.
                        throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(30f) - (i * MathHelper.ToRadians(30f)), color));
                    }
                    break;
                case 2:
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - (float)Math.PI + MathHelper.ToRadians(20f), color));
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(20f), color));
                    break;
                case 4:
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - (float)Math.PI + MathHelper.ToRadians(20f), color));
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(20f), color));
                    break;
                case 5:
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - (float)Math.PI + MathHelper.ToRadians(20f), color));
                    throwAngle.Add(new AimingArrow((float)Math.Atan2(crosshairPosition.Y - middlePosition.Y, crosshairPosition.X - middlePosition.X) - MathHelper.ToRadians(20f), color));
                    break;
            }

            // Shifts every arrow by 90° and then folds it into [0, 2π] with one correction; one
            // correction is enough because the raw angles stay within (−2π, 2π). For example, θ =
            // 0 gives −70° → 290° (5.06 rad) and 70° (1.22 rad).
            for (int i = 0; i < throwAngle.Count(); i++) {
                throwAngle[i].angle += (float)Math.PI / 2f;
                if (throwAngle[i].angle < 0f) {
                    throwAngle[i].angle += 2 * MathHelper.Pi;
                }
                if (throwAngle[i].angle > 2 * MathHelper.Pi) {
                    throwAngle[i].angle -= 2 * MathHelper.Pi;
                }
            }

            // Only the two-arrow weapons get pebbles; they step from throwAngle[0] to
            // throwAngle[1] in increments of 0.02 rad, so a 140° arc (2.44 rad) yields about 122
            // pebbles.
            if (wpnSelect != 1 && wpnSelect != 3)
            {
                AimingArrow tempArrow;
                float i = throwAngle[0].angle;
                // When the first arrow's angle is smaller, the arc does not cross zero and can be
                // filled with a plain ascending loop.
                if (i < throwAngle[1].angle)
                {
                    for (; i < throwAngle[1].angle; i += 0.02f)
                    {
                        tempArrow = new AimingArrow(i, color);
                        pebblesBetweenThrowAngles.Add(tempArrow);
                    }
                }
                else
                {
                    //the arc passes 2*PI, so wrap around
                    while (i > throwAngle[1].angle)
                    {
                        // Past 2π, the stored pebble angle is reduced by a full turn so that every
                        // pebble stays in [0, 2π]. In the θ = 0 example, the loop fills 5.06 →
                        // 6.28 and then continues as 0 → 1.22.
                        tempArrow = new AimingArrow(i, color);
                        if (i > 2 * MathHelper.Pi) {
                            tempArrow.angle = i - 2 * MathHelper.Pi;
                        }
                        pebblesBetweenThrowAngles.Add(tempArrow);
                        i += 0.02f;
                        // Stops once the unwrapped angle has gone one full turn past the second
                        // arrow, which is the wrapped equivalent of reaching throwAngle[1].
                        if (i - 2 * MathHelper.Pi > throwAngle[1].angle) {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores a vibration for timeInMilliseconds; Update counts the timer down and
        /// HandleRumbling applies the motor strengths on every update until then.
        /// </summary>
        public void SetControllerRumble(float timeInMilliseconds, float leftMotor, float rightMotor) {
            rumbleTimer = timeInMilliseconds;
            ctrlLeftMotor = leftMotor;
            ctrlRightMotor = rightMotor;
        }

        /// <summary>
        /// Sends the current motor strengths to this player's pad on every update, so the zeroed
        /// motors after a timeout also stop the vibration; a playerSel other than 1 or 2 leaves the
        /// default index, PlayerIndex.One.
        /// </summary>
        private void HandleRumbling() {
            PlayerIndex playerIndex = new PlayerIndex();
            switch (playerSel) {
                case 1:
                    playerIndex = PlayerIndex.One;
                    break;
                case 2:
                    playerIndex = PlayerIndex.Two;
                    break;
            }
            GamePad.SetVibration(playerIndex, ctrlLeftMotor, ctrlRightMotor);
        }

        /// <summary>
        /// Adds or removes whole turns until the angle lies in [−π, π]; for example 4 becomes 4 −
        /// 2π ≈ −2.28.
        /// </summary>
        public static float WrapAngle(float radians) {
            while (radians < -(float)Math.PI) {
                radians += (float)Math.PI * 2;
            }
            while (radians > (float)Math.PI) {
                radians -= (float)Math.PI * 2;
            }
            return radians;
        }

        public void CalculateCrossAngle()
		{
            if (crosshairPosition.Y >= middlePosition.Y && crosshairPosition.X <= middlePosition.X)
            { //1. quadrant

            }
            else if (crosshairPosition.Y < middlePosition.Y && crosshairPosition.X <= middlePosition.X)
            { //4. quadrant

            }
            else if (crosshairPosition.Y < middlePosition.Y && crosshairPosition.X > middlePosition.X)
            { //3. quadrant

            }
            else if (crosshairPosition.Y >= middlePosition.Y)
            { //2. quadrant
                float adjacent = crosshairPosition.X - middlePosition.X;
            }
        }
        /// <summary>
        /// Adds 20 points for each goal mark on every call, so three marks add 60.
        /// </summary>
        public void CalculateGoalPoints() {
            score += goalMarks * 20;
        }
        /// <summary>
        /// A combo of 1 or less adds nothing.
        /// </summary>
        public void CalculateComboPoints() {
            if (combo > 1) {
                score += combo*5;   // Adds 10 points for 2 combo and 15 points for 3 combo. 
            }
        }
        /// <summary>
        /// Derives the foot box from Position with the same offsets the constructor used (with a
        /// 90x86 sprite, +20 on X and +36 on Y), then recentres collSphere on the box and sets its
        /// radius to half the box height.
        /// </summary>
        public void UpdatePlayerRectangle()
        {
            PlayerRectangle.X = (int)(Position.X) + (playerWidth - 50)/2;
            PlayerRectangle.Y = (int)(Position.Y) + (playerHeight - 50);
            plrRectMiddle.X = PlayerRectangle.X + PlayerRectangle.Width / 2;
            plrRectMiddle.Y = PlayerRectangle.Y + PlayerRectangle.Height / 2;
            collSphere.Center.X = plrRectMiddle.X;
            collSphere.Center.Y = plrRectMiddle.Y;
            collSphere.Radius = (PlayerRectangle.Height)/2;
        }
        /// <summary>
        /// Uses Position and the sprite size only, so it must be called again after any change to
        /// Position before middlePosition is read.
        /// </summary>
        public void CalculateMiddlePosition()
        {
            middlePosition.X = Position.X + (playerWidth) / 2;
            middlePosition.Y = Position.Y + (playerHeight) / 2;
        }

        /// <summary>
        /// Folds the circle into one quadrant of the rectangle using absolute centre offsets. The
        /// circle is rejected if it lies farther away than half the rectangle plus the radius on
        /// either axis, and accepted if its centre lies within the rectangle's half-extent on
        /// either axis. Otherwise it is tested by the squared distance to the nearest corner.
        /// Example: a 64x64 rectangle centred at (32,32) and a circle at (70,70) with radius 20
        /// give offsets of 38 and 38, a corner distance of 6²+6² = 72 ≤ 400, and so an
        /// intersection.
        /// </summary>
        private bool doesThisCircleIntersectThisRectangle(BoundingSphere circle, Rectangle rect)
        {
            circleDistance.X = Math.Abs(circle.Center.X - rect.Center.X);
            circleDistance.Y = Math.Abs(circle.Center.Y - rect.Center.Y);

            if (circleDistance.X > (rect.Width / 2 + circle.Radius)) { return false; }
            if (circleDistance.Y > (rect.Height / 2 + circle.Radius)) { return false; }

            // Once both distance limits have passed, a centre within the half-width means the
            // circle overlaps a side of the rectangle rather than a corner.
            if (circleDistance.X <= (rect.Width / 2)) { return true; }
            if (circleDistance.Y <= (rect.Height / 2)) { return true; }

            float cornerDistance_sq = (circleDistance.X - rect.Width / 2) * (circleDistance.X - rect.Width / 2) +
                (circleDistance.Y - rect.Height / 2) * (circleDistance.Y - rect.Height / 2);

            return (cornerDistance_sq <= circle.Radius * circle.Radius);
        }

        /// <summary>
        /// Checks the 3x3 block of tiles around the tile under the circle centre. For each blocking
        /// tile (type 1 or 2) that the circle overlaps, it moves Position in steps of 0.01 px,
        /// directly away from that tile's centre, until the overlap ends.
        /// </summary>
        private void CircleCollisionMethod(List<List<Tile>> map)
        {
            for (int mapLocX = -1; mapLocX < 2; mapLocX++)
            {
                for (int mapLocY = -1; mapLocY < 2; mapLocY++)
                {
                    //player update
                    UpdatePlayerRectangle();
                    //calculate map tile where player is
                    int mapLocationX = mapLocX + (int)Math.Floor(collSphere.Center.X / Tile.tileWidth);
                    int mapLocationY = mapLocY + (int)Math.Floor(collSphere.Center.Y / Tile.tileHeight);
                    //must be on map to cause collision
                    if (mapLocationX >= 0 && mapLocationX < map.Count() && mapLocationY >= 0 && mapLocationY < map[mapLocationX].Count())
                    {
                        //board
                        if (map[mapLocationX][mapLocationY].tileType == 1 || map[mapLocationX][mapLocationY].tileType == 2)
                        {
                            if (doesThisCircleIntersectThisRectangle(collSphere, map[mapLocationX][mapLocationY].tileRect)) {
                                //player is colliding made circle forward towards the opposite direcion of colliding rectangle's middle point
                                //should take the angle indipendent of run time = the speed remains always same.

                                bool collHappen = true;
                                // The direction is recomputed after every step, so the push
                                // follows the circle round a corner; a 3 px overlap takes about
                                // 300 iterations.
                                while(collHappen) {
                                    Vector2 collAngle = new Vector2();
                                    collAngle.X = collSphere.Center.X - map[mapLocationX][mapLocationY].tileRect.Center.X;
                                    collAngle.Y = collSphere.Center.Y - map[mapLocationX][mapLocationY].tileRect.Center.Y;
                                    collAngle.Normalize();
                                    Position += collAngle*0.01f;
                                    // Both derived positions must be refreshed here, because the
                                    // loop condition reads collSphere, which is only rebuilt from
                                    // Position by these calls.
                                    CalculateMiddlePosition();
                                    UpdatePlayerRectangle();
                                    collHappen = doesThisCircleIntersectThisRectangle(collSphere, map[mapLocationX][mapLocationY].tileRect);
                                }

                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Turns the crosshair angle toward the stick direction by at most crosshairTurnSpeed per
        /// call, using the right stick normally and the left stick when altAiming is set, and then
        /// applies keyboard rotation for this player's keys. The angle is passed by reference and
        /// written back by HandleInput.
        /// </summary>
        private void HandleStickAngle(GamePadState gpad, ref double angle, int playerInd)
        {
            //Radians to degrees
            //360/ (2 * Math.PI) = 57.29578

            //begin and end point of X = 0 from left to right 
            double beginAngle = 0;
            double middleAngle = (Math.PI);


            GamePadThumbSticks ThumbSticks = gpad.ThumbSticks;
            if (!altAiming) {
                if ((ThumbSticks.Right.X >= thumbStickDeadZone) || (ThumbSticks.Right.X <= -thumbStickDeadZone) || (ThumbSticks.Right.Y >= thumbStickDeadZone) || (ThumbSticks.Right.Y <= -thumbStickDeadZone)) {
                    // Stick Y is negated because the stick reports up as positive while screen y
                    // grows downward, so the result matches crossAngle's convention; it is then
                    // folded into [0, 2π).
                    stickAngle = (float)Math.Atan2(-gpad.ThumbSticks.Right.Y, gpad.ThumbSticks.Right.X);
                    if (stickAngle > 2 * Math.PI) {
                        stickAngle -= (float)(Math.PI * 2);
                    }
                    if (stickAngle < 0) {
                        stickAngle += (float)(Math.PI * 2);
                    }
                    // Wrapping the difference picks the shorter direction. Example: an angle of
                    // −3.0 and a stick at 3.1 give a raw difference of 6.1, which wraps to −0.18
                    // and clamps to −0.1, so the angle becomes −3.1 by passing through the left
                    // side rather than turning almost a full circle.
                    float dr = WrapAngle(stickAngle - (float)angle);
                    dr = MathHelper.Clamp(dr, -crosshairTurnSpeed, crosshairTurnSpeed);
                    angle = WrapAngle((float)angle + dr);
                }
            }
            if (altAiming) {
                if ((ThumbSticks.Left.X >= thumbStickDeadZone) || (ThumbSticks.Left.X <= -thumbStickDeadZone) || (ThumbSticks.Left.Y >= thumbStickDeadZone) || (ThumbSticks.Left.Y <= -thumbStickDeadZone)) {
                    stickAngle = (float)Math.Atan2(-gpad.ThumbSticks.Left.Y, gpad.ThumbSticks.Left.X);
                    if (stickAngle > 2 * Math.PI) {
                        stickAngle -= (float)(Math.PI * 2);
                    }
                    if (stickAngle < 0) {
                        stickAngle += (float)(Math.PI * 2);
                    }
                    float dr = WrapAngle(stickAngle - (float)angle);
                    dr = MathHelper.Clamp(dr, -crosshairTurnSpeed, crosshairTurnSpeed);
                    angle = WrapAngle((float)angle + dr);
                }
            }
            bool keyboardUp = false;
            bool keyboardDown = false;
            if ((gameControls.KeyDown((int)GameOptions.playerControls.P1CHLEFT) && playerSel == 1) || (gameControls.KeyDown((int)GameOptions.playerControls.P2CHLEFT) && playerSel == 2)) {
                keyboardUp = true;
            }
            if ((gameControls.KeyDown((int)GameOptions.playerControls.P1CHRIGHT) && playerSel == 1) || (gameControls.KeyDown((int)GameOptions.playerControls.P2CHRIGHT) && playerSel == 2)) {
                keyboardDown = true;
            }
            if (keyboardUp)
            {
                // Inside this block keyboardUp is true, so this test always passes and each held
                // frame subtracts 0.1 rad, turning the crosshair counter-clockwise on screen.
                if (angle < middleAngle || keyboardUp) {
                    angle -= keyboardCrosshairTurnSpeed;
                }
                else {
                    angle += keyboardCrosshairTurnSpeed;
                }
            }
            if (keyboardDown)
            {
                // Likewise keyboardDown is true here, so each held frame adds 0.1 rad; keyboard
                // turns are not wrapped, so the angle can leave [−π, π] until the next stick turn
                // wraps it.
                if (angle > middleAngle || keyboardDown) {
                    angle += keyboardCrosshairTurnSpeed;
                } else if (angle >= beginAngle && angle < middleAngle) {
                    angle -= keyboardCrosshairTurnSpeed;
                }
            }
        }

        private void HandleAnimationLogic(double victoryPoseTimer)
        {
            // While the victory pose timer is at or below 5000, the pose is forced. State 32 loops
            // when isWinner is set; otherwise state 16 plays and holds on frame 15. The frame
            // length depends on characterSelected.
            if (victoryPoseTimer <= 5000f) {
                if (characterSelected == 0) {
                    maxAnimTimer = 60f;
                }
                if (characterSelected == 2) {
                    maxAnimTimer = 45f;
                }
                if (isWinner) {
                    animState = 32;
                } else {
                    animState = 16;
                }
            }

            // Non-walking states advance on every update, while walking states 0-7 advance only on
            // updates with movement input, so the walk cycle pauses while the player stands still.
            if (animState > 7) {
                animIsCounted = true;
            }

            if (animIsCounted) {
                animIsCounted = false;
                // The timer counts milliseconds and drops any remainder when a frame advances;
                // with maxAnimTimer at 30 and updates 16.7 ms apart, the frame advances every
                // second update.
                animTimer += (float)deltaTime;
            }
            if (animTimer > maxAnimTimer) {
                animTimer = 0;
                animFrame += 1;
            }

            if (victoryPoseTimer > 5000f) {
                // A finished throw (states 8-15) goes back to the matching walking direction at
                // frame 0.
                if (animState < 16 && animState > 7 && animFrame >= 15) {
                    animState -= 8;
                    animFrame = 0;
                }
                // States 16-23 hold their last frame until stunTimer falls to 400 ms or less, then
                // move on to states 24-31 (for example, state 18 with 350 ms left becomes 26).
                if (animState >= 16 && animState <= 23 && animFrame >= 15 && stunTimer <= 400f) {
                    animState += 8;
                    animFrame = 0;
                } else if (animState >= 16 && animState <= 23 && animFrame >= 15) {
                    animFrame = 15;
                }

                // Finishing states 24-31 returns to the walking direction 24 rows earlier.
                if (animState >= 24 && animState <= 31 && animFrame >= 15) {
                    animState -= 24;
                    animFrame = 0;
                }
                // Any remaining state that reaches frame 15 restarts at frame 0 once stun is over,
                // which makes the walk cycle loop.
                if (animFrame >= 15 && stunTimer <= 0f) {
                    animFrame = 0;
                }
            } else {
                if (animFrame >= 15) {
                    if (isWinner) {
                        animFrame = 0;
                    } else {
                        animFrame = 15;
                    }
                }
            }
        }

        /// <summary>
        /// Reads this player's pad and keys between gameControls.Begin and End and applies
        /// movement. It then re-aims the crosshair and handles the shoot button, which either
        /// throws the selected weapon or stops a running slot machine.
        /// </summary>
        private void HandleInput(List<List<Tile>> Map, ContentManager Content, Audio FX, HudPainter hudPainter)
        {
            keyb = Keyboard.GetState();
            movePos.X = 0;
            movePos.Y = 0;
            
            CalculateMiddlePosition();

            gameControls.Begin(deltaTime);

            //adjusts the angle
            double tempAngle = crossAngle;

            // An exact comparison works because Update clamps a negative stunTimer to 0 before
            // calling here, so controls resume on the first update after the stun expires.
            if (stunTimer == 0) { //No controls during STUN

                switch (playerSel) {
                    case 1:
                        gpad = GamePad.GetState(PlayerIndex.One);
                        break;
                    case 2:
                        gpad = GamePad.GetState(PlayerIndex.Two);
                        break;

                }
                bool isMovingUp = false;
                bool isMovingLeft = false;
                bool isMovingDown = false;
                bool isMovingRight = false;
                bool shootNormal = false;
                bool shootCenter = false;

                // The start countdown blocks movement and shooting, but stick aiming further down
                // still runs.
                if (!Game1.beginCountdownStillOn) {
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1UP) && playerSel == 1) || gpad.DPad.Up == ButtonState.Pressed || (gameControls.KeyDown((int)GameOptions.playerControls.P2UP) && playerSel == 2)) {
                        isMovingUp = true;
                    }
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1LEFT) && playerSel == 1) || gpad.DPad.Left == ButtonState.Pressed || (gameControls.KeyDown((int)GameOptions.playerControls.P2LEFT) && playerSel == 2)) {
                        isMovingLeft = true;
                    }
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1DOWN) && playerSel == 1) || gpad.DPad.Down == ButtonState.Pressed || (gameControls.KeyDown((int)GameOptions.playerControls.P2DOWN) && playerSel == 2)) {
                        isMovingDown = true;
                    }
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1RIGHT) && playerSel == 1) || gpad.DPad.Right == ButtonState.Pressed || (gameControls.KeyDown((int)GameOptions.playerControls.P2RIGHT) && playerSel == 2)) {
                        isMovingRight = true;
                    }
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1SLEFT) && playerSel == 1) || (gameControls.KeyDown((int)GameOptions.playerControls.P2SLEFT) && playerSel == 2)) {
                        shootNormal = true;
                    }
                    if ((gameControls.KeyDown((int)GameOptions.playerControls.P1SRIGHT) && playerSel == 1) || (gameControls.KeyDown((int)GameOptions.playerControls.P2SRIGHT) && playerSel == 2)) {
                        shootCenter = true;
                    }

                    // A left stick pushed up reports positive Y, which moves the player toward
                    // smaller screen y.
                    if (isMovingUp || gpad.ThumbSticks.Left.Y > thumbStickDeadZone)
                    {
                        movePos.Y -= movespeed;
                        animState = 4;
                        animIsCounted = true;

                    }
                    if (isMovingLeft || gpad.ThumbSticks.Left.X < -thumbStickDeadZone) {
                        movePos.X -= movespeed;
                        animState = 2;
                        animIsCounted = true;
                    }
                    if (isMovingDown || gpad.ThumbSticks.Left.Y < -thumbStickDeadZone) {
                        movePos.Y += movespeed;
                        animState = 0;
                        animIsCounted = true;
                    }
                    if (isMovingRight || gpad.ThumbSticks.Left.X > thumbStickDeadZone) {
                        movePos.X += movespeed;
                        animState = 6;
                        animIsCounted = true;
                    }

                    // The diagonal checks run after the single-axis ones, so a diagonal facing
                    // overrides the last single-direction state set above.
                    if ((isMovingUp || gpad.ThumbSticks.Left.Y > thumbStickDeadZone) && (isMovingLeft || gpad.ThumbSticks.Left.X < -thumbStickDeadZone)) {    //UL
                        animState = 3;
                        animIsCounted = true;
                    }

                    if ((isMovingLeft || gpad.ThumbSticks.Left.X < -thumbStickDeadZone) && (isMovingDown || gpad.ThumbSticks.Left.Y < -thumbStickDeadZone)) {   //DL
                        animState = 1;
                        animIsCounted = true;
                    }

                    if ((isMovingDown || gpad.ThumbSticks.Left.Y < -thumbStickDeadZone) && (isMovingRight || gpad.ThumbSticks.Left.X > thumbStickDeadZone)) {  //DR
                        animState = 7;
                        animIsCounted = true;
                    }

                    if ((isMovingRight || gpad.ThumbSticks.Left.X > thumbStickDeadZone) && (isMovingUp || gpad.ThumbSticks.Left.Y > thumbStickDeadZone)) {    //UR
                        animState = 5;
                        animIsCounted = true;
                    }

                    // Normalising and then scaling by movespeed gives diagonals the same speed as
                    // straight moves: up plus right is (5,−5), which becomes (0.707,−0.707) and
                    // then about (3.54,−3.54), a length of 5. Opposite keys cancel to zero and are
                    // skipped.
                    if (movePos.X != 0 || movePos.Y != 0) {
                        movePos.Normalize();
                    }

                    Position += movePos * movespeed;
                }
                HandleStickAngle(gpad, ref tempAngle, playerSel);

                // The crosshair is recomputed from the freshly moved middle position, so it
                // follows the player within the same frame.
                crossAngle = tempAngle;   //Updates the crosshair position with the controller angle

                CalculateMiddlePosition();

                crosshairPosition.X = middlePosition.X + (float)((crossRadius) * Math.Cos(crossAngle));
                crosshairPosition.Y = middlePosition.Y + (float)((crossRadius) * Math.Sin(crossAngle));


                // A trigger counts as pressed above half travel; the right trigger or the
                // centre-shoot key also marks the throw as throwingCarrying below.
                if (gpad.Triggers.Right > 0.5 || gpad.Triggers.Left > 0.5 || shootNormal || shootCenter) {    //Shooting

                    // While the slot machine runs, the shoot and cooldown gates are bypassed so
                    // that a press always stops the machine.
                    if (!shoot || slotMachineIsRunning) {
                        if (wpnTimer == 0 || slotMachineIsRunning) { //No shooting during the wpnTimer
                            if (!Game1.beginCountdownStillOn) { //No shooting at start countdown

                                //Position when end projectile is generated
                                int playerMapLocX = (int)Math.Floor(middlePosition.X / Tile.tileWidth);
                                int playerMapLocY = (int)Math.Floor(middlePosition.Y / Tile.tileHeight);

                                // The tile under the sprite centre must be on the map; off the
                                // map, a press does nothing.
                                if (playerMapLocX >= 0 && playerMapLocX < Map.Count() && playerMapLocY >= 0 && playerMapLocY < Map[playerMapLocX].Count()) {
                                    // Throwing is refused while standing over a type 1 tile; with
                                    // the slot machine idle, such a press has no effect.
                                    if (!slotMachineIsRunning && Map[playerMapLocX][playerMapLocY].tileType != 1) {

                                        bool throwingCarrying = false;

                                        if ((gpad.Triggers.Right > 0.5) || shootCenter) {   //RIGHT TRIGGER
                                            throwingCarrying = true;
                                        }

                                        SelectThrowSound(FX);
                                        shoot = true;
                                        // Together with shoot, this allows one volley at a time,
                                        // and it adds a 1000 ms gap before the next throw.
                                        wpnTimer = 1000;

                                        //Generates a projectile FROM this location
                                        Vector2 projLoc = middlePosition;

                                        // Weapon 1 creates five projectiles and passes each one
                                        // its index 0-4.
                                        if (wpnSelect == 1) {   //DisrArrows
                                            for (int i = 0; i < 5; i++) {
                                                Projectiles.Add(new Projectile(Content, projLoc, crosshairPosition, wpnSelect, Game1.GlobalTime, playerSel, throwingCarrying, i, particleColor));
                                            }
                                        } else if (wpnSelect == 2) {   //Baseball
                                            // Weapon 2 always creates two projectiles, one with
                                            // the carrying flag set and one without, whatever was
                                            // pressed.
                                            Projectiles.Add(new Projectile(Content, projLoc, crosshairPosition, wpnSelect, Game1.GlobalTime, playerSel, false, 0, particleColor));
                                            Projectiles.Add(new Projectile(Content, projLoc, crosshairPosition, wpnSelect, Game1.GlobalTime, playerSel, true, 0, particleColor));

                                        } else {
                                            Projectiles.Add(new Projectile(Content, projLoc, crosshairPosition, wpnSelect, Game1.GlobalTime, playerSel, throwingCarrying, 0, particleColor));
                                        }

                                        // Restarts the throw animation in rows 8-15 and sets a 500
                                        // ms stun, so movement and aiming freeze until the throw
                                        // animation has had time to play.
                                        animFrame = 0;
                                        if (animState < 8) {
                                            animState += 8;
                                        }
                                        stunTimer = 500;
                                        opacity = 1f;
                                        prevCombo = combo;

                                    } else if (slotMachineIsRunning) {
                                        slotMachineIsRunning = false;
                                        // The HUD decides the new weapon; the 300 ms cooldown
                                        // keeps the same press from also throwing it.
                                        wpnSelect = hudPainter.StopSlotMachine(playerSel);
                                        wpnTimer = 300;
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
            // Called even while stunned, so every Begin is paired with an End.
            gameControls.End();
        }

        /// <summary>
        /// Iterates backwards so that RemoveAt does not shift elements that have not been visited
        /// yet.
        /// </summary>
        private void UpdateProjectiles() {
            for (int i = Projectiles.Count() - 1; i >= 0; i--) {
                Projectiles[i].Update();

                // Written as a negated range test so that a NaN angle, which fails both
                // comparisons, is also flagged for removal along with any value beyond ±5000.
                if (!(Projectiles[i].angle >= -5000 && Projectiles[i].angle <= 5000)) {
                    Projectiles[i].clean = true;
                }

                if (Projectiles[i].clean) {
                    Projectiles.RemoveAt(i);
                }
            }

            // Clearing shoot here is the only thing that allows the next throw once wpnTimer is
            // also at 0.
            if (Projectiles.Count() == 0) {
                shoot = false;
            }
        }

       

        /// <summary>
        /// Runs the per-frame pipeline: weapon index wrap, timing, timers, scoring, grace and
        /// blink, terrain speed, input, derived positions, animation, collision, aiming arc and
        /// projectiles. Input is read only after the timers have been clamped, so its equality
        /// checks against 0 hold.
        /// </summary>
        public void Update(ContentManager Content)
        {

            // Wraps the weapon index so that stepping past either end cycles: above
            // maxWeaponSelect goes to 0, and below 0 goes to maxWeaponSelect.
            if (wpnSelect > Projectile.maxWeaponSelect)
            {
                wpnSelect = 0;
            }
            if (wpnSelect < 0)
            {
                wpnSelect = Projectile.maxWeaponSelect;
            }
            // The clock comes from Game1.GlobalTime, not from the GameTime the constructor was
            // given; deltaTime is in milliseconds, about 16.7 at 60 updates per second.
            currTime = Game1.GlobalTime.TotalGameTime.TotalMilliseconds;
            deltaTime = currTime - prevTime;
            prevTime = currTime;

            //stun timer
            stunTimer -= (float)deltaTime;

            //grace timer
            if (graceTimer > 0) {
                graceOver = false;
            }
            // The timers are decremented here and clamped at zero further down; between those
            // steps they may be negative.
            graceTimer -= (float)deltaTime;

            //weapon switching timer
            wpnTimer -= (float)deltaTime;

            //timer for blinking effect after grace over
            blinkTimer -= (float)deltaTime;

            //timer for controller rumble
            rumbleTimer -= (float)deltaTime;
            if (rumbleTimer <= 0) {
                ctrlLeftMotor = 0f;
                ctrlRightMotor = 0f;
                rumbleTimer = 0f;
            }
            // Called on every update so that the zeroed motors are sent to the pad as soon as the
            // rumble time has run out.
            HandleRumbling();

            //Score timer (adds score over time)
            if (isCarrying) {
                scoreTimer += (float)deltaTime;

                // With ScoreLimitOn off, scoreTimer keeps growing and nothing is paid; otherwise a
                // combo of 3 pays 3 points every 5000 ms.
                if (scoreTimer > 5000 && Game1.gameOptions.ScoreLimitOn) { //5s per point (* combo)
                    Game1.hudPainter.PlayerGotPoints(playerSel, combo);

                    score += combo;
                    scoreTimer = 0f;
                }
            }
            if (stunTimer < 0) {
                stunTimer = 0;
            }

            if (graceTimer < 0) {
                graceTimer = 0;
                opacity = 1f;
                // The sound plays on the single update where the timer crosses zero after a
                // positive period.
                if (!graceOver) {
                    graceOver = true;
                    Game1.FX.FX["golemGraceOver"].Play();
                }


            }
            // Reloading at 100 makes the check below true only on the update right after a reload,
            // so opacity flips between 1 and 0.4 about every 100 ms while graceTimer is positive.
            if (blinkTimer < 0) {
                blinkTimer = 100;
            }

            if (combo == 1) {
                Game1.hudPainter.ResetPlayerCombo(playerSel);
            }

            if (blinkTimer == 100 && graceTimer > 0) {
                if (opacity == 1f) {
                    opacity = 0.4f;
                } else {
                    opacity = 1f;
                }
            }

            

            // Must happen before HandleInput, which only allows shooting when wpnTimer is exactly
            // 0.
            if (wpnTimer < 0)
            {
                wpnTimer = 0;
            }

            int playerMapLocX = (int)Math.Floor(plrRectMiddle.X / Tile.tileWidth);
            int playerMapLocY = (int)Math.Floor(plrRectMiddle.Y / Tile.tileHeight);

            // Type 13 tiles slow movement to 3; off the map, the previous speed is kept.
            if (playerMapLocX >= 0 && playerMapLocX < Game1.map.Count() && playerMapLocY >= 0 && playerMapLocY < Game1.map[playerMapLocX].Count()) {
                if (Game1.map[playerMapLocX][playerMapLocY].tileType == 13) {
                    movespeed = 3f;
                } else {
                    movespeed = 5f;
                }
            }

            // Input is skipped while victoryPoseTimer is at or below 5000, which freezes the
            // player during the victory pose.
            if (Game1.victoryPoseTimer > 5000) {
                HandleInput(Game1.map, Content, Game1.FX, Game1.hudPainter);
            }

            // These are re-derived even when input was skipped, so the foot box, centre and
            // crosshair always match Position before animation and collision run.
            UpdatePlayerRectangle();
            middlePosition.X = Position.X + (playerWidth) / 2;
            middlePosition.Y = Position.Y + (playerHeight) / 2;

            crosshairPosition.X = middlePosition.X + (float)((crossRadius) * Math.Cos(crossAngle));
            crosshairPosition.Y = middlePosition.Y + (float)((crossRadius) * Math.Sin(crossAngle));
            
            HandleAnimationLogic(Game1.victoryPoseTimer);
            // Collision runs after input and may push Position out of blocking tiles; the aiming
            // arc below is then built from the centre after that push.
            CircleCollisionMethod(Game1.map);

            CalculateThrowingAngle();

            UpdateProjectiles();

        }

        /// <summary>
        /// Plays the launch sound for weapons 0-8 by key in the FX table; any other index plays
        /// nothing.
        /// </summary>
        private void SelectThrowSound(Audio FX) {
            switch (wpnSelect)
            {
                case 0:
                    FX.FX["weaponBoomerang"].Play();
                    break;
                case 1:
                    FX.FX["weaponDisc"].Play();
                    break;
                case 2:
                    FX.FX["weaponBaseball"].Play();
                    break;
                case 3:
                    FX.FX["weaponScatter"].Play();
                    break;
                case 4:
                    FX.FX["weaponDouble"].Play();
                    break;
                case 5:
                    FX.FX["weaponYoYo"].Play();
                    break;
                case 6:
                    FX.FX["weaponSuperball"].Play();
                    break;
                case 7:
                    FX.FX["weaponTrailBoomerang"].Play();
                    break;
                case 8:
                    FX.FX["weaponMegarang"].Play();
                    break;
            } 
        }
    }
}
