using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace GolemRumble
{
        /// <summary>
        /// Contains all sounds used by Golem Rumble and handles all sound related events
        /// </summary>
        class Audio
        {
           private float MusicVolume;
            private float FxVolume;

            public string MusicPlaying;

            public Dictionary<string, SoundEffectInstance> FX = new Dictionary<string, SoundEffectInstance>();
            public Dictionary<string, SoundEffectInstance> Music = new Dictionary<string, SoundEffectInstance>();
            private List<string> musicPlayList = new List<string>();


            /// <summary>
            /// Loads all music and sound effects for the game
            /// </summary>
            /// <param name="Content">ContentManager used to load sounds in</param>
            /// <param name="MusVol">Volume of Music</param>
            /// <param name="FxVol">Volume of sound effects</param>
            public Audio(ContentManager Content, int MusVol, int FxVol)
            {
                // Option volumes 0 to 11 are scaled to 0 to 1; for example 5 gives about 0.45.
                MusicVolume = MusVol / 11f;
                FxVolume = FxVol / 11f;

                Music.Add("ProjectGolem2", AddMusic("Music/Project Golem 2", Content));
                Music.Add("ProjectGolem4", AddMusic("Music/Project Golem 4", Content));
                // This track is stored among the effects but handled as music below, getting the
                // music volume and looping.
                FX.Add("ProjectGolem1", AddMusic("Music/Project Golem 3", Content));

                FX.Add("acceptSelection", AddEffect("Sounds/acceptSelection", Content));
                FX.Add("deleteLetter",AddEffect("Sounds/deleteLetter", Content));
                FX.Add("denied", AddEffect("Sounds/denied", Content));
                FX.Add("moveCursor", AddEffect("Sounds/moveCursor", Content));
                FX.Add("volumeChange", AddEffect("Sounds/volumeChange", Content));

                FX.Add("golemCanThrow", AddEffect("Sounds/golemCanThrow", Content));
                FX.Add("golemGraceOver", AddEffect("Sounds/golemGraceOver", Content));
                FX.Add("golemHit",AddEffect("Sounds/golemHit", Content));
                FX.Add("golemPickFlag", AddEffect("Sounds/golemPickFlag", Content));
                FX.Add("golemPowerUp", AddEffect("Sounds/golemPowerUp", Content));
                FX.Add("golemThrow", AddEffect("Sounds/golemThrow", Content));

                FX.Add("matchStarts", AddEffect("Sounds/matchStart", Content));
                FX.Add("matchOver", AddEffect("Sounds/matchOver", Content));
                FX.Add("newHScore", AddEffect("Sounds/newHScore", Content));
                FX.Add("matchEnds", AddEffect("Sounds/Ending magnifico 2", Content));

                FX.Add("weaponHit", AddEffect("Sounds/weaponHit", Content));
                FX.Add("weaponFly", AddEffect("Sounds/weaponFly", Content));

                FX.Add("flagToGoal", AddEffect("Sounds/flagToGoal", Content));

                FX.Add("weaponBaseball", AddEffect("Sounds/weaponCannonBall", Content));
                FX.Add("weaponBoomerang", AddEffect("Sounds/weaponBoomerang", Content));
                FX.Add("weaponDisc", AddEffect("Sounds/weaponDisc", Content));
                FX.Add("weaponDouble", AddEffect("Sounds/weaponDouble", Content));
                FX.Add("weaponMegarang", AddEffect("Sounds/weaponMegarang", Content));
                FX.Add("weaponScatter", AddEffect("Sounds/weaponScatter", Content));
                FX.Add("weaponSuperball", AddEffect("Sounds/weaponSuperball", Content));
                FX.Add("weaponTrailBoomerang", AddEffect("Sounds/weaponTrailBoomerang", Content));
                FX.Add("weaponYoYo", AddEffect("Sounds/weaponYoYo", Content));

                FX.Add("weaponCannonBallHitWall", AddEffect("Sounds/CannonBallHitWall", Content));

                // Default track before any random pick.
                MusicPlaying = "ProjectGolem2";

                //Set the volume of each sound and make a list of songs that could play
                foreach (KeyValuePair<string, SoundEffectInstance> key in FX)
                {
                    key.Value.Volume = FxVolume;
                    // Overrides the effect volume just set, because this entry is a music track
                    // kept in FX.
                    if (key.Key == "ProjectGolem1")
                    {
                        key.Value.Volume = MusicVolume;
                        key.Value.IsLooped = true;
                    }
                }
                foreach (KeyValuePair<string, SoundEffectInstance> key in Music)
                {
                    key.Value.Volume = MusicVolume;
                    // Only entries in Music join the play list, so the track kept in FX is never
                    // picked at random.
                    musicPlayList.Add(key.Key);
                }
            }

            public void SelectRandomMusicTrack()
            {
                Random rand = new Random();
                // The upper bound of Next is exclusive, so every index of the play list can be
                // chosen; a fresh Random per call is seeded from the clock, so calls made very
                // close together can repeat a pick.
                MusicPlaying = musicPlayList[rand.Next(0, musicPlayList.Count())];
            }

            public void UpdateVolumes(int MusVol, int FxVol)
            {
                // Same 0 to 11 scaling as the constructor; looping flags are left as they are.
                MusicVolume = MusVol / 11f;
                FxVolume = FxVol / 11f;
                foreach (KeyValuePair<string, SoundEffectInstance> key in FX)
                {
                    key.Value.Volume = FxVolume;
                    // Keeps the music track held in FX on the music volume.
                    if (key.Key == "ProjectGolem1")
                    {
                        key.Value.Volume = MusicVolume;
                    }
                }
                foreach (KeyValuePair<string, SoundEffectInstance> key in Music)
                {
                    key.Value.Volume = MusicVolume;
                }
            }


            /// <summary>
            /// Loads a SoundEffect and creates an instance of it so that it can be played as a sfx
            /// </summary>
            /// <param name="songname">The name of the song to load in</param>
            /// <param name="Content">The ContentManager to load the song with (it should already be loaded)</param>
            /// <returns>SoundEffectInstance</returns>
            public SoundEffectInstance AddEffect(string songname, ContentManager Content)
            {
                SoundEffectInstance result;

                
                // Load throws if the asset is missing; the ContentManager caches the SoundEffect,
                // while each call creates a new instance.
                SoundEffect sfx = Content.Load<SoundEffect>(songname);
                result = sfx.CreateInstance();

                return result;
            }

            /// <summary>
            /// Loads a SoundEffect and creates a looping instance of it, so that it can be played as background music
            /// </summary>
            /// <param name="songname">The name of the song to load in</param>
            /// <param name="Content">The ContentManager to load the song with (it should already be loaded)</param>
            /// <returns>SoundEffectInstance</returns>
            private SoundEffectInstance AddMusic(string songname, ContentManager Content)
            {
                SoundEffectInstance result;
               

                SoundEffect sfx = Content.Load<SoundEffect>(songname);
                result = sfx.CreateInstance();
                // Looping is what sets music apart from effects loaded through AddEffect.
                result.IsLooped = true;

                return result;
            }

            ///<summary>
            ///Stops all sound from playing
            ///</summary>
            public void StopAll()
            {
                // Covers the music track held in FX as well as every effect.
                foreach (KeyValuePair<string, SoundEffectInstance> key in FX)
                {
                    key.Value.Stop();
                }
                foreach (KeyValuePair<string, SoundEffectInstance> key in Music)
                {
                    key.Value.Stop();
                }

            }

        }
}
