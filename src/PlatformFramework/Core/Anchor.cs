/*
 * Holds a typed integer point and converts it to and from a space-separated string of type, X and
 * Y, such as "T 3 5".
 */
using System;

namespace PlatformFramework.Core
{
    public class Anchor
    {
        public string Type { get; set; }
        public int X { get; set; }
        public int Y { get; set; }

        public override string ToString()
        {
            return Type + " " + X + " " + Y;
        }

        /// <summary>
        /// Needs at least three space-separated tokens; a missing or non-numeric X or Y makes the
        /// call throw.
        /// </summary>
        public void FromString(string s)
        {
            string[] tokens = s.Split(new char[] {' '});
            Type = tokens[0];
            X = Int32.Parse(tokens[1]);
            Y = Int32.Parse(tokens[2]);
        }
    }
}
