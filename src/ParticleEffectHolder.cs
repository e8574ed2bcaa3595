/*
 * Holds one particle effect that waits for a delay and then spawns through a ParticleEngine. The
 * engine keeps these holders in TimedEffects and calls Update every frame with its elapsed
 * milliseconds. When the countdown reaches zero, the FX code picks which engine spawn method runs,
 * and clean is set so the engine drops the holder in that same pass. Under the engine's loop, each
 * holder fires once and is then removed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GolemRumble
{
    class ParticleEffectHolder
    {
        private Vector2 startPosition;
        private int amount;
        private int lifeTime;
        /// <summary>
        /// For FX 5 this is read as a marker, not an angle: 1 flags and 2 goals the last floating
        /// particle spawned, and other values mark nothing.
        /// </summary>
        private int angleDiversity;
        /// <summary>
        /// Selects the spawn pattern in Update: 0, 1, 2, 3 or 5.
        /// </summary>
        private int FX;
        public bool clean;
        /// <summary>
        /// Delay left before the effect fires, reduced by the deltaTime given to Update; the engine
        /// passes milliseconds, so a startCountDown of 500 fires about half a second after the
        /// holder is added.
        /// </summary>
        private float countDownTimer;
        private Color color;
        private Texture2D Tex2D;


        public ParticleEffectHolder(Vector2 startPos, int Amount, int LIFETIME, Color startColor,float startCountDown, int AngleDiversity = 0, int Fx = 0, Texture2D texture = null)
        {
            startPosition = startPos;
            amount = Amount;
            lifeTime = LIFETIME;
            color = startColor;
            countDownTimer = startCountDown;
            angleDiversity = AngleDiversity;
            FX = Fx;

            // When no texture is given, Tex2D stays null; only FX 1 reads it.
            if (texture != null)
            {
                Tex2D = texture;
            }
        }

        public void Update(double deltaTime, ParticleEngine PE, GameTime gameTime){
            countDownTimer -= (float)deltaTime;
            // Zero or below fires the effect, so a holder created with a countdown of 0 fires on
            // its first Update.
            if (countDownTimer <= 0)
            {
                switch (FX)
                {
                    case 0:
                        //Explosion
                        PE.CreateExplosion(startPosition, amount, gameTime, lifeTime, color);
                        break;

                    case 1:
                        //Explosion
                        PE.CreateExplosion(startPosition, Tex2D, amount, gameTime, lifeTime, color);
                        break;

                    // Passing the extra bool picks the CreateCircle overload that draws with
                    // particle texture 0, while FX 3 picks the one that uses texture 1.
                    case 2:
                        //Featherdust
                        PE.CreateCircle(startPosition, amount, gameTime, lifeTime, color, true);
                        break;

                    case 3:
                        //Star
                        PE.CreateCircle(startPosition, amount, gameTime, lifeTime, color);
                        break;

                    case 5:
                        //Floating
                        PE.CreateFloatingParticles(startPosition, amount, lifeTime, color);
                        // CreateFloatingParticles appends its particles at the end of Particles,
                        // so the last index holds the final particle of this batch; only that one
                        // is marked.
                        if (angleDiversity == 1)
                        {
                            PE.Particles[PE.Particles.Count() - 1].flagParticle = true;
                        }
                        if (angleDiversity == 2)
                        {
                            PE.Particles[PE.Particles.Count() - 1].goalParticle = true;
                        }

                        break;
                }
                // Set for every FX value, including codes with no case such as 4, so an
                // unrecognised code is discarded without spawning anything.
                clean = true;
            }
        }
    }
}
