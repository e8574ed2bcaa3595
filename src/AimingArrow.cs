/*
 * Stores an arrow's angle and color in public fields that the constructor sets and any code can
 * change later.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TiledLib;

namespace GolemRumble
{
    class AimingArrow
    {
        public Color color;
        public float angle;


        /// <summary>
        /// Stores both arguments as given, with no range check or wrapping of the angle.
        /// </summary>
        public AimingArrow(float startAngle, Color startColor)
        {
            angle = startAngle;
            color = startColor;
        }


    }
}
