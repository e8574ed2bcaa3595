/*
 * Draws the in-match status bar for two players: a row of fixed-size tiles for player one, a
 * central timer tile, a mirrored group for player two, and centred countdown or victory text.
 * DrawHud moves a drawing cursor (boxPlace and targetRect) one tile width at a time and calls the
 * box, border, avatar, weapon, score, combo, flag and time helpers in a fixed order, then puts the
 * cursor back at the left edge. Shown scores come either from the particle engine's collected
 * scores or straight from the players, depending on useParticles. Each player's weapon slot
 * machine is started, spun while running, and flown to its weapon tile after stopping, and then
 * the plain weapon icon returns. SetPlayers, setOptions, SetParticleEngine and Load must run
 * before DrawHud, because the draw path reads players, gameOptions, particleEngine and the loaded
 * textures.
 */
using System;
using TiledLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace GolemRumble
{
    class HudPainter
    {
        KeyboardState keyb;
        #region ATTRIBUTES ---------------------------------------------------------------------------------
        /// <summary>
        /// Used only by Load, to create the three solid-colour box textures.
        /// </summary>
        GraphicsDevice myGraphics;

        /// <summary>
        /// Decides which HUD parts are drawn (score, combo, cores, time) and whether particles are
        /// used.
        /// </summary>
        GameOptions gameOptions;

        // FONTS
        SpriteFont normalText;
        SpriteFont megaText;

        // COLORS
        Color drawColor;
        Color normalColor;
        Color specialColor;

        /// <summary>
        /// Index 0 is white, 1 is player one and 2 is player two, so the code reads
        /// playerColors[playerNumber + 1] for the 0-based player numbers.
        /// </summary>
        Color[] playerColors;
        /// <summary>
        /// Uses the same indexing as playerColors and tints the flying particles sent to each
        /// player's HUD tiles.
        /// </summary>
        Color[] particleColors;
        Color commonColor;
        Color rumbleColor;

        // BOXES
        Texture2D playerOneBox;
        Texture2D playerTwoBox;
        Texture2D commonBox;

        /// <summary>
        /// Grows by 0.01 on each DrawCountDown call and goes back to 0.8 in StopCountdown.
        /// </summary>
        float countDownScale;
        /// <summary>
        /// The values the HUD shows, with index 0 for player one and 1 for player two, refilled
        /// each frame by UpdateScores.
        /// </summary>
        MatchScoreCollection[] playerScores;

        // BORDERS
        Texture2D border;
        Texture2D borderEnd;

        // FLAGS
        Texture2D flag;
        float flagScale;

        Vector2 flagPlace;

        // INPUTS
        bool twoRows;

        /// <summary>
        /// 1 is player one, 2 is player two and 0 is both. It picks the victory text colour and
        /// stays 0 until SetWinner changes it.
        /// </summary>
        int winner;

        // ANIMATION INFORMATIONS
        bool drawScoreToPlayerOne = false, drawScoreToPlayerTwo = false;
        /// <summary>
        /// One-shot requests set by the PlayerGot methods. The draw method that fires the matching
        /// flying-particle burst clears each one, so each request gives exactly one burst.
        /// </summary>
        bool drawComboToPlayerOne = false, drawComboToPlayerTwo = false;
        bool drawFlagToPlayerOne = false, drawFlagToPlayerTwo = false;

        /// <summary>
        /// Kept as given by SetTexturePool.
        /// </summary>
        List<Texture2D> textures = null;
        List<Player> players = null;
        /// <summary>
        /// Filled by Load in a fixed order. A player's wpnSelect and the slot machine indices are
        /// positions in this list.
        /// </summary>
        List<Texture2D> weaponTextures = null;

        // POSITIONS
        Vector2 playerOneStart;
        /// <summary>
        /// Top-left of the tile being drawn. It moves right by tileInterval and returns to
        /// playerOneStart at the start and end of DrawHud.
        /// </summary>
        Vector2 boxPlace;
        Vector2 tileInterval;     //represents the interval between each HUD tile
        /// <summary>
        /// Offset of tile text from the tile corner. DrawTime uses only its Y part.
        /// </summary>
        Vector2 textAdjustment;
        /// <summary>
        /// Unit vectors that are scaled to build pixel offsets, for example addY * 4 for the
        /// four-pixel shadow below victory text.
        /// </summary>
        Vector2 addX;

        Vector2 addY;
        /// <summary>
        /// Lifts the avatar 10 pixels above the tile corner.
        /// </summary>
        Vector2 characterAdjustment;
        Vector2 flagAdjustment;    // represents the position of the first flag indicator
        Vector2 flagInterval;      // represents the interval between each flag indicator
        /// <summary>
        /// Origin passed to every draw call, so positions mean top-left corners.
        /// </summary>
        Vector2 zeroVector;

        /// <summary>
        /// Destination rectangle of the current tile. updateTarget keeps it level with boxPlace,
        /// and its width and height stay tileWide by tileTall.
        /// </summary>
        Rectangle targetRect;
        Vector2 borderAdjust;
        /// <summary>
        /// Where the countdown's RUMBLE explosions start. DrawCountDown sets its Y to 420 and adds
        /// 70 to X on each call while the countdown shows zero. StopCountdown puts X back to 0.
        /// </summary>
        Vector2 particlePlace;

        /// <summary>
        /// Player one's core row starts under the bar's left edge (Y = tileTall). Player two's
        /// starts 16 tiles to the right, under its combo tile.
        /// </summary>
        Vector2 playerOneFlagPos;
        Vector2 playerTwoFlagPos;

        /// <summary>
        /// Index 0 is player one and 1 is player two. StartSlotMachine and StopSlotMachine take
        /// 1-based player numbers and subtract one.
        /// </summary>
        SlotMachine[] slotMachines;

        // PARTICLES
        ParticleEngine particleEngine;

        bool runSlotPlayerOne = false;
        bool runSlotPlayerTwo = false;

        // VICTORY BOOLEANS
        bool drawScoreVictory = false;
        /// <summary>
        /// Set by the public DrawXVictory methods. DrawHud shows only the highest-priority one, and
        /// ResetVictories clears all of them while a countdown runs.
        /// </summary>
        bool drawComboVictory = false;
        bool drawFlagVictory = false;

        bool drawTimeOver = false;

        // RECTANGLE
        float scale;
        /// <summary>
        /// Source rectangle covering a tile-sized top-left area. It is used for the box textures
        /// and for the weapon icons.
        /// </summary>
        Rectangle tileRect;

        /// <summary>
        /// Amount from the last PlayerGotPoints call. DrawScore passes 3 plus this value to the
        /// particle engine.
        /// </summary>
        int score1;
        int score2;
        /// <summary>
        /// Time in milliseconds. DrawTime subtracts from it as it splits minutes and seconds, so
        /// SetTime must refill it before every DrawTime call.
        /// </summary>
        double timeLimit;
        int minutes;
        int seconds;

        /// <summary>
        /// Period in milliseconds at which countDownCounter wraps to 0. Both the countdown and the
        /// victory text share this counter.
        /// </summary>
        double countDownLimit;
        double countDownCounter = 0;

        int currentSecond;
        int prevSecond;

        double particleCounter = 0;
        /// <summary>
        /// While counting down, a circle of particles appears around each player every time
        /// particleCounter passes this many milliseconds.
        /// </summary>
        double particleLimit;

        /// <summary>
        /// Multiplied into most HUD colours. It is 0.6 normally and 0.2 while a player reaches up
        /// under the bar.
        /// </summary>
        float opacity;

        /// <summary>
        /// Tile width comes from Tile.tileWidth. The height is fixed at 44 pixels, and all HUD
        /// geometry is built from these two values.
        /// </summary>
        int tileWide;
        int tileTall;

        /// <summary>
        /// When true, shown scores build up from the particle engine and the PlayerGot methods
        /// queue bursts. When false, scores are copied from the players and those methods do
        /// nothing.
        /// </summary>
        bool useParticles;
        #endregion

        #region CONSTRUCTOR AND SETTERS
        /// <summary>
        /// Sets colours, layout vectors, timers, two slot machines and two score collections. No
        /// textures exist until Load is called.
        /// </summary>
        public HudPainter(GraphicsDevice device)
        {
            this.myGraphics = device;

            // COLORS
            tileWide = Tile.tileWidth;
            tileTall = 44;

            playerColors = new Color[3];
            playerColors[0] = Color.White;
            // Player one's colour, used for its boxes, tints and text.
            playerColors[1] = new Color(60, 160, 210);
            playerColors[2] = new Color(225, 100, 60);

            particleColors = new Color[3];
            particleColors[0] = Color.White;
            particleColors[1] = new Color(90, 255, 255);
            particleColors[2] = new Color(255, 90, 90);

            commonColor = new Color(50, 210, 150);
            rumbleColor = new Color(174,241,118);

            // VARIOUS LIMITATION VARIABLES
            drawColor = Color.White;
            playerOneStart = new Vector2(0, 0);
            // One step of the drawing cursor: one tile to the right.
            tileInterval = new Vector2(tileWide, 0);

            playerOneFlagPos = new Vector2(0,tileTall);
            // With tiles numbered from 0, player two's first core sits under tile 16, where
            // DrawHud draws player two's combo.
            playerTwoFlagPos = new Vector2(tileWide * 16, tileTall);
            tileRect = new Rectangle(0, 0, tileWide, tileTall);

            opacity = 0.6f;

            // Scale of the avatar sprite drawn inside its tile.
            scale = 0.7f;
            zeroVector = new Vector2(0, 0);

            textAdjustment = new Vector2(12, 5);
            flagAdjustment = new Vector2(2, 10);
            flagInterval = new Vector2 (14, 0);

            characterAdjustment = new Vector2(0,-10);
            borderAdjust = new Vector2(0, 0);
            addX = new Vector2(1, 0);
            addY = new Vector2(0, 1);

            // Both machines are built from the tile width. StartSlotMachine sets their rectangles
            // before the first spin.
            slotMachines = new SlotMachine[2];
            slotMachines[0] = new SlotMachine (tileWide);
            slotMachines[1] = new SlotMachine (tileWide);

            // A 4000 ms wrap period for countDownCounter, which matches the 4000 used as the
            // divisor in the fade formulas.
            countDownLimit = 4000;
            countDownCounter = 0;

            particleCounter = 0;
            // 500 ms between particle circles during the countdown.
            particleLimit = 500;

            drawScoreVictory = false;
            drawComboVictory = false;
            drawFlagVictory = false;
            drawTimeOver = false;

            playerScores = new MatchScoreCollection[2];
            playerScores[0] = new MatchScoreCollection ();
            playerScores[1] = new MatchScoreCollection ();

            // Starts on. setOptions turns it off when ParticleLevel is 0, and StopCountdown works
            // it out again from ParticleLevel.
            useParticles = true;
        }

        /// <summary>
        /// Keeps the engine that flying particles, circles and explosions are created in, and from
        /// which UpdateScores reads the collected scores.
        /// </summary>
        public void SetParticleEngine (ref ParticleEngine engine)
        {
            this.particleEngine = engine;
        }

        public void SetTexturePool (List<Texture2D> texturePool)
        {
            this.textures = texturePool;
        }

        /// <summary>
        /// Keeps the list, and reads players[0] and players[1] as player one and player two
        /// everywhere.
        /// </summary>
        public void SetPlayers (ref List<Player> newPlayers)
        {
            this.players = newPlayers;
        }

        /// <summary>
        /// Only switches particles off here; StopCountdown can switch them back on on later frames.
        /// </summary>
        public void setOptions (ref GameOptions newOptions)
        {
            this.gameOptions = newOptions;

            if (this.gameOptions.ParticleLevel == 0)
                useParticles = false;
        }
        #endregion
        #region GENERAL METHODS
        //--------------------------------------------------
        // Load()
        // ............ Loads the content of the HudPainter class
        //--------------------------------------------------
        public void Load(ContentManager content)
        {
            // LOADS THE SPRITEFONTS
            normalText = content.Load<SpriteFont>("normalText");
            // Used for the centred countdown and victory text; normalText is used for the values
            // inside tiles.
            megaText = content.Load<SpriteFont>("megafont");

            // CREATES THE HUD BOXES
            playerOneBox = new Texture2D(myGraphics, tileWide, tileTall);
            // The three box textures are made in code at tile size rather than loaded, one per
            // colour.
            playerTwoBox = new Texture2D(myGraphics, tileWide, tileTall);
            commonBox = new Texture2D(myGraphics, tileWide, tileTall);

            // PLAYER ONE BOX

            Color[] data = new Color[tileWide * tileTall];
            // Fills every pixel with one colour, so each box is a single flat colour that
            // DrawTransparent then fades by opacity.
            for (int pixel = 0; pixel < data.Length; pixel++)
            {
                data[pixel] = playerColors[1];
            }
            playerOneBox.SetData(data);

            // PLAYER TWO BOX
            Color[] data2 = new Color[tileWide * tileTall];
            for (int pixel = 0; pixel < data2.Length; pixel++)
            {
                data2[pixel] = playerColors[2];
            }
            playerTwoBox.SetData(data2);

            // COMMON BOX
            Color[] data3 = new Color[tileWide * tileTall];
            for (int pixel = 0; pixel < data3.Length; pixel++)
            {
                data3[pixel] = commonColor;
            }
            commonBox.SetData(data3);

            // LOADS THE BORDER
            border = content.Load<Texture2D>("border");
            // The border end cap, drawn plain or flipped horizontally to close a group of tiles.
            borderEnd = content.Load<Texture2D>("borderEnd");

            // LOADS THE FLAG
            flag = content.Load<Texture2D>("hudFlag");

            // WEAPON TEXTURES
            weaponTextures = new List<Texture2D>();
            // This order fixes the weapon indices: 0 is the first texture added and 5 is the last,
            // so a wpnSelect outside 0 to 5 has no icon.
            weaponTextures.Add (content.Load<Texture2D>("weaponBoomerangRD"));
            weaponTextures.Add (content.Load<Texture2D>("weaponScatterRD"));
            weaponTextures.Add (content.Load<Texture2D>("weaponDoubleRD"));
            weaponTextures.Add (content.Load<Texture2D>("weaponSuperballRD"));
            weaponTextures.Add (content.Load<Texture2D>("weaponTrailRD"));
            weaponTextures.Add (content.Load<Texture2D>("weaponYoYoRD"));
        }
        #endregion
        #region DRAW METHODS
        //--------------------------------------------------
        // DrawHud()
        // ............... Draws the visual representation of the HUD
        //--------------------------------------------------
        public void DrawHud(SpriteBatch spriteBatch, double newTimeLimit, double originTimeLimit, double deltaTime, GameTime gameTime)
        {
            // Opacity is worked out again before drawing, so every tile this frame uses the same
            // transparency.
            opacity = this.CheckPlayerCollision ();
            // Fills timeLimit again, because DrawTime uses it up while splitting it.
            SetTime(newTimeLimit);
            // Starts the cursor at the left edge, tile 0, and matches targetRect to it.
            boxPlace = playerOneStart;
            targetRect = new Rectangle((int)boxPlace.X, (int)boxPlace.Y, tileWide, tileTall);

            // ANIMATES THE SCORE FROM THE SCORING PLAYER TO THE STATUS BAR
            UpdateScores();

            // PLAYER ONE HUD

            // BOX
            DrawBox(spriteBatch, 0, targetRect);
            
            // CHARACTER AVATAR
            DrawCharacter(spriteBatch, 0);
            // Each new tile is a cursor move followed by a box draw, so the content drawn next
            // lands on that tile.
            updateTarget();
            DrawBox(spriteBatch, 0, targetRect);

            // WEAPON ICON
            if (slotMachines[0].running)
            {
                // While the machine spins, its animation is drawn next to the player instead of
                // the icon. While it flies, the icon travels towards this weapon tile.
                DrawSlotMachine(spriteBatch, 0, deltaTime);
            }
            else if (slotMachines[0].flying)
            {
                DrawFlyingSlotMachine(spriteBatch, 0, deltaTime);
            }
            else
            {
                DrawWeapon(spriteBatch, 0);
            }
            // Tile 2 holds player one's score.
            updateTarget();
            DrawBox(spriteBatch, 0, targetRect);

            // SCORE TAB
            DrawScore(spriteBatch, 0);
            // Tile 3 holds player one's combo.
            updateTarget();
            DrawBox(spriteBatch, 0, targetRect);

            // COMBO BOX
            DrawCombo(spriteBatch, 0);
            // Closes player one's group with an unflipped end cap at tile 3.
            DrawBorderEnd(spriteBatch, false);

            // DRAW PLAYER ONE'S FLAGS ICONS
            DrawFlags(spriteBatch, 0);

            // Jumps six tiles to tile 9, the timer. Player one uses tiles 0 to 3 and player two
            // uses 16 to 19.
            updateTarget(6);
            DrawBorderEnd(spriteBatch, true);

            // COMMON HUD

            DrawBox(spriteBatch, 3, targetRect);

            // DRAW TIME
            DrawTime(spriteBatch, originTimeLimit, deltaTime, gameTime);
            // Closes the timer tile with an end cap on the same tile as the flipped one drawn
            // before it.
            DrawBorderEnd(spriteBatch, false);
            // Seven tiles on, to tile 16, where player two's group starts with its combo.
            updateTarget(7);

            // PLAYER 2 HUD
            // DRAW PLAYER TWO'S FLAGS
            DrawFlags(spriteBatch, 1);
            // Player two's tiles run combo, score, weapon, avatar: player one's order reversed.
            DrawBox(spriteBatch, 1, targetRect);

            DrawCombo(spriteBatch, 1);
            DrawBorderEnd(spriteBatch, true);
            updateTarget();

            DrawBox(spriteBatch, 1, targetRect);
            DrawScore(spriteBatch, 1);
            updateTarget();
            DrawBox(spriteBatch, 1, targetRect);

            // WEAPON ICON
            if (slotMachines[1].running)
            {
                DrawSlotMachine(spriteBatch, 1, deltaTime);
            }
            else if (slotMachines[1].flying)
            {
                DrawFlyingSlotMachine(spriteBatch, 1, deltaTime);
            }
            else
            {
                DrawWeapon(spriteBatch, 1);
            }
            updateTarget();
            DrawBox(spriteBatch, 1, targetRect);
            // Player two's avatar is on tile 19, the last tile of the bar.
            DrawCharacter(spriteBatch, 1);

            // DRAW VICTORY TEXTS
            // IN ORDER OF PRIORITY
            if (drawFlagVictory)
                DrawVictoryText(spriteBatch, "CORE VICTORY", deltaTime);
            else if (drawComboVictory)
                DrawVictoryText(spriteBatch, "COMBO VICTORY", deltaTime);
            else if (drawScoreVictory)
                DrawVictoryText(spriteBatch, "SCORE VICTORY", deltaTime);
            else if (drawTimeOver)
                DrawVictoryText(spriteBatch, "TIME OVER", deltaTime);

            // Leaves the cursor back at the left edge after the frame's tiles are drawn.
            ResetPlaces();
        }

        // DRAWS A SCORE ANIMATION UPON CALLING THE VISUAL VARIABLE
        public void PlayerGotPoints (int playerIndex, int amount)
        {
            // Here playerIndex is 1-based, and any value other than 1 or 2 is ignored. Nothing is
            // queued when particles or the score limit are off.
            if (this.useParticles)
            {
                // IF THE APPROPRIATE MODE IS ON
                if (this.gameOptions.ScoreLimitOn)
                {
                    // FOR THE SCORING PLAYER
                    switch (playerIndex)
                    {
                        // IN THIS CASE IT'S PLAYER ONE
                        case 1:
                            drawScoreToPlayerOne = true;
                            this.score1 = amount;
                            break;

                        // IN THIS CASE IT'S PLAYER TWO
                        case 2:
                            drawScoreToPlayerTwo = true;
                            this.score2 = amount;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 1-based player index. It queues one combo burst, which DrawCombo fires once and then
        /// clears.
        /// </summary>
        public void PlayerGotCombo (int playerIndex)
        {
            if (this.useParticles)
            {
                // IF THE APPROPRIATE MODE IS ON
                if (this.gameOptions.ComboLimitOn)
                {
                    // FOR THE SCORING PLAYER
                    switch (playerIndex)
                    {
                        // IN THIS CASE IT'S PLAYER ONE
                        case 1:
                            drawComboToPlayerOne = true;
                            break;

                        // IN THIS CASE IT'S PLAYER TWO
                        case 2:
                            drawComboToPlayerTwo = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 1-based player index. It queues one core burst, which DrawFlags fires towards the
        /// player's next free core slot.
        /// </summary>
        public void PlayerGotFlag (int playerIndex)
        {
            if (this.useParticles) // SPECIFYING PARTICLE SETTINGS WORK
            {
                // IF THE APPROPRIATE MODE IS ON
                if (this.gameOptions.CoresOn)
                {
                    // FOR THE SCORING PLAYER
                    switch (playerIndex)
                    {
                        // IN THIS CASE IT'S PLAYER ONE
                        case 1:
                            drawFlagToPlayerOne = true;
                            break;

                        // IN THIS CASE IT'S PLAYER TWO
                        case 2:
                            drawFlagToPlayerTwo = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// If both arguments are false, winner keeps its previous value.
        /// </summary>
        public void SetWinner (bool playerOne, bool playerTwo)
        {
            if (playerOne && !playerTwo)
                this.winner = 1;
            if (playerTwo && !playerOne)
                this.winner = 2;
            if (playerOne && playerTwo)
                this.winner = 0;
        }

        /// <summary>
        /// Only raises a flag. The text shows on each DrawHud until a countdown calls
        /// ResetVictories.
        /// </summary>
        public void DrawScoreVictory()
        {
            this.drawScoreVictory = true;
        }

        public void DrawComboVictory()
        {
            this.drawComboVictory = true;
        }

        public void DrawFlagVictory ()
        {
            this.drawFlagVictory = true;
        }

        public void DrawTimeOver ()
        {
            this.drawTimeOver = true;
        }

        /// <summary>
        /// Called from DrawTime on every countdown frame, so no victory text survives into a new
        /// match's countdown.
        /// </summary>
        protected void ResetVictories ()
        {
            this.drawScoreVictory = false;
            this.drawComboVictory = false;
            this.drawFlagVictory = false;
            this.drawTimeOver = false;
        }

        /// <summary>
        /// Centres the text on (640, 360) and draws it twice: in the winner's colour, and as a
        /// white copy four pixels lower at another layer depth.
        /// </summary>
        protected void DrawVictoryText(SpriteBatch spriteBatch, string text, double deltaTime)
        {
            Vector2 drawPos = new Vector2 (640, 360);
            particlePlace.Y = drawPos.Y + 100;

            float originScale = 1;

            Vector2 textDimensions = megaText.MeasureString(text);

            // Shares countDownCounter with DrawCountDown and wraps it at countDownLimit.
            this.countDownCounter += deltaTime;

            if (this.countDownCounter >= this.countDownLimit)
            {
                this.countDownCounter = 0;
            }

            this.particleCounter += deltaTime;

            // Fades from 1 at counter 0 down to 0.5 at 4000 ms. Example: at 2000 ms, fade = 0.75.
            float fade = 1 - (0.5f*(float)((this.countDownCounter) / 4000));

            // This multiplication builds up from call to call, since drawColor is a field, until a
            // DrawWeapon call sets it back to white.
            this.drawColor *= fade;

            // Moves the anchor back by half the measured size. For example, text measuring 400 by
            // 100 is drawn from (440, 310).
            drawPos.X -= ((textDimensions.X * originScale) / 2);
            drawPos.Y -= ((textDimensions.Y * originScale) / 2);

            particlePlace.X += 70;
            particlePlace.Y -= 40;

            // Each value 0, 1 or 2 matches one branch. With any other winner value, no text is
            // drawn.
            if (this.winner == 1)
            {
                spriteBatch.DrawString (megaText, text, drawPos, this.playerColors[1], 0, zeroVector, originScale, SpriteEffects.None, 1);
                spriteBatch.DrawString(megaText, text, drawPos + addY * 4, Color.White, 0, zeroVector, originScale, SpriteEffects.None, 0.9f);
            }
            if (this.winner == 2)
            {
                spriteBatch.DrawString (megaText, text, drawPos, this.playerColors[2], 0, zeroVector, originScale, SpriteEffects.None, 1);
                spriteBatch.DrawString(megaText, text, drawPos + addY * 4, Color.White, 0, zeroVector, originScale, SpriteEffects.None, 0.9f);
            }
            if (this.winner == 0)
            {
                spriteBatch.DrawString(megaText, text, drawPos, this.rumbleColor, 0, zeroVector, originScale, SpriteEffects.None, 1);
                spriteBatch.DrawString(megaText, text, drawPos + addY * 4, Color.White, 0, zeroVector, originScale, SpriteEffects.None, 0.9f);
            }

            this.prevSecond = this.seconds;
        }

        /// <summary>
        /// A player's top edge is middlePosition.Y minus half of playerHeight. For example, a
        /// middle Y of 60 with height 40 gives a top of 40, which is below 44, so 0.2 is returned.
        /// It returns at the first player that matches.
        /// </summary>
        protected float CheckPlayerCollision ()
        {
            // CHECK WHETER ANY PLAYER COLLIDES
            foreach (Player player in this.players)
            {
                if (player.middlePosition.Y - (player.playerHeight / 2) < this.tileTall)
                {
                    return 0.2f;
                }
            }

            return 0.6f;
        }

        //--------------------------------------------------
        // updateTarget()
        // ............... Updates the Target Rect to the next position
        //--------------------------------------------------
        public void updateTarget()
        {
            // Moves the cursor exactly one tile.
            updateTarget(1);
        }

        /// <summary>
        /// Moves the cursor right by times tiles. A zero or negative count leaves it where it is.
        /// </summary>
        public void updateTarget(int times)
        {
            for (int ctr = 0; ctr < times; ctr++)
            {
                boxPlace += tileInterval;
                // Only the position changes; the rectangle keeps its tile size.
                targetRect.X = (int)boxPlace.X;
                targetRect.Y = (int)boxPlace.Y;
            }
        }

        //--------------------------------------------------
        // DrawBox()
        // ............... Draws each box
        //--------------------------------------------------
        public void DrawBox(SpriteBatch spriteBatch, int playerNumber, Rectangle targetRect)
        {

            // 0 and 1 choose the player boxes and 3 the common box. Any other number draws no box,
            // only the border.
            if (playerNumber == 0)
                DrawTransparent(spriteBatch, playerOneBox, targetRect, tileRect, Color.White);
            if (playerNumber == 1)
                DrawTransparent(spriteBatch, playerTwoBox, targetRect, tileRect, Color.White);
            if (playerNumber == 3)
                DrawTransparent(spriteBatch, commonBox, targetRect, tileRect, Color.White);

            // The border is placed at the cursor boxPlace, not at the targetRect argument.
            DrawBorder(spriteBatch);
        }

        public void DrawBorder(SpriteBatch spriteBatch)
        {
            // Border layer depth 0.9991 differs slightly from the box's 0.99901, so the two sort
            // in a fixed order against each other.
            spriteBatch.Draw(border, boxPlace + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 0.9991f);
        }

        public void DrawBorder(SpriteBatch spriteBatch, Rectangle target)
        {
            Vector2 topLeft = new Vector2 (target.X, target.Y);
            spriteBatch.Draw(border, topLeft + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 0.9991f);
        }

        /// <summary>
        /// Same border image flipped vertically at the same corner, so a floating tile gets a top
        /// edge as well as a bottom edge.
        /// </summary>
        public void DrawUpperBorder(SpriteBatch spriteBatch, Rectangle target)
        {
            Vector2 topLeft = new Vector2 (target.X, target.Y);
            spriteBatch.Draw(border, topLeft + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.FlipVertically, 0.9991f);
        }

        /// <summary>
        /// Draws the end cap at the cursor, mirrored when flip is true, so one image can cap both
        /// sides of a group.
        /// </summary>
        public void DrawBorderEnd(SpriteBatch spriteBatch, bool flip)
        {
            if (!flip)
                spriteBatch.Draw(borderEnd, boxPlace + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 0.9991f);
            else if (flip)
                spriteBatch.Draw(borderEnd, boxPlace + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.FlipHorizontally, 0.9991f);
        }

        /// <summary>
        /// Same as the cursor version, but placed at the given rectangle's corner.
        /// </summary>
        public void DrawBorderEnd(SpriteBatch spriteBatch, Rectangle target, bool flip)
        {
            Vector2 drawTo = new Vector2 (target.X, target.Y);
            if (!flip)
                spriteBatch.Draw(borderEnd, drawTo + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 0.9991f);
            else if (flip)
                spriteBatch.Draw(borderEnd, drawTo + borderAdjust, null, Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.FlipHorizontally, 0.9991f);
        }

        //--------------------------------------------------
        // DrawTransparent()
        // ............... Draws the texture with Opacity Alpha
        //--------------------------------------------------
        public void DrawTransparent (SpriteBatch spriteBatch, Texture2D texture, Rectangle target, Rectangle source, Color color)
        {
            // Color multiplied by a float scales all four channels, so opacity fades the texture's
            // colour and alpha together.
            spriteBatch.Draw(texture, target, source, color * this.opacity, 0f, zeroVector, SpriteEffects.None, 0.99901f);
        }

        //--------------------------------------------------
        // DrawCharacter()
        // ............... Draws the current animation frame of the player
        //--------------------------------------------------
        public void DrawCharacter(SpriteBatch spriteBatch, int playerNumber)
        {
            // The default tile-sized rectangle is always replaced by one of the two branches
            // below.
            Rectangle frameRect = new Rectangle (0, 0, this.tileWide, this.tileTall);
            // animState picks the sprite-sheet row. States 0 to 15 use playerTexture, and 16 and
            // above use fallingTexture with row animState - 16. For example, state 18, frame 2 and
            // a 40 by 50 sprite read (80, 100, 40, 50) from fallingTexture.
            if (players[playerNumber].animState < 16)
            {
                frameRect = new Rectangle (players[playerNumber].animFrame * players[playerNumber].playerWidth, players[playerNumber].animState * players[playerNumber].playerHeight, players[playerNumber].playerWidth, players[playerNumber].playerHeight);
                // Drawn at scale 0.7 and not faded by opacity, so the avatar stays fully visible
                // over the box.
                spriteBatch.Draw(players[playerNumber].playerTexture, boxPlace + characterAdjustment, frameRect, Color.White, 0, zeroVector, scale, SpriteEffects.None, 0.999f);
            }
            else
            {
                frameRect = new Rectangle (players[playerNumber].animFrame * players[playerNumber].playerWidth, (players[playerNumber].animState - 16) * players[playerNumber].playerHeight, players[playerNumber].playerWidth, players[playerNumber].playerHeight);
                spriteBatch.Draw(players[playerNumber].fallingTexture, boxPlace + characterAdjustment, frameRect, Color.White, 0, zeroVector, scale, SpriteEffects.None, 0.999f);
            }
        }

        //--------------------------------------------------
        // DrawWeapon()
        // ............... Draws the selected Weapon Icon
        //--------------------------------------------------
        public void DrawWeapon(SpriteBatch spriteBatch, int playerNumber)
        {
            // While the player is shooting, the icon takes the player's colour; otherwise it is
            // white.
            if (players[playerNumber].shoot == false)
            {
                drawColor = Color.White;
            }
            else
            {
                drawColor = playerColors [playerNumber + 1];
            }
            spriteBatch.Draw(weaponTextures[players[playerNumber].wpnSelect], targetRect, tileRect, drawColor * this.opacity, 0f, zeroVector, SpriteEffects.None, 1);
            // Puts drawColor back to white because the score and time text also draw with this
            // shared field.
            drawColor = Color.White;
        }

        //--------------------------------------------------
        // DrawWeapon()
        // ............... Draws the specified Weapon Icon at a target
        //--------------------------------------------------
        public void DrawWeapon(SpriteBatch spriteBatch, int playerNumber, Rectangle target)
        {
            // Same tinting as the cursor version, but drawn into a given rectangle; the flying
            // slot machine uses it.
            if (players[playerNumber].shoot == false)
            {
                drawColor = Color.White;
            }
            else
            {
                drawColor = playerColors [playerNumber + 1];
            }
            spriteBatch.Draw(weaponTextures[players[playerNumber].wpnSelect], target, tileRect, drawColor * this.opacity, 0f, zeroVector, SpriteEffects.None, 1);
            drawColor = Color.White;
        }

        //--------------------------------------------------
        // DrawSlotMachine()
        // ............... Draws the slot machine animation for a player
        //--------------------------------------------------
        public void DrawSlotMachine(SpriteBatch spriteBatch, int playerNumber, double deltaTime)
        {
            // The spinning slot is a tile-sized box 40 pixels to the right of the player's middle,
            // so it follows the player around.
            Rectangle slotItemTarget = new Rectangle ();
            slotItemTarget.X = (int)players[playerNumber].middlePosition.X + 40;
            slotItemTarget.Y = (int)players[playerNumber].middlePosition.Y;
            slotItemTarget.Width = this.targetRect.Width;
            slotItemTarget.Height = this.targetRect.Height;

            DrawBox(spriteBatch, playerNumber, slotItemTarget);
            DrawBorder(spriteBatch, slotItemTarget);
            DrawUpperBorder(spriteBatch, slotItemTarget);
            DrawBorderEnd(spriteBatch, slotItemTarget, false);
            DrawBorderEnd(spriteBatch, slotItemTarget, true);

            // SLOT MACHINE ANIMATION

            slotMachines[playerNumber].upperSlot.X = slotItemTarget.X;
            slotMachines[playerNumber].upperSlot.Y = slotItemTarget.Y;

            // Scrolls the upper icon by SlotSpeed pixels per second. For example, a speed of 300
            // and a 16 ms frame give (int)4.8, which is 4 pixels.
            slotMachines[playerNumber].upperSlotSource.Y += (int)(slotMachines[playerNumber].SlotSpeed * (deltaTime / 1000));
            // The upper part shrinks as its source moves down, and the lower part fills the height
            // it frees, so together they always cover tileTall.
            slotMachines[playerNumber].upperSlot.Height = tileTall - slotMachines[playerNumber].upperSlotSource.Y;
            slotMachines[playerNumber].upperSlotSource.Height = slotMachines[playerNumber].upperSlot.Height;

            slotMachines[playerNumber].lowerSlot.X = slotItemTarget.X;
            slotMachines[playerNumber].lowerSlot.Y = slotItemTarget.Y + slotMachines[playerNumber].upperSlot.Height;

            slotMachines[playerNumber].lowerSlot.Height = tileTall - slotMachines[playerNumber].upperSlot.Height;
            slotMachines[playerNumber].lowerSlotSource.Height = slotMachines[playerNumber].lowerSlot.Height;

            // Once the upper icon has scrolled out, both indices move to the next weapon and wrap
            // at the weapon count, and ResetSlots starts the next scroll.
            if (slotMachines[playerNumber].upperSlot.Height <= 0)
            {
                slotMachines[playerNumber].slotWeaponIndexUpper++;
                slotMachines[playerNumber].slotWeaponIndexLower++;

                if (slotMachines[playerNumber].slotWeaponIndexUpper == weaponTextures.Count)
                    slotMachines[playerNumber].slotWeaponIndexUpper = 0;

                if (slotMachines[playerNumber].slotWeaponIndexLower == weaponTextures.Count)
                    slotMachines[playerNumber].slotWeaponIndexLower = 0;

                slotMachines[playerNumber].ResetSlots (this.tileTall, slotItemTarget.Y);
            }

            // Drawn with the shared drawColor and not faded by opacity.
            spriteBatch.Draw(weaponTextures[slotMachines[playerNumber].slotWeaponIndexUpper], slotMachines[playerNumber].upperSlot, slotMachines[playerNumber].upperSlotSource, drawColor, 0f, zeroVector, SpriteEffects.None, 0.9991f);
            spriteBatch.Draw(weaponTextures[slotMachines[playerNumber].slotWeaponIndexLower], slotMachines[playerNumber].lowerSlot, slotMachines[playerNumber].lowerSlotSource, drawColor, 0f, zeroVector, SpriteEffects.None, 0.9991f);
        }

        public void DrawFlyingSlotMachine (SpriteBatch spriteBatch, int playerNumber, double deltatime)
        {
            // Aims at targetRect, which DrawHud has left on this player's weapon tile.
            slotMachines[playerNumber].CalculateFlightVector (targetRect);

            // Flying stops once the icon touches the tile, but it still moves and draws this
            // frame; DrawWeapon takes over from the next frame.
            if (slotMachines[playerNumber].upperSlot.Intersects (targetRect))
            {
                slotMachines[playerNumber].flying = false;
            }

            // flightVector * 1000 * (deltatime / 1000) equals flightVector * deltatime pixels. For
            // example, (0.5, -0.3) over 16 ms moves by (8, -4) after truncation.
            slotMachines[playerNumber].upperSlot.X += (int)((slotMachines[playerNumber].flightVector.X * 1000) * (deltatime / 1000));
            slotMachines[playerNumber].upperSlot.Y += (int)((slotMachines[playerNumber].flightVector.Y * 1000) * (deltatime / 1000));

            DrawBox(spriteBatch, playerNumber, slotMachines[playerNumber].upperSlot);
            DrawWeapon(spriteBatch, playerNumber, slotMachines[playerNumber].upperSlot);
        }

        public void StartSlotMachine(int playerNumber)
        {
            // playerNumber is 1-based here. The upper slot starts full height and the lower slot
            // empty.
            slotMachines[playerNumber - 1].upperSlot.Y = 0;
            slotMachines[playerNumber - 1].upperSlot.Height = this.tileTall;
            slotMachines[playerNumber - 1].upperSlotSource.Y = 0;
            slotMachines[playerNumber - 1].upperSlotSource.Height = this.tileTall;

            slotMachines[playerNumber - 1].lowerSlot.Y = this.tileTall;
            slotMachines[playerNumber - 1].lowerSlot.Height = 0;
            slotMachines[playerNumber - 1].lowerSlotSource.Y = 0;
            slotMachines[playerNumber - 1].lowerSlotSource.Height = 0;

            // The spin starts on the player's current weapon, with the lower slot on the next one,
            // wrapping to 0 after the last.
            slotMachines[playerNumber - 1].slotWeaponIndexUpper = players[playerNumber - 1].wpnSelect;
            slotMachines[playerNumber - 1].slotWeaponIndexLower = slotMachines[playerNumber - 1].slotWeaponIndexUpper + 1;

            if (slotMachines[playerNumber - 1].slotWeaponIndexLower == weaponTextures.Count)
                slotMachines[playerNumber - 1].slotWeaponIndexLower = 0;

            slotMachines[playerNumber - 1].running = true;
        }

        public int StopSlotMachine(int playerNumber)
        {
            // CHANGES THE SLOT SPEED TO BETTER FIT A FLIGHT EFFECT
            slotMachines[playerNumber - 1].SlotSpeed = 200f;

            // MARKS THE SLOT MACHINE INFORMATION TO FLY IF IT IS RUNNING
            if (slotMachines[playerNumber - 1].running)
            {
                // A machine that was not spinning does not fly; only its speed and slots are
                // changed.
                slotMachines[playerNumber - 1].flying = true;
            }

            // MARKS THE SLOT MACHINE TO STOP RUNNING
            slotMachines[playerNumber - 1].running = false;

            // RETURNS THE CORRECT SLOT WEAPON BASED ON WHICH SLOT IS
            // CLOSER TO THE MIDDLE
            if (slotMachines[playerNumber - 1].upperSlot.Height > slotMachines[playerNumber - 1].lowerSlot.Height)
            {
                // Returns the index of the icon that shows more of the tile; a tie returns the
                // lower one. For example, with tileTall 44, an upper height of 20 against a lower
                // height of 24 returns the lower index.
                slotMachines[playerNumber - 1].ResetSlots (this.tileTall, slotMachines[playerNumber -1].upperSlot.Y);
                return slotMachines[playerNumber - 1].slotWeaponIndexUpper;
            }
            else
            {
                slotMachines[playerNumber - 1].ResetSlots (this.tileTall, slotMachines[playerNumber -1].upperSlot.Y);
                return slotMachines[playerNumber - 1].slotWeaponIndexLower;
            }
        }

        //--------------------------------------------------
        // DrawScore()
        // ............... Draws the score
        //--------------------------------------------------
        public void DrawScore (SpriteBatch spriteBatch, int playerNumber)
        {
            // Shows the score only when the score limit is on, and the particle burst is also
            // skipped when it is off.
            if (this.gameOptions.ScoreLimitOn)
            {
                spriteBatch.DrawString(normalText, Convert.ToString(playerScores [playerNumber].score), boxPlace + textAdjustment,
                                                    drawColor * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 1);

                if (this.drawScoreToPlayerOne == true && playerNumber == 0)
                {
                    Vector2 boxPos = new Vector2 (this.targetRect.X, this.targetRect.Y);
                    // Fires a single burst from the player's middle to this score tile, passing 3
                    // plus the amount from PlayerGotPoints. The flag is then cleared so the burst
                    // does not repeat.
                    particleEngine.CreateFlyingParticles(players[0].middlePosition, 1, 20000, boxPos, 0, 3 + score1, this.particleColors[1]);
                    drawScoreToPlayerOne = false;
                }
                if (this.drawScoreToPlayerTwo == true && playerNumber == 1)
                {
                    Vector2 boxPos = new Vector2 (this.targetRect.X, this.targetRect.Y);
                    particleEngine.CreateFlyingParticles(players[1].middlePosition, 1, 20000, boxPos, 0, 3 + score2, this.particleColors[2]);
                    drawScoreToPlayerTwo = false;
                }
            }
        }

        //--------------------------------------------------
        // DrawFlags()
        // ............... Draws the Flag Goal
        //--------------------------------------------------
        public void DrawFlags (SpriteBatch spriteBatch, int playerNumber)
        {
            // Draws CoreLimit slots, each 14 pixels apart, starting 2 to the right of and 10 below
            // the row origin.
            if (this.gameOptions.CoresOn)
            {
                flagScale = 1;
                for (int ctr = 0; ctr < this.gameOptions.CoreLimit; ctr++)
                {
                    // SETS THE POSITION
                    if (playerNumber == 0)
                    {
                        // For example, player one's slot 2 sits at (2 + 28, tileTall + 10) = (30,
                        // 54).
                        flagPlace = playerOneFlagPos + flagAdjustment + (flagInterval * ctr);
                    }
                    else
                    {
                        flagPlace = playerTwoFlagPos + flagAdjustment + (flagInterval * ctr);
                    }

                    // IF THE SCORE IS GREATER OR EQUAL THE CURRENT CHIP
                    if (ctr < this.playerScores[playerNumber].flags)
                    {
                        if (playerNumber == 0)
                        {
                            spriteBatch.Draw(flag, flagPlace, null, this.playerColors [1] * 0.8f, 0, zeroVector, flagScale, SpriteEffects.None, 1f);
                        }
                        if (playerNumber == 1)
                        {
                            spriteBatch.Draw(flag, flagPlace, null, this.playerColors [2] * 0.8f, 0, zeroVector, flagScale, SpriteEffects.None, 1f);
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(flag, flagPlace, null, Color.White * this.opacity, 0, zeroVector, flagScale, SpriteEffects.None, 1f);
                    }
                }

                // CREATES PARTICLES FOR WHEN THE PLAYER RECIEVES A FLAG
                if (this.drawFlagToPlayerOne == true && playerNumber == 0)
                {
                    // Aims at row start + flags × the flag texture width, which moves by the
                    // texture width per core, not by flagInterval.
                    Vector2 boxPos = new Vector2 (this.playerOneFlagPos.X + (this.playerScores[playerNumber].flags * this.flag.Width), this.playerOneFlagPos.Y);
                    particleEngine.CreateFlyingParticles(players[0].middlePosition, 1, 10000, boxPos, 0, 1, this.particleColors[1]);
                    drawFlagToPlayerOne = false;
                }
                if (this.drawFlagToPlayerTwo == true && playerNumber == 1)
                {
                    Vector2 boxPos = new Vector2 (this.playerTwoFlagPos.X + (this.playerScores[playerNumber].flags * this.flag.Width), this.playerTwoFlagPos.Y);
                    particleEngine.CreateFlyingParticles(players[1].middlePosition, 1, 10000, boxPos, 0, 1, this.particleColors[2]);
                    drawFlagToPlayerTwo = false;
                }
            }
        }

        //--------------------------------------------------
        // DrawTime()
        // ............... Draws the Time Limit
        //--------------------------------------------------
        public void DrawTime(SpriteBatch spriteBatch, double originTimeLimit, double deltaTime, GameTime gameTime)
        {
            // Splits timeLimit in milliseconds into whole minutes and seconds.
            minutes = 0;
            seconds = 0;
            bool startCountDown = false;
            double counterBackup = timeLimit;

            // Time above originTimeLimit counts as the countdown before the match. For example,
            // origin 180000 and timeLimit 183500 leave 3500, which shows a countdown of 3.
            if (timeLimit > originTimeLimit)
            {
                timeLimit -= originTimeLimit;
                startCountDown = true;
            }

            // Takes off whole minutes and then whole seconds. For example, 125400 gives 2 minutes
            // and 5 seconds, with 400 ms left over.
            while (timeLimit >= 60000)
            {
                minutes++;
                timeLimit -= 60000;
            }
            
            while (timeLimit >= 1000)
            {
                seconds++;
                timeLimit -= 1000;
            }
            
            if (this.gameOptions.TimeLimitOn)
            {
                // Pads one-digit seconds with a zero, so 2 minutes 5 seconds reads " 2:05". It is
                // drawn 4 pixels left of the tile and textAdjustment.Y down.
                if (seconds > 9)
                    spriteBatch.DrawString(normalText, " " + minutes + ":" + seconds, boxPlace - addX * 4 + addY * textAdjustment.Y,
                                            drawColor * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 1);
                else
                    spriteBatch.DrawString(normalText, " " + minutes + ":0" + seconds, boxPlace - addX * 4 + addY * textAdjustment.Y,
                                            drawColor * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 1);
            }

            // During the countdown, victory text is cleared and the countdown is drawn. On every
            // other frame, StopCountdown resets its state.
            if (startCountDown)
            {
                this.ResetVictories();
                counterBackup -= originTimeLimit;
                this.DrawCountDown (spriteBatch, deltaTime, gameTime);
            }
            else if (!startCountDown)
                StopCountdown ();

        }

        //--------------------------------------------------
        // DrawCountDown()
        // ............... Draws the Count Down Number
        //--------------------------------------------------
        public void DrawCountDown (SpriteBatch spriteBatch, double deltaTime, GameTime gameTime)
        {
            // Uses the seconds value DrawTime just worked out, so it must be called after DrawTime
            // in the same frame.
            Vector2 drawPos = new Vector2 (640, 360);
            particlePlace.Y = drawPos.Y + 100;

            Vector2 textDimensions = megaText.MeasureString("" + this.seconds);
            if (this.seconds == 0)
                textDimensions = megaText.MeasureString("RUMBLE");

            this.countDownCounter += deltaTime;

            if (this.countDownCounter >= this.countDownLimit)
            {
                this.countDownCounter = 0;
            }

            this.particleCounter += deltaTime;

            // Every 500 ms of countdown, a particle circle appears around each player in that
            // player's colour.
            if (this.particleCounter > this.particleLimit)
            {
                this.particleCounter = 0;

                this.particleEngine.CreateCircle(this.players[0].middlePosition, 200, gameTime, 4000, this.playerColors[1]);
                this.particleEngine.CreateCircle(this.players[1].middlePosition, 200, gameTime, 4000, this.playerColors[2]);
            }

            // Grows with each call rather than with time. For example, 60 calls from 0.8 reach
            // 1.4.
            this.countDownScale += 0.01f;

            float fade = 1 - (0.5f*(float)((this.countDownCounter) / 4000));

            this.drawColor *= fade;

            drawPos.X -= ((textDimensions.X * countDownScale) / 2);
            drawPos.Y -= ((textDimensions.Y * countDownScale) / 2);

            if (this.seconds != 0)
            {
                spriteBatch.DrawString(megaText, "" + this.seconds, drawPos, this.drawColor, 0, zeroVector, this.countDownScale, SpriteEffects.None, 1);
            }
            else
            {
                // On the zero second this runs every frame, so explosions are created each frame
                // and the start point moves 70 pixels right each time.
                particlePlace.X += 70;
                particlePlace.Y -= 40;

                particleEngine.CreateExplosion (this.particlePlace, particleEngine.particleTextures[2], 100, gameTime, 3000, Color.White);
                // The second explosion is mirrored: x becomes 1280 - x and y becomes 720 - (y -
                // 200). For example, (70, 420) gives (1210, 500).
                particleEngine.CreateExplosion (new Vector2 (1280 - this.particlePlace.X, 720 - (this.particlePlace.Y - 200)), particleEngine.particleTextures[2], 100, gameTime, 3000, Color.White);

                spriteBatch.DrawString(megaText, "RUMBLE!", drawPos, this.rumbleColor, 0, zeroVector, this.countDownScale, SpriteEffects.None, 1);
            }

            this.prevSecond = this.seconds;
        }

        protected void StopCountdown()
        {
            // Runs on every frame outside the countdown, so each new countdown starts at scale
            // 0.8, with its counter at 0 and particlePlace.X back at 0.
            this.countDownCounter = 0;
            this.countDownScale = 0.8f;
            particlePlace.X = 0;

            // Works out useParticles again from ParticleLevel on every such frame.
            if (this.gameOptions.ParticleLevel == 0)
            {
                this.useParticles = false;
            }
            else
            {
                this.useParticles = true;
            }
        }

        //--------------------------------------------------
        // DrawCombo()
        // ............... Draws the Number of Combo
        //--------------------------------------------------
        public void DrawCombo (SpriteBatch spriteBatch, int scoringPlayer)
        {
            string drawString = "x";

            if (this.gameOptions.ComboLimitOn)
            {
                drawString = "x";

                // Shows the combo as "x" followed by the number, for example "x3".
                drawString += playerScores[scoringPlayer].combo;
                
                spriteBatch.DrawString(normalText, drawString, boxPlace + textAdjustment,
                                                                    Color.White * this.opacity, 0, zeroVector, 1, SpriteEffects.None, 1);

                if (this.drawComboToPlayerOne == true && scoringPlayer == 0)
                {
                    Vector2 boxPos = new Vector2 (this.targetRect.X, this.targetRect.Y);
                    // One burst towards this combo tile, after which the request is cleared.
                    particleEngine.CreateFlyingParticles(players[0].middlePosition, 1, 20000, boxPos, 0, 2, this.particleColors[1]);
                    drawComboToPlayerOne = false;
                }
                if (this.drawComboToPlayerTwo == true && scoringPlayer == 1)
                {
                    Vector2 boxPos = new Vector2 (this.targetRect.X, this.targetRect.Y);
                    particleEngine.CreateFlyingParticles(players[1].middlePosition, 1, 20000, boxPos, 0, 2, this.particleColors[2]);
                    drawComboToPlayerTwo = false;
                }
            }
        }

        public void DrawOwnCombo (SpriteBatch spriteBatch)
        {
            // Draws floating combo labels 20 pixels right of and 10 pixels above each player,
            // rotated 0.3 radians and scaled 1.2. They read the players' live combo, not
            // playerScores.
            string drawString = "x";
            drawString += players[0].combo;
            Vector2 drawBack = players[0].middlePosition;
            drawBack.X += 20;
            drawBack.Y -= 10;
            // This local variable hides the drawColor field, so the shared field is not changed
            // here.
            Color drawColor = this.playerColors[1];
            spriteBatch.DrawString (normalText, drawString, drawBack,
                                                                drawColor, 0.3f, zeroVector, 1.2f, SpriteEffects.None, 1f);

            drawString = "x";
            drawString += players[1].combo;
            drawBack = players[1].middlePosition;
            drawBack.X += 20;
            drawBack.Y -= 10;
            drawColor = this.playerColors[2];
            spriteBatch.DrawString (normalText, drawString, drawBack,
                                                                drawColor, 0.3f, zeroVector, 1.2f, SpriteEffects.None, 1f);
        }
        #endregion
        #region RESETTING ITEMS METHODS
        public void ResetPlaces()
        {
            boxPlace = playerOneStart;
        }

        protected void UpdateScores ()
        {
            // With particles on, each frame adds the engine's per-player values to the shown
            // collections, so the HUD changes as particles arrive rather than at once.
            if (this.useParticles)
            {
                playerScores [0].Add (particleEngine.playerOneScore);
                playerScores [1].Add (particleEngine.playerTwoScore);
            }
            else if (!this.useParticles)
            {
                // With particles off, each collection is cleared and then copied straight from the
                // player, so the HUD always matches the player's own values.
                playerScores [0].Reset ();
                playerScores [0].score = players [0].score;
                playerScores [0].combo = players [0].combo;
                playerScores [0].flags = players [0].goalMarks;
                playerScores [1].Reset ();
                playerScores [1].score = players [1].score;
                playerScores [1].combo = players [1].combo;
                playerScores [1].flags = players [1].goalMarks;
            }
        }

        public void ResetPlayerCombo (int playerNumber)
        {
            // playerNumber is 1-based. The combo shown goes back to 1.
            playerScores[playerNumber - 1].combo = 1;
        }

        public void ResetScores()
        {
            playerScores [0].Reset ();
            playerScores [1].Reset ();

            // Ends each combo one above whatever Reset leaves.
            playerScores [0].combo++;
            playerScores [1].combo++;
        }
        #endregion
        #region SETTERS
        public void SetTime(double newTimeLimit)
        {
            // Must be called before DrawTime, because DrawTime uses timeLimit up.
            timeLimit = newTimeLimit;
        }
        #endregion
    }
}
