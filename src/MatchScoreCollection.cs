/*
 * Holds a match's running score, combo and flag count, and moves totals from one collection into
 * another.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GolemRumble
{
    class MatchScoreCollection
    {
        public int score;
        public int combo;
        public int flags;
        public MatchScoreCollection()
        {
            score = 0;
            combo = 0;
            flags = 0;
        }
        /// <summary>
        /// Transfers rather than copies: the other collection is zeroed afterwards, so passing this
        /// same instance doubles each value and then resets it to zero.
        /// </summary>
        public void Add(MatchScoreCollection otherCollection)
        {
            score += otherCollection.score;
            flags += otherCollection.flags;
            combo += otherCollection.combo;
            otherCollection.Reset();
        }
        public void Reset()
        {
            score = 0;
            combo = 0;
            flags = 0;
        }
    }
}
