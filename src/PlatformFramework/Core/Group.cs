/*
 * Stores a grid of block names indexed [x, y], with a size and min and max size bounds that are
 * stored as numbers and as comma text. The copy constructor copies the grid into a new array and
 * prefixes "Copy of " to the name. Resize reallocates the grid and keeps the overlapping region,
 * and InvertX mirrors each row in place.
 */
using System;

namespace PlatformFramework.Core
{
    public class Group
    {
        public string Name = "New Group";
        public string[,] Blocks;
        public int Width = 0;
        public int Height = 0;
        public int MinHeight = 0;
        public int MinWidth = 0;
        public int MaxHeight = 0;
        public int MaxWidth = 0;

        public Group(int width, int height)
        {
            Width = width;
            Height = height;
            // -1 marks the size bounds as unset, replacing the field initializer values of 0.
            MinHeight = -1;
            MinWidth = -1;
            MaxHeight = -1;
            MaxWidth = -1;
            Blocks = new string[Width,Height];
        }

        public Group(Group other)
        {
            Name = "Copy of " + other.Name;
            Width = other.Width;
            Height = other.Height;
            MinHeight = other.MinHeight;
            MinWidth = other.MinWidth;
            MaxHeight = other.MaxHeight;
            MaxWidth = other.MaxWidth;
            Blocks = new string[Width,Height];
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    Blocks[x, y] = other.Blocks[x, y];
        }

        public string GetDynamicSizes()
        {
            return MinWidth + ", " + MaxWidth + ", " + MinHeight + ", " + MaxHeight;
        }
        /// <summary>
        /// Reads four comma-separated integers in the same order that GetDynamicSizes writes them.
        /// On a parse failure or too few tokens the exception is swallowed: bounds parsed before
        /// the failure are updated and the later ones are unchanged.
        /// </summary>
        public void SetDynamicSizes(string s)
        {
            try
            {
                string[] tokens = s.Split(new char[] { ',' });
                MinWidth = Int32.Parse(tokens[0]);
                MaxWidth = Int32.Parse(tokens[1]);
                MinHeight = Int32.Parse(tokens[2]);
                MaxHeight = Int32.Parse(tokens[3]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sizes below 1 are refused and leave the group untouched. Only the overlap of the old and
        /// new sizes is kept, and new cells are null; for example, resizing 4x3 to 2x5 keeps x 0-1
        /// and y 0-2.
        /// </summary>
        public bool Resize(int width, int height)
        {
            if (width < 1)
                return false;
            if (height < 1)
                return false;
            string[,] blocks = new string[width, height];
            for (int x = 0; x < (width < Width ? width : Width); ++x)
                for (int y = 0; y < (height < Height ? height : Height); ++y)
                    blocks[x, y] = Blocks[x, y];
            Width = width;
            Height = height;
            Blocks = blocks;
            return true;
        }

        /// <summary>
        /// Swaps column x with column Width-1-x up to the middle; with an odd Width the middle
        /// column stays in place.
        /// </summary>
        public void InvertX()
        {
            for (int y = 0; y < Height; ++y)
                for (int x = 0; x < Width / 2; ++x)
                {
                    string temp = Blocks[x, y];
                    Blocks[x, y] = Blocks[Width - x - 1, y];
                    Blocks[Width - x - 1, y] = temp;
                }
        }
    }
}
