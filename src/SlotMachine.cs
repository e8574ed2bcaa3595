/*
 * Holds the geometry and motion state of a two-part slot display: an upper and a lower strip, each
 * with a destination rectangle on screen and a source rectangle in the texture. The constructor
 * fixes the widths, and ResetSlots places the upper strip at full height with an empty lower strip
 * directly beneath it. CalculateFlightVector sets a unit direction toward a target rectangle.
 * Speed, slowdown, timing and flag values are public for callers to drive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GolemRumble
{
    class SlotMachine
    {
        public Rectangle upperSlot; //Destination Rect
        public Rectangle upperSlotSource; //Source Rect
        public int upperSlotStart;
        public int upperSlotHeight;

        public Rectangle lowerSlot; //Destination Rect
        public Rectangle lowerSlotSource; //Source Rect
        public int lowerSlotEnd;
        public int lowerSlotHeight;

        public int slotWeaponIndexUpper;
        public int slotWeaponIndexLower;

        protected float slotSpeed;
        public float SlotSpeed { 
            get {return slotSpeed;}
            set{ 
                slotSpeed = value;
                // Any value above 600 is replaced by 10, so setting 650 stores 10 while 600 is
                // kept; smaller values, including negatives, pass through.
                if (slotSpeed > 600){ //DEMON AVOIDANCE
                    slotSpeed = 10;
                }
            } 
        }
        public float slotSlowDown;
        public double slotTime;
        public bool running;
        
        public bool flying;
        public Vector2 flightVector;
        public Vector2 flightTarget;
        
        
        public SlotMachine(int tileWidth)
        {
            slotSlowDown = 0.1f;
            // Assigned to the field directly, so the setter's cap does not apply here.
            slotSpeed = 200;
            upperSlot = new Rectangle();
            upperSlot.Width = tileWidth;
            // upperSlotSource is a default Rectangle field, so only its width is set here; its Y
            // and Height come from ResetSlots.
            upperSlotSource.Width = tileWidth;

            lowerSlot = new Rectangle();
            lowerSlot.Width = tileWidth;
            lowerSlotSource.Width = tileWidth;

            running = false;
            flying = false;
            
        }

        public void CalculateFlightVector(Rectangle target)
        {
            flightTarget.X = target.X;
            flightTarget.Y = target.Y;
            if(upperSlot.X >= flightTarget.X){
                flightVector.X = flightTarget.X - upperSlot.X;
            }
            else{
                flightVector.X = flightTarget.X - upperSlot.X;
            }
            flightVector.Y = flightTarget.Y - upperSlot.Y;
            // Points from the upper slot's top-left corner to the target's top-left corner at
            // length 1; a slot at (100, 100) and a target at (400, 500) give (300, 400),
            // normalised to (0.6, 0.8).
            flightVector.Normalize();
            
        }

        public void ResetSlots(int tileTall, int upperY){

            upperSlot.Y = upperY;
            upperSlot.Height = tileTall;
            upperSlotSource.Y = 0;
            upperSlotSource.Height = tileTall;

            // The lower strip starts exactly at the upper strip's bottom edge with zero height;
            // tileTall 45 and upperY 100 put the upper strip at Y 100 to 145 and the lower one at
            // Y 145.
            lowerSlot.Y = upperY + tileTall;
            lowerSlot.Height = 0;
            lowerSlotSource.Y = 0;
            lowerSlotSource.Height = 0;
        }
    }
}
