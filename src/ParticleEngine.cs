/*
 * Owns every live particle and every pending timed effect, spawns particles in several burst
 * patterns, and advances them once per frame from the global game clock. Update runs in a fixed
 * order: an optional wipe, the time step in milliseconds, firing and removing timed effects, a cap
 * that halves an oversized list, moving on-screen particles and dropping off-screen ones, retiring
 * expired ones, and compacting out the nulls. Particles carrying a scoreType add to playerOneScore
 * or playerTwoScore when they expire or are cut by the cap. The spawn methods and the removal
 * passes share lock(this).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GolemRumble
{
    class ParticleEngine
    {
        /// <summary>
        /// Timestamps in milliseconds; deltaTime is the gap between the last two Update calls and
        /// is what particles and timed effects receive.
        /// </summary>
        private double currTime;
        private double prevTime;
        private double deltaTime;
        private GameTime gameTime; 

        /// <summary>
        /// Base vector that the directed spawners rotate to get a unit direction at a chosen angle.
        /// </summary>
        private Vector2 unitX = new Vector2(1f, 0);
        private Vector2 addY = new Vector2(0, 1);
        private Vector2 addX = new Vector2(1, 0);

        /// <summary>
        /// Pending delayed effects; each is updated every frame and removed once its clean flag is
        /// set, and null entries are removed too.
        /// </summary>
        public List<ParticleEffectHolder> TimedEffects = new List<ParticleEffectHolder>();
        /// <summary>
        /// May hold null entries while Update runs; its final pass compacts them out.
        /// </summary>
        public List<Particle> Particles = new List<Particle>();
        private Random random = new Random();
        private bool init = true;
        /// <summary>
        /// Starts at 0, and at 0 both lists are emptied on every Update, so nothing survives until
        /// SetParticleLevel gives a positive value; otherwise the particle cap is 5000 times this
        /// value.
        /// </summary>
        private int particleLevel;
        /// <summary>
        /// When set, the next Update empties Particles once and clears the flag; TimedEffects are
        /// kept.
        /// </summary>
        public bool KILLSWITCH = false;

        private ContentManager content;
        /// <summary>
        /// Indexed by the spawners: 0 for explosions and the featherDust circle, 1 for the other
        /// circle, 2 for flying and 3 for floating particles, so the order of AddTexture calls
        /// fixes these slots and at least four are needed before every spawner can run.
        /// </summary>
        public List<Texture2D> particleTextures = new List<Texture2D>();

        /// <summary>
        /// Totals credited when score-carrying particles are removed, split by which half of the
        /// screen their flightTarget lies on.
        /// </summary>
        public MatchScoreCollection playerOneScore = new MatchScoreCollection();
        public MatchScoreCollection playerTwoScore = new MatchScoreCollection();
        /// <summary>
        /// A particle whose rectangle no longer touches this 1280 by 720 area is dropped without
        /// being updated or scored.
        /// </summary>
        private Rectangle Screen = new Rectangle(0, 0, 1280, 720);

        public ParticleEngine(ContentManager Content)
        {
            content = Content;
        }

        public void AddTexture(Texture2D texture){
            particleTextures.Add(texture);
        }

        public void SetParticleLevel(int newLevel)
        {
            particleLevel = newLevel;
        }

        public void Update()
        {
            if (KILLSWITCH)
            {
                KILLSWITCH = false;
                Particles.Clear();
    
            }

            // Read from Game1.GlobalTime each frame; using TotalMilliseconds makes deltaTime a
            // count of milliseconds.
            gameTime = Game1.GlobalTime;

            // On the first call prevTime equals currTime, so the first frame's deltaTime is 0
            // rather than the whole time since the game started.
            if (init){
                currTime = gameTime.TotalGameTime.TotalMilliseconds;
                prevTime = currTime;
     
                deltaTime = 0;
     
                init = false;
            }

            currTime = gameTime.TotalGameTime.TotalMilliseconds;
            deltaTime = currTime - prevTime;
            prevTime = currTime;

            int count = 0;

            // Pending effects cleared here are discarded without firing.
            if (particleLevel == 0){
                Particles.Clear();
                TimedEffects.Clear();
            }

            // Walks backward so RemoveAt does not shift entries that have not been visited yet;
            // firing an effect adds to Particles, not TimedEffects, so this list does not grow
            // during the walk.
            for (int i = TimedEffects.Count() - 1; i >= 0; i--)
            {
                if (TimedEffects[i] != null)
                {
                    TimedEffects[i].Update(deltaTime, this, gameTime);
                }

                if (TimedEffects[i] != null && TimedEffects[i].clean == true)
                {
                    TimedEffects[i] = null;
                }
                if (TimedEffects[i] == null)
                {
                    TimedEffects.RemoveAt(i);
                }
            }

            //Nuke CAP
            if (Particles.Count() > 5000 * particleLevel){
                // Over the cap, every even index is nulled, which roughly halves the list; at
                // level 1 with 5001 particles, indices 0, 2, up to 5000 go, 2501 in all, and score
                // particles among them are credited as if they had expired.
                for (int i = Particles.Count() - 1; i >= 0; i--)
                {
                    if (i % 2 == 0){
                        if (Particles[i] != null && Particles[i].scoreType > 0)
                        {
                            // scoreType 1 adds a flag, 2 adds a combo, and any higher value adds
                            // scoreType minus 3 to score, so 7 adds 4 and 3 adds 0.
                            switch (Particles[i].scoreType)
                            {
                                case 1:
                                    // A flightTarget.X at or left of 640, the middle of the
                                    // 1280-wide Screen, credits player one; anything right of it
                                    // credits player two.
                                    if (Particles[i].flightTarget.X <= 640)
                                    {
                                        playerOneScore.flags++;
                                    }
                                    else
                                    {
                                        playerTwoScore.flags++;
                                    }
                                    break;

                                case 2:
                                    if (Particles[i].flightTarget.X <= 640)
                                    {
                                        playerOneScore.combo++;
                                    }
                                    else
                                    {
                                        playerTwoScore.combo++;
                                    }

                                    break;

                                default:
                                    if (Particles[i].flightTarget.X <= 640)
                                    {
                                        playerOneScore.score += Particles[i].scoreType - 3;
                                    }
                                    else
                                    {
                                        playerTwoScore.score += Particles[i].scoreType - 3;
                                    }

                                    break;
                            }
                        }
                        Particles[i] = null;
                    }
                }
            }

            if (Particles.Count() > 0){
                for (int i = 0; i < Particles.Count(); i++)
                {
                    // Entries nulled by the cap pass above are skipped.
                    if (i < Particles.Count() && Particles[i] != null)
                    {
                        // Only particles still touching Screen move; one that has left is nulled
                        // here, and any score it carries is not credited.
                        if(Particles[i].particleRect.Intersects(Screen)){
                            Particles[i].Update(deltaTime);
                        }
                        else{
                            Particles[i] = null;
                        }
                            
                    }
                }
            }

            //MUTHATRUCKIN PARTICLE REMOVER
            for (int i = Particles.Count() - 1; i >= 0; i--)
            {
                // The spawn methods take the same lock, so a call to them from another thread
                // waits until this block finishes.
                lock (this)
                {
                    if (i < Particles.Count() && Particles[i] != null)
                    {
                        count++;
                        // An expired particle, with lifeTime at or below 0, is credited by the
                        // same rules as in the cap pass and then nulled.
                        if (i < Particles.Count() && Particles[i].lifeTime <= 0)
                        {
                            if (Particles[i].scoreType > 0)
                            {
                                switch (Particles[i].scoreType)
                                {
                                    case 1:
                                        if (Particles[i].flightTarget.X <= 640)
                                        {
                                            playerOneScore.flags++;
                                        }
                                        else
                                        {
                                            playerTwoScore.flags++;
                                        }
                                        break;

                                    case 2:
                                        if (Particles[i].flightTarget.X <= 640)
                                        {
                                            playerOneScore.combo++;
                                        }
                                        else
                                        {
                                            playerTwoScore.combo++;
                                        }

                                        break;

                                    default:
                                        if (Particles[i].flightTarget.X <= 640)
                                        {
                                            playerOneScore.score += Particles[i].scoreType - 3;
                                        }
                                        else
                                        {
                                            playerTwoScore.score += Particles[i].scoreType - 3;
                                        }

                                        break;
                                }
                            }
                            Particles[i] = null;
                        }
                    }
                }
            }

            // Non-null particles are copied out in order, the list is cleared, and they are copied
            // back, so after Update Particles holds no nulls and keeps its order.
            lock (this)
            {
                List<Particle> newParticles = new List<Particle>();
                for (int i = 0; i < Particles.Count(); i++)
                {
                    if (Particles[i] != null)
                    {
                        newParticles.Add(Particles[i]);
                    }
                }
                Particles.Clear();
                for (int i = 0; i < newParticles.Count(); i++)
                {
                    if (newParticles[i] != null)
                    {
                        Particles.Add(newParticles[i]);
                    }
                }
                newParticles.Clear();
            }
        }
            
        /// <summary>
        /// Spawns amount + 1 particles at startPos with texture 0, since i runs from 0 to amount
        /// inclusive; each velocity component is a random value in steps of 0.01 within [-5, 4.99].
        /// </summary>
        public void CreateExplosion(Vector2 startPos, int amount, GameTime gameTime, int LIFETIME, Color color){
            lock (this)
            {
                for (int i = 0; i <= amount; i++)
                {

                    Vector2 direction = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    Vector2 a = new Vector2();
                    a.X = Math.Abs(direction.X);
                    a.Y = Math.Abs(direction.Y);
                            
                    // The life bound falls as speed rises: LIFETIME 1000 and direction (3, -4)
                    // give 1000 - 100 * 7 = 300. The largest |x| + |y| is 10, which gives a bound
                    // of 0 and a life of 0, so the bound never goes negative for a non-negative
                    // LIFETIME.
                    int life = random.Next(0, LIFETIME - (int)((LIFETIME / 10) * (a.X + a.Y)));
                    Particles.Add(new Particle(startPos, direction, particleTextures[0], life, 0, gameTime, 0, color));
                }
            }
        }

        /// <summary>
        /// Uses the same count, velocity and life rules as the texture-0 explosion, but draws with
        /// customTexture and gives each particle a random rotation.
        /// </summary>
        public void CreateExplosion(Vector2 startPos, Texture2D customTexture, int amount, GameTime gameTime, int LIFETIME, Color color)
        {
            lock (this)
            {
                for (int i = 0; i <= amount; i++)
                {
                    Vector2 direction = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    Vector2 a = new Vector2(Math.Abs(direction.X), Math.Abs(direction.Y));
                    int life = random.Next(0, LIFETIME - (int)((LIFETIME / 10) * (a.X + a.Y)));

                    // A whole number from 0 to 2 plus tenths from 0.0 to 0.8, so rotation lies in
                    // [0, 2.8].
                    float rotation = random.Next(0, 3);
                    rotation += random.Next(0, 9) / 10f;
                    Particles.Add(new Particle(startPos, direction, customTexture, life, rotation, gameTime, 0, color));
                }
            }
        }

        /// <summary>
        /// featherDust is not read. This overload differs from the one below only in using texture 0
        /// instead of 1.
        /// </summary>
        public void CreateCircle(Vector2 startPos, int amount, GameTime gameTime, int LIFETIME, Color color, bool featherDust)
        {
            lock (this)
            {
                for (int i = 0; i <= amount; i++)
                {
                    Vector2 direction = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    // Life is uniform in [0, LIFETIME), with no speed penalty, unlike the
                    // explosions.
                    int life = random.Next(0, LIFETIME);
                    Particles.Add(new Particle(startPos, direction, particleTextures[0], life, 0, gameTime, 1, color));
                }
            }
        }

        /// <summary>
        /// Spawns amount + 1 texture-1 particles with the explosion's velocity range and a life
        /// uniform in [0, LIFETIME).
        /// </summary>
        public void CreateCircle(Vector2 startPos, int amount, GameTime gameTime, int LIFETIME, Color color)
        {
            lock (this)
            {
                for (int i = 0; i <= amount; i++)
                {
                    Vector2 direction = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    int life = random.Next(0, LIFETIME);
                    Particles.Add(new Particle(startPos, direction, particleTextures[1], life, 0, gameTime, 1, color));
                }
            }
        }

        /// <summary>
        /// Spawns amount + 1 particles aimed within a cone around direction; Vector2 is a struct,
        /// so normalizing this parameter leaves the caller's vector unchanged.
        /// </summary>
        public void CreateDirectedExplosion(Vector2 startPos, int amount, GameTime gameTime, int LIFETIME, Vector2 direction, int angleDiversity, Color color)
        {
            lock (this)
            {
                direction.Normalize();

                for (int i = 0; i <= amount; i++)
                {
                    // The offset in degrees is random.Next(0, angleDiversity) minus angleDiversity
                    // / 2, so 90 gives -45 to 44, and 0 gives no spread because Next(0, 0) returns
                    // 0.
                    double angle = Math.Atan2(direction.Y, direction.X) + MathHelper.ToRadians((random.Next(0, angleDiversity) - (angleDiversity / 2)));

                    Vector2 movementDirection = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    Matrix rot = Matrix.CreateRotationZ((float)angle);
                    // unitX has length 1, so after rotation only the angle is kept and the
                    // random vector above is overwritten. Speed is then scaled to [0, 4).
                    movementDirection = Vector2.Transform(unitX, rot);
                    movementDirection *= random.Next(0, 1200) / 300f;

                    Vector2 a = new Vector2();
                    a.X = Math.Abs(movementDirection.X);
                    a.Y = Math.Abs(movementDirection.Y);

                    // With speed under 4, |x| + |y| stays below about 5.66, so the life bound
                    // stays at or above roughly 43 percent of LIFETIME.
                    int life = random.Next(0, LIFETIME - (int)((LIFETIME / 10) * (a.X + a.Y)));
                    Particles.Add(new Particle(startPos, movementDirection, particleTextures[0], life, 0, gameTime, 0, color));
                }
            }
        }

        /// <summary>
        /// Works like CreateDirectedExplosion, but every particle moves at speed 1 and is white;
        /// with |x| + |y| between 1 and about 1.41, the life bound stays between about 86 and 90
        /// percent of LIFETIME.
        /// </summary>
        public void CreateDirectedCircle(Vector2 startPos, int amount, GameTime gameTime, int LIFETIME, Vector2 direction, int angleDiversity)
        {
            lock (this)
            {
                direction.Normalize();

                for (int i = 0; i <= amount; i++)
                {
                    double angle = Math.Atan2(direction.Y, direction.X) + MathHelper.ToRadians((random.Next(0, angleDiversity) - (angleDiversity / 2)));

                    Vector2 movementDirection = new Vector2((random.Next(0, 1000) - 500) / 100f, (random.Next(0, 1000) - 500) / 100f);
                    Matrix rot = Matrix.CreateRotationZ((float)angle);
                    movementDirection = Vector2.Transform(unitX, rot);

                    Vector2 a = new Vector2();
                    a.X = Math.Abs(movementDirection.X);
                    a.Y = Math.Abs(movementDirection.Y);

                    int life = random.Next(0, LIFETIME - (int)((LIFETIME / 10) * (a.X + a.Y)));
                    Particles.Add(new Particle(startPos, movementDirection, particleTextures[0], life, 0, gameTime, 0, Color.White));
                }
            }
        }

        /// <summary>
        /// Spawns exactly amount particles, since the loop stops before amount, each with texture 2
        /// and the full LIFETIME, and with targetPos and scoreType handed to the particle.
        /// </summary>
        public void CreateFlyingParticles(Vector2 startPos, int amount, int LIFETIME, Vector2 targetPos, int angleDiversity, int scoreType, Color color)
        {
            lock (this)
            {
                for (int i = 0; i < amount; i++)
                {
                    // Components fall in [-0.5, 1.49], so the first drift leans toward positive X
                    // and Y.
                    Vector2 movementDirection = new Vector2((random.Next(0, 200) - 50) / 100f, (random.Next(0, 200) - 50) / 100f);

                    int life = LIFETIME;
                    Particles.Add(new Particle(startPos, movementDirection, targetPos, particleTextures[2], life, 0, 1, 1000, 2, scoreType, color));

                }
            }
        }

        /// <summary>
        /// Spawns exactly amount particles at startPos with texture 3 and the full LIFETIME;
        /// ParticleEffectHolder's FX 5 relies on them being appended at the end of Particles.
        /// </summary>
        public void CreateFloatingParticles(Vector2 startPos, int amount, int LIFETIME, Color color)
        {
            lock (this)
            {
                for (int i = 0; i < amount; i++)
                {
                    Particles.Add(new Particle(startPos, particleTextures[3], LIFETIME, 3, color));

                }
            }
        }

    }
}
