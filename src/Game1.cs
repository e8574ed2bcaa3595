/*
 * Runs a two-player game through a fading logo screen, then a menu state and a match state,
 * switched by the integer field state. Initialize and LoadContent create the shared services
 * (options, menu, audio, particle engine, HUD, collision handler) and load textures and two
 * TiledLib maps, and several of these sit in public static fields. On the first match frame, three
 * tile grids are built from the selected map, goal and power-up positions are gathered from them,
 * and two players are created. Each match frame updates players and collectibles, counts down the
 * match and victory timers, checks the win rules, and hands collisions to CH. Draw layers
 * everything in one front-to-back sprite batch, where a higher layer depth draws on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TiledLib;


namespace GolemRumble
{
    /// <summary>
    /// The framework calls Initialize and LoadContent once, then Update and Draw every frame; all
    /// game flow below hangs off those overrides.
    /// </summary>
    class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// When true, DrawPlayers also draws each player's rectangle in a new random colour every
        /// frame, plus a 360-dot outline of its collision sphere.
        /// </summary>
        bool drawDebugShapes = false;

        /// <summary>
        /// The values are cast to int and stored in state, and Update compares state against the
        /// same casts.
        /// </summary>
        enum gameState
        {

            GAME,
            MENU,
            EXIT

        }



        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Public static, so other classes can reach the audio, particle engine, players, map,
        /// options and HUD without a Game1 reference.
        /// </summary>
        public static Audio FX;
        public static ParticleEngine PE;
        Texture2D tileAtlas;
        /// <summary>
        /// Cleared by ResetGameState and refilled with two players at match start; the match code
        /// indexes players[0] and players[1] directly.
        /// </summary>
        public static List<Player> players = new List<Player>();
        Texture2D fourCrossHairs;
        Texture2D pixel;
        Texture2D megaPixel;
        Texture2D playerShadow;
        Texture2D aimingArrow;
        Texture2D ourLogo;
        /// <summary>
        /// Alpha multiplier for the logo, and later for the black overlay Draw lays over the menu,
        /// moved in steps of 0.02 by HandleLogoLogic.
        /// </summary>
        float ourLogoIntensity;
        /// <summary>
        /// Logo countdown in milliseconds; Draw shows the logo while it is not negative, and Update
        /// runs menu or match logic only once it is zero or less.
        /// </summary>
        float logoTimer;
        bool logoScreenDone;
        /// <summary>
        /// A player's character index selects its main sheet, and index + 1 selects its falling
        /// sheet, so with four sheets the index can be at most 2.
        /// </summary>
        List<Texture2D> playerTexturePool = new List<Texture2D>();
        Texture2D beamParticle;
        /// <summary>
        /// Index 0 holds the type 0 collectible added at match start, right after ResetGameState
        /// empties the list; TryPowerUps appends type 1 collectibles after it.
        /// </summary>
        List<Collectible> Collectibles = new List<Collectible>();
        Texture2D PillarOfLight;



        /// <summary>
        /// Used for the back buffer size and as the divisor that turns a sprite's bottom edge into
        /// a layer depth between 0 and 1.
        /// </summary>
        static int SCREEN_WIDTH = 1280;
        static int SCREEN_HEIGHT = 720;
        /// <summary>
        /// Position, tint and pulsing alpha of the pillar drawn by DrawGoals; the receding flag
        /// flips when the alpha reaches 1.0 or 0.2.
        /// </summary>
        Vector2 pillarVector = new Vector2(0, 0);
        Color pillarColor = Color.White;
        float PillarOfLightIntensity = 1.0f;
        bool PillarOfLightReceding = true;

        //For map
        public static List<List<Tile>> map = new List<List<Tile>>();
        /// <summary>
        /// Indexed by gameOptions.levelSelect, in load order, matching the order of BGs and
        /// Overlays.
        /// </summary>
        List<TiledLib.Map> tiledMaps = new List<TiledLib.Map>();
        /// <summary>
        /// Built from the same TiledLib map as map, using layer argument 0; map uses 1 and
        /// eyeCandyMap uses 2. The outer index is horizontal, because positions are computed as i *
        /// tileWidth and j * tileHeight.
        /// </summary>
        List<List<Tile>> drawMap = new List<List<Tile>>();
        List<List<Tile>> eyeCandyMap = new List<List<Tile>>();
        MapLoader mapLoader = new MapLoader();
        List<Texture2D> BGs = new List<Texture2D>();
        List<Texture2D> Overlays = new List<Texture2D>();

        /// <summary>
        /// bgMovePos is the per-frame drift step; bgPos stays strictly inside (-100, 0) on both
        /// axes because of PanBackground's checks.
        /// </summary>
        Vector2 bgMovePos = new Vector2(0, 0);
        Vector2 bgPos = new Vector2(0, 0);
        Vector2 bg2Pos = new Vector2(0, 0);
        Vector2 zeroVector = new Vector2(0, 0);

        /// <summary>
        /// PowerUps holds pixel positions of spawn tiles; Goals holds grid indices (i, j) into map,
        /// not pixels, so DrawGoals looks up map[i][j].tileRect.
        /// </summary>
        List<Vector2> PowerUps = new List<Vector2>();
        List<Vector2> Goals = new List<Vector2>();


        /// <summary>
        /// Match length in milliseconds; overwritten with gameOptions.MatchTime on each match
        /// start.
        /// </summary>
        double originTimeLimit = 300000.0;
        float originalLogoTimer = 4000f;
        /// <summary>
        /// Milliseconds until the next power-up attempt; after each attempt it is reset to a value
        /// between 25000 and 34999.
        /// </summary>
        double powerUpSpawnTimer = 30000.0;
        /// <summary>
        /// True forces the next GAME frame to build a new match; ResetGameState sets it and the
        /// match setup clears it.
        /// </summary>
        bool firstRun = true;
        /// <summary>
        /// Starts at 60000 and is held there until a win is decided, which sets it to 5000; when it
        /// reaches 0, Update returns to the match menu.
        /// </summary>
        public static double victoryPoseTimer = 60000.0;
        /// <summary>
        /// Stays true during the extra 4000 ms added to timeLimit at match start, and is cleared
        /// once timeLimit has fallen to originTimeLimit.
        /// </summary>
        public static bool beginCountdownStillOn = true;
        Random random = new Random();

        Color particleColor = Color.Yellow;
        Color lawnColor = Color.White;

       

        Rectangle Screen;
        /// <summary>
        /// Times in milliseconds taken from TotalGameTime; deltaTime is the gap between two Update
        /// calls and is static so other code can read it.
        /// </summary>
        double currTime;
        double prevTime;
        public static double deltaTime;
        double timeLimit;
        bool timeEnded;
        /// <summary>
        /// Holds one of the gameState values cast to int.
        /// </summary>
        int state;

        SpriteFont normalText;

        /// <summary>
        /// Filled by SaveLoad.ReadOptions in Initialize and read by nearly every part of the match.
        /// </summary>
        public static GameOptions gameOptions;
        GameMenu gameMenu;
        SaveLoad saveLoad;
        public static HudPainter hudPainter;
        GameControls gameControls;

        /// <summary>
        /// Set by GoToPauseMenu; on the next GAME frame it triggers the music-volume restore, and
        /// it is then cleared.
        /// </summary>
        bool backFromMenu;

        /// <summary>
        /// The GameTime from the most recent Update call, kept for code that needs it outside
        /// Update.
        /// </summary>
        public static GameTime GlobalTime;

        CollisionHandler CH;

        /// <summary>
        /// The menu receives the SaveLoad object here, before Initialize reads the options through
        /// it.
        /// </summary>
        public Game1()
        {
            // Created in the constructor so the graphics device exists by the time Initialize and
            // LoadContent use GraphicsDevice.
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            gameOptions = new GameOptions();
            gameMenu = new GameMenu();
            saveLoad = new SaveLoad();
            gameMenu.SetSaveLoad(saveLoad);
            
        }

        /// <summary>
        /// The order matters: the options are read before GameControls, the menu options and Audio
        /// are built, because all three take their values from gameOptions.
        /// </summary>
        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth = SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = SCREEN_HEIGHT;
            Screen = new Rectangle(0, 0, SCREEN_WIDTH, SCREEN_HEIGHT);

            // The mouse cursor is shown only in windowed mode; Update repeats this whenever the
            // fullscreen option changes.
            IsMouseVisible = !graphics.IsFullScreen;
            graphics.ApplyChanges();

            // White 1x1 and 4x4 textures, tinted by the colour passed to each Draw call, serve as
            // generic shapes for particles, overlays and debug drawing.
            pixel = new Texture2D(GraphicsDevice, 1, 1, true, SurfaceFormat.Color);
            megaPixel = new Texture2D(GraphicsDevice, 4, 4, true, SurfaceFormat.Color);
            pixel.SetData(new Color[] { Color.White });
            // 16 colours fill the 4x4 megaPixel.
            Color[] colorArray = new Color[16];
            for (int i = 0; i < 16; i++)
            {
                colorArray[i] = Color.White;
            }
            megaPixel.SetData(colorArray);

            PE = new ParticleEngine(Content);
            PE.AddTexture(pixel);
            PE.AddTexture(megaPixel);

            gameMenu.Init();
            // gameOptions is passed by ref, so ReadOptions can replace the object that the static
            // field points to.
            saveLoad.ReadOptions(ref gameOptions);
            gameControls = new GameControls(gameOptions);
            gameMenu.SetParticleEngine(ref PE);
            gameMenu.LoadOptions(gameOptions);

            FX = new Audio(Content, gameOptions.MusicVolume, gameOptions.FxVolume);
            // The game starts in MENU, but the menu only updates once logoTimer has run down or
            // been skipped.
            state = (int)gameState.MENU;
            hudPainter = new HudPainter(graphics.GraphicsDevice);
            hudPainter.setOptions(ref gameOptions);

            hudPainter.SetParticleEngine(ref PE);
            gameMenu.SetAudio(ref FX);
            CH = new CollisionHandler(Content);
            
            // Starts the logo countdown at 4000 ms.
            logoTimer = originalLogoTimer;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Atlas for all map tiles; tile drawing cuts a tileWidth by tileHeight rectangle from
            // it at each tile's texLoc.
            tileAtlas = Content.Load<Texture2D>("Sprite_Atlas_FINAL");
            fourCrossHairs = Content.Load<Texture2D>("crosshairs");
            playerShadow = Content.Load<Texture2D>("player_shadow_4");
            normalText = Content.Load<SpriteFont>("normalText");
            aimingArrow = Content.Load<Texture2D>("Arrow");
            PillarOfLight = Content.Load<Texture2D>("thebeam5");
            // Two levels; gameOptions.levelSelect 0 or 1 indexes this list, BGs and Overlays
            // alike, so the three lists must stay in the same order.
            tiledMaps.Add(Content.Load<TiledLib.Map>("v3Asytestimap2"));
            tiledMaps.Add(Content.Load<TiledLib.Map>("v3testimap6"));

            BGs.Add(Content.Load<Texture2D>("Background_1"));
            BGs.Add(Content.Load<Texture2D>("Background_2"));
            Overlays.Add(Content.Load<Texture2D>("Level_1_Paint_over_TEST"));
            Overlays.Add(Content.Load<Texture2D>("Level_2_Paint_over_TEST"));
            // These particle textures are added after the two white textures from Initialize.
            PE.AddTexture(Content.Load<Texture2D>("particleStar"));
            beamParticle = Content.Load<Texture2D>("beam_particle_2");
            PE.AddTexture(beamParticle);

            gameMenu.SetMaps(ref tiledMaps);

            //Load players
            playerTexturePool.Add(Content.Load<Texture2D>("woodgolem_1_sheet_new"));
            // The pool order defines the character indices the menu selects; each main sheet must
            // be followed by its falling sheet.
            playerTexturePool.Add(Content.Load<Texture2D>("woodgolem_2_sheet_new3"));
            playerTexturePool.Add(Content.Load<Texture2D>("stonegolem_anim_sheet1"));
            playerTexturePool.Add(Content.Load<Texture2D>("stonegolem_anim_sheet2_ver4"));
            ourLogo = Content.Load<Texture2D>("logo");


            // The menu gets the same pool, so its character previews match the in-game sheets.
            gameMenu.SetPlayers(playerTexturePool);

            hudPainter.Load(Content);
            gameMenu.Load(Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Clears per-match data and sets firstRun, so the next GAME frame in Update builds a new
        /// match. The second background starts 1380 px to the right.
        /// </summary>
        public void ResetGameState()
        {

            firstRun = true;
            players.Clear();
            Collectibles.Clear();
            Goals.Clear();
            PowerUps.Clear();
            bgPos.X = 0; bgPos.Y = 0;
            bg2Pos.X = 1380; bg2Pos.Y = 0;
            bgMovePos.X = 0; bgMovePos.Y = 0;
            PE.KILLSWITCH = true;
            PE.playerOneScore.Reset();
            PE.playerTwoScore.Reset();
            CH.trailOfDoom.Clear();
            CH.trailOfDoom2.Clear();
            hudPainter.ResetScores();
        }

        /// <summary>
        /// The results are handed to the match menu before ResetGameState empties players; calling
        /// them in the other order would index an empty list.
        /// </summary>
        private void GoToMatchMenu()
        {
            FX.Music[FX.MusicPlaying].Stop();
            state = (int)gameState.MENU;
            gameMenu.MatchMenu(players[0].score, players[1].score, players[0].goalMarks, players[1].goalMarks, players[0].combo, players[1].combo, timeEnded);
            ResetGameState();
        }

        /// <summary>
        /// Dims the current track by a fixed step and keeps it playing if music volume is above
        /// zero; Update adds the same step back when play resumes.
        /// </summary>
        private void GoToPauseMenu(bool causedByNumLock)
        {
            PE.KILLSWITCH = true;
            FX.Music[FX.MusicPlaying].Pause();
            // Only subtracts the step when the volume is at least that large, so the volume never
            // drops below zero.
            if (FX.Music[FX.MusicPlaying].Volume >= 0.27272728f)
            {
                FX.Music[FX.MusicPlaying].Volume -= 0.27272728f;
            }
            if (gameOptions.MusicVolume > 0)
            {
                FX.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                FX.Music[FX.MusicPlaying].Play();
            }
            state = (int)gameState.MENU;
            // Tells the next GAME frame to restore the volume instead of starting a new match.
            backFromMenu = true;
            gameMenu.PauseMenu(causedByNumLock);
        }

        /// <summary>
        /// Counts down by deltaTime; when the timer expires, it places one type 1 collectible on a
        /// random spawn spot that no collectible occupies, then resets the timer.
        /// </summary>
        private void TryPowerUps(GameTime gameTime)
        {
            powerUpSpawnTimer -= deltaTime;
            if (powerUpSpawnTimer <= 0)
            {
                if (PowerUps.Count() != 0)
                {
                    // The count compared here includes the type 0 collectible at index 0, so
                    // spawning stops once the collectibles number more than the spawn spots.
                    if (Collectibles.Count() <= PowerUps.Count())
                    {
                        int i = Collectibles.Count();
                        int ind = 0;
                        bool check = false;
                        // Repeats random picks until a free spot is found; the loop ends when the
                        // add changes Collectibles.Count.
                        while (i == Collectibles.Count)
                        {
                            check = false;
                            ind = random.Next(0, PowerUps.Count());
                            foreach (Collectible c in Collectibles)
                            {
                                if (c.Position == PowerUps[ind])
                                {
                                    check = true;
                                }
                            }
                            if (check == false)
                            {
                                Collectibles.Add(new Collectible(PowerUps[ind], 1, Content));
                            }
                        }
                    }
                }
                // random.Next(0, 10000) gives 0 to 9999, so the next delay runs from 25000 to
                // 34999 ms. For example, a draw of 7000 gives 30000 + 2000 = 32000.
                int deviation = random.Next(0, 10000)-5000;
                powerUpSpawnTimer = 30000 + deviation;
            }
        }

        /// <summary>
        /// Copies eye-candy tile types 123 and 13 into the collision map at the same grid cell, and
        /// records the pixel centre of a type 10 tile as the start position. Assumes eyeCandyMap is
        /// at least as large as map.
        /// </summary>
        private void MergeNecessaryMapInformation(ref List<List<Tile>> map, List<List<Tile>> eyeCandyMap, ref Vector2 goalStartPosition)
        {
            for (int i = 0; i < map.Count(); i++)
            {

                for (int j = 0; j < map[i].Count(); j++)
                {

                    if (eyeCandyMap[i][j].tileType == 123 || eyeCandyMap[i][j].tileType == 13)
                    {
                        map[i][j].tileType = eyeCandyMap[i][j].tileType;
                    }
                    // If several tiles have type 10, the last one scanned wins; if there are none,
                    // goalStartPosition keeps the screen-centre value the caller passed in.
                    if (map[i][j].tileType == 10)
                    {
                        // Centre of the tile; with 32 px tiles at position (320, 160), this gives
                        // (336, 176).
                        goalStartPosition.X = map[i][j].Position.X + Tile.tileWidth / 2;
                        goalStartPosition.Y = map[i][j].Position.Y + Tile.tileHeight / 2;
                    }
                }
            }

        }

        /// <summary>
        /// Drifts the background slowly. When the next step would leave the open box from -100 to 0
        /// on either axis, or the drift is zero, a new random step is drawn until it stays inside.
        /// </summary>
        private void PanBackground()
        {
            if (bgPos.X + bgMovePos.X <= -100 ||
                bgPos.X + bgMovePos.X >= 0 ||
                bgPos.Y + bgMovePos.Y <= -100 ||
                bgPos.Y + bgMovePos.Y >= 0 ||
                (bgMovePos.X == 0 && bgMovePos.Y == 0))
            {
                bool searching = true;
                while (searching)
                {
                    // X steps are -0.5 to 0.5 in 0.1 increments and Y steps are -0.25 to 0.25 in
                    // 0.05 increments. From the start at (0, 0), only negative steps on both axes
                    // pass the check, e.g. (-0.3, -0.1).
                    bgMovePos.X = (float)random.Next(-5, 6) / 10.0f;
                    bgMovePos.Y = (float)random.Next(-5, 6) / 20.0f;
                    if (bgPos.X + bgMovePos.X > -100 &&
                        bgPos.X + bgMovePos.X < 0 &&
                        bgPos.Y + bgMovePos.Y > -100 &&
                        bgPos.Y + bgMovePos.Y < 0)
                    {
                        searching = false;
                    }
                }
            }
            bgPos = bgPos + bgMovePos;
            if (bgPos.X <= -1380)
            {
                bgPos.X += 1380;
            }
            // The second background follows the first at an offset of BGs[1]'s width.
            bg2Pos.X = bgPos.X + BGs[1].Width;
        }

        private void UpdatePlayers()
        {

            for (int i = 0; i < players.Count(); i++)
            {
                players[i].Update(Content);
            }
        }

        /// <summary>
        /// Type 0 collectibles emit a rising particle on about 20% of frames, because
        /// random.Next(0, 10) &lt; 2 accepts 0 and 1. Each particle is offset horizontally by -15
        /// to 15 px.
        /// </summary>
        private void UpdateCollectibles()
        {
            foreach (Collectible c in Collectibles)
            {
                c.Update(players, GlobalTime);
                if (c.type == 0)
                {
                    if (random.Next(0, 10) < 2)
                    {
                        PE.TimedEffects.Add(new ParticleEffectHolder(new Vector2(c.middlePosition.X + random.Next(-15, 16), c.middlePosition.Y), 1, 1000, particleColor, 1.0f, 1, 5));
                    }
                }
            }
        }

        /// <summary>
        /// True if A, B, X, Y, Back or Start is held on the given pad; HandleLogoLogic uses it to
        /// skip the logo.
        /// </summary>
        private bool CheckForAnyGpadButton(GamePadState gpad)
        {
            if (gpad.IsButtonDown(Buttons.A) || gpad.IsButtonDown(Buttons.B) || gpad.IsButtonDown(Buttons.X) ||gpad.IsButtonDown(Buttons.Y) ||
                gpad.IsButtonDown(Buttons.Back) || gpad.IsButtonDown(Buttons.Start))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Fades the logo in by 0.02 per update while the timer is above 1000 and out below 840. A
        /// skip or the natural end sends the timer to about -900 and starts a black fade-out, after
        /// which logoScreenDone is set.
        /// </summary>
        private void HandleLogoLogic()
        {
            if (ourLogoIntensity < 1.0f && logoTimer > 1000)
            {
                ourLogoIntensity += 0.02f;
            }

            if (ourLogoIntensity > 0.0f && logoTimer < 840)
            {
                ourLogoIntensity -= 0.02f;
            }

            logoTimer -= (float)deltaTime;
            KeyboardState kb = Keyboard.GetState();


            // A skip is any held key while Enter is up, any listed button on pad one or two, or
            // the timer landing in (-20, 0]. Holding a key keeps re-triggering this branch, which
            // resets intensity to 1.0.
            if ((kb.GetPressedKeys().GetLength(0) != 0 && Keyboard.GetState().IsKeyUp(Keys.Enter)) ||
                    CheckForAnyGpadButton(GamePad.GetState(PlayerIndex.One)) || CheckForAnyGpadButton(GamePad.GetState(PlayerIndex.Two)) || (logoTimer <= 0 && logoTimer > -20))
            {
                // Jumps the timer well below zero, so Draw swaps the logo for the black overlay
                // and Update starts running the menu underneath it.
                logoTimer = -900;
                logoTimer -= (float)deltaTime;
                ourLogoIntensity = 1.0f;
            }

            // Adding deltaTime back cancels the subtraction above, so the timer stays near -900.
            // Intensity loses 0.02 here and 0.02 in the fade-out check above, which ends the fade
            // in about 25 updates.
            if (logoTimer < -50)
            {
                logoTimer += (float)deltaTime;
                ourLogoIntensity -= 0.02f;
            }

            // Finishes once the overlay alpha has gone negative; setting intensity to 0 leaves the
            // overlay fully transparent from then on.
            if (logoTimer < 0 && ourLogoIntensity < 0)
            {
                logoScreenDone = true;
                ourLogoIntensity = 0.0f;
                logoTimer = -1.0f;
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Keyboard state is read once per frame and reused for the NumLock pause check further
            // down.
            KeyboardState kb = Keyboard.GetState();

            GlobalTime = gameTime;
            currTime = GlobalTime.TotalGameTime.TotalMilliseconds;
            // Frame time in milliseconds; for example, totals of 16683 and then 16700 give a
            // deltaTime of 17.
            deltaTime = currTime - prevTime;
            prevTime = currTime;

            if (!logoScreenDone)
            {
                HandleLogoLogic();
            }

            if (logoScreenDone)
            {
                // logoScreenDone is only set inside HandleLogoLogic, which runs before both
                // checks, so each Begin here is paired with the End call later in the same frame.
                gameControls.Begin(deltaTime);
            }

            // Applies the fullscreen option whenever the menu changes it, and keeps cursor
            // visibility in step.
            if (gameOptions.GameIsFullScreen != graphics.IsFullScreen)
            {
                graphics.IsFullScreen = gameOptions.GameIsFullScreen;
                IsMouseVisible = !graphics.IsFullScreen;
                graphics.ApplyChanges();
            }

            if (logoTimer <= 0)
            {

                if (state == (int)gameState.MENU)
                {
                    // While the menu runs it takes all input; once it stops, its goToGame answer
                    // selects GAME or EXIT.
                    if (gameMenu.isRunning())
                    {
                        gameMenu.Update(gameTime, IsActive);
                        if (gameMenu.state == 0)
                        {
                            FX.Music[FX.MusicPlaying].Stop();
                        }
                    }
                    else if (gameMenu.goToGame())
                    {
                        //Select the game state in which we go to play!
                        state = (int)gameState.GAME;
                    }
                    else if(!gameMenu.goToGame())
                    {
                        state = (int)gameState.EXIT;
                    }

                    prevTime = gameTime.TotalGameTime.TotalMilliseconds;


                }


                // This can be true in the same frame the menu switched to GAME, so the match
                // builds without waiting a frame.
                if (state == (int)gameState.GAME)
                {
                    //Initialization stuff goes here, depending on what state player ended to the game
                    if (firstRun || gameMenu.newGame)
                    {

                        gameMenu.LoadOptions(gameOptions);
                        originTimeLimit = gameOptions.MatchTime;
                        ResetGameState();
                        // Layer 1 becomes the collision and logic grid, layer 0 drawMap, and layer
                        // 2 the eye-candy grid that DrawEyeCandyGround draws.
                        map = mapLoader.CreateMap(tiledMaps[gameOptions.levelSelect], 1);
                        drawMap = mapLoader.CreateMap(tiledMaps[gameOptions.levelSelect], 0);
                        eyeCandyMap = mapLoader.CreateMap(tiledMaps[gameOptions.levelSelect], 2);
                        // Screen centre (640, 360) is the fallback spawn for the type 0
                        // collectible if no type 10 tile exists.
                        Vector2 startPosition = new Vector2(SCREEN_WIDTH / 2, SCREEN_HEIGHT / 2);
                        MergeNecessaryMapInformation(ref map, eyeCandyMap, ref startPosition);
                        // Collects grid indices of every type 3 tile in the merged map as goals.
                        for (int i = 0; i < map.Count(); i++)
                        {

                            for (int j = 0; j < map[i].Count(); j++)
                            {

                                if (map[i][j].tileType == 3)
                                {
                                    Goals.Add(new Vector2(i, j));
                                }
                            }
                        }

                        // Each type 4 eye-candy tile becomes a power-up spawn at its top-left
                        // pixel; the cell at i = 5, j = 3 gives (5 * tileWidth, 3 * tileHeight).
                        for (int i = 0; i < eyeCandyMap.Count(); i++)
                        {

                            for (int j = 0; j < eyeCandyMap[i].Count(); j++)
                            {

                                if (eyeCandyMap[i][j].tileType == 4)
                                {
                                    PowerUps.Add(new Vector2(i * Tile.tileWidth, j * Tile.tileHeight));
                                }
                            }
                        }

                        //Initialize players
                        players.Add(new Player(1, Screen, gameTime, gameOptions.playerOneCrosshair, Goals, map));
                        // With PlayerOneCharacter 2, the player uses sheet 2 and falls with sheet
                        // 3.
                        players[0].playerTexture = playerTexturePool[gameOptions.PlayerOneCharacter];
                        players[0].fallingTexture = playerTexturePool[gameOptions.PlayerOneCharacter + 1];
                        players[0].characterSelected = gameOptions.PlayerOneCharacter;
                        // Both players share the menu's GameControls instance.
                        players[0].SetControls(gameMenu.gameControls);

                        players.Add(new Player(2, Screen, gameTime, gameOptions.playerTwoCrosshair, Goals, map));
                        players[1].playerTexture = playerTexturePool[gameOptions.PlayerTwoCharacter];
                        players[1].fallingTexture = playerTexturePool[gameOptions.PlayerTwoCharacter + 1];
                        players[1].characterSelected = gameOptions.PlayerTwoCharacter;
                        players[1].SetControls(gameMenu.gameControls);

                        hudPainter.SetPlayers(ref players);
                        hudPainter.StopSlotMachine(1);
                        hudPainter.StopSlotMachine(2);

                        FX.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                        FX.SelectRandomMusicTrack();
                        firstRun = false;
                        // Being added right after ResetGameState emptied the list makes this type
                        // 0 collectible index 0, which Draw and DrawGoals rely on.
                        Collectibles.Add(new Collectible(startPosition, 0, Content));
                        // Resets the clock so the time spent loading is not counted as one large
                        // deltaTime.
                        currTime = GlobalTime.TotalGameTime.TotalMilliseconds;
                        prevTime = currTime;
                        deltaTime = 0;
                        timeLimit = originTimeLimit;
                        // The extra 4000 ms is a pre-match countdown: with MatchTime 180000,
                        // timeLimit starts at 184000, and gameplay starts once it falls to 180000.
                        timeLimit += 4000;
                        victoryPoseTimer = 60000.0f;
                        PE.SetParticleLevel(gameOptions.ParticleLevel);

                        if (gameOptions.MusicVolume > 0)
                        {
                            FX.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                            FX.Music[FX.MusicPlaying].Play();
                        }
                        beginCountdownStillOn = true;



                    }

                    // Coming back from the pause menu: the volume step taken by GoToPauseMenu is
                    // added back.
                    if (backFromMenu && !gameMenu.newGame)
                    {
                        FX.Music[FX.MusicPlaying].Pause();
                        // The bound keeps the raised volume at about 1.0 at most.
                        if (FX.Music[FX.MusicPlaying].Volume <= 0.72727275f)
                        {
                            FX.Music[FX.MusicPlaying].Volume += 0.27272728f;
                        }

                        if (gameOptions.MusicVolume > 0)
                        {
                            FX.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                            FX.Music[FX.MusicPlaying].Play();
                        }
                    }

                    // Players and collectibles update on every GAME frame, including during the
                    // pre-match countdown.
                    UpdatePlayers();
                    UpdateCollectibles();
                    gameMenu.newGame = false;
                    backFromMenu = false;



                    timeLimit -= deltaTime;
                    // While above 40000, the subtraction and addition cancel (60000 - 16 + 16), so
                    // the timer holds at 60000 until a win sets it to 5000.
                    victoryPoseTimer -= deltaTime;
                    if (victoryPoseTimer > 40000)
                    {
                        victoryPoseTimer += deltaTime;
                    }
                    if (victoryPoseTimer <= 0)
                    {
                        GoToMatchMenu();
                    }
                    // During the 5000 ms victory pose, the match clock is held at zero.
                    if (victoryPoseTimer <= 5000)
                    {
                        timeLimit = 0;
                    }


                    //TEMP ZONE
                    for (int i = 0; i < players.Count(); i++)
                    {
                        // && binds tighter than ||, so the last clause reads combo >= ComboLimit
                        // && ComboLimitOn.
                        if ((timeLimit <= 0 && gameOptions.TimeLimitOn) || (players[i].goalMarks >= gameOptions.CoreLimit && gameOptions.CoresOn) || 
                            (players[i].score >= gameOptions.ScoreLimit && gameOptions.ScoreLimitOn) || players[i].combo >= gameOptions.ComboLimit && gameOptions.ComboLimitOn)
                        {
                            // The win sets victoryPoseTimer to 5000, so this guard lets the
                            // outcome be decided only once; later frames, and the other player in
                            // this loop, skip it.
                            if (victoryPoseTimer > 20000)
                            {
                                for (int j = 0; j < players.Count(); j++)
                                {
                                    // Combo points are recalculated for both players before any
                                    // comparison that uses combo.
                                    if (gameOptions.ComboLimitOn)
                                    {
                                        players[j].CalculateComboPoints();
                                    }
                                }
                                // Each reached limit marks that player as winner; a player can
                                // satisfy several limits at once.
                                if (gameOptions.CoresOn && players[i].goalMarks >= gameOptions.CoreLimit)
                                {
                                    players[i].isWinner = true;
                                    hudPainter.DrawFlagVictory();
                                }
                                if (gameOptions.ScoreLimitOn && players[i].score >= gameOptions.ScoreLimit)
                                {
                                    players[i].isWinner = true;
                                    hudPainter.DrawScoreVictory();
                                }
                                if (gameOptions.ComboLimitOn && players[i].combo >= gameOptions.ComboLimit)
                                {
                                    players[i].isWinner = true;
                                    hudPainter.DrawComboVictory();
                                }
                                // On time-out, each enabled mode gives one point to the player
                                // strictly ahead, and ties give nothing. With score 12 to 9 and
                                // cores 2 to 3, the points are 1 to 1, so both players are marked
                                // winners.
                                if (gameOptions.TimeLimitOn && timeLimit <= 0)
                                {
                                    int playerOneWins = 0;
                                    int playerTwoWins = 0;
                                    hudPainter.DrawTimeOver();

                                    if (gameOptions.ScoreLimitOn)
                                    {
                                        if (players[0].score > players[1].score)
                                        {
                                            playerOneWins += 1;
                                        }
                                        if (players[0].score < players[1].score)
                                        {
                                            playerTwoWins += 1;
                                        }
                                    }

                                    if (gameOptions.CoresOn)
                                    {
                                        if (players[0].goalMarks > players[1].goalMarks)
                                        {
                                            playerOneWins += 1;
                                        }
                                        if (players[0].goalMarks < players[1].goalMarks)
                                        {
                                            playerTwoWins += 1;
                                        }
                                    }

                                    if (gameOptions.ComboLimitOn)
                                    {
                                        if (players[0].combo > players[1].combo)
                                        {
                                            playerOneWins += 1;
                                        }
                                        if (players[0].combo < players[1].combo)
                                        {
                                            playerTwoWins += 1;
                                        }
                                    }
                                    if (playerOneWins > playerTwoWins)
                                    {
                                        players[0].isWinner = true;
                                    }
                                    else if (playerOneWins < playerTwoWins)
                                    {
                                        players[1].isWinner = true;
                                    }
                                    else if (playerOneWins == playerTwoWins)
                                    {
                                        players[0].isWinner = true;
                                        players[1].isWinner = true;
                                    }
                                }
                                // Starts the 5000 ms victory pose, which also hides the aiming
                                // arrows in DrawPlayers and stops TryPowerUps.
                                victoryPoseTimer = 5000.0f;
                                // Passed to the match menu by GoToMatchMenu once the pose ends.
                                if (timeLimit <= 0)
                                {
                                    timeEnded = true;
                                }
                                else
                                {
                                    timeEnded = false;
                                }
                                gameMenu.SetWinner(players[0].isWinner, players[1].isWinner);
                                hudPainter.SetWinner(players[0].isWinner, players[1].isWinner);
                            }
                        }

                    }
                    PanBackground();

                    // Pausing, power-ups, collisions and trail ageing start only after the
                    // pre-match countdown.
                    if ((timeLimit <= originTimeLimit))
                    {
                        beginCountdownStillOn = false;
                        // Pauses on the controls' start or key checks, when NumLock is off while
                        // the numpad is in use, or when the window loses focus.
                        if (gameControls.GamePadStartPressed() || gameControls.KeyPressed(18) || (!kb.NumLock && gameOptions.numPadInUse) || !IsActive)
                        {
                            bool causedByNumLock = false;
                            if (!kb.NumLock && gameOptions.numPadInUse)
                            {
                                causedByNumLock = true;
                            }
                            GoToPauseMenu(causedByNumLock);
                        }

                        // Power-ups keep spawning only until a win is decided.
                        if (victoryPoseTimer >= 5000)
                        {
                            TryPowerUps(gameTime);
                        }
                        CH.Update(map, players, Collectibles, Goals, FX, PE, Content, gameTime, hudPainter);
                        // Both trail lists are aged by the frame's milliseconds after CH.Update.
                        for (int i = 0; i < CH.trailOfDoom.Count(); i++)
                        {
                            CH.trailOfDoom[i].Update(deltaTime);
                        }
                        for (int i = 0; i < CH.trailOfDoom2.Count(); i++)
                        {
                            CH.trailOfDoom2[i].Update(deltaTime);
                        }
                    }
                }

                if (state == (int)gameState.EXIT)
                {
                    // EXIT is reached only when the menu stops without choosing to play.
                    Exit();
                }
            }

            if (logoScreenDone)
            {
                gameControls.End();
            }

            // The particle update runs here, on this thread, after the game and menu logic above
            // have added their effects and particles to PE's lists, and before Draw reads them: a
            // list changed from two threads at once breaks.
            PE.Update();

            //Ending stuff here
            base.Update(gameTime);
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            base.OnExiting(sender, args);
            // The menu's RemovePlaceHolders runs after the base exit handling.
            gameMenu.RemovePlaceHolders();
        }

        /// <summary>
        /// For each player, this draws optional debug shapes, the aim visuals, the body sprite,
        /// projectiles and shadows; the trails are drawn once after the loop.
        /// </summary>
        private void DrawPlayers()
        {
            // A negative origin X puts the arrow 50 px out from the player's middle along its
            // angle.
            Vector2 arrowOrigin = new Vector2(-50, 16);
            Rectangle pixelDemRect = new Rectangle(0, 0, 2, 2);
            Vector2 sphereEdgeOrigin = new Vector2(0, 0);
            for (int i = 0; i < players.Count(); i++)
            {
                // Reset for every player, because the pebble drawing below changes Y to 1.
                arrowOrigin.X = -50; //Silly stuff
                arrowOrigin.Y = 16;  //Silly stuff
                // A pixel drawn with origin (radius, 0) and rotated by j degrees lands radius px
                // from the centre, so 360 draws trace the sphere's outline.
                sphereEdgeOrigin.X = players[i].collSphere.Radius;  
                sphereEdgeOrigin.Y = 0;
                
                if (drawDebugShapes)
                {

                    // Random.Next(0, 255) gives 0 to 254, and a new colour is picked on every
                    // frame.
                    Color debugColor = new Color(random.Next(0, 255), random.Next(0, 255), random.Next(0, 255));

                    spriteBatch.Draw(pixel, players[i].PlayerRectangle, null, debugColor, 0f, zeroVector, SpriteEffects.None, 0.99f);
                    spriteBatch.Draw(pixel,
                        new Vector2(players[i].collSphere.Center.X,
                        players[i].collSphere.Center.Y),
                        null,
                        Color.Black,
                        0f,
                        new Vector2(0, 0),
                        1.0f,
                        SpriteEffects.None,
                        1.0f);


                    for (int j = 0; j < 360; j++)
                    {

                        spriteBatch.Draw(pixel,
                            new Vector2(players[i].collSphere.Center.X, 
                                players[i].collSphere.Center.Y),
                            null,
                            Color.Black, j * MathHelper.ToRadians(1),
                            sphereEdgeOrigin, 1.0f,
                            SpriteEffects.None,
                            1.0f);
                    }
                }
                // Aim arrows are shown only while no win is decided, because victoryPoseTimer
                // drops to 5000 at the win.
                if (victoryPoseTimer > 5000)
                {

                    for (int j = 0; j < players[i].throwAngle.Count(); j++)
                    {
                        spriteBatch.Draw(aimingArrow,
                            players[i].middlePosition,
                            null,
                            players[i].throwAngle[j].color,
                            players[i].throwAngle[j].angle,
                            arrowOrigin, 1.0f, SpriteEffects.None, 1.0f);

                    }
                    arrowOrigin.Y = 1;
                    foreach (AimingArrow aimingArrow in players[i].pebblesBetweenThrowAngles)
                    {
                        spriteBatch.Draw(pixel,
                            players[i].middlePosition,
                            pixelDemRect,
                            aimingArrow.color,
                            aimingArrow.angle,
                            arrowOrigin, 1.0f, SpriteEffects.None, 1.0f);
                    }
                }
                // Animation states from 16 up use the falling sheet, shifted back by 16 rows. For
                // example, state 18 with frame 3 reads row 2, column 3 of fallingTexture.
                if (players[i].animState < 16)
                {
                    // Depth is the player's bottom over 720: a player with bottom 540 gets 0.75
                    // and draws over one with bottom 360 at 0.5.
                    spriteBatch.Draw(players[i].playerTexture, new Rectangle((int)players[i].Position.X, (int)players[i].Position.Y, players[i].playerWidth, players[i].playerHeight),
                        new Rectangle(players[i].animFrame * players[i].playerWidth, players[i].animState * players[i].playerHeight, players[i].playerWidth, players[i].playerHeight),
                        Color.White * players[i].opacity, 0f, zeroVector, SpriteEffects.None, (float)players[i].PlayerRectangle.Bottom / (float)SCREEN_HEIGHT);
                }
                else
                {
                    spriteBatch.Draw(players[i].fallingTexture, new Rectangle((int)players[i].Position.X, (int)players[i].Position.Y, players[i].playerWidth, players[i].playerHeight),
                        new Rectangle(players[i].animFrame * players[i].playerWidth, (players[i].animState-16) * players[i].playerHeight, players[i].playerWidth, players[i].playerHeight),
                        Color.White * players[i].opacity, 0f, zeroVector, SpriteEffects.None, (float)players[i].PlayerRectangle.Bottom / (float)SCREEN_HEIGHT);
                }

                for (int j = 0; j < players[i].Projectiles.Count(); j++)
                {
                    // Off-screen projectiles are not drawn, but their shadows are, at 0.02: above
                    // the ground tiles at 0.016 and below most sprites.
                    if (Screen.Intersects(players[i].Projectiles[j].projRectangle))
                    {
                        spriteBatch.Draw(players[i].Projectiles[j].projectileTex, players[i].Projectiles[j].middlePosition, players[i].Projectiles[j].drawRectangle, Color.White,
                            (float)players[i].Projectiles[j].rotation,
                            new Vector2((float)(players[i].Projectiles[j].width / 2), (float)(players[i].Projectiles[j].height / 2)), 1.0f, SpriteEffects.None,
                            (float)players[i].Projectiles[j].projRectangle.Bottom / (float)SCREEN_HEIGHT);
                    }

                    spriteBatch.Draw(playerShadow, players[i].Projectiles[j].shadowRectangle, null, Color.White, 0f, zeroVector, SpriteEffects.None, 0.02f);

                }
                spriteBatch.Draw(playerShadow, players[i].PlayerRectangle, null, Color.White, 0f, zeroVector, SpriteEffects.None, 0.02f);
                // Puts player one's middle X into the window title every frame.
                Window.Title = "Lol, plr1 position: " + players[0].middlePosition.X;

            }
            DrawTrailsOfDoom();

        }

        /// <summary>
        /// Draws at depth 0, under everything else, only for levels 0 and 1.
        /// </summary>
        private void DrawBackGround()
        {
            if (gameOptions.levelSelect == 0 || gameOptions.levelSelect == 1)
            {
                spriteBatch.Draw(BGs[gameOptions.levelSelect], bgPos, null, Color.White, 0f, zeroVector, 1.0f, SpriteEffects.None, 0f);
                
            }
            
        }

        private void DrawGround()
        {

            // Stretches the level overlay to the screen at 0.0151, above type 2 tiles (0.015) and
            // below type 3 tiles (0.0152) and other ground tiles (0.016).
            spriteBatch.Draw(Overlays[gameOptions.levelSelect], Screen, null, Color.White, 0f, zeroVector, SpriteEffects.None, 0.0151f);

        }

        /// <summary>
        /// Draws every collision-map tile from the atlas. Its depth is chosen per case: fixed low
        /// depths for ground types, y-sorted depths for standing types, and 0.999 for type 666 so
        /// it covers nearly everything.
        /// </summary>
        private void DrawSecondGround()
        {
            Rectangle sourceRect = new Rectangle(0, 0, Tile.tileWidth, Tile.tileHeight);
            for (int i = 0; i < map.Count(); i++)
            {

                for (int j = 0; j < map[i].Count(); j++)
                {
                    sourceRect.X = (int)map[i][j].texLoc.X;
                    sourceRect.Y = (int)map[i][j].texLoc.Y;


                    // Tiles whose top is below y 670 are drawn flat at 0.016, whatever their type.
                    if (map[i][j].Position.Y > 670)
                    {
                        spriteBatch.Draw(tileAtlas,
                                map[i][j].tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.016f);
                    }
                    else if(map[i][j].tileType != 3 && map[i][j].tileType != 2 && map[i][j].tileType != 1 && eyeCandyMap[i][j].tileType != 123 && map[i][j].tileType != 666 && map[i][j].tileType != 13 )
                    {
                        spriteBatch.Draw(tileAtlas,
                                map[i][j].tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(map[i][j].tileRect.Bottom + 5) / (float)SCREEN_HEIGHT);
                    }
                    else if (map[i][j].tileType == 1)
                    {
                        spriteBatch.Draw(tileAtlas,
                                map[i][j].tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.016f);
                    }
                    else if (map[i][j].tileType == 3)
                    {
                        spriteBatch.Draw(tileAtlas,
                                map[i][j].tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.0152f);
                    }
                    else if (map[i][j].tileType == 2 || eyeCandyMap[i][j].tileType == 123)
                    {
                        if (map[i][j].tileType == 2)
                        {
                            spriteBatch.Draw(tileAtlas, map[i][j].tileRect, sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.015f);
                        }
                        else if (eyeCandyMap[i][j].tileType == 123)
                        {
                            spriteBatch.Draw(tileAtlas, map[i][j].tileRect, sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.015f);
                        }

                    }
                    else if (map[i][j].tileType == 666)
                    {
                        spriteBatch.Draw(tileAtlas,
                                map[i][j].tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.999f);
                    } 
                    else if (map[i][j].tileType == 13)
                    {
                        if (gameOptions.levelSelect == 0)
                        {
                            spriteBatch.Draw(tileAtlas,
                                    map[i][j].tileRect,
                                    sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(map[i][j].tileRect.Bottom + 5) / (float)SCREEN_HEIGHT);
                        }
                        if (gameOptions.levelSelect == 1)
                        {
                            spriteBatch.Draw(tileAtlas,
                                    map[i][j].tileRect,
                                    sourceRect, lawnColor, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(map[i][j].tileRect.Bottom + 5) / (float)SCREEN_HEIGHT);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Draws only eye-candy tiles of the types tested below; all other types in this layer are
        /// skipped.
        /// </summary>
        private void DrawEyeCandyGround()
        {
            Rectangle sourceRect = new Rectangle(0, 0, Tile.tileWidth, Tile.tileHeight);
            foreach (List<Tile> l in eyeCandyMap)
            {
                foreach (Tile t in l)
                {

                    sourceRect.X = (int)t.texLoc.X;
                    sourceRect.Y = (int)t.texLoc.Y;
                    if (t.tileType == 123)
                    {
                        spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.016f);
                    }
                    if (t.tileType == 666)
                    {
                        spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.999f);
                    }
                    if (t.tileType == 456)
                    {
                        spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.016f);
                    }

                    if (t.tileType == 4)
                    {
                        spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0.016f);
                    }
                    // Y-sorted by bottom + 1, so a sprite whose bottom is on the tile's bottom
                    // edge draws behind it.
                    if (t.tileType == 12)
                    {
                        spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(t.tileRect.Bottom + 1) / (float)SCREEN_HEIGHT);
                    }
                    // Sorted as if one tile lower (bottom + 5 + tileHeight), so these draw over
                    // sprites standing up to a tile below them.
                    if (t.tileType == 14)
                    {
                        if (gameOptions.levelSelect == 0)
                        {
                            spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(t.tileRect.Bottom + 5 + Tile.tileHeight) / (float)SCREEN_HEIGHT);
                        }
                        if (gameOptions.levelSelect == 1)
                        {
                            spriteBatch.Draw(tileAtlas,
                                t.tileRect,
                                sourceRect, lawnColor, 0f, new Vector2(0, 0), SpriteEffects.None, (float)(t.tileRect.Bottom + 5 + Tile.tileHeight) / (float)SCREEN_HEIGHT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the pulsing pillar over the goal tile chosen by the collectible's goalSel, which
        /// indexes Goals to get grid indices into map. Draw calls it only after the type 0
        /// collectible is collected.
        /// </summary>
        private void DrawGoals(int collectibleIndex)
        {
            // Shifts the pillar left by a sixth of its texture width plus 2 px, and aligns its
            // bottom with the tile's bottom plus a twentieth of its height.
            pillarVector.X = map[(int)Goals[Collectibles[collectibleIndex].goalSel].X][(int)Goals[Collectibles[collectibleIndex].goalSel].Y].tileRect.X - PillarOfLight.Width / 6 - 2;
            pillarVector.Y = map[(int)Goals[Collectibles[collectibleIndex].goalSel].X][(int)Goals[Collectibles[collectibleIndex].goalSel].Y].tileRect.Bottom - PillarOfLight.Height + PillarOfLight.Height / 20;

            // Alpha moves 0.02 per Draw call, taking roughly 40 calls down from 1.0 to 0.2 and 40
            // back up, so the pulse speed follows the frame rate.
            if (PillarOfLightIntensity >= 1.0f)
            {
                PillarOfLightReceding = true;
            }

            if(PillarOfLightIntensity <= 0.2f)
            {
                PillarOfLightReceding = false;
            }

            if(PillarOfLightReceding)
            {
                PillarOfLightIntensity -= 0.02f;
            }

            if(!PillarOfLightReceding)
            {
                PillarOfLightIntensity += 0.02f;
            }
            //Pillar of cores

            spriteBatch.Draw(PillarOfLight, pillarVector, null, pillarColor * (PillarOfLightIntensity), 0f, zeroVector, 1.0f, SpriteEffects.None, (float)map[(int)Goals[Collectibles[collectibleIndex].goalSel].X][(int)Goals[Collectibles[collectibleIndex].goalSel].Y].tileRect.Y / (float)SCREEN_HEIGHT );

            // One particle per Draw call. Its X moves right with the pillar alpha, and its Y lands
            // between 40 and tileHeight + 39 px above the pillar texture's bottom.
            Vector2 particlePos = new Vector2((int)pillarVector.X + (int)(PillarOfLightIntensity * (20 + Tile.tileWidth)), pillarVector.Y + PillarOfLight.Height - random.Next(40, Tile.tileHeight + 40));
            PE.TimedEffects.Add(new ParticleEffectHolder(particlePos, 1, 2000, particleColor, 1.0f, 2, 5));
        }

        /// <summary>
        /// Each trail segment's depth grows with its index, so later segments draw over earlier
        /// ones.
        /// </summary>
        private void DrawTrailsOfDoom()
        {

            for (int i = 0; i < CH.trailOfDoom.Count(); i++)
            {
                spriteBatch.Draw(CH.trailOfDoom[i].particleTex,
                    CH.trailOfDoom[i].middlePosition,
                    null, CH.trailOfDoom[i].color * CH.trailOfDoom[i].opacity, CH.trailOfDoom[i].angle,
                    CH.trailOfDoom[i].origin,
                    1.0f, SpriteEffects.None, (0.017f+((float)i/10000))); //0.017 to draw over CH particle engine draws, + because floating point etc.
            }

            for (int i = 0; i < CH.trailOfDoom2.Count(); i++)
            {
                spriteBatch.Draw(CH.trailOfDoom2[i].particleTex,
                    CH.trailOfDoom2[i].middlePosition,
                    null, CH.trailOfDoom2[i].color * CH.trailOfDoom2[i].opacity, CH.trailOfDoom2[i].angle,
                    CH.trailOfDoom2[i].origin,
                    1.0f, SpriteEffects.None, (0.017f + ((float)i / 10000)));
            }
        }

        /// <summary>
        /// Walks the particle list from the end, skipping null entries and particles whose
        /// rectangles miss the screen.
        /// </summary>
        private void DrawParticles()
        {
            int check = PE.Particles.Count();


            for (int i = PE.Particles.Count() - 1; i >= 0; i--)
            {

                if (PE.Particles[i] != null && Screen.Intersects(PE.Particles[i].particleRect))
                {
                    if (!PE.Particles[i].flagParticle && !PE.Particles[i].goalParticle)
                    {
                        // Ordinary particles use 0.07, above ground tiles and shadows but below
                        // y-sorted sprites lower on the screen.
                        spriteBatch.Draw(PE.Particles[i].particleTex, PE.Particles[i].particleRect,
                            null, PE.Particles[i].color * PE.Particles[i].opacity, PE.Particles[i].angle,
                            PE.Particles[i].origin,
                            SpriteEffects.None, (0.07f));
                    }
                    else if (PE.Particles[i].flagParticle || PE.Particles[i].goalParticle)
                    {
                        // Flag and goal particles use 0.9991, above the type 666 tiles at 0.999
                        // and below the black overlay at 1.0.
                        spriteBatch.Draw(PE.Particles[i].particleTex, PE.Particles[i].particleRect,
                            null, PE.Particles[i].color * PE.Particles[i].opacity, PE.Particles[i].angle,
                            PE.Particles[i].origin,
                            SpriteEffects.None, (0.9991f));

                    }
                    else
                    {
                        spriteBatch.Draw(PE.Particles[i].particleTex, PE.Particles[i].particleRect,
                            null, PE.Particles[i].color * PE.Particles[i].opacity, PE.Particles[i].angle,
                            PE.Particles[i].origin,
                            SpriteEffects.None, (float)Collectibles[0].collRect.Bottom / (float)SCREEN_HEIGHT);
                    }
                }
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Everything is drawn in one batch sorted by layer depth, so the call order inside
            // does not decide what ends up on top.
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

            // Once the logo timer goes negative, a full-screen black rectangle at depth 1.0 fades
            // out over the menu or match using ourLogoIntensity.
            if (logoTimer < 0)
            {
                spriteBatch.Draw(pixel, Screen, null, Color.Black * ourLogoIntensity, 0f, zeroVector, SpriteEffects.None, 1.0f);
                DrawParticles();
                if (state == (int)gameState.MENU)
                {
                    //Draw menu/pause screen stuff here
                    gameMenu.Draw(spriteBatch, Screen, gameTime, IsActive);
                }
                if (state == (int)gameState.GAME)
                {
                    //Draw game and scoreboard stuff here
                    DrawBackGround();
                    DrawGround();
        
                    DrawPlayers();
                    DrawSecondGround();
                    DrawEyeCandyGround();

                    // Index 0 is the type 0 collectible placed at match start; its goal pillar
                    // shows only after it has been collected.
                    if (Collectibles[0].type == 0 && Collectibles[0].collected == true)
                    {
                        DrawGoals(0);
                    }
                    foreach (Collectible c in Collectibles)
                    {
                        // An uncollected item is y-sorted by its own bottom; a collected one draws
                        // one pixel deeper than its collector, so it appears in front of that
                        // player.
                        if (!c.collected)
                        {
                            spriteBatch.Draw(c.collTex,
                                c.drawRect,
                                c.sourceRect,
                                Color.White,
                                0f,
                                new Vector2(0, 0),
                                SpriteEffects.None,
                                (float)(c.collRect.Bottom / (float)SCREEN_HEIGHT));
                        }
                        else
                        {
                            spriteBatch.Draw(c.collTex,
                                c.drawRect,
                                c.sourceRect,
                                Color.White,
                                0f,
                                new Vector2(0, 0),
                                SpriteEffects.None,
                                (float)((players[c.collector].PlayerRectangle.Bottom+1) / (float)SCREEN_HEIGHT));
                        }
                    }

                    // The HUD gets the remaining time and full match time to draw the clock.
                    hudPainter.DrawHud(spriteBatch, timeLimit, originTimeLimit, deltaTime, gameTime);
                }
            }
            else
            {
                // Until the timer goes negative, only the logo is drawn, with its alpha set by
                // ourLogoIntensity.
                spriteBatch.Draw(ourLogo, Screen, Color.White * ourLogoIntensity);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
