using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GolemRumble
{
    /// <summary>
    /// The name and score for a single score record.
    /// </summary>
    public class HighScore : IComparable<HighScore>
    {
        public string name; // Simply store the name and score.
        public int score;
        public HighScore()
        {

        }
        public HighScore(string newName, int newScore)
        {
            name = newName;
            score = newScore;
        }
        public int CompareTo(HighScore target) // Allow comparisons between two highscores by score.
        {
            // The comparison is reversed, so Sort puts the highest score first and trimming the
            // last entry drops the lowest.
            return target.score.CompareTo(this.score);
        }
    }
    public class GameScores
    {
        /// <summary>
        /// A list our game scores. 
        /// </summary>
        public List<HighScore> list;
        /// <summary>
        /// Lists longer than this are cut back to this length after each add.
        /// </summary>
        public int listLimit = 10; // Display only the top 10 scores, obviously.
        public GameScores()
        {
            list = new List<HighScore>();
        }

        /// <summary>
        /// Clunky method for checking new score and adding placeholders.
        /// The method could stand for some consideration; there was no need to differentiate place holder
        /// score right off the bat, and things might need some rearranging.
        /// </summary>
        /// <param name="newScore">The new temporary score.</param>
        /// <param name="placeholderName">Placeholder name like P1 or P2.</param>
        /// <returns>Whether this is a new high score or not.</returns>
        public bool CheckNewScore(int newScore, string placeholderName)
        {
            // Check new score
            if (newScore == 0)
            {
                // A zero score never enters the table.
                return false;
            }
            if (list.Count == 0) // If list is empty, add new score with placeholder name.
            {
                AddPlaceHolderScore(newScore, placeholderName);
                return true;
            }

            // Beating any one entry is enough, because adding then sorts and trims the lowest
            // entry.
            foreach (HighScore hs in list) // Check each list score against new score.
            {
                if (newScore > hs.score) // If higher than a existing score, add new score with placeholder name.
                {
                    // Only one placeholder per name is kept, so a player's newer score replaces
                    // the older pending one.
                    RemovePlaceHolderScores(placeholderName);
                    AddPlaceHolderScore(newScore, placeholderName);
                    return true; // Obviously high score.
                }
            }
            // Reached only when the score beats nobody; a score equal to an existing one gets in
            // only while the list has room.
            if (list.Count < listLimit) // If the list isn't full, then just add new score with placeholder name.
            {
                RemovePlaceHolderScores(placeholderName);
                AddPlaceHolderScore(newScore, placeholderName);
                return true;
            }
            return false; // Only reaches this point if score was not high.
        }

        /// <summary>
        /// Get the index number of a high score to, for example, change the placeholder into a real name.
        /// </summary>
        /// <param name="score">The score to look for.</param>
        /// <param name="name">The name associated with the score.</param>
        /// <returns>The index of the matching score, or -1.</returns>
        public int CheckScoreIndex(int score, string name)
        {
            // The first entry matching both score and name is returned, so with duplicates later
            // equal entries are never found.
            foreach (HighScore hs in list)
            {
                if (hs.score == score && hs.name == name)
                {
                    return list.IndexOf(hs);
                }
            }
            return -1; // Mainly for testing; shouldn't reach this index.
        }

        /// <summary>
        /// Add placeholder high score, and then sort and remove unneccesary scores.
        /// </summary>
        /// <param name="score">Placeholder score.</param>
        /// <param name="placeHolderName">Name associated with the new score, e.g. P1 or P2.</param>
        protected void AddPlaceHolderScore(int score, string placeHolderName)
        {
            list.Add(new HighScore(placeHolderName, score));
            list.Sort();
            if (list.Count > listLimit)
            {
                // Only one entry is removed, which is enough because each add grows the list by
                // one.
                list.RemoveAt(list.Count - 1);
            }
        }

        /// <summary>
        /// Add the high score and sort and remove unnecessary scores.
        /// </summary>
        /// <param name="name">The name of the highscorer.</param>
        /// <param name="score">The score.</param>
        public void AddNewScore(string[] name, int score)
        {
            // The name array needs at least three elements, and they are joined with no separator.
            string name1 = name[0] + name[1] + name[2];
            list.Add(new HighScore(name1, score));
            list.Sort();
            if (list.Count > listLimit)
            {
                list.RemoveAt(list.Count - 1);
            }
        }

        /// <summary>
        /// Remove all player placeholder high scores. The other remove methods would fail to remove
        /// all place holders, so this method is used when high scores are accepted.
        /// </summary>
        public void RemovePlaceHolderScores()
        {
            // A List cannot be changed during foreach, so each pass removes one entry, breaks, and
            // starts again until a whole pass removes nothing.
            bool removed = false;
            do // Remove placeholder score first permanently...
            {
                removed = false;
                foreach (HighScore hs in list)
                {
                    // Only the literal names P1 and P2 count as placeholders here, whatever names
                    // were passed to CheckNewScore.
                    if (hs.name == "P1" || hs.name == "P2")
                    {
                        list.Remove(hs);
                        removed = true;
                        break;
                    }
                }
            } while (removed);

        }

        /// <summary>
        /// Remove every placeholder high score with the string parameter. The list is traversed repeatingly
        /// until no more scores are eligible for removal. The username-input screen handles the removal of all
        /// scores with placeholder names, but just in case the more primitive removal scheme remains. 
        /// </summary>
        /// <param name="name">Player score with the placeholder name, e.g. P1 or P2.</param>
        public void RemovePlaceHolderScores(string name)
        {
            bool removed = false;
            do // Remove placeholder score first permanently...
            {
                removed = false;
                foreach (HighScore hs in list)
                {
                    if (hs.name == name)
                    {
                        list.Remove(hs);
                        removed = true;
                        break;
                    }
                }
            } while (removed);


        }

    }
}
