/*
 * Models one timed particle that moves, fades and can switch its motion mode while alive. Each
 * constructor centres the texture on the given start point and keeps the starting lifetime; Update
 * is then called repeatedly with the elapsed time. Each call counts the lifetime down, sets
 * opacity to the fraction of lifetime left, and moves the particle according to fxSelect. When a
 * positive typeCounter runs out, fxSelect is replaced by fxselect2, so one particle can start with
 * one motion and continue with another. particleRect follows Position after every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace GolemRumble
{
    class Particle
    {
        /// <summary>
        /// Variables used for particle physics.
        /// </summary>
        public Vector2 Position;
        public Vector2 middlePosition;
        public Vector2 origin;
        /// <summary>
        /// Step added to Position on every update in modes 0 and 1; it is not scaled by elapsed
        /// time.
        /// </summary>
        Vector2 movePosition;
        public Texture2D particleTex;
        public Rectangle particleRect;
        public double lifeTime;
        /// <summary>
        /// Countdown before fxSelect switches to fxselect2; zero or less means no switch ever
        /// happens.
        /// </summary>
        public double typeCounter;
        /// <summary>
        /// Kept so opacity can be computed as the remaining share of the original lifetime.
        /// </summary>
        double startLifeTime;
        public float angle;
        public float opacity;
        public int fxSelect;
        public int fxselect2;
        public int particleWidth;
        public int particleHeight;
        public Color color;
        public bool flagParticle;
        public bool goalParticle;
        public Vector2 flightVector;
        public Vector2 flightTarget;
        public int scoreType;
        /// <summary>
        /// NONE is 0, CORE 1, COMBO 2 and SCORE 3; the scoreType field stores such a value as a
        /// plain int.
        /// </summary>
        public enum scoreTypes { NONE = 0, CORE, COMBO, SCORE, }
        /// <summary>
        /// Different constructors for different purposes, depending on the particle type itself.
        /// </summary>
        public Particle(Vector2 startPos, Vector2 destPos, Texture2D TEX, int LIFETIME,
            float ANGLE, GameTime gameTime, int typeSelector, Color startColor)
        {
            // startPos is the centre: a 16x8 texture at (100,50) gets Position (92,46).
            middlePosition = startPos;
            Position.X = middlePosition.X - TEX.Width / 2;
            Position.Y = middlePosition.Y - TEX.Height / 2;
            movePosition = destPos;
            lifeTime = LIFETIME;
            startLifeTime = lifeTime;
            angle = ANGLE;
            color = startColor;
            fxSelect = typeSelector;
            // lifeTime still equals startLifeTime here, so a particle always starts fully opaque.
            opacity = (float)(lifeTime / startLifeTime);
            particleTex = TEX;
            particleWidth = particleTex.Width;
            particleHeight = particleTex.Height;
            scoreType = 0;
            // Only modes 666 and 667 use the texture centre as origin; the other modes keep the
            // top-left corner.
            if (fxSelect == 666 || fxSelect == 667)
            {
                origin.X = particleTex.Width / 2;
                origin.Y = particleTex.Height / 2;
            }
            else
            {
                origin = new Vector2(0, 0);
            }
            particleRect = new Rectangle((int)Position.X, (int)Position.Y, particleTex.Width, particleTex.Height);
        } // Particle creation
        /// <summary>
        /// Only this constructor sets flightTarget, typeCounter and the second mode, which modes 2
        /// and the switch need.
        /// </summary>
        public Particle(Vector2 startPos, Vector2 destPos, Vector2 flightTarget, Texture2D TEX, int LIFETIME, float ANGLE, int typeSelector, double typeCounter,
            int secondType, int scoreType, Color startColor)
        {
            middlePosition = startPos;
            Position.X = middlePosition.X - TEX.Width / 2;
            Position.Y = middlePosition.Y - TEX.Height / 2;
            movePosition = destPos;
            this.flightTarget = flightTarget;
            this.scoreType = scoreType;
            lifeTime = LIFETIME;
            startLifeTime = lifeTime;
            angle = ANGLE;
            color = startColor;
            this.typeCounter = typeCounter;
            fxselect2 = secondType;
            fxSelect = typeSelector;
            opacity = (float)(lifeTime / startLifeTime);
            particleTex = TEX;
            particleWidth = particleTex.Width;
            particleHeight = particleTex.Height;
            if (fxSelect == 666 || fxSelect == 667)
            {
                origin.X = particleTex.Width / 2;
                origin.Y = particleTex.Height / 2;
            }
            else
            {
                origin = new Vector2(0, 0);
            }
            particleRect = new Rectangle((int)Position.X, (int)Position.Y, particleTex.Width, particleTex.Height);
        } // Particle creation seond type
        /// <summary>
        /// Leaves movePosition, angle and flightTarget at zero, so it suits modes that do not use
        /// them, such as 3.
        /// </summary>
        public Particle(Vector2 startPos, Texture2D TEX, int LIFETIME, int typeSelector, Color startColor)
        {
            middlePosition = startPos;
            Position.X = middlePosition.X - TEX.Width / 2;
            Position.Y = middlePosition.Y - TEX.Height / 2;
            lifeTime = LIFETIME;
            startLifeTime = lifeTime;
            color = startColor;
            fxSelect = typeSelector;
            opacity = (float)(lifeTime / startLifeTime);
            particleTex = TEX;
            particleWidth = particleTex.Width;
            particleHeight = particleTex.Height;
            if (fxSelect == 666 || fxSelect == 667)
            {
                origin.X = particleTex.Width / 2;
                origin.Y = particleTex.Height / 2;
            }
            else
            {
                origin = new Vector2(0, 0);
            }
            particleRect = new Rectangle((int)Position.X, (int)Position.Y, particleTex.Width, particleTex.Height);
        } // Particle creation third type

        /// <summary>
        /// Yields the unit vector from Position towards flightTarget; mode 2 then scales it by
        /// elapsed time.
        /// </summary>
        public void CalculateFlightVector()
        {
            if (Position.X >= flightTarget.X)
            {
                flightVector.X = (flightTarget.X - (Position.X));
            }
            else
            {
                flightVector.X = (flightTarget.X - (Position.X));
            }
            if (Position.Y >= flightTarget.Y)
            {
                flightVector.Y = (flightTarget.Y - (Position.Y));
            }
            else
            {
                flightVector.Y = (flightTarget.Y - (Position.Y));
            }
            flightVector.Normalize();
        }
        /// <summary>
        /// Update the particles. Works nicely
        /// </summary>
        public void Update(double deltaTime)
        {
            lifeTime -= deltaTime;
            if (typeCounter > 0)
            {
                typeCounter -= deltaTime;
                // The switch needs the counter to go strictly below zero: 100 minus 100 leaves 0,
                // stops the countdown and keeps the first mode.
                if (typeCounter < 0)
                {
                    fxSelect = fxselect2;
                }
            }
            // Falls linearly: lifetime 1000 with 250 elapsed gives 0.75. It goes below zero once
            // the lifetime is overdrawn.
            opacity = (float)(lifeTime / startLifeTime);
            switch (fxSelect)
            {
                case 0:
                    Position += movePosition;
                    break;
                case 1:
                    // Normalising makes the step exactly one unit long per update, whatever length
                    // was passed in.
                    movePosition.Normalize();
                    Position += movePosition;
                    break;
                case 2:
                    CalculateFlightVector();
                    // Speed is one unit per unit of elapsed time, so 16 elapsed moves the particle
                    // 16 units towards the target.
                    Position += flightVector * (float)deltaTime;
                    // Passing above the target's Y ends the particle by zeroing its lifetime.
                    if (Position.Y < flightTarget.Y)
                    {
                        lifeTime = 0;
                    }
                    // Each channel brightens by 5 and stops at 255.
                    if (color.B < 255)
                    {
                        color.B = (byte)Math.Min(255, color.B + 5);
                    }
                    if (color.G < 255)
                    {
                        color.G = (byte)Math.Min(255, color.G + 5);
                    }
                    if (color.R < 255)
                    {
                        color.R = (byte)Math.Min(255, color.R + 5);
                    }
                    break;
                case 3:
                    // Rises at one eighth of the elapsed time, so 16 elapsed lifts it 2 units.
                    Position.Y -= (float)(deltaTime / 8);
                    break;
                // Modes 666 and 667 do not move the particle; only its lifetime and opacity
                // change.
                case 666:
                    break;
                case 667:
                    break;

            }
            // Truncated to ints so the drawing rectangle follows the float position.
            particleRect.X = (int)Position.X;
            particleRect.Y = (int)Position.Y;
        }

    }
}
