/*
 * Tracks a walk through string states as an ordered Path. Move appends a new state but stops the
 * crawler instead of revisiting one, so a path never holds a state twice. End and CurrentState
 * both return the last state, or empty for an empty path.
 */
using System;
using System.Collections.Generic;

namespace PlatformFramework.Core
{
    public class Crawler
    {
        public List<string> Path = new List<string>();
        public bool Alive = true;
        public string Cod = String.Empty;
        public bool Complete = false;

        public Crawler(string start)
        {
            Path.Add(start);
        }
        /// <summary>
        /// Copies only Path, so Alive, Cod and Complete start again at their defaults.
        /// </summary>
        public Crawler(Crawler other)
        {
            Path = new List<string>(other.Path);
        }

        public string End
        {
            get { return (Path.Count == 0) ? String.Empty : Path[Path.Count - 1]; }
        }
        public string CurrentState
        {
            get
            {
                if (Path.Count == 0)
                    return String.Empty;
                return Path[Path.Count - 1];

            }
        }
        public string LastState
        {
            get
            {
                if (Path.Count < 2)
                    return String.Empty;
                return Path[Path.Count - 2];
            }
        }

        /// <summary>
        /// Searches the whole path, so returning to any earlier state, not only the last one, sets
        /// Alive to false and leaves Path unchanged.
        /// </summary>
        public void Move(string destination)
        {
            if (Path.Exists(o => o == destination))
                Alive = false;
            else
                Path.Add(destination);
        }

        public override string ToString()
        {
            string s = String.Empty;
            foreach (string item in Path)
                s += item + " ";
            return s;
        }
    }
}
