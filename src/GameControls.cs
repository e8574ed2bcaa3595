/*
 * Turns raw keyboard and two-gamepad input into per-frame queries for the game, mapping action
 * numbers to keys through the dictionaries held by GameOptions. Begin must run at the start of
 * each frame to capture current states, and End at its close to store them as the previous ones.
 * KeyPressed and GamePadStartPressed detect a press by comparing those two states, so calling them
 * outside that window compares stale states. Four flags record letter presses, and a timer fed by
 * Begin's delta supports held-key repeat.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GolemRumble
{
    public class GameControls
    {

        /// <summary>
        /// Supplies the playerOneKeys, playerTwoKeys and gameKeys dictionaries that translate an
        /// action number into a Keys value; every query reads them afresh.
        /// </summary>
        GameOptions gameOptions;

        // KeyboardStates of current state and previous state
        KeyboardState keyb;
        KeyboardState oldkb;
        /// <summary>
        /// Last action number recorded by KeyPressed or checkTimer; timerOK compares against it to
        /// tell a held action from a new one.
        /// </summary>
        int prevKey;

        // Buttonrepeat timers
        double buttonRepeatTimer;
        double buttonRepeatInterval;
        /// <summary>
        /// Frame time handed to Begin; updateTimer adds it, so the repeat interval of 500 is in the
        /// same unit as this value.
        /// </summary>
        double delta;
        bool runTimer;
        /// <summary>
        /// One flag per letter E, L, S, A in that order; once set, a flag stays true, since nothing
        /// in this class clears it.
        /// </summary>
        public bool[] ELSAON = new bool[4];
        public bool playerOneKeysOn;
        public bool playerTwoKeysOn;

        public GameControls(GameOptions currentOptions)
        {
            gameOptions = currentOptions;
            buttonRepeatInterval = 500;
            buttonRepeatTimer = 0;
            runTimer = false;
            playerOneKeysOn = true;
            playerTwoKeysOn = true;
        }

        #region Variables

        // GamePadState of current and previous frame
        GamePadState gpad1;
        GamePadState gpad2;

        GamePadState oldgpad1;
        GamePadState oldgpad2;
        #endregion

        /// <summary>
        /// True only when all four flags are set; the letters may be pressed in any order and on
        /// different frames.
        /// </summary>
        public bool ELSAALL()
        {
            if (this.ELSAON[0] == true && this.ELSAON[1] == true && this.ELSAON[2] == true && this.ELSAON[3] == true)
            {
                return true;
            }
            else return false;
        }
        public bool ELSATEST_E()
        {
            // Unlike the other three letters, this test also returns true while ELSAON[0] is
            // already set, so after one E press it keeps answering true with the key released.
            if (keyb.IsKeyDown(Keys.E) || ELSAON[0]==true)
            {
                ELSAON[0] = true;
                return true;
            }
            else return false;
        }
        public bool ELSATEST_L()
        {
            if (keyb.IsKeyDown(Keys.L))
            {
                ELSAON[1] = true;
                return true;
            }
            else return false;
        }
        public bool ELSATEST_S()
        {
            if (keyb.IsKeyDown(Keys.S))
            {
                ELSAON[2] = true;
                return true;
            }
            else return false;
        }
        public bool ELSATEST_A()
        {
            if (keyb.IsKeyDown(Keys.A))
            {
                ELSAON[3] = true;
                return true;
            }
            else return false;
        }

        // Does the 'pressed' test
        public bool KeyPressed(int keyEnum)
        {
            // Sources are tried in order: player one, player two, game keys. An action bound in
            // several dictionaries returns on the first whose key has a fresh press. Only the
            // player bindings update prevKey, so game-key presses do not affect repeat timing.
            if (gameOptions.playerOneKeys.ContainsKey(keyEnum))
            {
                // The bound key must be down now and up in the previous frame's state.
                if (keyb.IsKeyDown(gameOptions.playerOneKeys[keyEnum]) && oldkb.IsKeyUp(gameOptions.playerOneKeys[keyEnum]))
                {
                    // Recording the action lets a following timerOK call on the same action count
                    // toward a repeat instead of restarting.
                    prevKey = keyEnum;
                    return true;
                }
            }

            if (gameOptions.playerTwoKeys.ContainsKey(keyEnum))
            {
                if (keyb.IsKeyDown(gameOptions.playerTwoKeys[keyEnum]) && oldkb.IsKeyUp(gameOptions.playerTwoKeys[keyEnum]))
                {
                    prevKey = keyEnum;
                    return true;
                }
            }

            if (gameOptions.gameKeys.ContainsKey(keyEnum))
            {
                if (keyb.IsKeyDown(gameOptions.gameKeys[keyEnum]) && oldkb.IsKeyUp(gameOptions.gameKeys[keyEnum]))
                {
                    return true;
                }
            }
            
            return false;
        }

        public bool GamePadStartPressed()
        {
            GamePadButtons gb = gpad1.Buttons;
            // Start must be down now and up in that pad's previous state.
            if (gb.Start == ButtonState.Pressed && oldgpad1.Buttons.Start == ButtonState.Released)
            {
                return true;
            }
            // A fresh Start press on either pad counts; pad one is checked first.
            if (gpad2.Buttons.Start == ButtonState.Pressed && oldgpad2.Buttons.Start == ButtonState.Released)
            {
                return true;
            }
            return false;
        }

        // Does the 'keydown' test
        public bool KeyDown(int keyEnum)
        {
            
            // Only the two player dictionaries are consulted, so game-key bindings never report as
            // held; this is a level test, true on every frame the key is down.
            if (gameOptions.playerOneKeys.ContainsKey(keyEnum) )
            {
                
                if (keyb.IsKeyDown(gameOptions.playerOneKeys[keyEnum]))
                {
                    return true;
                }
            }
            if (gameOptions.playerTwoKeys.ContainsKey(keyEnum) )
            {
               
                if (keyb.IsKeyDown(gameOptions.playerTwoKeys[keyEnum]))
                {
                    return true;
                }
            }

            return false;
        }

        // The start-of-frame function getting the latest states
        public void Begin(double deltaTime)
        {
            delta = deltaTime;
            keyb = Keyboard.GetState();

            // A disconnected pad keeps its last captured state rather than being overwritten, so
            // its button readings freeze at their values from the last connected frame.
            GamePadState gp1 = GamePad.GetState(PlayerIndex.One);
            if (gp1.IsConnected)
            {
                gpad1 = GamePad.GetState(PlayerIndex.One);
            }

            if (GamePad.GetState(PlayerIndex.Two).IsConnected)
            {
                gpad2 = GamePad.GetState(PlayerIndex.Two);
            }
        }

        // The end-of-frame function getting the latest states
        public void End()
        {
            // Must follow all queries for the frame: after this copy the current and previous
            // keyboard states are equal until the next Begin, so KeyPressed returns false in
            // between.
            oldkb = keyb;

            // Connection is polled again here, so a pad that disconnects between Begin and End
            // keeps its older previous state.
            GamePadState gp1 = GamePad.GetState(PlayerIndex.One);
            if (gp1.IsConnected)
            {
                oldgpad1 = gpad1;
            }

            if (GamePad.GetState(PlayerIndex.Two).IsConnected)
            {
                oldgpad2 = gpad2;
            }

            
        }



        #region Button repeat functions
        
        /// <summary>
        /// Starts a fresh repeat count when the action changes and stops it when the same action
        /// comes again, then records the action either way.
        /// </summary>
        protected void checkTimer(int keyEnum)
        {
            if (keyEnum != prevKey)
            {
                startTimer();
            }
            else
            {
                stopTimer();
            }
            prevKey = keyEnum;
        }

        protected void startTimer()
        {
            buttonRepeatTimer = 0;
            runTimer = true;
        }

        protected void stopTimer()
        {
            buttonRepeatTimer = 0;
            runTimer = false;
        }

        protected void updateTimer()
        {
            buttonRepeatTimer += delta;
        }

        /// <summary>
        /// True only when the same key is held past the 500 ms interval. A different key restarts
        /// the timer, and each check of the same key adds the frame's time to it.
        /// </summary>
        protected bool timerOK(int keyEnum)
        {
            // prevKey is left as it is here, so a new action keeps returning false until
            // KeyPressed or checkTimer records it.
            if (keyEnum != prevKey)
            {
                startTimer();
                return false;
            }
            else
            {
                updateTimer();
                // With 16.7 ms frames the sum first exceeds 500 on the 30th check of the same
                // action (about 501), returns true once, and restarts from zero.
                if (buttonRepeatTimer > buttonRepeatInterval)
                {
                    buttonRepeatTimer = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion


    }
}
