/*
 * Drives the menu screens of a two-player game as a state machine over the menustate values: main
 * menu, options, key binding, tutorial, level choice, pause, match results, high-score name entry,
 * confirmation and credits. The host calls Init, then Load, then the setters for maps, players,
 * audio and the particle engine, and afterwards Update and Draw each frame while isRunning is
 * true; goToGame then tells it whether to start play. Update first applies the confirm or cancel
 * flagged by the previous frame's input, then option steps and key binding, then polls input, then
 * runs the current state's per-frame effects in Act. GetState turns the highlighted menu string
 * into the next state and CancelState handles going back. PauseMenu, MatchMenu and MainMenu let
 * the game put the menu into a given screen from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace GolemRumble
{
    /// <summary>
    /// Every frame, state decides both what Act does and what Draw renders, while selection indexes
    /// whichever list menuStrings points at. Draw also changes shared state: DrawButtons wraps
    /// selection into range, DrawEnterScore clamps newNameIndex and the HSCORE branch switches off
    /// the other player's controls. The wrapping done in DrawButtons is what keeps selection a
    /// valid index when GetState reads it on the next Update.
    /// </summary>
    class GameMenu
    {
        private bool ELSAMODE = false; // LE SECRET OF MAIN MENU
        /// <summary>
        /// When true, Draw adds pink star explosions at random spots and walks the teddy sprite
        /// across the screen; the fields up to teddyClip hold that animation's state.
        /// </summary>
        private bool DRAWELSA = false;
        private Texture2D teddySpriteSheet;
        private Vector2 teddyPos;
        /// <summary>
        /// animcounter collects milliseconds until the next walk frame; animframe is the frame
        /// within the row and animrow picks both the sheet row and the walking direction.
        /// </summary>
        private float animcounter = 0.0f, animlimit;
        private int animframe = 0, animrow = 0;
        /// <summary>
        /// Draw uses timelimit as the distance in pixels walked from the start edge. Load's start
        /// value of 20000 is beyond every edge, so the first frame of the secret animation
        /// immediately picks a random direction and start point.
        /// </summary>
        private float opacitycounter = 0.0f, timelimit;
        /// <summary>
        /// Source rectangle of one 100 by 100 cell of the teddy sheet; Draw moves its X and Y to
        /// the current frame and row.
        /// </summary>
        private Rectangle teddyClip;
        // LE SECRET OF MAIN MENU

        public enum menustate { MENU, PLAY, SCORE, LEVEL, OPTIONS, MATCHOPTIONS, TimeLimitOn, MATCHTIME, CoresOn, CORES, SCOREON,
        /// <summary>
        /// The enum doubles as option ids: GetOption returns TimeLimitOn through PARTICLELEVEL,
        /// MUSIC, FX, CONTROLS or TUTORIAL for the highlighted row, so a new adjustable option
        /// needs a member here as well as cases in GetOption and ChangeOptionValue.
        /// </summary>
        SCORELIMIT, COMBOON, COMBOLIMIT, HIGHSCOREON, FULLSCREEN, PARTICLELEVEL, TUTORIAL, PAUSE, MATCH, HSCORE, QUESTION, EXIT, CREDITS, OPTIONSMENU,
        CONTROLS, READKEY, MUSIC, FX};
        /// <summary>
        /// Screen anchors filled in by Init from SCREEN_WIDTH and SCREEN_HEIGHT, with integer
        /// division done before multiplication, e.g. 1280 / 40 * 19 = 32 * 19 = 608 for
        /// optionsStartPosition.X.
        /// </summary>
        protected Vector2 buttonStartPosition, mainMenubuttonStartPosition, optionsStartPosition, highScoreStartPosition,
        creditsStartPosition, levelStartPosition, controlsStartPosition, matchMenuStartPosition, winTextPosition,
        scoresStartPosition, paragraphLeftStart, paragraphRightStart, buttonInterval, buttonParagraph, optionParagraph, scoreInterval, letterParag,
        highScoreCorrection, titlePosition;
        protected int volumeButtonPlace;
        protected Vector2 volumeButtonPosition;
        protected int fxButtonPlace;
        /// <summary>
        /// arrowLeftPosition and arrowRightPosition are offsets, not absolute points: DrawOption
        /// adds them to each option row to place the &lt; and &gt; marks.
        /// </summary>
        protected Vector2 fxButtonPosition, arrowLeftPosition, arrowRightPosition, stoneTabletPos, stoneTabletTwoPos, zeroVector, addXVector, addYVector, menuParticleStartPos, medalPlace;
        protected Rectangle medalClipRectangle;
        protected Vector2 smallInterval;
        /// <summary>
        /// Rotation, scale and scale direction used by DrawQuestion to animate the confirmation
        /// image.
        /// </summary>
        protected float rotation, rotationSpeed, scale, scaleDirection;
        /// <summary>
        /// letterChoice is the name-entry grid cursor, X as column 0 to 7 and Y as row 0 to 3.
        /// CheckKeys moves and clamps it in every state, but only in HSCORE is it turned into
        /// selection.
        /// </summary>
        protected Vector2 targetPosition1, targetPosition2, leftGolemPos, rightGolemPos, letterChoice, crossHairPos;
        protected int spriteTarget1, spriteTarget2;
        /// <summary>
        /// Times in milliseconds from GameTime.TotalGameTime; deltaTime is the gap between Update
        /// calls and drives the credits countdown, the secret animation and the character-select
        /// frames.
        /// </summary>
        protected double currTime, prevTime, deltaTime, animationTimer, animationInterval;
        /// <summary>
        /// Channels of this color are bumped by Draw and DrawQuestion on each call; the byte
        /// channels wrap from 255 back to 0, which keeps the tint cycling.
        /// </summary>
        protected Color rainbow;
        protected private bool placeHolderFound = false;
        protected Texture2D menuBackground, stoneTablet, stoneBackground, stoneTabletBrown, CORESpriteSheet, backgroundShadow, ground, leftGolem, rightGolem;
        protected Rectangle stoneTabletRect;
        protected Texture2D gameLogo, optionsTitle, matchMenuTitle, levelTitle, questionTitle, pauseTitle, menuShadow, creditsImage;
        protected Texture2D redStar, blueStar;
        /// <summary>
        /// Thumbnails indexed by the highlighted row on the level screen, so there must be one per
        /// selectable level row.
        /// </summary>
        protected List<Texture2D> levelThumbnails;
        protected Texture2D medals;
        /// <summary>
        /// Draw sets this true every frame; each state that places its own buttons clears it, and
        /// otherwise the current menuStrings are drawn at buttonStartPosition after the state
        /// switch.
        /// </summary>
        protected bool drawMenuButtons, drawNumLockMessage = false, drawWindowActive = false;
        protected Texture2D confirmation, checkmark, crossmark, particleStar, scoreTablet, smallStoneTabletBlue, smallStoneTabletRed, smallStoneTabletYellow, smallStoneTabletYellowEmpty;
        /// <summary>
        /// Horizontal strip of crosshair cells; a player's crosshair number picks the column, each
        /// crossHairSize pixels wide.
        /// </summary>
        protected Texture2D fourCrossHairs;
        /// <summary>
        /// crossHairSize is set in Load to the strip width divided by crossHairOptions + 1.
        /// </summary>
        protected int crossHairOptions, crossHairSize;
        protected Rectangle crosshairDest, selectedCrossHair;
        /// <summary>
        /// Both arrays hold four pages indexed by tutorialPage, which the TutorialPage property
        /// keeps within 0 to 3.
        /// </summary>
        protected Texture2D[] tutorialPages;
        protected Texture2D[] tutorialInstructions;
        protected int tutorialPage;

        /// <summary>
        /// Wraps the page across the four tutorial entries: -1 becomes 3 and 4 becomes 0. It
        /// corrects only by jumping to the opposite end, so 5 also becomes 0 and -2 becomes 3.
        /// </summary>
        private int TutorialPage
        {
            get { return tutorialPage;  }
            set
            {
                tutorialPage = value;
                if (tutorialPage < 0)
                    tutorialPage = 3;
                if (tutorialPage > 3)
                    tutorialPage = 0;
            }
        }

        /// <summary>
        /// Depths for SpriteBatch, back to front: background 0.0, tablets 0.1, titles 0.2, golems
        /// 0.3, score tablets 0.4, particles 0.5, text 0.6. They order sprites only when the batch
        /// is begun with a depth-sorting mode.
        /// </summary>
        protected float backGroundLayer, stoneTabletLayer, titleLayer, golemLayer, scoreTabletLayer, textLayer, particleLayer;
        /// <summary>
        /// Position and source rectangle of the animated core drawn beside the highlighted button
        /// as the cursor.
        /// </summary>
        protected Vector2 COREPos;
        protected Rectangle COREClip;

        /// <summary>
        /// Character textures used by DrawCharacterSelect, indexed by playerOneCharacter and
        /// playerTwoCharacter.
        /// </summary>
        protected List<Texture2D> playerTexturePool;
        /// <summary>
        /// Win and loss tallies packed into a Vector2: X counts wins and Y counts losses. SetWinner
        /// adds to them and Act clears them whenever the main menu is shown.
        /// </summary>
        protected Vector2 playerOneWins, playerTwoWins;
        /// <summary>
        /// 1 or 2 for the winning player and 0 for a draw; set by SetWinner and read by DrawScores.
        /// </summary>
        protected int winner;

        /// <summary>
        /// When false, CheckKeys ignores that player's direction keys, fire keys and gamepad; the
        /// shared SELECT and EXIT keys stay active either way.
        /// </summary>
        protected bool playerOneControlsOn, playerTwoControlsOn;

        /// <summary>
        /// Same list object the caller passed to SetMaps, not a copy.
        /// </summary>
        protected List<TiledLib.Map> maps;

        protected SpriteFont normalText, titleText;
        /// <summary>
        /// Highlighting code sets drawColor to specialColor and back to normalColor around a single
        /// entry, so any draw made in between inherits the highlight.
        /// </summary>
        protected Color drawColor, normalColor, specialColor, textColor;
        protected float textScale, textBigScale, medalScale;

        /// <summary>
        /// Set by SetAudio; Update, Act and the Control methods look up sounds in audio.FX by name,
        /// so it must be set before the first Update.
        /// </summary>
        protected Audio audio;
        SoundEffect TempInstance;
        public GameControls gameControls;

        /// <summary>
        /// Default instances that SetSaveLoad, LoadOptions and SetScores replace; Init also
        /// overwrites gameScore with what saveLoad.ReadScores returns.
        /// </summary>
        protected SaveLoad saveLoad = new SaveLoad();
        protected GameOptions gameOptions = new GameOptions();
        protected GameScores gameScore = new GameScores();
        /// <summary>
        /// Player one's and player two's colors, used for their crosshairs and their floating
        /// high-score particles.
        /// </summary>
        protected Color crossHairColor1 = new Color(90, 255, 255), crossHairColor2 = new Color(255, 90, 90);
        /// <summary>
        /// Set by SetParticleEngine and needed by every Draw, which reads its particles and may add
        /// explosions.
        /// </summary>
        ParticleEngine particleEngine;

        ContentManager content;
        Random random;

        /// <summary>
        /// Animated collectible used as the menu cursor; Update advances its animation every frame
        /// and DrawButtons moves it next to the highlighted row.
        /// </summary>
        Collectible animatedCore;

        /// <summary>
        /// All layout in Init and Draw is computed from these two values, and SCREEN_HEIGHT also
        /// normalizes the cursor depth in DrawButtons.
        /// </summary>
        protected static int SCREEN_WIDTH = 1280;
        protected static int SCREEN_HEIGHT = 720;
        /// <summary>
        /// Index into controlStrings of the row being rebound; copied from selection when READKEY
        /// is entered and read by AssignKey and DrawKeyBind.
        /// </summary>
        protected int keyBindChoice = 0;


        /// <summary>
        /// Highlighted index into menuStrings. DrawButtons and DrawHighScores wrap it, CancelState
        /// and some choices reset it to 0, and in HSCORE CheckKeys recomputes it from letterChoice.
        /// </summary>
        protected int selection = 0;
        /// <summary>
        /// Set by CheckKeys and consumed at the start of the next Update by ChangeState; if both
        /// are set in one frame, the confirm wins and the cancel is dropped.
        /// </summary>
        protected bool selectionMade = false, questionAnswered = false;
        /// <summary>
        /// Net count of right minus left presses since the last ChangeOptionValue, which uses it as
        /// step size and sign and then zeroes it together with valueChanged.
        /// </summary>
        protected int optionValue;
        protected bool valueChanged = false;
        /// <summary>
        /// Step sizes for one press: 10000 ms of match time and 10 points of score limit.
        /// </summary>
        protected int matchTimeInterval;
        protected int scoreLimitInterval;
        /// <summary>
        /// Match results copied in by MatchMenu and shown by DrawScores.
        /// </summary>
        protected int score1, score2, playerOneCores, playerTwoCores, playerOneCombo, playerTwoCombo;
        protected bool matchTimeOver = false;
        protected int bigScore1, bigScore2;
        protected int newHighScoreIndex1, newHighScoreIndex2;
        protected bool playerOneGotHScore = false, playerTwoGotHScore = false;
        /// <summary>
        /// Lowered by one each time WriteHighScore records a name.
        /// </summary>
        protected int highScoresLeft = 0;
        /// <summary>
        /// The grid is 8 letters wide; DrawEnterScore loops over 5 rows but stops when
        /// letterStrings runs out.
        /// </summary>
        protected int lettersPerRow, lettersPerCol;
        protected int playerIndex, crosshairIndex, playerOneCharacter, playerTwoCharacter, characterSelectAnimationIndex, characterSelectAnimationLimit, numberOfCharacters;
        /// <summary>
        /// Points at one of the lists below, chosen by Act from the current state; GetState,
        /// GetOption and DrawButtons read it, and READKEY sets it to null.
        /// </summary>
        protected List<String> menuStrings, mainMenuStrings, optionsStrings, matchOptionsStrings, tutorialStrings, characterStrings, levelStrings, controlStrings, pauseStrings, matchStrings, highScoreStrings, letterStrings, placeStrings, questionStrings, creditsStrings;
        /// <summary>
        /// prevChoice remembers the last chosen string that is not in letterStrings, so finishing
        /// name entry can replay the choice that led into it.
        /// </summary>
        protected String choice, prevChoice;
        protected bool cancel = false;
        /// <summary>
        /// Three name slots, each "_" until filled; newNameIndex is the slot the next letter goes
        /// into.
        /// </summary>
        protected String[] newName;
        protected int newNameIndex = 0;

        /// <summary>
        /// Current and previous pad states; a button, D-pad direction or stick move counts only on
        /// the frame it changes, compared with the previous state saved at the end of CheckKeys.
        /// </summary>
        protected GamePadState gpad1;
        protected GamePadState gpad2;
        protected GamePadState oldgpad1;
        protected GamePadState oldgpad2;
        /// <summary>
        /// Stick threshold of 0.2, set in Init; the left stick has to cross it to count as a
        /// direction press.
        /// </summary>
        protected float deadzone;

        /// <summary>
        /// running tells the host to keep calling the menu and runGame tells it to run the match:
        /// PLAY sets running false with runGame true, while EXIT and finished credits set both
        /// false.
        /// </summary>
        public bool running = true;
        public bool runGame = false;
        public bool newGame = true;
        /// <summary>
        /// Milliseconds of credits left; RunCredits counts it down from Init's 5000.
        /// </summary>
        public double creditTime;
        public int state;
        public int prevState;
        /// <summary>
        /// masterState is the hub screen (MENU, PAUSE or MATCH) that Act records while that screen
        /// is showing; cancel from most screens and the NO answer return to it.
        /// </summary>
        public int masterState;

        /// <summary>
        /// Sets nothing; Init fills in every field the menu reads, so it must run before Load,
        /// Update or Draw.
        /// </summary>
        public GameMenu()
        {

        }

        /// <summary>
        /// Builds layout anchors, defaults and the menu string lists, and replaces gameScore with
        /// the scores read through saveLoad, so a SaveLoad passed to SetSaveLoad afterwards does
        /// not affect this first read. It also creates gameControls from the current gameOptions
        /// and the four-slot tutorialInstructions array that Load fills.
        /// </summary>
        public void Init()
        {
            running = true; // always run at first

            // Integer division runs first: 720 / 20 * 10 = 36 * 10 = 360, so the main menu column
            // starts at (640, 360), mid-screen.
            mainMenubuttonStartPosition = new Vector2(SCREEN_WIDTH / 2, SCREEN_HEIGHT / 20 * 10);
            buttonStartPosition = new Vector2(SCREEN_WIDTH / 20 * 10, SCREEN_HEIGHT / 20 * 8);
            optionsStartPosition = new Vector2(SCREEN_WIDTH / 40 * 19, SCREEN_HEIGHT / 20 * 4);
            highScoreStartPosition = new Vector2(SCREEN_WIDTH / 20 * 9, SCREEN_HEIGHT / 40 * 9);
            creditsStartPosition = new Vector2(SCREEN_WIDTH / 20 * 10, SCREEN_HEIGHT / 20 * 4);
            levelStartPosition = new Vector2(SCREEN_WIDTH/ 20 * 10 - 5, SCREEN_HEIGHT / 40 * 13 + 50);
            controlsStartPosition = new Vector2(SCREEN_WIDTH / 20 * 10, SCREEN_HEIGHT / 20 * 8);
            scoresStartPosition = new Vector2(SCREEN_WIDTH / 20 * 10, SCREEN_HEIGHT / 20 * 6);
            matchMenuStartPosition = new Vector2(SCREEN_WIDTH / 2, SCREEN_HEIGHT / 20 * 12);
            winTextPosition = new Vector2(SCREEN_WIDTH / 20 * 10, SCREEN_HEIGHT / 20 * 7);
            // One row is 720 / 40 * 2 = 36 pixels; most layouts step down in multiples of it.
            buttonInterval = new Vector2(0, SCREEN_HEIGHT / 40 * 2);
            // optionParagraph is 1280 / 20 * 2 = 128 pixels; option values are drawn one
            // optionParagraph right of their labels and key names two.
            buttonParagraph = new Vector2(SCREEN_WIDTH / 20 * 8, 0);
            optionParagraph = new Vector2(SCREEN_WIDTH / 20 * 2, 0);
            scoreInterval = new Vector2(140, 0);
            letterParag = new Vector2(50, 0);
            titlePosition = new Vector2(SCREEN_WIDTH / 2, SCREEN_HEIGHT / 20 * 3);
            paragraphLeftStart = new Vector2(SCREEN_WIDTH / 20 * 3, SCREEN_HEIGHT / 20 * 4);
            paragraphRightStart = new Vector2(SCREEN_WIDTH / 20 * 12, SCREEN_HEIGHT / 20 * 4);
            smallInterval = new Vector2(0, 40);

            // (0, 36) * 6 + (128, 0) / 2 gives (64, 216).
            highScoreCorrection = buttonInterval * 6 + optionParagraph / 2;

            volumeButtonPlace = 2;
            // (640, 288) plus two rows gives (640, 360), then 200 to the right gives (840, 360).
            volumeButtonPosition = buttonStartPosition + buttonInterval * volumeButtonPlace;
            volumeButtonPosition.X += 200;

            fxButtonPlace = 3;
            // zeroVector still holds its default (0, 0) here because it is assigned further down,
            // so these come out as (200, 0), (-20, 0) and (80, 0).
            fxButtonPosition = zeroVector;
            fxButtonPosition.X += 200;

            arrowLeftPosition = zeroVector;
            arrowLeftPosition.X -= 20;

            arrowRightPosition = zeroVector;
            arrowRightPosition.X += 80;

            // The 643-pixel tablet is centered by starting 321 left of the middle, at X 319. For
            // stoneTabletTwoPos, (640 - 643) / 2 truncates to -1, and DrawTwoStoneTablets adds
            // half the screen for the second copy at 639.
            stoneTabletRect = new Rectangle(SCREEN_WIDTH / 2 - 321, SCREEN_HEIGHT / 30, 643, 720);
            stoneTabletPos = new Vector2(SCREEN_WIDTH / 2 - 321, SCREEN_HEIGHT / 30);
            stoneTabletTwoPos = new Vector2((SCREEN_WIDTH / 2 - 643) / 2, SCREEN_HEIGHT / 30);
            zeroVector = new Vector2(0, 0);
            addXVector = new Vector2(1, 0);
            addYVector = new Vector2(0, 1);
            medalPlace = zeroVector;
            // One 150 by 120 cell of the medal sheet; DrawHighScores moves its Y by 120 per place
            // for the first three places.
            medalClipRectangle = new Rectangle(0, 0, 150, 120);
            menuParticleStartPos = new Vector2(0, SCREEN_HEIGHT);

            playerOneControlsOn = true;
            playerTwoControlsOn = true;

            // Higher values lie in front when the batch sorts front to back; the text layer is the
            // frontmost value used here.
            backGroundLayer = 0.0f;
            stoneTabletLayer = 0.1f;
            titleLayer = 0.2f;
            golemLayer = 0.3f;
            scoreTabletLayer = 0.4f;
            particleLayer = 0.5f;
            textLayer = 0.6f;

            drawMenuButtons = true;

            COREPos = zeroVector;
            COREClip = new Rectangle();

            // Where the winning golem's pose is drawn on the results screen, left for player one
            // and right for player two.
            leftGolemPos = new Vector2(3, 24);
            rightGolemPos = new Vector2(860, 24);
            deadzone = 0.2f;

            tutorialPage = 0;
            // Allocated here because Load fills its four entries; calling Load before Init would
            // have no array to write into.
            tutorialInstructions = new Texture2D[4];

            // ChangeOptionValue multiplies optionValue by these before adding them to the match
            // time and score limit.
            matchTimeInterval = 10000;
            scoreLimitInterval = 10;

            // Five seconds of credits; RunCredits subtracts each frame's deltaTime.
            creditTime = 5000;

            newName = new string[] { "_", "_", "_" };
            playerOneGotHScore = false;
            playerTwoGotHScore = false;

            highScoresLeft = 0;

            // With 8 letters per row, the 28 entries of letterStrings fill rows 0 to 2 with A to X
            // and row 3 with Y, Z, DEL and READY, which is why CheckKeys caps row 3 at column 3.
            lettersPerRow = 8;
            lettersPerCol = 5;

            crossHairPos = zeroVector;
            letterChoice = zeroVector;

            characterSelectAnimationIndex = 0;
            numberOfCharacters = 1;

            // Indexes into playerTexturePool for the two players' preview textures.
            playerOneCharacter = 0;
            playerTwoCharacter = 2;

            // Milliseconds between frames of the character-select animation.
            animationInterval = 100;

            // Scores loaded through the SaveLoad held at this moment.
            gameScore = saveLoad.ReadScores();

            rotation = 0.0f;
            rotationSpeed = 0.2f;
            scale = 1.0f;
            scaleDirection = 1.0f;

            textScale = 1;
            textBigScale = 1;
            medalScale = 0.4f;

            targetPosition1 = zeroVector;
            targetPosition2 = zeroVector;

            rainbow = new Color();

            drawNumLockMessage = false;
            drawWindowActive = false;

            // Built from the default options; LoadOptions rebuilds it when real options arrive.
            gameControls = new GameControls(gameOptions);
            random = new Random();

            normalColor = Color.White;
            specialColor = Color.YellowGreen;
            textColor = Color.Black;
            drawColor = normalColor;

            // These texts are labels and keys at once: GetState switches on the exact string, so
            // renaming a label needs the matching case renamed there.
            mainMenuStrings = new List<String>();
            mainMenuStrings.Add("PLAY");
            mainMenuStrings.Add("STONE OF FAME");
            mainMenuStrings.Add("OPTIONS");
            mainMenuStrings.Add("TUTORIAL");
            mainMenuStrings.Add("EXIT");

            // Row positions matter: DrawOptions draws the values of MUSIC, FX, PARTICLE LEVEL,
            // RECORD SCORES and FULLSCREEN in rows 2 to 6, matching their indexes here.
            optionsStrings = new List<String>();
            optionsStrings.Add("CHANGE CONTROLS");
            optionsStrings.Add("CHANGE MATCH OPTIONS");
            optionsStrings.Add("MUSIC");
            optionsStrings.Add("FX");
            optionsStrings.Add("PARTICLE LEVEL");
            optionsStrings.Add("RECORD SCORES");
            optionsStrings.Add("FULLSCREEN");
            optionsStrings.Add("MAIN MENU");

            // The eight value rows line up with DrawMatchOptionValues rows 0 to 7; OPTIONS MENU is
            // the ninth, without a value.
            matchOptionsStrings = new List<String>();
            matchOptionsStrings.Add("TIME VICTORY");
            matchOptionsStrings.Add("TIME LIMIT");
            matchOptionsStrings.Add("CAPTURE CORE");
            matchOptionsStrings.Add("CORE LIMIT");
            matchOptionsStrings.Add("SCORE VICTORY");
            matchOptionsStrings.Add("SCORE LIMIT");
            matchOptionsStrings.Add("COMBO VICTORY");
            matchOptionsStrings.Add("COMBO LIMIT");
            matchOptionsStrings.Add("OPTIONS MENU");

            // NEXT at index 0 is the row GetOption maps to TUTORIAL, so left and right turn pages
            // only while it is highlighted.
            tutorialStrings = new List<string>();
            tutorialStrings.Add("NEXT");
            tutorialStrings.Add("MAIN MENU");

            characterStrings = new List<string>();
            characterStrings.Add("OK");
            characterStrings.Add("MAIN MENU");

            levelStrings = new List<String>();

            // The first 8 rows are player one's and the next 8 player two's; AssignKey and
            // DrawControls use the row index as the key slot, and DrawButtons drops the
            // three-character P1 or P2 prefix when showing them.
            controlStrings = new List<String>();
            controlStrings.Add("P1 UP");
            controlStrings.Add("P1 DOWN");
            controlStrings.Add("P1 LEFT");
            controlStrings.Add("P1 RIGHT");
            controlStrings.Add("P1 AIM LEFT");
            controlStrings.Add("P1 AIM RIGHT");
            controlStrings.Add("P1 FIRE LEFT");
            controlStrings.Add("P1 FIRE RIGHT");
            controlStrings.Add("P2 UP");
            controlStrings.Add("P2 DOWN");
            controlStrings.Add("P2 LEFT");
            controlStrings.Add("P2 RIGHT");
            controlStrings.Add("P2 AIM LEFT");
            controlStrings.Add("P2 AIM RIGHT");
            controlStrings.Add("P2 FIRE LEFT");
            controlStrings.Add("P2 FIRE RIGHT");
            controlStrings.Add("OPTIONS MENU");

            pauseStrings = new List<String>();
            pauseStrings.Add("RESUME");
            pauseStrings.Add("QUIT");

            matchStrings = new List<String>();
            matchStrings.Add("NEW MATCH");
            matchStrings.Add("SELECT LEVEL");
            matchStrings.Add("MAIN MENU");

            // Its single entry keeps selection at 0 on the score screen, and choosing it returns
            // to MENU.
            highScoreStrings = new List<String>();
            highScoreStrings.Add("-=HIGH SCORES=-");

            // Ten place labels; DrawHighScores caps its place index at 9 so it stays within this
            // list.
            placeStrings = new List<String>();
            placeStrings.Add("1ST");
            placeStrings.Add("2ND");
            placeStrings.Add("3RD");
            placeStrings.Add("4TH");
            placeStrings.Add("5TH");
            placeStrings.Add("6TH");
            placeStrings.Add("7TH");
            placeStrings.Add("8TH");
            placeStrings.Add("9TH");
            placeStrings.Add("10TH");

            // GetState's default case types any one-character entry into the name, while DEL and
            // READY have their own cases. Being in this list also stops a choice from overwriting
            // prevChoice during name entry.
            letterStrings = new List<String>();
            letterStrings.Add("A");
            letterStrings.Add("B");
            letterStrings.Add("C");
            letterStrings.Add("D");
            letterStrings.Add("E");
            letterStrings.Add("F");
            letterStrings.Add("G");
            letterStrings.Add("H");
            letterStrings.Add("I");
            letterStrings.Add("J");
            letterStrings.Add("K");
            letterStrings.Add("L");
            letterStrings.Add("M");
            letterStrings.Add("N");
            letterStrings.Add("O");
            letterStrings.Add("P");
            letterStrings.Add("Q");
            letterStrings.Add("R");
            letterStrings.Add("S");
            letterStrings.Add("T");
            letterStrings.Add("U");
            letterStrings.Add("V");
            letterStrings.Add("W");
            letterStrings.Add("X");
            letterStrings.Add("Y");
            letterStrings.Add("Z");
            letterStrings.Add("DEL");
            letterStrings.Add("READY");

            // Answers on the confirmation screen; YES and NO are routed through masterState in
            // GetState.
            questionStrings = new List<String>();
            questionStrings.Add("YES");
            questionStrings.Add("NO");

            // Its single entry leads to EXIT when confirmed.
            creditsStrings = new List<String>();
            creditsStrings.Add("IT WAS FUN!");
        }

        /// <summary>
        /// Loads every texture and font by content name, sets the secret animation's start values
        /// and creates the animated core used as the cursor. It writes into tutorialInstructions,
        /// so Init has to run first.
        /// </summary>
        public void Load(ContentManager content)
        {
            this.content = content;

            teddySpriteSheet = content.Load<Texture2D>("teddy_spritesheet");
            animcounter = 0.0f;
            animlimit = 250.0f;
            animframe = 0;
            animrow = 0;
            opacitycounter = 0.0f;
            timelimit = 20000.0f;
            teddyPos = new Vector2();
            teddyClip = new Rectangle(0, 0, 100, 100);
            normalText = content.Load<SpriteFont>("normalText");
            titleText = content.Load<SpriteFont>("titleText");
            menuBackground = content.Load<Texture2D>("Background_Menu");
            stoneBackground = content.Load<Texture2D>("golem_background_1");
            stoneTabletBrown = content.Load<Texture2D>("stonetable2");
            menuShadow = content.Load<Texture2D>("golem_background_gradientshadow");
            ground = content.Load<Texture2D>("mainmenu_floor");
            leftGolem = content.Load<Texture2D>("mainmenu_stonegolem_pose");
            rightGolem = content.Load<Texture2D>("mainmenu_woodgolem_pose");
            gameLogo = content.Load<Texture2D>("gameLogo");
            matchMenuTitle = content.Load<Texture2D>("matchMenuTitle");
            levelTitle = content.Load<Texture2D>("levelTitle");
            questionTitle = content.Load<Texture2D>("questionTitle");
            pauseTitle = content.Load<Texture2D>("pauseTitle");
            confirmation = content.Load<Texture2D>("orly");
            CORESpriteSheet = content.Load<Texture2D>("Flag_test_3");
            medals = content.Load<Texture2D>("Medals");
            smallStoneTabletBlue = content.Load<Texture2D>("small_stonetable_blue");
            smallStoneTabletRed = content.Load<Texture2D>("small_stonetable_red");
            smallStoneTabletYellow = content.Load<Texture2D>("small_stonetable_yellow");
            smallStoneTabletYellowEmpty = content.Load<Texture2D>("small_stonetable_yellowEmpty");
            backgroundShadow = content.Load<Texture2D>("background_shadow");
            tutorialInstructions[0] = content.Load<Texture2D>("tutorialKeyboard");
            tutorialInstructions[1] = content.Load<Texture2D>("tutorialText1");
            tutorialInstructions[2] = content.Load<Texture2D>("tutorialText2");
            tutorialInstructions[3] = content.Load<Texture2D>("tutorialText3");
            creditsImage = content.Load<Texture2D>("creditsImage");
            redStar = content.Load<Texture2D>("starmark_blue2");
            blueStar = content.Load<Texture2D>("starmark_red2");
            optionsTitle = content.Load<Texture2D>("optionsTitle");
            checkmark = content.Load<Texture2D>("checkMark");
            crossmark = content.Load<Texture2D>("crossMark");

            // Created after content is set so the collectible can load its own textures through
            // it.
            animatedCore = new Collectible(zeroVector, 2, content);

            // Only two thumbnails are loaded, one per level row that SetMaps renames.
            levelThumbnails = new List<Texture2D>();
            levelThumbnails.Add(content.Load<Texture2D>("levelThumbnail1"));
            levelThumbnails.Add(content.Load<Texture2D>("levelThumbnail2"));

            particleStar = content.Load<Texture2D>("particleStar");

            tutorialPages = new Texture2D[4];
            tutorialPages[0] = content.Load<Texture2D>("tutorialControls");
            tutorialPages[1] = content.Load<Texture2D>("tutorialImage1");
            tutorialPages[2] = content.Load<Texture2D>("tutorialHit");
            tutorialPages[3] = content.Load<Texture2D>("tutorialImage3");

            // With crossHairOptions at 3 the strip is split into 4 equal cells, e.g. a
            // 200-pixel-wide sheet gives 50-pixel crosshairs.
            fourCrossHairs = content.Load<Texture2D>("crosshairs");
            crossHairOptions = 3;
            crossHairSize = fourCrossHairs.Width / (crossHairOptions + 1);
        }

        /// <summary>
        /// Shares the caller's map list and adds one LEVEL n row per map, then renames the first
        /// two rows. GetState recognizes level rows by the LEVEL, ORBITAL MADNESS and SOLFERNO
        /// prefixes and stores the row index as gameOptions.levelSelect, so row order must follow
        /// map order. Each call appends more rows to levelStrings.
        /// </summary>
        public void SetMaps(ref List<TiledLib.Map> tiledMaps)
        {
            maps = tiledMaps;
            for (int i = 0; i < maps.Count; i++)
            {
                levelStrings.Add("LEVEL " + (i + 1));
            }

            // Renaming needs at least two rows; with a single map its row stays LEVEL 1.
            if (levelStrings.Count() > 1)
            {
                levelStrings[0] = "ORBITAL MADNESS";
                levelStrings[1] = "SOLFERNO";
            }
        }

        /// <summary>
        /// Keeps the character textures for DrawCharacterSelect and starts both win/loss tallies at
        /// zero.
        /// </summary>
        public void SetPlayers(List<Texture2D> newTexturePool)
        {
            playerTexturePool = newTexturePool;
            playerOneWins = zeroVector;
            playerTwoWins = zeroVector;
        }

        /// <summary>
        /// Act calls this on every frame the main menu is shown, so tallies last only across
        /// consecutive matches.
        /// </summary>
        protected void ResetWins()
        {
            playerOneWins = zeroVector;
            playerTwoWins = zeroVector;
        }

        /// <summary>
        /// Stores the shared audio object; Update and Act use it from the first frame.
        /// </summary>
        public void SetAudio(ref Audio newAudio)
        {
            audio = newAudio;
        }

        /// <summary>
        /// Calls Play on the menu track in the FX bank whenever it is paused or stopped; Act calls
        /// this every frame in MENU, so the track keeps going while the main menu is shown.
        /// </summary>
        public void PlayMusic()
        {
            if(audio.FX["ProjectGolem1"].State == SoundState.Paused || audio.FX["ProjectGolem1"].State == SoundState.Stopped)
                audio.FX["ProjectGolem1"].Play();
        }

        /// <summary>
        /// Called from Act on entering PLAY so the menu track does not run during the match.
        /// </summary>
        public void StopMusic()
        {
            if (audio.FX["ProjectGolem1"].State == SoundState.Playing)
                audio.FX["ProjectGolem1"].Stop();
        }

        /// <summary>
        /// Adopts the given options and rebuilds gameControls from them, so the key bindings come
        /// from the new object.
        /// </summary>
        public void LoadOptions(GameOptions newGameOptions)
        {
            gameOptions = newGameOptions;
            gameControls = new GameControls(gameOptions);
        }

        /// <summary>
        /// Replaces the object used for all later reads and writes of options and scores.
        /// </summary>
        public void SetSaveLoad(SaveLoad newSaveLoad)
        {
            saveLoad = newSaveLoad;
        }

        /// <summary>
        /// Writes the current options; GetState calls it on OK, EXIT, MAIN MENU and when a level is
        /// chosen.
        /// </summary>
        protected void SaveOptions()
        {
            saveLoad.WriteOptions(gameOptions);
        }

        /// <summary>
        /// Writes the current score table; called on EXIT and after a name is entered.
        /// </summary>
        protected void SaveScores()
        {
            saveLoad.WriteScore(gameScore);
        }

        /// <summary>
        /// Records a match result for the results screen. A single true flag makes that player
        /// winner 1 or 2, adds a win for them and a loss for the other; both true gives winner 0, a
        /// draw, with no tally change; both false changes nothing and winner keeps its previous
        /// value.
        /// </summary>
        public void SetWinner(bool playerOne, bool playerTwo)
        {
            if (playerOne && !playerTwo)
            {
                winner = 1;
                playerOneWins.X++;
                playerTwoWins.Y++;
            }
            if (playerTwo && !playerOne)
            {
                winner = 2;
                playerTwoWins.X++;
                playerOneWins.Y++;
            }
            if(playerOne && playerTwo)
            {
                winner = 0;
            }
        }

        /// <summary>
        /// Replaces the score table that the fame screen and name entry read.
        /// </summary>
        public void SetScores(GameScores newScores)
        {
            gameScore = newScores;
        }

        /// <summary>
        /// Stores the shared particle engine used by Draw and ClearParticles.
        /// </summary>
        public void SetParticleEngine(ref ParticleEngine newParticleEngine)
        {
            particleEngine = newParticleEngine;
        }

        /// <summary>
        /// Runs one menu frame. Input read by CheckKeys is applied at the start of the next Update,
        /// so a confirm takes effect one frame later, after Draw has wrapped selection into range.
        /// Option steps are delayed the same way; input is polled only while the window is active,
        /// but Act runs either way.
        /// </summary>
        public void Update(GameTime gameTime, bool windowIsActive)
        {
            currTime = gameTime.TotalGameTime.TotalMilliseconds;
            // On the first call prevTime is still 0, so deltaTime is the whole time elapsed since
            // the game started.
            deltaTime = currTime - prevTime;
            prevTime = currTime;
            animatedCore.UpdateAnimation(gameTime);

            // Both flags are cleared after the change, so one press moves exactly one state.
            if (selectionMade || cancel)
            {
                ChangeState();
                selectionMade = false;
                cancel = false;
            }

            // In TUTORIAL this runs every frame; ChangeOptionValue then does nothing without
            // valueChanged but still zeroes optionValue.
            if ((valueChanged && (state == (int)menustate.OPTIONSMENU || state == (int)menustate.MATCHOPTIONS)) || state == (int)menustate.TUTORIAL)
                ChangeOptionValue();

            // AssignKey polls the keyboard every frame and leaves READKEY only once a bindable key
            // is down.
            if (state == (int)menustate.READKEY)
                AssignKey(keyBindChoice);

            
            if (windowIsActive)
                CheckKeys();
            Act();
        }

        /// <summary>
        /// Up and down move both the menu highlight and the name-grid cursor in every state;
        /// DrawButtons or the HSCORE mapping in CheckKeys later turn them into a valid selection.
        /// </summary>
        protected void ControlSelectUp()
        {
            selection--;
            letterChoice.Y--;
            audio.FX["moveCursor"].Play();
        }
        protected void ControlSelectDown()
        {
            selection++;
            letterChoice.Y++;
            audio.FX["moveCursor"].Play();
        }
        /// <summary>
        /// Left and right do not move the highlight; they count a step in optionValue and the grid
        /// column and flag valueChanged for ChangeOptionValue. Only name entry plays the cursor
        /// sound here, since option changes play their own sounds.
        /// </summary>
        protected void ControlSelectLeft()
        {
            optionValue--;
            letterChoice.X--;
            valueChanged = true;
            if (state == (int)menustate.HSCORE)
                audio.FX["moveCursor"].Play();
        }
        protected void ControlSelectRight()
        {
            optionValue++;
            letterChoice.X++;
            valueChanged = true;
            if (state == (int)menustate.HSCORE)
                audio.FX["moveCursor"].Play();
        }
        /// <summary>
        /// In CONTROLS only the SELECT key, passed as Enter true, confirms; the players' fire keys
        /// and gamepad A are ignored there. Everywhere else any confirm source flags selectionMade.
        /// </summary>
        protected void ControlConfirm(bool Enter)
        {
            if (state == (int)menustate.CONTROLS)
            {
                if(Enter)
                    selectionMade = true;
            }
            else
                selectionMade = true;
        }
        /// <summary>
        /// Flags a back step for ChangeState on the next Update and plays its sound at once.
        /// </summary>
        protected void ControlCancel()
        {
            cancel = true;
            audio.FX["deleteLetter"].Play();
        }
        /// <summary>
        /// Polls both gamepads and the keyboard bindings once per frame and turns them into cursor
        /// moves, option steps, confirm and cancel. A direction fires when gameControls reports its
        /// key pressed, the D-pad goes down, or the left stick crosses the deadzone: stick Y going
        /// from 0.1 to 0.5 moves up once, and holding 0.5 does not repeat because the old state is
        /// already past 0.2. Both players drive the same cursor unless one player's controls are
        /// switched off.
        /// </summary>
        protected void CheckKeys()
        {
            // Cleared here so only this frame's presses count; the previous frame's flag was
            // already consumed in Update.
            selectionMade = false;
            gpad1 = GamePad.GetState(PlayerIndex.One);
            gpad2 = GamePad.GetState(PlayerIndex.Two);

            // Begin and End bracket every KeyPressed query of this frame.
            gameControls.Begin(deltaTime);

            if (playerOneControlsOn)
            {
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P1UP) ||
                    ((gpad1.ThumbSticks.Left.Y > deadzone && oldgpad1.ThumbSticks.Left.Y <= deadzone) ||
                    (gpad1.DPad.Up == ButtonState.Pressed && oldgpad1.DPad.Up != ButtonState.Pressed)))
                {
                    ControlSelectUp();
                }
                // Down uses the negated deadzone: the stick has to drop below -0.2 from a value at
                // or above it.
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P1DOWN) ||
                    ((gpad1.ThumbSticks.Left.Y < -1 * deadzone && oldgpad1.ThumbSticks.Left.Y >= -1 * deadzone) ||
                    (gpad1.DPad.Down == ButtonState.Pressed && oldgpad1.DPad.Down != ButtonState.Pressed)))
                {
                    ControlSelectDown();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P1LEFT) ||
                    ((gpad1.ThumbSticks.Left.X < -1 * deadzone && oldgpad1.ThumbSticks.Left.X >= -1 * deadzone) ||
                    (gpad1.DPad.Left == ButtonState.Pressed && oldgpad1.DPad.Left != ButtonState.Pressed)))
                {
                    ControlSelectLeft();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P1RIGHT) ||
                    ((gpad1.ThumbSticks.Left.X > 1 * deadzone && oldgpad1.ThumbSticks.Left.X <= 1 * deadzone) ||
                    (gpad1.DPad.Right == ButtonState.Pressed && oldgpad1.DPad.Right != ButtonState.Pressed)))
                {
                    ControlSelectRight();
                }
                // Either fire key also confirms, except in CONTROLS where ControlConfirm ignores
                // it.
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P1SLEFT) ||
                    gameControls.KeyPressed((int)GameOptions.playerControls.P1SRIGHT))
                {
                    ControlConfirm(false);
                }

                // A fires only when it is down now and was up in the previous frame, so holding it
                // does not repeat.
                if (gpad1.IsButtonDown(Buttons.A) && oldgpad1.IsButtonUp(Buttons.A))
                    ControlConfirm(false);
                // B goes back on the same one-frame edge as A.
                if (gpad1.IsButtonDown(Buttons.B) && oldgpad1.IsButtonUp(Buttons.B))
                    ControlCancel();
            }

            if (playerTwoControlsOn)
            {
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P2UP) ||
                    ((gpad2.ThumbSticks.Left.Y > deadzone && oldgpad2.ThumbSticks.Left.Y <= deadzone) ||
                    (gpad2.DPad.Up == ButtonState.Pressed && oldgpad2.DPad.Up != ButtonState.Pressed)))
                {
                    ControlSelectUp();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P2DOWN) ||
                    ((gpad2.ThumbSticks.Left.Y < -1 * deadzone && oldgpad2.ThumbSticks.Left.Y >= -1 * deadzone) ||
                    (gpad2.DPad.Down == ButtonState.Pressed && oldgpad2.DPad.Down != ButtonState.Pressed)))
                {
                    ControlSelectDown();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P2LEFT) ||
                    ((gpad2.ThumbSticks.Left.X < -1 * deadzone && oldgpad2.ThumbSticks.Left.X >= -1 * deadzone) ||
                    (gpad2.DPad.Left == ButtonState.Pressed && oldgpad2.DPad.Left != ButtonState.Pressed)))
                {
                    ControlSelectLeft();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P2RIGHT) ||
                    ((gpad2.ThumbSticks.Left.X > 1 * deadzone && oldgpad2.ThumbSticks.Left.X <= 1 * deadzone) ||
                    (gpad2.DPad.Right == ButtonState.Pressed && oldgpad2.DPad.Right != ButtonState.Pressed)))
                {
                    ControlSelectRight();
                }
                if (gameControls.KeyPressed((int)GameOptions.playerControls.P2SLEFT) ||
                    gameControls.KeyPressed((int)GameOptions.playerControls.P2SRIGHT))
                {
                    ControlConfirm(false);
                }

                if (gpad2.IsButtonDown(Buttons.A) && oldgpad2.IsButtonUp(Buttons.A))
                    ControlConfirm(false);
                if (gpad2.IsButtonDown(Buttons.B) && oldgpad2.IsButtonUp(Buttons.B))
                    ControlCancel();
            }

            // The shared SELECT and EXIT keys are checked outside both player blocks, so they work
            // even when both players' controls are off.
            if (gameControls.KeyPressed((int)GameOptions.playerControls.SELECT))
            {
                ControlConfirm(true);
            }
            if (gameControls.KeyPressed((int)GameOptions.playerControls.EXIT))
            {
                ControlCancel();
            }

            // CancelState maps PAUSE to PLAY, so the gamepad Start button resumes the match from
            // the pause screen.
            if (state == (int)menustate.PAUSE && gameControls.GamePadStartPressed())
                ControlCancel();

            // The grid cursor is clamped to the 8-column, 4-row letter grid in every state, so up
            // and down outside name entry only move it within these bounds.
            if (letterChoice.Y < 0)
                letterChoice.Y = 0;
            else if (letterChoice.Y >= 3)
                letterChoice.Y = 3;

            if (letterChoice.X < 0)
                letterChoice.X = 0;
            else if (letterChoice.X >= 7)
                letterChoice.X = 7;

            // Row 3 holds only Y, Z, DEL and READY, so its column stops at 3.
            if (letterChoice.Y == 3 && letterChoice.X > 3)
                letterChoice.X = 3;

            // In HSCORE selection comes from the grid: row 3, column 2 gives 3 * 8 + 2 = 26, the
            // DEL entry; the cap keeps the index on the last entry.
            if (state == (int)menustate.HSCORE)
            {
                selection = (int)letterChoice.Y * lettersPerRow;
                selection += (int)letterChoice.X;
                if (selection >= letterStrings.Count)
                    selection = letterStrings.Count - 1;
            }

            // Saved after all checks so the next frame can detect new presses against this frame.
            oldgpad1 = gpad1;
            oldgpad2 = gpad2;

            gameControls.End();
        }

        /// <summary>
        /// Returns the first key the keyboard reports down, or (Keys)0 when none is; AssignKey
        /// treats 0 as nothing pressed. With several keys held, which comes first follows
        /// GetPressedKeys' ordering.
        /// </summary>
        public Keys ReadKey()
        {
            Keys[] pressedKeys;
            pressedKeys = Keyboard.GetState().GetPressedKeys();
            if (pressedKeys.Length == 0)
                return ((Keys)0);
            return (pressedKeys[0]);
        }

        /// <summary>
        /// Applies the current state's per-frame effects and picks the menuStrings list that
        /// GetState and DrawButtons read. Because it runs every Update, MENU resets wins,
        /// high-score flags, the question flag and both players' controls on every frame it is
        /// shown, and CREDITS counts down each frame.
        /// </summary>
        protected void Act()
        {
            switch (state)
            {
                case (int)menustate.MENU:
                    PlayMusic();
                    placeHolderFound = false;
                    playerOneControlsOn = true;
                    playerTwoControlsOn = true;
                    gameControls.playerOneKeysOn = true;
                    gameControls.playerTwoKeysOn = true;
                    ResetWins();
                    ResetHighScores();
                    questionAnswered = false;
                    menuStrings = mainMenuStrings;
                    masterState = state;
                    newGame = true;
                    break;
                // Hands control to the game: the host sees running false and runGame true.
                case (int)menustate.PLAY:
                    StopMusic();
                    ClearParticles();
                    running = false;
                    runGame = true;
                    break;
                case (int)menustate.LEVEL:
                    menuStrings = levelStrings;
                    break;
                // The NumLock alert flag is recomputed from the keyboard each frame, overriding
                // the value PauseMenu passed in.
                case (int)menustate.PAUSE:
                    menuStrings = pauseStrings;
                    masterState = state;
                    drawNumLockMessage = CheckNumLock();
                    break;
                // Clears the name slots each frame on the results screen, so name entry always
                // starts from three blanks.
                case (int)menustate.MATCH:
                    newName = new string[] { "_", "_", "_" };
                    placeHolderFound = false;
                    menuStrings = matchStrings;
                    masterState = state;
                    break;
                case (int)menustate.OPTIONSMENU:
                    menuStrings = optionsStrings;
                    break;
                case (int)menustate.CONTROLS:
                    menuStrings = controlStrings;
                    break;
                case (int)menustate.MATCHOPTIONS:
                    menuStrings = matchOptionsStrings;
                    break;
                case (int)menustate.SCORE:
                    menuStrings = highScoreStrings;
                    break;
                case (int)menustate.HSCORE:
                    menuStrings = letterStrings;
                    break;
                case (int)menustate.TUTORIAL:
                    menuStrings = tutorialStrings;
                    break;
                // With a null list GetState falls back to the text CONTROLS, which outside the
                // CONTROLS state keeps the current state, so a confirm while waiting for a key
                // stays in READKEY.
                case (int)menustate.READKEY:
                    menuStrings = null;
                    break;
                case (int)menustate.QUESTION:
                    menuStrings = questionStrings;
                    break;
                // Drops placeholder rows before writing, then tells the host to stop both menu and
                // game.
                case (int)menustate.EXIT:
                    gameScore.RemovePlaceHolderScores();
                    saveLoad.WriteScore(gameScore);
                    running = false;
                    runGame = false;
                    break;
                // Shows until creditTime, started at 5000 ms by Init, runs out, then tells the
                // host to stop.
                case (int)menustate.CREDITS:
                    menuStrings = creditsStrings;
                    if (RunCredits(deltaTime))
                    {
                        running = false;
                        runGame = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the old state in prevState and moves to the chosen or backed-out state; a confirm
        /// returns before cancel is looked at, so pressing both in one frame acts as a confirm.
        /// </summary>
        protected void ChangeState()
        {
            prevState = state;
            if(selectionMade)
            {
                state = GetState(choice);
                return;
            }
            if(cancel)
            {
                state = CancelState();
            }
        }

        /// <summary>
        /// Shorthand for GetState with a null choice, which reads the highlighted row.
        /// </summary>
        protected int GetState()
        {
            return GetState(null);
        }

        /// <summary>
        /// Maps a chosen menu string to the next state and performs that choice's side effects on
        /// the way: saving, writing scores and editing the name. tempState starts at MENU, which is
        /// where cases that set nothing end up, such as YES outside the main menu's question or
        /// MAIN MENU from the options screen. A change of state plays the accept sound.
        /// </summary>
        protected int GetState(String choice)
        {
            // Captured so the sound check compares against the state at entry, even when a nested
            // GetState call runs first.
            int originalState = state;
            int tempState = (int)menustate.MENU;

            // The null case reads menuStrings[selection], falling back to the text CONTROLS when
            // there is no list or the index is past its end.
            if (choice == null)
            {
                if (menuStrings != null && selection < menuStrings.Count)
                    choice = menuStrings[selection];
                else
                    choice = "CONTROLS";
            }

            switch (choice)
            {
                // Only a question raised from the main menu leads to credits; from PAUSE or MATCH
                // tempState keeps its MENU default.
                case "YES":
                    if (masterState == (int)menustate.MENU)
                        tempState = (int)menustate.CREDITS;
                    break;
                // Returns to the hub that raised the question.
                case "NO":
                    tempState = masterState;
                    break;
                case "MENU":
                    tempState = (int)menustate.MENU;
                    break;
                case "PLAY":
                    tempState = (int)menustate.LEVEL;
                    break;
                // Placeholder rows are removed before the table is shown.
                case "STONE OF FAME":
                    gameScore.RemovePlaceHolderScores();
                    tempState = (int)menustate.SCORE;
                    break;
                case "OPTIONS":
                    tempState = (int)menustate.OPTIONSMENU;
                    selection = 0;
                    break;
                case "TUTORIAL":
                    tempState = (int)menustate.TUTORIAL;
                    break;
                // Saves scores and options, then asks first; questionAnswered lets a later EXIT go
                // straight to credits, but Act's MENU branch clears it on every frame the main
                // menu is shown.
                case "EXIT":
                    SaveScores();
                    SaveOptions();
                    if (!questionAnswered)
                    {
                        tempState = (int)menustate.QUESTION;
                        questionAnswered = true;
                    }
                    else
                        tempState = (int)menustate.CREDITS;
                    break;
                // Saves options before play starts; both branches lead to PLAY.
                case "OK":
                    SaveOptions();
                    tempState = (int)menustate.PLAY;
                    if (masterState == (int)menustate.MATCH)
                        tempState = (int)menustate.PLAY;
                    break;
                case "RESUME":
                    tempState = (int)menustate.PLAY;
                    break;
                // Detours through name entry while a high score is pending and recording is on;
                // otherwise CheckHighScore returns the requested state.
                case "NEW MATCH":
                    tempState = CheckHighScore((int)menustate.PLAY);
                    break;
                case "SELECT LEVEL":
                    tempState = CheckHighScore((int)menustate.LEVEL);
                    break;
                // Stays in TUTORIAL and moves one page forward, wrapping from page 3 to 0.
                case "NEXT":
                    tempState = (int)menustate.TUTORIAL;
                    TutorialPage++;
                    break;
                case "OPTIONS MENU":
                    tempState = (int)menustate.OPTIONSMENU;
                    break;
                case "CHANGE CONTROLS":
                    tempState = (int)menustate.CONTROLS;
                    break;
                case "CHANGE MATCH OPTIONS":
                    tempState = (int)menustate.MATCHOPTIONS;
                    break;
                case "-=HIGH SCORES=-":
                    tempState = (int)menustate.MENU;
                    break;
                // Writes the pending name, player one first if both scored, saves, re-enables both
                // players, then replays prevChoice, say NEW MATCH, so CheckHighScore either sends
                // the second scorer back into HSCORE or continues to PLAY.
                case "READY":
                    WriteHighScore();
                    SaveScores();
                    playerOneControlsOn = true;
                    playerTwoControlsOn = true;
                    gameControls.playerOneKeysOn = true;
                    gameControls.playerTwoKeysOn = true;
                    tempState = GetState(prevChoice);
                    break;
                // Steps back over an empty slot before clearing: with A, B, _ and index 2, DEL
                // moves to index 1 and erases B; at index 0 it only clears slot 0.
                case "DEL":
                    tempState = (int)menustate.HSCORE;
                    if (newName[newNameIndex] == "_")
                        newNameIndex--;
                    if (newNameIndex < 0)
                        newNameIndex = 0;
                    newName[newNameIndex] = "_";
                    break;
                // Confirming the credits text goes to EXIT, which saves and stops.
                case "IT WAS FUN!":
                    tempState = (int)menustate.EXIT;
                    break;
                // QUIT only routes from PAUSE, asking first unless already answered; from any
                // other state tempState stays MENU.
                case "QUIT":
                    if (state == (int)menustate.PAUSE)
                    {
                        if (!questionAnswered)
                        {
                            tempState = (int)menustate.QUESTION;
                        }
                        else
                            tempState = (int)menustate.MENU;
                    }
                    break;
                // Stops whichever track audio.MusicPlaying names, then routes: from name entry to
                // the score table, from MATCH or PAUSE through the question unless it was already
                // answered, and otherwise to the MENU default.
                case "MAIN MENU":
                    selection = 0;
                    SaveOptions();
                    SoundState music = audio.Music[audio.MusicPlaying].State;
                    if (music == SoundState.Playing)
                        audio.Music[audio.MusicPlaying].Stop();

                    if (originalState == (int)menustate.HSCORE)
                        tempState = (int)menustate.SCORE;

                    if (state == (int)menustate.MATCH)
                    {
                        if (!questionAnswered)
                        {
                            tempState = (int)menustate.QUESTION;
                        }
                        else
                            tempState = (int)menustate.MENU;
                    }
                    if (state == (int)menustate.PAUSE)
                    {
                        if (!questionAnswered)
                        {
                            tempState = (int)menustate.QUESTION;
                        }
                        else
                            tempState = (int)menustate.MENU;
                    }
                    newGame = true;
                    break;
                // Handles three kinds of row: one-character letters typed into the name, control
                // rows in CONTROLS that open READKEY for that row, and level rows, which store the
                // row index as levelSelect and start play. Any other unmatched text keeps the
                // current state.
                default:
                    if (choice.Length == 1)
                    {
                        // The letter fills the current slot and the index moves to the next one.
                        newName[newNameIndex] = choice;
                        newNameIndex++;
                        tempState = (int)menustate.HSCORE;
                        // After the third letter the cursor jumps to READY at (3, 3) and
                        // prevChoice is replayed; coming from NEW MATCH or SELECT LEVEL this
                        // returns HSCORE again while the high score is still pending. newNameIndex
                        // is left at 3 until DrawEnterScore pulls it back to 2.
                        if (newNameIndex >= 3)
                        {
                            letterChoice.X = 3;
                            letterChoice.Y = 3;
                            tempState = GetState(prevChoice);
                        }
                    }
                    else if (!choice.StartsWith("LEVEL") &&
                        !choice.StartsWith("ORBITAL MADNESS") &&
                        !choice.StartsWith("SOLFERNO") &&
                        state == (int)menustate.CONTROLS)
                    {
                        // The highlighted row becomes the slot AssignKey will rebind.
                        tempState = (int)menustate.READKEY;
                        keyBindChoice = selection;
                    }
                    else if (!choice.StartsWith("LEVEL") && 
                        !choice.StartsWith("ORBITAL MADNESS") && 
                        !choice.StartsWith("SOLFERNO"))
                    {
                        tempState = state;
                    }
                    // Checked after the branches above so a level row overrides them and always
                    // starts play with its row index as the chosen level.
                    if(choice.StartsWith("LEVEL") || choice.StartsWith("ORBITAL MADNESS") || choice.StartsWith("SOLFERNO"))
                    {
                        gameOptions.levelSelect = selection; 
                        SaveOptions();
                        tempState = (int)menustate.PLAY;
                    }
                    break;
            }

            // Letters, DEL and READY never replace prevChoice, so name entry can replay the choice
            // that led into it.
            if (!letterStrings.Contains(choice))
                prevChoice = choice;

            // Nested GetState calls may also play this sound for their own change.
            if (originalState != tempState)
                audio.FX["acceptSelection"].Play();

            return tempState;
        }

        /// <summary>
        /// Maps the highlighted row to an option id from menustate, or 0 for rows with no
        /// adjustable value; ChangeOptionValue switches on it. Unlike GetState it has no fallback
        /// text, so with no list or an index past the end it returns 0.
        /// </summary>
        public int GetOption()
        {
            int option = 0;
            String choice = "";
            if (menuStrings != null && selection < menuStrings.Count)
                choice = menuStrings[selection];
            switch(choice)
            {
                case "CHANGE CONTROLS":
                    option = (int)menustate.CONTROLS;
                    break;
                case "MUSIC":
                    option = (int)menustate.MUSIC;
                    break;
                case "FX":
                    option = (int)menustate.FX;
                    break;
                case "TIME VICTORY":
                    option = (int)menustate.TimeLimitOn;
                    break;
                case "TIME LIMIT":
                    option = (int)menustate.MATCHTIME;
                    break;
                case "CAPTURE CORE":
                    option = (int)menustate.CoresOn;
                    break;
                case "CORE LIMIT":
                    option = (int)menustate.CORES;
                    break;
                case "SCORE VICTORY":
                    option = (int)menustate.SCOREON;
                    break;
                case "SCORE LIMIT":
                    option = (int)menustate.SCORELIMIT;
                    break;
                case "COMBO VICTORY":
                    option = (int)menustate.COMBOON;
                    break;
                case "COMBO LIMIT":
                    option = (int)menustate.COMBOLIMIT;
                    break;
                case "RECORD SCORES":
                    option = (int)menustate.HIGHSCOREON;
                    break;
                case "FULLSCREEN":
                    option = (int)menustate.FULLSCREEN;
                    break;
                case "PARTICLE LEVEL":
                    option = (int)menustate.PARTICLELEVEL;
                    break;
                case "NEXT":
                    option = (int)menustate.TUTORIAL;
                    break;
            }
            return option;
        }

        /// <summary>
        /// Returns where a back step leads: most states return to masterState, while MATCHOPTIONS
        /// and CONTROLS step back to OPTIONSMENU and PAUSE resumes PLAY. It also resets selection
        /// to 0 so the target menu starts at its first row.
        /// </summary>
        public int CancelState() // painettiin escii jossain statessa
        {
            int tempState = masterState;
            switch (state)
            {
                case (int)menustate.LEVEL:
                    tempState = masterState;
                    break;
                case (int)menustate.MATCHOPTIONS:
                    tempState = (int)menustate.OPTIONSMENU;
                    break;
                case (int)menustate.PAUSE:
                    tempState = (int)menustate.PLAY;
                    break;
                case (int)menustate.CONTROLS:
                    tempState = (int)menustate.OPTIONSMENU;
                    break;
                case (int)menustate.SCORE:
                    break;
                case (int)menustate.OPTIONS:
                    break;
                case (int)menustate.TUTORIAL:
                    break;
                case (int)menustate.MATCH:
                    break;
                case (int)menustate.HSCORE:
                    break;
                case (int)menustate.QUESTION:
                    break;
                case (int)menustate.EXIT:
                    break;
                case (int)menustate.CREDITS:
                    break;
                case (int)menustate.OPTIONSMENU:
                    break;
            }
            selection = 0;

            return tempState;
        }

        /// <summary>
        /// Returns HSCORE while either player has an unrecorded high score and recording is on;
        /// otherwise the state the caller asked for.
        /// </summary>
        public int CheckHighScore(int otherState)
        {
            if (!gameOptions.HighScoresOn)
                return otherState;
            if (playerOneGotHScore || playerTwoGotHScore)
            {
                return (int)menustate.HSCORE;
            }
            return otherState;
        }

        /// <summary>
        /// Records one pending high score per call, player one before player two: it removes that
        /// player's P1 or P2 placeholder rows, adds the typed name with the player's score and
        /// resets the name for the next entry.
        /// </summary>
        public void WriteHighScore()
        {
            if (playerOneGotHScore == true)
            {
                playerOneGotHScore = false;
                placeHolderFound = false;
                highScoresLeft--;
                gameScore.RemovePlaceHolderScores("P1");
                gameScore.AddNewScore(newName, score1);
                bigScore1 = 0;
                ResetName();
            }
            else if (playerTwoGotHScore == true)
            {
                playerTwoGotHScore = false;
                placeHolderFound = false;
                highScoresLeft--;
                gameScore.RemovePlaceHolderScores("P2");
                gameScore.AddNewScore(newName, score2);
                bigScore2 = 0;
                ResetName();
            }
        }

        /// <summary>
        /// Blanks the three slots and returns both the grid cursor and the slot index to the start.
        /// </summary>
        public void ResetName()
        {
            newName = new string[] { "_", "_", "_" };
            letterChoice = zeroVector;
            newNameIndex = 0;
        }

        /// <summary>
        /// Binds the next pressed key to the control row being edited and returns to CONTROLS.
        /// Enter and Escape are never bound, and with nothing pressed it returns without changing
        /// state, so READKEY lasts until another key is down. Rows 0 to 7 write playerOneKeys and
        /// rows 8 to 15 playerTwoKeys, keyed by the row index itself, which is how DrawControls
        /// looks them up.
        /// </summary>
        public void AssignKey(int selection)
        {
            Keys key;
            string str = controlStrings[selection];
            if (controlStrings.Contains(str) && str != ("MAIN MENU"))
            {
                if (str != "ESC" || str != "PAUSE")
                {
                    int j = controlStrings.IndexOf(str);                                            
                    key = ReadKey();

                    // Returning here leaves state at READKEY, so the method tries again next
                    // frame.
                    switch (key)
                    {
                        case (Keys.Enter):
                            return;
                        case (Keys.Escape):
                            return;
                    }

                    if ((int)key == 0) // if nothing was pressed return
                    {
                        return;
                    }

                    if (j < 8) // if string is player one or two control strings get indexes.
                    {
                        gameOptions.playerOneKeys[j] = key;
                    }
                    else if (j < 16)
                    {
                        gameOptions.playerTwoKeys[j] = key;
                    }
                    else if (j == 17)
                    {
                        gameOptions.gameKeys[j] = key;
                    }

                    // Reached after any accepted key, including a row that stores nothing.
                    state = (int)menustate.CONTROLS;
                }
            }
        }

        /// <summary>
        /// Applies the pending left and right steps to the option in the highlighted row. Value
        /// options add optionValue, scaled for match time and score limit, toggles flip once per
        /// call whatever the direction, and the tutorial row turns pages. valueChanged and
        /// optionValue are zeroed at the end even when no option matched, so steps on rows without
        /// an option are discarded.
        /// </summary>
        public void ChangeOptionValue()
        {
            if (valueChanged)
            {
                switch (GetOption())
                {
                    case (int)menustate.FX:
                        gameOptions.FxVolume += optionValue;
                        audio.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.MUSIC:
                        gameOptions.MusicVolume += optionValue;
                        audio.UpdateVolumes(gameOptions.MusicVolume, gameOptions.FxVolume);
                        break;
                    case (int)menustate.TimeLimitOn:
                        gameOptions.TimeLimitOn = !gameOptions.TimeLimitOn;
                        // Which sound plays follows the result of gameOptions.optionChanged after
                        // the flip.
                        if (gameOptions.optionChanged())
                        { audio.FX["volumeChange"].Play(); }
                        else
                        { audio.FX["denied"].Play(); }
                        break;
                    case (int)menustate.MATCHTIME:
                        // One right press on a 60000 ms match time gives 70000, which ConvertTime
                        // shows as 1:10.
                        gameOptions.MatchTime += optionValue * matchTimeInterval;
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.CoresOn:
                        gameOptions.CoresOn = !gameOptions.CoresOn;
                        if (gameOptions.optionChanged())
                        { audio.FX["volumeChange"].Play(); }
                        else
                        { audio.FX["denied"].Play(); }
                        break;
                    case (int)menustate.CORES:
                        gameOptions.CoreLimit += optionValue;
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.SCOREON:
                        gameOptions.ScoreLimitOn = !gameOptions.ScoreLimitOn;
                        if (gameOptions.optionChanged())
                        { audio.FX["volumeChange"].Play(); }
                        else
                        { audio.FX["denied"].Play(); }
                        break;
                    case (int)menustate.SCORELIMIT:
                        // One press moves the score limit by 10 points.
                        gameOptions.ScoreLimit += optionValue * scoreLimitInterval;
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.COMBOON:
                        gameOptions.ComboLimitOn = !gameOptions.ComboLimitOn;
                        if (gameOptions.optionChanged())
                        { audio.FX["volumeChange"].Play(); }
                        else
                        { audio.FX["denied"].Play(); }
                        break;
                    case (int)menustate.COMBOLIMIT:
                        gameOptions.ComboLimit += optionValue;
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.HIGHSCOREON:
                        gameOptions.HighScoresOn = !gameOptions.HighScoresOn;
                        audio.FX["volumeChange"].Play();
                        break;
                    case (int)menustate.TUTORIAL:
                        audio.FX["volumeChange"].Play();
                        // TutorialPage wraps, so stepping left from page 0 shows page 3.
                        TutorialPage += optionValue;
                        break;
                    case (int)menustate.FULLSCREEN:
                        audio.FX["volumeChange"].Play();
                        gameOptions.GameIsFullScreen = !gameOptions.GameIsFullScreen;
                        break;
                    case (int)menustate.PARTICLELEVEL:
                        audio.FX["volumeChange"].Play();
                        gameOptions.ParticleLevel += optionValue;
                        break;
                }
            }
            valueChanged = false;
            optionValue = 0;
        }

        /// <summary>
        /// Renders the current state over the shared background. It also changes state the update
        /// path relies on: DrawButtons wraps selection, the HSCORE branch switches off the
        /// non-scoring player's controls, and PLAY kills the particles.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Rectangle Screen, GameTime gameTime, bool windowIsActive)
        {

            // Each frame adds a 40-particle pink explosion at a random spot and advances the
            // walking sprite by one frame every 100 ms, cycling frames 0 to 5.
            if (DRAWELSA) // SECRET
            {
                particleEngine.CreateExplosion(new Vector2(random.Next(0, SCREEN_WIDTH), random.Next(0, SCREEN_HEIGHT)), particleStar, 40, gameTime, 10000, Color.Pink);
                animcounter += (float)deltaTime;
                if (animcounter > 100.0f)
                {
                    animframe++;
                    animcounter = 0;
                    if (animframe > 5)
                        animframe = 0;
                }

                // Frames are taken from sheet columns 3 to 8 of row animrow.
                teddyClip.X = 100 * (animframe + 3);
                teddyClip.Y = 100 * animrow;

                // Advancing by deltaTime / 10 moves the sprite 100 pixels per second along its
                // direction.
                timelimit += (float)deltaTime / 10;
                // Row 2 walks right from the left edge and restarts after the screen width; rows 0
                // and 1 walk down from the top or up from the bottom and restart after the screen
                // height. A restart picks a random row 0 to 2 and a random start point on that
                // row's edge.
                if (animrow == 2 && timelimit > SCREEN_WIDTH)
                {
                    timelimit = 0;
                    animrow = random.Next(0, 3);
                    if (animrow == 0)
                        teddyPos = new Vector2(random.Next(SCREEN_WIDTH), 0);
                    if (animrow == 1)
                        teddyPos = new Vector2(random.Next(SCREEN_WIDTH), SCREEN_HEIGHT);
                    if (animrow == 2)
                        teddyPos = new Vector2(0, random.Next(SCREEN_HEIGHT));
                }
                if (animrow != 2)
                {
                    if (timelimit > SCREEN_HEIGHT || timelimit < 0)
                    {
                        timelimit = 0;
                        animrow = random.Next(0, 3);
                        if (animrow == 0)
                            teddyPos = new Vector2(random.Next(SCREEN_WIDTH), 0);
                        if (animrow == 1)
                            teddyPos = new Vector2(random.Next(SCREEN_WIDTH), SCREEN_HEIGHT);
                        if (animrow == 2)
                            teddyPos = new Vector2(0, random.Next(SCREEN_HEIGHT));
                    }
                }

                if (animrow == 0)
                    teddyPos.Y = timelimit;
                if (animrow == 1)
                    teddyPos.Y = SCREEN_HEIGHT - timelimit;
                if (animrow == 2)
                    teddyPos.X = timelimit;
                spriteBatch.Draw(teddySpriteSheet, teddyPos, teddyClip, Color.White, 0.0f, zeroVector, 1.0f, SpriteEffects.None, 1.0f);
            }
            drawMenuButtons = true;
            // Channels wrap as bytes, so the tint cycles continuously.
            rainbow.B += 1;
            rainbow.G -= 1;
            rainbow.R += 2;

            DrawBackground(spriteBatch, Screen);
            // Outside MATCH the particles are drawn on the background layer; MATCH draws them in
            // front at particleLayer instead.
            if (state != (int)menustate.MATCH)
            {
                menuParticleStartPos.X = random.Next(0, SCREEN_WIDTH);
                DrawBackgroundParticles(spriteBatch);
            }

            switch (state)
            {
                case (int)menustate.MENU:
                    drawMenuButtons = false;
                    DrawButtons(spriteBatch, menuStrings, mainMenubuttonStartPosition);
                    DrawStone(spriteBatch, Screen);
                    DrawShadowBorders(spriteBatch, Screen);
                    break;
                // Only one player enters a name at a time: while player one's score is pending
                // player two's controls are off, and player one's are off while player two enters
                // after player one has written; READY turns both back on.
                case (int)menustate.HSCORE:
                    drawMenuButtons = false;
                    DrawTwoStoneTablets(spriteBatch);
                    if (playerOneGotHScore == true)
                    {
                        if (playerTwoControlsOn)
                        {
                            playerTwoControlsOn = false;
                            gameControls.playerTwoKeysOn = false;
                        }
                        DrawEnterScore(spriteBatch, 1);
                        DrawHighScores(spriteBatch, paragraphLeftStart + optionParagraph - addXVector*20, 1);
                    }
                    else if (playerTwoGotHScore == true && playerOneGotHScore != true)
                    {
                        if (playerOneControlsOn)
                        {
                            playerOneControlsOn = false;
                            gameControls.playerOneKeysOn = false;
                        }
                        DrawEnterScore(spriteBatch, 2);
                        DrawHighScores(spriteBatch, paragraphLeftStart + optionParagraph - addXVector * 20, 2);
                    }
                    break;
                case (int)menustate.LEVEL:
                    drawMenuButtons = false;
                    DrawButtons(spriteBatch, menuStrings, levelStartPosition);
                    DrawStoneTablet(spriteBatch);
                    DrawTitle(spriteBatch, "SELECT LEVEL");
                    DrawLevelSelect(spriteBatch);
                    break;
                case (int)menustate.SCORE:
                    drawMenuButtons = false;
                    DrawStoneTablet(spriteBatch);
                    DrawHighScores(spriteBatch, highScoreStartPosition, 0);
                    break;
                case (int)menustate.MATCH:
                    drawMenuButtons = false;
                    DrawButtons(spriteBatch, menuStrings, matchMenuStartPosition);
                    DrawStoneTablet(spriteBatch);
                    DrawTitle(spriteBatch, "MATCH OVER");
                    DrawScores(spriteBatch, gameTime);
                    DrawParticles(spriteBatch);
                    break;
                case (int)menustate.PAUSE:
                    DrawStoneTablet(spriteBatch);
                    DrawTitle(spriteBatch, "PAUSE");
                    if (drawNumLockMessage)
                    {
                        DrawNumLockAlert(spriteBatch);
                    }
                    if (!windowIsActive)
                    {
                        DrawWindowActiveAlert(spriteBatch);
                    }
                    break;
                case (int)menustate.CONTROLS:
                    drawMenuButtons = false;
                    DrawTitle(spriteBatch, "PLAYER ONE              PLAYER TWO");
                    DrawTwoStoneTablets(spriteBatch);
                    DrawButtons(spriteBatch, menuStrings, controlsStartPosition);
                    DrawControls(spriteBatch);
                    break;
                case (int)menustate.OPTIONSMENU:
                    drawMenuButtons = false;
                    DrawButtons(spriteBatch, menuStrings, optionsStartPosition);
                    DrawStoneTablet(spriteBatch);
                    DrawOptions(spriteBatch);
                    break;
                case (int)menustate.MATCHOPTIONS:
                    DrawStoneTablet(spriteBatch);
                    drawMenuButtons = false;
                    DrawButtons(spriteBatch, menuStrings, optionsStartPosition);
                    DrawMatchOptionValues(spriteBatch);
                    break;
                case (int)menustate.TUTORIAL:
                    DrawTwoStoneTablets(spriteBatch);
                    DrawTutorial(spriteBatch);
                    break;
                case (int)menustate.READKEY:
                    drawMenuButtons = false;
                    DrawStoneTablet(spriteBatch);
                    DrawKeyBind(spriteBatch);
                    break;
                case (int)menustate.QUESTION:
                    DrawStoneTablet(spriteBatch);
                    DrawTitle(spriteBatch, "ARE YOU SURE?");
                    break;
                case (int)menustate.CREDITS:
                    drawMenuButtons = false;
                    DrawStoneTablet(spriteBatch);
                    DrawCredits(spriteBatch, creditsStartPosition);
                    break;
                default:
                    DrawStoneTablet(spriteBatch);
                    break;
            }
            // Screens that did not draw their own buttons get the current list at
            // buttonStartPosition.
            if (drawMenuButtons)
                DrawButtons(spriteBatch, menuStrings, buttonStartPosition);

            // The particle kill switch is set on every frame drawn in PLAY.
            if (state == (int)menustate.PLAY)
            {
                ClearParticles();
            }
        }
               
        /// <summary>
        /// Offsets by half the width of the NumLock alert's first line so both alerts share the
        /// same left edge, three rows below buttonStartPosition.
        /// </summary>
        protected void DrawWindowActiveAlert(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(normalText, "Game window not active,\ncontrols are unavailable.", buttonStartPosition + buttonInterval*3 - addXVector * (normalText.MeasureString("NumLock is off, some").X / 2), drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Draws every particle at particleLayer, skipping null slots in the engine's collection.
        /// </summary>
        protected void DrawParticles(SpriteBatch spriteBatch)
        {
            foreach (Particle p in particleEngine.Particles)
            {
                if (p != null)
                {
                    spriteBatch.Draw(p.particleTex, p.particleRect, null, p.color * p.opacity, p.angle, p.origin, SpriteEffects.None, particleLayer);
                }
            }
        }

        /// <summary>
        /// Same as DrawParticles but at the background depth, behind the tablets.
        /// </summary>
        protected void DrawBackgroundParticles(SpriteBatch spriteBatch)
        {
            foreach (Particle p in particleEngine.Particles)
            {
                if (p != null)
                {
                    spriteBatch.Draw(p.particleTex, p.particleRect, null, p.color * p.opacity, p.angle, p.origin, SpriteEffects.None, backGroundLayer);
                }
            }
        }

        /// <summary>
        /// Sets the engine's KILLSWITCH flag; the engine itself acts on it.
        /// </summary>
        protected void ClearParticles()
        {
            particleEngine.KILLSWITCH = true;
        }

        /// <summary>
        /// Draws the tablet twice for two-column screens: mirrored at stoneTabletTwoPos and
        /// unmirrored half a screen to the right.
        /// </summary>
        protected void DrawTwoStoneTablets(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(stoneTabletBrown, stoneTabletTwoPos, null, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.FlipHorizontally, stoneTabletLayer);
            spriteBatch.Draw(stoneTabletBrown, stoneTabletTwoPos + addXVector * (SCREEN_WIDTH / 2), null, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, stoneTabletLayer);
        }

        /// <summary>
        /// Draws a single tablet stretched into the centered stoneTabletRect.
        /// </summary>
        protected void DrawStoneTablet(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(stoneTabletBrown, stoneTabletRect, null, drawColor, 0.0f, zeroVector, SpriteEffects.None, stoneTabletLayer);
        }

        /// <summary>
        /// Covers the whole screen with the shadow border at particleLayer, in front of the stone
        /// scene.
        /// </summary>
        protected void DrawShadowBorders(SpriteBatch spriteBatch, Rectangle Screen)
        {
            spriteBatch.Draw(backgroundShadow, Screen, null, Color.White, 0.0f, zeroVector, SpriteEffects.None, particleLayer);
        }

        /// <summary>
        /// DrawScores shows this pose when player one wins; DrawRightGolem does the same for player
        /// two.
        /// </summary>
        protected void DrawLeftGolem(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(leftGolem, leftGolemPos, new Rectangle(0, 0, leftGolem.Width, leftGolem.Height), drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, golemLayer);
        }

        protected void DrawRightGolem(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(rightGolem, rightGolemPos, new Rectangle(0, 0, rightGolem.Width, rightGolem.Height), drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, golemLayer);
        }

        /// <summary>
        /// Drawn under the pause title, three rows below buttonStartPosition and centered on its
        /// first line.
        /// </summary>
        protected void DrawNumLockAlert(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(normalText, "NumLock is off,\nsome controls are\nunavailable.", buttonStartPosition + buttonInterval*3 - addXVector*(normalText.MeasureString("NumLock is off, some").X / 2), drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Draws the first 100 by 95 cell of CORESpriteSheet at six times its size.
        /// </summary>
        protected void DrawCORE(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2(SCREEN_WIDTH / 2 - 300, SCREEN_HEIGHT / 10 * 5);
            Rectangle source = new Rectangle(0, 0, 100, 95);
            spriteBatch.Draw(CORESpriteSheet, position, source, drawColor, 0.0f, zeroVector, 6.0f, SpriteEffects.None, particleLayer);
        }

        /// <summary>
        /// The background fills the screen at the back layer; menuShadow uses Screen as its source
        /// rectangle at the origin, so it shows the texture's top-left screen-sized area at
        /// textLayer.
        /// </summary>
        protected void DrawBackground(SpriteBatch spriteBatch, Rectangle Screen)
        {
            spriteBatch.Draw(menuBackground, Screen, null, drawColor, 0.0f, zeroVector, SpriteEffects.None, backGroundLayer);

            spriteBatch.Draw(menuShadow, zeroVector, Screen, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// The floor is drawn 0.01 behind the stone background so the stone scene covers it where
        /// both overlap.
        /// </summary>
        protected void DrawStone(SpriteBatch spriteBatch, Rectangle Screen)
        {
            spriteBatch.Draw(ground, Screen, null, drawColor, 0.0f, zeroVector, SpriteEffects.None, stoneTabletLayer - 0.01f);
            spriteBatch.Draw(stoneBackground, Screen, null, drawColor, 0.0f, zeroVector, SpriteEffects.None, stoneTabletLayer);
        }

        /// <summary>
        /// Centers the title horizontally at Y = 720 / 40 * 8 = 144.
        /// </summary>
        protected void DrawTitle(SpriteBatch spriteBatch, String title)
        {
            titlePosition = new Vector2(SCREEN_WIDTH / 2 - titleText.MeasureString(title).X / 2, SCREEN_HEIGHT / 40 * 8);
            spriteBatch.DrawString(titleText, title, titlePosition, Color.BurlyWood, 0.0f, zeroVector, 1.0f, SpriteEffects.None, titleLayer);
        }

        /// <summary>
        /// Draws the list as a column at startPos and places the animated core cursor beside the
        /// highlighted row. It first wraps selection so one step past either end lands on the
        /// other: with five rows, 5 becomes 0 and -1 becomes 4.
        /// </summary>
        protected void DrawButtons(SpriteBatch spriteBatch, List<String> menuStrings, Vector2 startPos)
        {

            Vector2 rowPosition;
            bool controlColumns = false;
            int rightColumnStart = 0;
            bool rightColumnStarted = false;

            if (selection > menuStrings.Count - 1)
            {
                selection = 0;
            }
            else if (selection < 0)
            {
                selection = menuStrings.Count - 1;
            }

            for (int i = 0; i < menuStrings.Count(); i++)
            {
                Vector2 buttonPosition = zeroVector;
                if (selection == i)
                {
                    textColor = specialColor;
                }

                // Half the width of the label plus AA is subtracted, so each label sits left of
                // startPos by half its own width and one extra A.
                Vector2 textSize = normalText.MeasureString(menuStrings[i] + "AA");
                textSize.Y = 0;

                buttonPosition = startPos - textSize / 2 + buttonInterval * i;

                // Rows up to 7 go to the left column below paragraphLeftStart; later rows, or any
                // that would fall within one row of the screen bottom, go to the right column.
                if (state == (int)menustate.CONTROLS)
                {
                    controlColumns = true;
                    rowPosition = startPos + buttonInterval * i;

                    if (rowPosition.Y > SCREEN_HEIGHT - buttonInterval.Y * 1 || i > 7)
                    {
                        if (!rightColumnStarted)
                        {
                            rightColumnStart = i;
                            rightColumnStarted = true;
                        }

                        // The subtraction reduces to rightColumnStart rows, so row 8 lands where
                        // row 0 sits in the left column.
                        buttonPosition = paragraphRightStart + buttonInterval * (i + 2) - buttonInterval * (menuStrings.Count - (menuStrings.Count - rightColumnStart));
                    }
                    else
                        buttonPosition = paragraphLeftStart + buttonInterval * (i + 2);
                }

                // The tutorial draws its own small tablet six rows down and puts its buttons eight
                // rows below buttonStartPosition.
                if (state == (int)menustate.TUTORIAL)
                {
                    spriteBatch.Draw(smallStoneTabletYellowEmpty, startPos + buttonInterval * 6 - addXVector * (smallStoneTabletYellow.Width) / 2 + addYVector * 20, smallStoneTabletBlue.Bounds, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);
                    buttonPosition = buttonStartPosition + buttonInterval * (8 + i) - addXVector * 60 + addYVector * 20;
                }

                // Back rows get one extra row of gap, except on the tutorial.
                if (menuStrings[i] == "MAIN MENU" || menuStrings[i] == "OPTIONS MENU")
                {
                    if (state != (int)menustate.TUTORIAL)
                        buttonPosition += buttonInterval;
                }

                // Control labels lose their P1 or P2 prefix, so P1 FIRE LEFT shows as FIRE LEFT
                // under the player headings.
                if (controlColumns && menuStrings[i] != "OPTIONS MENU")
                    spriteBatch.DrawString(normalText, menuStrings[i].Substring(3), buttonPosition, textColor, 0.0f, zeroVector, textScale, SpriteEffects.None, textLayer);
                else
                    spriteBatch.DrawString(normalText, menuStrings[i], buttonPosition, textColor, 0.0f, zeroVector, textScale, SpriteEffects.None, textLayer);
                // The core sits 80 pixels left of and 30 above the highlighted label; its depth is
                // its rectangle's bottom over the screen height, so it layers by vertical
                // position.
                if (selection == i)
                {
                    COREPos = buttonPosition;
                    COREPos.X -= 80;
                    COREPos.Y -= 30;
                    animatedCore.Position = COREPos;
                    COREClip.X = animatedCore.animFrame * animatedCore.collWidth;
                    COREClip.Y = animatedCore.animRow * animatedCore.collHeight;
                    COREClip.Width = animatedCore.collWidth;
                    COREClip.Height = animatedCore.collHeight;
                    spriteBatch.Draw(animatedCore.collTex, animatedCore.drawRect, COREClip, Color.White, 0.0f, zeroVector, SpriteEffects.None, (float)animatedCore.collRect.Bottom / SCREEN_HEIGHT);
                }
                textColor = Color.White;
            }
        }

        /// <summary>
        /// Draws the confirmation image with a cycling tint at the current rotation and scale. It
        /// wraps rotation past 6.28 radians, about one turn, and flips scaleDirection when scale
        /// passes 3.8 while growing or drops under 1 while shrinking; rotation and scale themselves
        /// are not changed here.
        /// </summary>
        protected void DrawQuestion(SpriteBatch spriteBatch)
        {

            float x = (float)(SCREEN_WIDTH / 2 - confirmation.Width / 2);
            float y = (float)(SCREEN_HEIGHT / 2 - confirmation.Height / 2) + 120;
            Rectangle rect = new Rectangle(0, 0, confirmation.Width, confirmation.Height);
            Vector2 drawPosition = new Vector2(x, y);
            rainbow.B += (byte)deltaTime;
            rainbow.G -= (byte)(scale * 2);
            rainbow.R += (byte)scale;

            spriteBatch.Draw(confirmation, drawPosition, rect, rainbow, rotation, zeroVector, scale, SpriteEffects.None, particleLayer);

            if (rotation > 6.28)
                rotation = 0;
            if ((scaleDirection > 0 && scale > 3.8) || (scale < 1 && scaleDirection < 0))
            {
                turnScale();
            }
        }
        /// <summary>
        /// Reverses the grow or shrink direction for DrawQuestion.
        /// </summary>
        protected void turnScale()
        {
            scaleDirection *= -1;
        }

        /// <summary>
        /// Centers the credits image at startPos and the small yellow tablet nine rows below it.
        /// </summary>
        protected void DrawCredits(SpriteBatch spriteBatch, Vector2 startPos)
        {
            spriteBatch.Draw(creditsImage, startPos - addXVector * (creditsImage.Width / 2), creditsImage.Bounds, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            spriteBatch.Draw(smallStoneTabletYellow, startPos + buttonInterval * 9 - addXVector * (smallStoneTabletYellow.Width) / 2, smallStoneTabletBlue.Bounds, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);
        }

        /// <summary>
        /// Draws the result line and one row per enabled victory condition, stacking only enabled
        /// rows: with cores off and combo and score on, COMBO takes row 1 and SCORE row 2. Below,
        /// each player's tablet shows wins, losses and any high-score notice, with floating
        /// particles when the particle level is above 0.
        /// </summary>
        protected void DrawScores(SpriteBatch spriteBatch, GameTime gameTime)
        {

            String winText = "";
            Vector2 pPosition;
            pPosition.Y = 0;
            pPosition.X = 0;

            pPosition.Y = buttonStartPosition.Y + addYVector.Y * 30;
            if (winner == 1)
            {
                winText = "Player One Wins!";
                DrawLeftGolem(spriteBatch);
                pPosition.X = random.Next((int)(buttonStartPosition.X - normalText.MeasureString(winText).X / 2 - addXVector.X * 30), (int)(buttonStartPosition.X + normalText.MeasureString(winText).X / 2 + addXVector.X * 30));
            }
            if (winner == 2)
            {
                winText = "Player Two Wins!";
                DrawRightGolem(spriteBatch);
                pPosition.X = random.Next((int)(buttonStartPosition.X - normalText.MeasureString(winText).X / 2 - addXVector.X * 30), (int)(buttonStartPosition.X + normalText.MeasureString(winText).X / 2 + addXVector.X * 30));
            }
            if(winner == 0)
            {
                winText = "DRAW!";
            }
            

            spriteBatch.DrawString(normalText, winText, winTextPosition - buttonInterval - normalText.MeasureString(winText).X / 2 * addXVector, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);

            int interval = 0;
            // A star marks a player who reached the limit, or who leads when time ran out; a tie
            // at time-out gives no star.
            if (gameOptions.CoresOn)
            {
                interval += 1;
                if (playerOneCores >= gameOptions.CoreLimit || (matchTimeOver && playerOneCores > playerTwoCores))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) - optionParagraph, 0);
                }

                if (playerTwoCores >= gameOptions.CoreLimit || (matchTimeOver && playerTwoCores > playerOneCores))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) + optionParagraph, 1);
                }

                spriteBatch.DrawString(normalText, playerOneCores.ToString(), scoresStartPosition + buttonInterval * (interval) - optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, "CORES", scoresStartPosition + buttonInterval * interval - normalText.MeasureString("CORES").X / 2 * addXVector, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, playerTwoCores.ToString(), scoresStartPosition + buttonInterval * (interval) + optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            }

            if(gameOptions.ComboLimitOn)
            {
                interval += 1;
                if (playerOneCombo >= gameOptions.ComboLimit || (matchTimeOver && playerOneCombo > playerTwoCombo))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) - optionParagraph, 0);
                }

                if (playerTwoCombo >= gameOptions.ComboLimit || (matchTimeOver && playerTwoCombo > playerOneCombo))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) + optionParagraph, 1);
                }

                spriteBatch.DrawString(normalText, playerOneCombo.ToString(), scoresStartPosition + buttonInterval * (interval) - optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, "COMBO", scoresStartPosition + buttonInterval * interval - normalText.MeasureString("COMBO").X / 2 * addXVector, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, playerTwoCombo.ToString(), scoresStartPosition + buttonInterval * (interval) + optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            }

            if(gameOptions.ScoreLimitOn)
            {
                interval += 1;
                if (score1 >= gameOptions.ScoreLimit || (matchTimeOver && score1 > score2))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) - optionParagraph, 0);
                }

                if (score2 >= gameOptions.ScoreLimit || (matchTimeOver && score2 > score1))
                {
                    DrawWinStar(spriteBatch, scoresStartPosition + buttonInterval * (interval) + optionParagraph, 1);
                }

                spriteBatch.DrawString(normalText, score1.ToString(), scoresStartPosition + buttonInterval * (interval) - optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, "SCORE", scoresStartPosition + buttonInterval * interval - normalText.MeasureString("SCORE").X / 2 * addXVector, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, score2.ToString(), scoresStartPosition + buttonInterval * (interval) + optionParagraph, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            }

            // The first line is either the notice or blank, so the WINS line sits at the same
            // height on both sides.
            String textp1 = "";
            if (playerOneGotHScore)
                textp1 += "\nNew High Score!";
            else
                textp1 += "\n";

            String textp2 = "";
            if (playerTwoGotHScore)
                textp2 += "\nNew High Score!";
            else
                textp2 += "\n";

            textp1 += "\n WINS: " + playerOneWins.X + " LOSSES: " + playerOneWins.Y;

            textp2 += "\n WINS: " + playerTwoWins.X + " LOSSES: " + playerTwoWins.Y;

            spriteBatch.Draw(smallStoneTabletBlue, paragraphLeftStart + buttonInterval * 10 - addXVector * 140, smallStoneTabletBlue.Bounds, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);
            spriteBatch.Draw(smallStoneTabletRed, paragraphRightStart + buttonInterval * 10 + addXVector * 40, smallStoneTabletRed.Bounds, drawColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);

            spriteBatch.DrawString(normalText, textp1, paragraphLeftStart + buttonInterval * 11 - addXVector * 60, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            spriteBatch.DrawString(normalText, textp2, paragraphRightStart + buttonInterval * 11 + addXVector * 120, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);

            // Particles rise from a random X across the width of the player's text block, four at
            // a time every frame while a high score is pending.
            if(playerOneGotHScore && gameOptions.ParticleLevel > 0)
            {
                pPosition.Y = paragraphLeftStart.Y + buttonInterval.Y * 11;
                pPosition.X = random.Next((int)(leftGolemPos.X + addXVector.X*80), (int)(leftGolemPos.X + addXVector.X * 80 + normalText.MeasureString(textp1).X));
                particleEngine.CreateFloatingParticles(pPosition, 4, 800, crossHairColor1);
            }
            if(playerTwoGotHScore && gameOptions.ParticleLevel > 0)
            {
                pPosition.Y = paragraphRightStart.Y + buttonInterval.Y * 11;
                pPosition.X = random.Next((int)(rightGolemPos.X + addXVector.X * 80), (int)(rightGolemPos.X + addXVector.X * 80 + normalText.MeasureString(textp2).X));
                particleEngine.CreateFloatingParticles(pPosition, 4, 800, crossHairColor2);
            }            
        }

        /// <summary>
        /// Player 0 gets the left-side texture and color and any other number the right-side ones;
        /// the star is offset up and left by half the width and a third of the height of
        /// particleStar.
        /// </summary>
        protected void DrawWinStar(SpriteBatch spriteBatch, Vector2 position, int playerNumber)
        {
            Color starColor;
            if(playerNumber == 0)
            {
                starColor = new Color(41, 61, 127);
                spriteBatch.Draw(redStar, position - addXVector * (particleStar.Width/2) - addYVector * (particleStar.Height / 3), redStar.Bounds, starColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);
            }
            else
            {
                starColor = new Color(127, 44, 44);
                spriteBatch.Draw(blueStar, position - addXVector * (particleStar.Width / 2) - addYVector * (particleStar.Height / 3), blueStar.Bounds, starColor, 0, zeroVector, 1.0f, SpriteEffects.None, scoreTabletLayer);
            }
        }

        /// <summary>
        /// Draws the letter grid for the scoring player, the crosshair over letterChoice and the
        /// three name slots beneath. The name is drawn where the row position ends after all five
        /// grid rows, one row below the empty fifth row.
        /// </summary>
        protected void DrawEnterScore(SpriteBatch spriteBatch, int scoringPlayer)
        {
            Vector2 pos = paragraphRightStart + buttonInterval * 4;
            Vector2 pos2 = paragraphRightStart + buttonInterval * 4;
            int letterCounter = 0;
            string str;
            if (scoringPlayer == 1)
                str = "PLAYER 1";
            else
                str = "PLAYER 2";
            spriteBatch.DrawString(normalText, str + " enter your name.", paragraphRightStart, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            // The inner loop stops at the 28 entries, so rows 0 to 3 hold letters and row 4 stays
            // empty.
            for (int i = 0; i < lettersPerCol; i++)
            {
                for (int j = 0; j < lettersPerRow; j++, letterCounter++)
                {
                    if (letterCounter >= letterStrings.Count)
                        break;

                    // Only the entry matching selection is tinted; drawColor is restored right
                    // after it.
                    if (selection == letterCounter)
                        drawColor = specialColor;
                    spriteBatch.DrawString(normalText, letterStrings.ElementAt(letterCounter), pos + j * letterParag, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                    if (selection == letterCounter)
                        drawColor = normalColor;
                }
                pos += buttonInterval;
            }

            // Cursor position follows letterChoice, 50 pixels per column and 36 pixels per row,
            // e.g. (2, 1) is 100 right and 36 down from the grid start.
            crossHairPos.X = paragraphRightStart.X + buttonInterval.X * 4 + (int)letterChoice.X * letterParag.X;
            crossHairPos.Y = paragraphRightStart.Y + buttonInterval.Y * 4 + (int)letterChoice.Y * buttonInterval.Y;
            // The crosshair is shifted up and left by a third of its size, plus 4 more pixels to
            // the left, so it frames the letter.
            Rectangle location = new Rectangle((int)crossHairPos.X - crossHairSize/3 - 4, (int)crossHairPos.Y - crossHairSize/3, crossHairSize, crossHairSize);
            if(scoringPlayer == 1)
            {
                Rectangle crosshair = new Rectangle(gameOptions.playerOneCrosshair * crossHairSize, 0, crossHairSize, crossHairSize);
                spriteBatch.Draw(fourCrossHairs, location, crosshair, crossHairColor1, 0, zeroVector, SpriteEffects.None, scoreTabletLayer);
            }             
            else if(scoringPlayer == 2)
            {
                Rectangle crosshair = new Rectangle(gameOptions.playerTwoCrosshair * crossHairSize, 0, crossHairSize, crossHairSize);
                spriteBatch.Draw(fourCrossHairs, location, crosshair, crossHairColor2, 0, zeroVector, SpriteEffects.None, scoreTabletLayer);
            }                
            

            pos2 = pos;
            // Clamps the shared newNameIndex field: after the third letter it is 3, and pulling it
            // back to 2 keeps the next DEL or letter inside the three-slot array.
            if (newNameIndex < 0)
                newNameIndex = 0;
            if (newNameIndex >= 3)
                newNameIndex = 2;
            for (int i = 0; i < 3; i++)
            {
                if (i == newNameIndex)
                    drawColor = specialColor;
                spriteBatch.DrawString(normalText, newName[i], pos2, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                pos2.X += 20;
                if (i == newNameIndex)
                    drawColor = normalColor;
            }
        }

        /// <summary>
        /// Draws the PLACE, NAME and SCORE headings and one 40-pixel row per table entry; medals
        /// replace the text for the first three places.
        /// </summary>
        protected void DrawHighScores(SpriteBatch spriteBatch, Vector2 startPos, int scoringPlayer)
        {
            spriteBatch.DrawString(normalText, "PLACE", startPos - scoreInterval, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
            spriteBatch.DrawString(normalText, "NAME", startPos, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
            spriteBatch.DrawString(normalText, "SCORE", startPos + scoreInterval, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);

            int placeIterator = 0;
            foreach (HighScore hs in gameScore.list)
            {
                medalPlace.X = (int)(startPos.X - scoreInterval.X);
                medalPlace.Y = (int)(startPos.Y - scoreInterval.Y + smallInterval.Y * (placeIterator + 1));
                // Raises each medal by a quarter of its scaled cell height, e.g. 360 / 3 * 0.4 / 4
                // = 12 pixels for a 360-pixel sheet.
                medalPlace.Y -= ((medals.Height / 3) * medalScale) / 4;
                switch (placeIterator)
                {
                    case 0:
                        medalClipRectangle.Y = 0;
                        break;
                    case 1:
                        medalClipRectangle.Y = 120;
                        break;
                    case 2:
                        medalClipRectangle.Y = 240;
                        break;
                }
                if (placeIterator < 3)
                    spriteBatch.Draw(medals, medalPlace, medalClipRectangle, drawColor, 0.0f, zeroVector, medalScale, SpriteEffects.None, textLayer);
                else
                    spriteBatch.DrawString(normalText, placeStrings[placeIterator], startPos - scoreInterval + smallInterval * (placeIterator + 1), drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                // While a player enters a name, the row named P1 or P2 at the index
                // CheckScoreIndex reports for that player's score shows the name typed so far and
                // that player's score instead of the stored text.
                if (scoringPlayer == 1 && hs.name == "P1" && placeIterator == gameScore.CheckScoreIndex(score1, "P1"))
                {
                    string wholeStr = "";
                    wholeStr += newName[0];
                    wholeStr += newName[1];
                    wholeStr += newName[2];

                    spriteBatch.DrawString(normalText, wholeStr, startPos + smallInterval * (placeIterator + 1), drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                    spriteBatch.DrawString(normalText, DrawScoreZeros(score1), startPos + smallInterval * (placeIterator + 1) + scoreInterval, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                }
                else if (scoringPlayer == 2 && hs.name == "P2" && placeIterator == gameScore.CheckScoreIndex(score2, "P2"))
                {
                    string wholeStr = "";
                    wholeStr += newName[0];
                    wholeStr += newName[1];
                    wholeStr += newName[2];

                    spriteBatch.DrawString(normalText, wholeStr, startPos + smallInterval * (placeIterator + 1), drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                    spriteBatch.DrawString(normalText, DrawScoreZeros(score2), startPos + smallInterval * (placeIterator + 1) + scoreInterval, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                }
                else
                {
                    spriteBatch.DrawString(normalText, hs.name, startPos + smallInterval * (placeIterator + 1), drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                    spriteBatch.DrawString(normalText, DrawScoreZeros(hs.score), startPos + smallInterval * (placeIterator + 1) + scoreInterval, drawColor, 0.0f, zeroVector, textBigScale, SpriteEffects.None, textLayer);
                }
                // Capped at 9 so a table longer than ten entries still indexes placeStrings within
                // range.
                if (placeIterator < 9)
                    placeIterator++;
            }

            if (selection > menuStrings.Count - 1)
            {
                selection = 0;
            }
            else if (selection < 0)
            {
                selection = menuStrings.Count - 1;
            }
        }

        /// <summary>
        /// Pads to at least three digits: 7 becomes 007, 42 becomes 042, and 100 or more is shown
        /// unchanged.
        /// </summary>
        protected string DrawScoreZeros(int newScore)
        {
            string score = "";
            if (newScore < 10)
                score = "00";
            else if (newScore < 100)
                score = "0";
            else if (newScore < 1000)
                score = "";
            score += Convert.ToString(newScore);

            return score;
        }

        public void CheckHighScorePlaces()
        {

        }

        /// <summary>
        /// Animates both players' chosen textures side by side with labels below. Frames are 90
        /// pixels wide and advance each animationInterval of accumulated deltaTime.
        /// </summary>
        protected void DrawCharacterSelect(SpriteBatch spriteBatch)
        {
            Rectangle playerOneRect, playerTwoRect;
            int playerOneFrameWidth, playerOneFrameHeight, playerTwoFrameWidth, playerTwoFrameHeight;

            playerOneFrameWidth = 90;
            playerOneFrameHeight = 86;
            playerTwoFrameWidth = playerOneFrameWidth;
            playerTwoFrameHeight = playerTwoFrameWidth;

            playerOneRect = new Rectangle(0, 0, playerOneFrameWidth, playerOneFrameHeight);
            playerTwoRect = new Rectangle(0, 0, playerTwoFrameWidth, playerTwoFrameHeight);

            // The limit is the frame count minus one and the index wraps to 0 on reaching it, so a
            // 540-pixel strip of 6 frames cycles frames 0 to 4.
            characterSelectAnimationLimit = playerTexturePool[playerOneCharacter].Width / playerOneFrameWidth - 1;
            animationTimer += deltaTime;
            if (animationTimer >= animationInterval)
            {
                animationTimer = 0;
                characterSelectAnimationIndex++;
            }
            if (characterSelectAnimationIndex >= characterSelectAnimationLimit)
                characterSelectAnimationIndex = 0;

            playerOneRect.X = characterSelectAnimationIndex * playerOneFrameWidth;
            playerTwoRect.X = characterSelectAnimationIndex * playerTwoFrameWidth;

            Rectangle playerOneLocation, playerTwoLocation;
            playerOneLocation = new Rectangle(SCREEN_WIDTH / 4, SCREEN_HEIGHT / 2, playerOneRect.Width, playerOneRect.Height);
            playerTwoLocation = new Rectangle(SCREEN_WIDTH / 4 * 3, SCREEN_HEIGHT / 2, playerTwoRect.Width, playerTwoRect.Height);

            spriteBatch.Draw(playerTexturePool[playerOneCharacter], playerOneLocation, playerOneRect, drawColor, 0.0f, zeroVector, SpriteEffects.None, golemLayer);
            spriteBatch.Draw(playerTexturePool[playerTwoCharacter], playerTwoLocation, playerTwoRect, drawColor, 0.0f, zeroVector, SpriteEffects.None, golemLayer);

            Vector2 stringPosition = new Vector2(playerOneLocation.X, playerOneLocation.Y + playerOneFrameHeight) + buttonInterval;
            spriteBatch.DrawString(normalText, "PLAYER 1", stringPosition, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);

            stringPosition = new Vector2(playerTwoLocation.X, playerTwoLocation.Y + playerTwoFrameHeight) + buttonInterval;
            spriteBatch.DrawString(normalText, "PLAYER 2", stringPosition, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Shows the thumbnail at the highlighted row's index, centered three rows below
        /// levelStartPosition.
        /// </summary>
        public void DrawLevelSelect(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                levelThumbnails[selection],
                levelStartPosition + buttonInterval * 3 - addXVector*levelThumbnails[selection].Width/2,
                levelThumbnails[selection].Bounds,
                drawColor,
                0,
                zeroVector,
                1.0f,
                SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Draws the current page image on the left and its instruction image on the right; page 0
        /// uses different offsets from pages 1 to 3.
        /// </summary>
        public void DrawTutorial(SpriteBatch spriteBatch)
        {
            if(TutorialPage == 0)
            {
                spriteBatch.Draw(tutorialPages[tutorialPage],
                    paragraphLeftStart - addXVector*100 - addYVector*0,
                    tutorialPages[tutorialPage].Bounds,
                    drawColor,
                    0,
                    zeroVector,
                    1.0f,
                    SpriteEffects.None, textLayer);

                spriteBatch.Draw(tutorialInstructions[tutorialPage],
                    paragraphRightStart + buttonInterval - addXVector * 40 - addYVector*40,
                    menuBackground.Bounds,
                    drawColor,
                    0,
                    zeroVector,
                    1.0f,
                    SpriteEffects.None, textLayer);

            }
            else
            {
                spriteBatch.Draw(tutorialPages[tutorialPage],
                    paragraphLeftStart - addXVector * 50,
                    tutorialPages[tutorialPage].Bounds,
                    drawColor,
                    0,
                    zeroVector,
                    1.0f,
                    SpriteEffects.None, textLayer);

                spriteBatch.Draw(tutorialInstructions[tutorialPage],
                    paragraphRightStart + buttonInterval,
                    menuBackground.Bounds,
                    drawColor,
                    0,
                    zeroVector,
                    1.0f,
                    SpriteEffects.None, textLayer);
            }
        }

        /// <summary>
        /// Shows the prompt and the label of the control row being rebound.
        /// </summary>
        protected void DrawKeyBind(SpriteBatch spriteBatch)
        {
            string str = controlStrings[keyBindChoice];
            int j;
            if (controlStrings.Contains(str) && str != ("MAIN MENU"))
            {
                j = controlStrings.IndexOf(str);
            }
            spriteBatch.DrawString(normalText, "Press new key for: ", buttonStartPosition - addXVector*normalText.MeasureString("Press new key for: ").X/2, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            spriteBatch.DrawString(normalText, str, buttonStartPosition + buttonInterval - addXVector*normalText.MeasureString("choice").X/2, specialColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Called by the game to open the pause screen; the NumLock flag given here holds only
        /// until Act recomputes it on the next Update.
        /// </summary>
        public void PauseMenu(bool numLockHappened)
        {
            running = true;
            runGame = false;
            drawNumLockMessage = numLockHappened;
            state = (int)menustate.PAUSE;
        }

        /// <summary>
        /// Called by the game at match end: plays the end sound, stores the results for DrawScores,
        /// flags a pending high score for each player whose score gameScore.CheckNewScore accepts
        /// under the P1 or P2 tag, and opens the results screen.
        /// </summary>
        public void MatchMenu(int playerscore1, int playerscore2, int playerOneCores, int playerTwoCores, int playerOneCombo, int PlayerTwoCombo, bool timeEnded)
        {
            audio.FX["matchEnds"].Play();
            score1 = playerscore1;
            score2 = playerscore2;
            this.playerOneCores = playerOneCores;
            this.playerTwoCores = playerTwoCores;
            this.playerOneCombo = playerOneCombo;
            this.playerTwoCombo = PlayerTwoCombo;
            matchTimeOver = timeEnded;

            if (gameScore.CheckNewScore(score1, "P1"))
                playerOneGotHScore = true;

            if (gameScore.CheckNewScore(score2, "P2"))
                playerTwoGotHScore = true;

            state = (int)menustate.MATCH;
            running = true;
            runGame = false;
        }

        /// <summary>
        /// Draws the player's chosen crosshair cell into a 30 by 30 square at place, tinted with
        /// that player's color.
        /// </summary>
        public void DrawSingleCrosshair(SpriteBatch spriteBatch, Vector2 place, int playerNumber)
        {
            crosshairDest = new Rectangle((int)place.X, (int)place.Y, 30, 30);
            Color selectedCrossHairColor;
            if (playerNumber == 1)
            {
                selectedCrossHair = new Rectangle(gameOptions.playerOneCrosshair * crossHairSize, 0, crossHairSize, crossHairSize);
                selectedCrossHairColor = crossHairColor1;
            }                
            else
            {
                selectedCrossHair = new Rectangle(gameOptions.playerTwoCrosshair * crossHairSize, 0, crossHairSize, crossHairSize);
                selectedCrossHairColor = crossHairColor2;
            }
            spriteBatch.Draw(fourCrossHairs, crosshairDest, selectedCrossHair, selectedCrossHairColor, 0, zeroVector, SpriteEffects.None, textLayer);            
        }

        /// <summary>
        /// Draws the bound key name for each of the 16 control rows, following DrawButtons'
        /// two-column layout: rows 0 to 7 from playerOneKeys on the left, rows 8 to 15 from
        /// playerTwoKeys on the right, both looked up by row index and placed two optionParagraphs,
        /// 256 pixels, right of the labels.
        /// </summary>
        public void DrawControls(SpriteBatch spriteBatch)
        {
            Vector2 drawPos = zeroVector;
            bool rightColumnStarted = false;
            int rightColumnStart = 0;
            int rowCount = 16;
            int rowsPerPlayer = 8;
            Vector2 startPos = paragraphLeftStart + buttonInterval*2;
            startPos += optionParagraph * 2;
            for (int i = 0; i < rowCount; i++)
            {
                Dictionary<int, Keys> keys;
                if (i < rowsPerPlayer)
                {
                    keys = gameOptions.playerOneKeys;
                }
                else if (i < 16)
                {
                    keys = gameOptions.playerTwoKeys;
                }                    
                else
                {
                    keys = gameOptions.gameKeys;
                }                    

                drawColor = normalColor;
                if (selection == i)
                    drawColor = specialColor;

                drawPos = startPos + buttonInterval * (i);
                // Right-column rows are lifted by rightColumnStart rows, so row 8 lines up with
                // row 0 on the left.
                if (drawPos.Y > SCREEN_HEIGHT - buttonInterval.Y * 1 || i >= rowsPerPlayer)
                {
                    if (!rightColumnStarted)
                    {
                        rightColumnStart = i;
                        rightColumnStarted = true;
                    }
                    startPos = paragraphRightStart + buttonInterval * 2;
                    startPos += optionParagraph * 2;
                    spriteBatch.DrawString(normalText, keys[i].ToString(), startPos + buttonInterval * i - buttonInterval * (menuStrings.Count - (menuStrings.Count - rightColumnStart)), drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                }                    
                else
                    spriteBatch.DrawString(normalText, keys[i].ToString(), startPos + buttonInterval * i, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);

                drawColor = normalColor;
                
            }
        }
        
        /// <summary>
        /// Turns milliseconds into minutes and seconds by repeated subtraction, dropping leftover
        /// milliseconds: 90000 gives 1:30 and 120000 gives 2:00. Only a seconds value of zero is
        /// padded to two digits.
        /// </summary>
        protected string ConvertTime(double time)
        {
            int mins = 0;
            int secs = 0;
            while (time >= 60000)
            {
                mins++;
                time -= 60000;
            }
            while (time >= 1000)
            {
                secs++;
                time -= 1000;
            }
            if (secs == 0)
                return ("" + mins + ":" + "00");
            return ("" + mins + ":" + secs);
        }

        /// <summary>
        /// Row numbers match the options list: values for MUSIC, FX, PARTICLE LEVEL, RECORD SCORES
        /// and FULLSCREEN sit in rows 2 to 6, with arrows only on the adjustable ones.
        /// </summary>
        protected void DrawOptions(SpriteBatch spriteBatch)
        {
            DrawOption(spriteBatch, Convert.ToString(gameOptions.MusicVolume), 2, true);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.FxVolume), 3, true);
            DrawOption(spriteBatch, ConvertParticleLevel(gameOptions.ParticleLevel), 4, true);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.HighScoresOn), 5, false);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.GameIsFullScreen), 6, false);
        }

        /// <summary>
        /// 0 gives NONE, 1 DIM, 2 DISCO, and every other value, negatives included, RAD.
        /// </summary>
        protected string ConvertParticleLevel(int particleLevel)
        {
            switch(particleLevel)
            {
                case 0:
                    return "NONE";                    
                case 1:
                    return "DIM";                    
                case 2:
                    return "DISCO";                   
                default:
                    return "RAD";
            }
        }
        /// <summary>
        /// Draws the values for match option rows 0 to 7; toggles get no arrows and limits do.
        /// </summary>
        protected void DrawMatchOptionValues(SpriteBatch spriteBatch)
        {
            DrawOption(spriteBatch, Convert.ToString(gameOptions.TimeLimitOn), 0, false);
            DrawOption(spriteBatch, ConvertTime(gameOptions.MatchTime), 1, true);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.CoresOn), 2, false);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.CoreLimit), 3, true);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.ScoreLimitOn), 4, false);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.ScoreLimit), 5, true);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.ComboLimitOn), 6, false);
            DrawOption(spriteBatch, Convert.ToString(gameOptions.ComboLimit), 7, true);
        }

        /// <summary>
        /// Draws one option value in row position next to its label, with &lt; and &gt; marks when
        /// arrows is true. Special strings pick what is drawn: crosshair names draw a crosshair,
        /// True and False draw the check or cross image, and any other text is centered 40 pixels
        /// right of the value column.
        /// </summary>
        protected void DrawOption(SpriteBatch spriteBatch, String option, int position, bool arrows)
        {
            if (arrows)
            {
                spriteBatch.DrawString(normalText, "<", optionsStartPosition + buttonInterval * position + optionParagraph + arrowLeftPosition, normalColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                spriteBatch.DrawString(normalText, ">", optionsStartPosition + buttonInterval * position + optionParagraph + arrowRightPosition, normalColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            }

            Vector2 optionPosition = optionsStartPosition + buttonInterval * position + optionParagraph;
            // These names let a row show a crosshair instead of text.
            if (option == "crosshairOne")
            {
                DrawSingleCrosshair(spriteBatch, optionPosition, 1);
                return;
            }
            if (option == "crosshairTwo")
            {
                DrawSingleCrosshair(spriteBatch, optionPosition, 2);
                return;
            }

            // Convert.ToString of a bool gives True or False, which is how toggle values reach
            // these image branches.
            if (option == "True")
            {
                spriteBatch.Draw(checkmark, optionsStartPosition + buttonInterval * position + optionParagraph + addXVector*40 - addXVector*(checkmark.Width/2) - addYVector*5, checkmark.Bounds, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                return;
            }
            if (option == "False")
            {
                spriteBatch.Draw(crossmark, optionsStartPosition + buttonInterval * position + optionParagraph + addXVector * 40 - addXVector * (crossmark.Width / 2) - addYVector * 5, checkmark.Bounds, drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
                return;
            }

            // The value is highlighted when its row number equals selection, which matches because
            // rows are numbered like the menu list.
            if (selection == position)
                spriteBatch.DrawString(normalText, option, optionsStartPosition + buttonInterval * position + optionParagraph + addXVector * 40 - addXVector * (normalText.MeasureString(option).X / 2), specialColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
            else
                spriteBatch.DrawString(normalText, option, optionsStartPosition + buttonInterval * position + optionParagraph + addXVector * 40 - addXVector * (normalText.MeasureString(option).X / 2), drawColor, 0.0f, zeroVector, 1.0f, SpriteEffects.None, textLayer);
        }

        /// <summary>
        /// Subtracts the frame time from creditTime and reports true once it reaches zero or below,
        /// about five seconds after the credits start.
        /// </summary>
        protected bool RunCredits(double deltaTime)
        {
            creditTime -= deltaTime;
            return creditTime <= 0;
        }

        /// <summary>
        /// True when NumLock is off, which the pause screen reports as an alert.
        /// </summary>
        protected bool CheckNumLock()
        {
            return !Keyboard.GetState().NumLock;
        }

        /// <summary>
        /// External entry to the main menu; the host then keeps calling the menu instead of the
        /// game.
        /// </summary>
        public void MainMenu()
        {
            running = true;
            runGame = false;
            state = (int)menustate.MENU;
        }

        /// <summary>
        /// The host keeps calling Update and Draw while this is true.
        /// </summary>
        public bool isRunning()
        {
            return running;
        }

        /// <summary>
        /// True after PLAY is reached, telling the host to start or resume the match.
        /// </summary>
        public bool goToGame()
        {
            return runGame;
        }

        /// <summary>
        /// Drops both pending high-score flags without writing anything; Act calls it every frame
        /// in MENU.
        /// </summary>
        protected void ResetHighScores()
        {
            playerOneGotHScore = false;
            playerTwoGotHScore = false;
        }

        /// <summary>
        /// Removes placeholder rows from the score table on the host's request.
        /// </summary>
        public void RemovePlaceHolders()
        {
            gameScore.RemovePlaceHolderScores();
        }
    }
}
