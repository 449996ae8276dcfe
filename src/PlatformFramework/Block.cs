/*
 * Represents a named node in a tree linked by Parent; FullPath joins ancestor names with
 * backslashes and Depth counts ancestors, both by recursing up Parent.
 */
using System;

namespace PlatformFramework
{
    public class Block
    {
        public Block Parent = null;
        public string Name = "New Block";
        public string Parameters = String.Empty;

        public string FullPath
        {
            get { return (Parent == null) ? Name : Parent.FullPath + "\\" + Name; }
        }

        public int Depth
        {
            get { return (Parent == null) ? 0 : Parent.Depth + 1; }
        }
    }
}
