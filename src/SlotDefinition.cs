/*
 * Describes the hole shape of a Tekla bolt group's slotted holes and lets a copy flip its slot
 * direction by index. The constructor reduces the group's slot sizes, bolt size and tolerance to a
 * shape, direction, length and half-width. The copy constructor duplicates these so Rotate can
 * change one copy without touching the source. Rotate consults the group's slot-rotation setting
 * and switches between X and Y for even or odd indices.
 */
using Tekla.Structures.Model;

namespace BIMReview
{
    internal class SlotDefinition
    {
        internal enum ShapeEnum
        {
            None,
            Round,
            Square
        }

        internal enum DirectionEnum
        {
            X,
            Y
        }

        internal SlotDefinition(BoltGroup boltGroup)
        {
            // Values at or below 0.1 count as no slot. With both directions slotted the result is
            // Square: BoltSize 20, Tolerance 2, SlottedHoleX 10 and SlottedHoleY 6 give Length 32
            // and HalfWidth 14.
            if (boltGroup.SlottedHoleX > 0.1 && boltGroup.SlottedHoleY > 0.1)
            {
                Shape = ShapeEnum.Square;
                Direction = DirectionEnum.X;
                Length = boltGroup.BoltSize + boltGroup.Tolerance + boltGroup.SlottedHoleX;
                HalfWidth = 0.5 * (boltGroup.BoltSize + boltGroup.Tolerance + boltGroup.SlottedHoleY); // Half of the width of the SQUARE slot in Y-direction
            }
            else
            {
                // A Round slot stores only the slot offset as Length; with neither direction
                // slotted, Length stays 0 and Direction keeps its default X.
                Shape = ShapeEnum.Round;
                if (boltGroup.SlottedHoleX > 0.1)
                {
                    Direction = DirectionEnum.X;
                    Length = boltGroup.SlottedHoleX;
                }
                else if (boltGroup.SlottedHoleY > 0.1)
                {
                    Direction = DirectionEnum.Y;
                    Length = boltGroup.SlottedHoleY;
                }
                HalfWidth = 0.5 * (boltGroup.BoltSize + boltGroup.Tolerance);
            }
            Rotation = boltGroup.RotateSlots;
        }

        internal SlotDefinition(SlotDefinition other)
        {
            Shape = other.Shape;
            Direction = other.Direction;
            Length = other.Length;
            HalfWidth = other.HalfWidth;
            Rotation = other.Rotation;
        }

        internal ShapeEnum Shape { get; set; }

        internal DirectionEnum Direction { get; set; }

        internal double Length { get; set; }

        internal double HalfWidth { get; set; }

        internal BoltGroup.BoltRotateSlotsEnum Rotation { get; set; }

        /// <summary>
        /// Each call toggles, so two calls with the same qualifying index restore the direction;
        /// only Direction changes, never Length or HalfWidth.
        /// </summary>
        internal void Rotate(int i)
        {
            if (Rotation == BoltGroup.BoltRotateSlotsEnum.ROTATE_SLOTS_EVEN)
            {
                if (i % 2 == 0) // include first when starts from 0
                {
                    SwitchDirection();
                }
            }
            else if (Rotation == BoltGroup.BoltRotateSlotsEnum.ROTATE_SLOTS_ODD)
            {
                if (i % 2 == 1) // exclude first when starts from 0
                {
                    SwitchDirection();
                }
            }
        }

        private void SwitchDirection()
        {
            if (Direction == DirectionEnum.X)
            {
                Direction = DirectionEnum.Y;
            }
            else
            {
                Direction = DirectionEnum.X;
            }
        }
    }
}
