/*
 * Extends Group with anchors kept in two forms: a list of Anchor objects and a text with one
 * "type, x, y" line per anchor. UpdateAnchorList rebuilds the list from the text, and
 * UpdateAnchorsText rewrites the text from the list. Callers must call the matching method after
 * changing either form to keep them in step. Invert mirrors the block grid and the anchor X values
 * left to right, then rewrites the text.
 */
using System;
using System.Collections.Generic;

namespace PlatformFramework.Core
{
    public class Chunk : Group
    {
        public Chunk(int width, int height)
            : base(width, height)
        {
            AnchorsText = String.Empty;
            Anchors = new List<Anchor>();
            UpdateAnchorList();
            Width = width;
            Height = height;
            Blocks = new string[Width, Height];
        }

        /// <summary>
        /// The anchors are rebuilt from the copied text, so the copy owns new Anchor objects.
        /// </summary>
        public Chunk(Chunk other)
            : base(other)
        {
            AnchorsText = other.AnchorsText;
            Anchors = new List<Anchor>();
            UpdateAnchorList();
        }

        public List<Anchor> Anchors { get; private set; }
        public string AnchorsText { get; set; }

        public void UpdateAnchorList()
        {
            Anchors.Clear();
            string[] lines = AnchorsText.Split(new String[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                Anchor anchor = new Anchor();
                // Tokens keep their spaces and the trailing "\r" that UpdateAnchorsText writes,
                // and Int32.Parse accepts both as white space. A line without exactly three comma
                // parts is logged and skipped, but a non-numeric part throws.
                string[] tokens = line.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length != 3)
                {
                    LogManager.LogMessage("Invalid anchor");
                    continue;
                }
                anchor.Type = tokens[0];
                anchor.X = Int32.Parse(tokens[1]);
                anchor.Y = Int32.Parse(tokens[2]);
                Anchors.Add(anchor);
            }
        }

        public void UpdateAnchorsText()
        {
            AnchorsText = String.Empty;
            foreach (Anchor anchor in Anchors)
                AnchorsText += anchor.Type + ", " + anchor.X + ", " + anchor.Y + "\r\n";
        }

        public void Invert()
        {
            for (int y = 0; y < Height; ++y)
                for (int x = 0; x < Width / 2; ++x)
                {
                    string temp = Blocks[x, y];
                    Blocks[x, y] = Blocks[Width - x - 1, y];
                    Blocks[Width - x - 1, y] = temp;
                }
            foreach (Anchor a in Anchors)
            {
                // Mirrors the anchor across the grid; for example, with Width 10, X 2 becomes 7.
                a.X = Width - 1 - a.X;
            }
            UpdateAnchorsText();
        }
    }
}
