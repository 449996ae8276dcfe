/*
 * Holds a rule as a grid of pattern strings plus GraphEntries text whose integers form groups of
 * five. New and copied patterns never contain null strings, and Resize fills added cells with
 * empty strings. InvertX mirrors the grid and the x values in GraphEntries left to right.
 */
using System;
using System.Collections.Generic;

namespace PlatformFramework.Core
{
    public class PatternRule
    {
        public string[,] Pattern;
        public int Width;
        public int Height;
        public string Name = "New Rule";
        public string GraphEntries = String.Empty;

        public PatternRule(int patternWidth, int patternHeight)
        {
            Width = patternWidth;
            Height = patternHeight;
            Pattern = new string[patternWidth, patternHeight];
            for (int y=0; y<Height; ++y)
                for (int x = 0; x < Width; ++x)
                    Pattern[x, y] = String.Empty;
        }
        /// <summary>
        /// Copies the pattern and the graph text, but Name falls back to "New Rule".
        /// </summary>
        public PatternRule(PatternRule other) : this(other.Width, other.Height)
        {
            GraphEntries = String.Copy(other.GraphEntries);
            for (int y = 0; y < Height; ++y)
                for (int x = 0; x < Width; ++x)
                    Pattern[x, y] = String.Copy(other.Pattern[x, y]);
        }

        public void InvertX()
        {
            PatternRule copy = new PatternRule(this);
            for (int y = 0; y < Height; ++y)
                for (int x = 0; x < Width; ++x)
                    Pattern[x, y] = copy.Pattern[Width - x - 1, y];
            // Collects every integer on every line in order and ignores the line breaks;
            // non-numeric tokens are dropped, and surrounding spaces or "\r" are accepted by
            // TryParse.
            List<int> numbersLeft = new List<int>();
            foreach (string line in GraphEntries.Split(new char[] { '\n'}))
            {
                foreach (string dataPiece in line.Split(new char[] { ',' }))
                {
                    int number;
                    if (Int32.TryParse(dataPiece, out number))
                        numbersLeft.Add(number);
                }
            }
            GraphEntries = String.Empty;
            for (int i = 0; i < numbersLeft.Count; ++i)
            {
                // Regroups the numbers by position mod 5: positions 0 and 2 are mirrored as
                // Width-1-n, positions 1 and 3 are kept, and position 4 ends the line. With Width
                // 6, "1, 2, 4, 5, 9" becomes "4, 2, 1, 5, 9". If the count is not a multiple of
                // five, the last line has no line break.
                if (i % 5 == 0 || i % 5 == 2)
                    GraphEntries += (Width - 1 - numbersLeft[i]) + ", ";
                else if (i % 5 == 1 || i % 5 == 3)
                    GraphEntries += numbersLeft[i] + ", ";
                else
                    GraphEntries += numbersLeft[i] + "\r\n";
            }
            
        }

        /// <summary>
        /// Sizes below 1 are refused. Only the overlap of the old and new sizes is kept, and new
        /// cells start as empty strings.
        /// </summary>
        public bool Resize(int width, int height)
        {
            if (width < 1)
                return false;
            if (height < 1)
                return false;
            string[,] pattern = new string[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    pattern[x, y] = String.Empty;
            for (int x = 0; x < (width < Width ? width : Width); ++x)
                for (int y = 0; y < (height < Height ? height : Height); ++y)
                    pattern[x, y] = Pattern[x, y];
            Width = width;
            Height = height;
            Pattern = pattern;
            return true;
        }
    }
}
