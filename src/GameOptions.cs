/*
 * Holds the player's game settings: key bindings, volumes, resolution, crosshair and character
 * picks, and the rules for ending a match. Limit setters clamp values into fixed ranges. The four
 * victory toggles share one rule: turning one off is undone if no victory condition would remain
 * active. When that happens the toggle clears victoryConditionChanged, and optionChanged reports
 * it and resets the flag. Callers should set a toggle and then call optionChanged once. The
 * constructor writes the backing fields directly, so its defaults skip the clamps and the victory
 * check.
 */
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GolemRumble
{

    /// <summary>
    /// Defines all user options for the game
    /// </summary>
    public class GameOptions
    {
        //Controls
        public enum playerControls { P1UP, P1DOWN, P1LEFT, P1RIGHT, P1CHLEFT, P1CHRIGHT, P1SLEFT, P1SRIGHT,
            /// <summary>
            /// Values count up from P1UP = 0, so P2UP is 8 and SELECT is 16; these ints, cast from
            /// the enum, are the keys of the three dictionaries below.
            /// </summary>
            P2UP, P2DOWN, P2LEFT, P2RIGHT, P2CHLEFT, P2CHRIGHT, P2SLEFT, P2SRIGHT,
            SELECT, PAUSE, EXIT
        }

        public string playerOneControl;
        public string playerTwoControl;
        /// <summary>
        /// The constructor fills playerOneKeys with the P1 values, playerTwoKeys with the P2 values
        /// and gameKeys with SELECT, PAUSE and EXIT.
        /// </summary>
        public Dictionary<int, Keys> playerOneKeys;
        public Dictionary<int, Keys> playerTwoKeys;
        public Dictionary<int, Keys> gameKeys;

        public int levelSelect;

        public bool numPadInUse;    //signals whether we're using the numpad in game

        /// <summary>
        /// Starts true. A victory toggle sets it to false when it undoes itself, and optionChanged
        /// reads it and resets it.
        /// </summary>
        public bool victoryConditionChanged;

        protected int musicVolume;
        protected int fxVolume;

        public int playerOneCrosshair;
        public int playerTwoCrosshair;

        protected int playerOneCharacter;
        protected int playerTwoCharacter;

        public int PlayerOneCharacter { get { return playerOneCharacter; } }
        public int PlayerTwoCharacter { get { return playerTwoCharacter; } }

        //Volume Settings
        public int MusicVolume
        {
            get { return musicVolume; }
            // A negative value is ignored and the old volume kept, so -3 leaves 5 in place, while
            // 14 becomes 11. The 0 to 11 range matches Audio, which divides by 11 to get a volume
            // from 0 to 1.
            set
            {
                if (value >= 0)
                    musicVolume = value;
                if (musicVolume >= 11)
                    musicVolume = 11;
            }
        }

        public int FxVolume
        {
            get { return fxVolume; }
            // Same rule as MusicVolume: negative values are ignored and anything above 11 becomes
            // 11.
            set
            {
                if (value >= 0)
                    fxVolume = value;
                if (fxVolume >= 11)
                    fxVolume = 11;
            }
        }

        public int resolutionWide;
        public int resolutionTall;

        /// <summary>
        /// These properties pass values straight through with no range check.
        /// </summary>
        public int ResolutionWide
        {
            get { return resolutionWide; }
            set { resolutionWide = value; }
        }

        public int ResolutionTall
        {
            get { return resolutionTall; }
            set { resolutionTall = value; }
        }

         protected bool coresOn;
         protected int coreLimit;

        public bool CoresOn
        {
            get { return coresOn;  }
            // The field is assigned first because CheckVictoryConditions reads the fields. For
            // example, with only cores on, setting false leaves a count of 0, so coresOn flips
            // back to true and the flag is cleared. Setting true can never be undone.
            set
            {
                coresOn = value;
                if (CheckVictoryConditions() == false)
                {
                    coresOn = !coresOn;
                    victoryConditionChanged = false;
                }

            }
        }
        public int CoreLimit
        {
            get { return coreLimit; }
            set 
            { 
               // Clamped to 2..8, so 1 becomes 2 and 9 becomes 8.
               coreLimit = value;
               if (coreLimit < 2)
                   coreLimit = 2;
               if (coreLimit > 8)
                   coreLimit = 8;
            }
        }

        protected bool timeLimitOn;
        protected float matchTime;

        public bool TimeLimitOn
        {
            get { return timeLimitOn; }
            set
            {
                // Same undo rule as CoresOn: switching off the last active condition is reverted
                // and clears victoryConditionChanged.
                timeLimitOn = value;
                if (CheckVictoryConditions() == false)
                {
                    timeLimitOn = !timeLimitOn;
                    victoryConditionChanged = false;
                }
            }
        }

        public float MatchTime
        {
            get { return matchTime; }
            set 
            {
                // Clamped to 10000..500000; the constructor default of 300000 sits inside this
                // range.
                matchTime = value;
                if (matchTime < 10000)
                    matchTime = 10000;
                if (matchTime > 500000) 
                    matchTime = 500000; 
            }
        }

        protected bool scoreLimitOn;
        protected int scoreLimit;

        public bool ScoreLimitOn
        {
            get { return scoreLimitOn; }
            set
            {
                // Same undo rule as CoresOn.
                scoreLimitOn = value;
                if (CheckVictoryConditions() == false)
                {
                    scoreLimitOn = !scoreLimitOn;
                    victoryConditionChanged = false;
                }
            }
        }

        public int ScoreLimit
        {
            get { return scoreLimit; }
           set 
            {
                // Clamped to 10..300, so 5 becomes 10 and 400 becomes 300.
                scoreLimit = value;
                if (scoreLimit < 10)
                    scoreLimit = 10;
                if (scoreLimit > 300)
                    scoreLimit = 300;
            }
        }

        protected bool comboLimitOn;
        protected int comboLimit;

        public bool ComboLimitOn
        {
            get { return comboLimitOn; }
            set
            {
                // Same undo rule as CoresOn.
                comboLimitOn = value;
                if (CheckVictoryConditions() == false)
                {
                    comboLimitOn = !comboLimitOn;
                    victoryConditionChanged = false;
                }
            }
        }

        public int ComboLimit
        {
            get { return comboLimit; }
            set {
                // Clamped to 2..20; the default is 5.
                comboLimit = value;
                if (comboLimit < 2)
                    comboLimit = 2;
                if (comboLimit > 20)
                    comboLimit = 20;
            }
        }

        public bool HighScoresOn;

        public bool GameIsFullScreen;

        protected int particleLevel;    //Useful for when we have many users with different graphics powers

        public int ParticleLevel
        {
            get { return particleLevel; }
            set {
                // Clamped to 0..2, giving three levels; the constructor starts it at 1.
                particleLevel = value;
                if (particleLevel < 0)
                    particleLevel = 0;
                if (particleLevel > 2)
                    particleLevel = 2;
            }
        }

        /// <summary>
        /// Defaults leave two victory conditions active, the time limit and cores, so a single
        /// toggle off cannot trip the undo rule. victoryConditionChanged starts true so
        /// optionChanged succeeds until a toggle is reverted.
        /// </summary>
        public GameOptions()
        {
            victoryConditionChanged = true;

            playerOneKeys = new Dictionary<int, Keys>();
            playerOneKeys.Add((int)playerControls.P1UP, Keys.W);
            playerOneKeys.Add((int)playerControls.P1DOWN, Keys.S);
            playerOneKeys.Add((int)playerControls.P1LEFT, Keys.A);
            playerOneKeys.Add((int)playerControls.P1RIGHT, Keys.D);
            playerOneKeys.Add((int)playerControls.P1CHLEFT, Keys.F);
            playerOneKeys.Add((int)playerControls.P1CHRIGHT, Keys.H);
            playerOneKeys.Add((int)playerControls.P1SLEFT, Keys.R);
            playerOneKeys.Add((int)playerControls.P1SRIGHT, Keys.Y);

            playerTwoKeys = new Dictionary<int, Keys>();
            playerTwoKeys.Add((int)playerControls.P2UP, Keys.Up);
            playerTwoKeys.Add((int)playerControls.P2DOWN, Keys.Down);
            playerTwoKeys.Add((int)playerControls.P2LEFT, Keys.Left);
            playerTwoKeys.Add((int)playerControls.P2RIGHT, Keys.Right);
            playerTwoKeys.Add((int)playerControls.P2CHLEFT, Keys.NumPad4);
            playerTwoKeys.Add((int)playerControls.P2CHRIGHT, Keys.NumPad6);
            playerTwoKeys.Add((int)playerControls.P2SLEFT, Keys.NumPad7);
            playerTwoKeys.Add((int)playerControls.P2SRIGHT, Keys.NumPad9);

            gameKeys = new Dictionary<int, Keys>();
            gameKeys.Add((int)playerControls.SELECT, Keys.Enter);
            gameKeys.Add((int)playerControls.PAUSE, Keys.Space);
            gameKeys.Add((int)playerControls.EXIT, Keys.Escape);
         

            resolutionTall = 768;
            resolutionWide = 1280;
            musicVolume = 5;
            fxVolume = 5;
            playerOneControl = "keyboard";
            playerTwoControl = "keyboard";
            playerOneCrosshair = 0;
            playerTwoCrosshair = 0;
            playerOneCharacter = 2;
            playerTwoCharacter = 0;
            levelSelect = 0;
             timeLimitOn = true;
             matchTime = 300000;
             coresOn = true;
             coreLimit = 4;
             scoreLimitOn = false;
             scoreLimit = 100;
             comboLimitOn = false;
             comboLimit = 5;
            HighScoresOn = true;
            GameIsFullScreen = false;
            particleLevel = 1;
        }


        /// <summary>
        /// Checks to make sure at least one victory condition is active
        /// </summary>
        /// <returns>true if a victory condition is active, false otherwise</returns>
        protected bool CheckVictoryConditions()
        {
           // Only the four on/off flags are counted; the limit values play no part. Any count
           // above zero passes.
           int condition = 0;
            if (coresOn)
                condition++;
            if (timeLimitOn)
                condition ++;
            if (comboLimitOn)
                condition ++;
            if (scoreLimitOn)
                condition ++;

            if (condition > 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Called after setting a Victory Condition to determine whether or not the player deactivated all victory conditions
        /// </summary>
        /// <returns>true if the update is okay, false if a victory condition has been deactivated</returns>
        public bool optionChanged()
        {
            // Returns true while no toggle has been reverted. On false it also resets the flag to
            // true, so a second call right after a revert returns true, and the revert is reported
            // only once.
            if (victoryConditionChanged)
                return true;
            else
            {
                victoryConditionChanged = true;
                return false;
            }
        }
    }
}
