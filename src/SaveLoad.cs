/*
 * Saves game options and high scores as plain text, one value per line, in options.txt and
 * scores.txt in the current working directory. Each public read or write method sets readfile,
 * checks for the file with DoesFileExist, opens it with OpenFile, moves values through the shared
 * reader or writer, and releases them with CloseFile. OpenFile and CloseFile both branch on
 * readfile, so the flag must be set before either is called. ReadOptions depends on the exact line
 * order WriteOptions produces, and the score file holds alternating name and score lines.
 */
using System.IO;           //To use the FileStream class
using System;              //To use the Convert class

// Saves and creates files.
// Reads and Writes options and highscores to .txt files.

namespace GolemRumble
{
    /// <summary>
    /// One instance holds a single stream and one reader or writer at a time, so only one file can
    /// be open through it.
    /// </summary>
    public class SaveLoad
    {
        /// <summary>
        /// Bare file names; every method joins them to Environment.CurrentDirectory, so the files
        /// move if the working directory changes.
        /// </summary>
        private const string OPTIONS = "options.txt",
                             SCORES = "scores.txt";
        private FileStream fileStream;
        private StreamWriter streamWriter;
        private StreamReader streamReader;
        /// <summary>
        /// Chooses the mode for OpenFile and CloseFile: true builds or closes a StreamReader, false
        /// truncates the file and builds or closes a StreamWriter.
        /// </summary>
        private bool readfile = false;//are we writing or reading the file

        public SaveLoad()
        {

        }
        //write scores to a file
        public void WriteScore(GameScores gameScore)
        {
            // Set before OpenFile so the scores file is emptied and rewritten instead of appended
            // to.
            readfile = false;
            if(!DoesFileExist(SCORES))
            {
                CreateFile(SCORES);
            }
            if (OpenFile(SCORES))
            {
                // Each kept entry becomes two lines, name then score, which is the pair layout
                // ReadScores reads back.
                foreach(HighScore hs in gameScore.list)//put into a save file
                {
                    // Entries named P1 or P2 are skipped, so a list holding only those names
                    // leaves an empty file.
                    if (hs.name != "P1" && hs.name != "P2")//dont save the guest scores

                    {
                        streamWriter.WriteLine(hs.name);
                        streamWriter.WriteLine(hs.score);
                    }
                }
            }
            CloseFile();
        }

        //read all the scores from a file into a list
        public GameScores ReadScores()
        {
            // Set first so OpenFile builds a StreamReader and CloseFile closes it.
            readfile = true;
            GameScores Scores = new GameScores();//create a new high score object
            if(!DoesFileExist(SCORES))
            {
                // A missing file gives an empty list rather than an error, and no file is created
                // here.
                return Scores;
            }
            if(OpenFile(SCORES))
            {
                // Reads two lines per pass; with an odd line count the last ReadLine returns null
                // and Convert.ToInt32 turns it into a score of 0.
                while(!streamReader.EndOfStream)
                {
                    string line;

                    HighScore temp = new HighScore();
                    // Convert.ToInt32 throws a FormatException on a score line that is not a whole
                    // number.
                    line = Convert.ToString(streamReader.ReadLine());
                    temp.name = line;
                    line = streamReader.ReadLine();
                    temp.score = Convert.ToInt32(line);
                    if (temp.name != "P1" && temp.name != "P2")//dont show the guest scores
                    {
                       Scores.list.Add(temp); 
                    }
                }
            }
            CloseFile();
            // List.Sort orders the entries by HighScore's own comparison, so the display order
            // depends on that type.
            Scores.list.Sort();
            return Scores;
        }

        //Write Options save file
        public void WriteOptions(GameOptions options)
        {
            readfile = false;
            if (!DoesFileExist(OPTIONS))
            {
                CreateFile(OPTIONS);
                WriteOptions(options);
                WriteOptions(new GameOptions());
            }
            // OpenFile empties the file for writing, so a shorter write leaves no old tail.
            if(OpenFile(OPTIONS))
            {
                streamWriter.WriteLine(options.playerOneControl);
                streamWriter.WriteLine(options.playerTwoControl);
                streamWriter.WriteLine(options.MusicVolume);
                streamWriter.WriteLine(options.FxVolume);
                streamWriter.WriteLine(options.resolutionWide);
                streamWriter.WriteLine(options.resolutionTall);
                // Player one's key bindings are read by integer index starting at 0, one key name
                // per line.
                for (int i = 0; i < options.playerOneKeys.Count; ++i)
                {
                    streamWriter.WriteLine(options.playerOneKeys[i].ToString());
                }
                // Player two's bindings are looked up with indices shifted up by 8, with the upper
                // bound taken from player one's count; for a count of 8 that is indices 8 to 15.
                for (int i = 8; i < options.playerOneKeys.Count + 8; ++i)
                {
                    streamWriter.WriteLine(options.playerTwoKeys[i].ToString());
                }

                // Becomes true if any binding of either player is a number pad key, for example
                // player two on NumPad5.
                bool numPad = false;
                foreach (var k in options.playerOneKeys)
                {
                    if (k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad0 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad1 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad2 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad3 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad4 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad5 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad6 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad7 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad8 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad9)
                    {
                        numPad = true;
                    }
                }
                foreach (var k in options.playerTwoKeys)
                {
                    if (k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad0 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad1 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad2 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad3 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad4 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad5 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad6 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad7 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad8 ||
                        k.Value == Microsoft.Xna.Framework.Input.Keys.NumPad9)
                    {
                        numPad = true;
                    }
                }
                // This flag is stored only on the options object passed in and is not written to
                // the file.
                options.numPadInUse = numPad;

                // The remaining settings follow the key lines in the same order ReadOptions reads
                // them back.
                streamWriter.WriteLine(options.playerOneCrosshair);
                streamWriter.WriteLine(options.playerTwoCrosshair);
                streamWriter.WriteLine(options.levelSelect);
                streamWriter.WriteLine(options.TimeLimitOn);
                streamWriter.WriteLine(options.MatchTime);
                streamWriter.WriteLine(options.CoresOn);
                streamWriter.WriteLine(options.CoreLimit);
                streamWriter.WriteLine(options.ScoreLimitOn);
                streamWriter.WriteLine(options.ScoreLimit);
                streamWriter.WriteLine(options.ComboLimitOn);
                streamWriter.WriteLine(options.ComboLimit);
                streamWriter.WriteLine(options.HighScoresOn);
                streamWriter.WriteLine(options.GameIsFullScreen);
                streamWriter.WriteLine(options.ParticleLevel);

                CloseFile();
            }
        }

        //Read Options save file
        public bool ReadOptions(ref GameOptions options)
        {
            // ReadOptions calls WriteOptions when the file is missing, and that call sets readfile
            // back to false.
            readfile = true;
            // On first run the file is created and filled from the passed-in options, and false
            // tells the caller nothing was loaded.
            if(!DoesFileExist(OPTIONS))
            {
                CreateFile(OPTIONS);
                WriteOptions(options);
                return false;
            }
            if (OpenFile(OPTIONS))//open the file and check if we opened the file or not. 
            {
                string input;
                input = streamReader.ReadLine();
                // Only the two control strings are guarded against a short file; a missing numeric
                // line becomes 0 and a missing boolean becomes false under Convert's null rules.
                if (input != null)
                    options.playerOneControl = input;
               
                input = streamReader.ReadLine();
                if (input != null)
                    options.playerTwoControl = input;

                options.MusicVolume = Convert.ToInt32(streamReader.ReadLine());
                options.FxVolume = Convert.ToInt32(streamReader.ReadLine());

                options.resolutionWide = Convert.ToInt32(streamReader.ReadLine());
                options.resolutionTall = Convert.ToInt32(streamReader.ReadLine());

                // i carries over from player one's loop so player two's indices continue where
                // player one's ended; with 8 keys each that is 0 to 7, then 8 to 15.
                int i = 0;
                for (;i < options.playerOneKeys.Count; ++i)
                {
                    // Enum.Parse expects the key name as written by ToString and throws on a name
                    // it does not know or on a missing line.
                    options.playerOneKeys[i] = (Microsoft.Xna.Framework.Input.Keys)Enum.Parse(typeof(Microsoft.Xna.Framework.Input.Keys), streamReader.ReadLine());
                }

                for (int y = i + options.playerTwoKeys.Count ; i < y; ++i )
                {
                    options.playerTwoKeys[i] = (Microsoft.Xna.Framework.Input.Keys)Enum.Parse(typeof(Microsoft.Xna.Framework.Input.Keys), streamReader.ReadLine());
                }

                options.playerOneCrosshair = Convert.ToInt32(streamReader.ReadLine());
                options.playerTwoCrosshair = Convert.ToInt32(streamReader.ReadLine());

                options.levelSelect = Convert.ToInt32(streamReader.ReadLine());

                options.TimeLimitOn = Convert.ToBoolean(streamReader.ReadLine());
                options.MatchTime = Convert.ToInt32(streamReader.ReadLine());
                options.CoresOn = Convert.ToBoolean(streamReader.ReadLine());
                options.CoreLimit = Convert.ToInt32(streamReader.ReadLine());
                options.ScoreLimitOn = Convert.ToBoolean(streamReader.ReadLine());
                options.ScoreLimit = Convert.ToInt32(streamReader.ReadLine());
                options.ComboLimitOn = Convert.ToBoolean(streamReader.ReadLine());
                options.ComboLimit = Convert.ToInt32(streamReader.ReadLine());
                options.HighScoresOn = Convert.ToBoolean(streamReader.ReadLine());

                options.GameIsFullScreen = Convert.ToBoolean(streamReader.ReadLine());
                options.ParticleLevel = Convert.ToInt32(streamReader.ReadLine());

                // Reached only after every line has parsed; a throw above leaves the reader and
                // stream open.
                CloseFile();
                return true;
            }
            return false;
        }

        /// <summary>
        /// FileMode.CreateNew throws if the file already exists, so callers check DoesFileExist
        /// first; the stream is closed at once, leaving an empty file.
        /// </summary>
        protected void CreateFile(string filename) //Careful never want to remove this
        {
            fileStream = new FileStream(Path.Combine(Environment.CurrentDirectory, filename), 
                                                                FileMode.CreateNew);
            CloseFile();
        }

        protected bool DoesFileExist(string filename)
        {
            return System.IO.File.Exists(Path.Combine(Environment.CurrentDirectory, filename));
        }

        /// <summary>
        /// Opens an existing file without creating it, then attaches a reader or writer to
        /// fileStream according to readfile.
        /// </summary>
        public bool OpenFile(string filename)
        {
            try
            {
                 fileStream = new FileStream(Path.Combine(Environment.CurrentDirectory, filename), 
                                                                    FileMode.Open);
            }
            catch (FileNotFoundException e)
            {
                // Only a missing file is caught here; other IO errors such as access denial pass
                // to the caller.
                Console.WriteLine(e.Message);

                CloseFile();
                return false;
            }
            if (!readfile)
            {
                // Truncating to zero length before writing means every save replaces the whole
                // file.
                fileStream.SetLength(0);
                streamWriter = new StreamWriter(fileStream);
            }
            else
            {
                streamReader = new StreamReader(fileStream);
            }
            return true;
        }

        /// <summary>
        /// Closes whichever reader or writer matches the current readfile value, then the
        /// underlying stream.
        /// </summary>
        public void CloseFile()
        {
            if (!readfile)
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            else
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            // Closed after the reader or writer so the stream is released even when neither was
            // created.
            fileStream.Close();
        }
    }
}
