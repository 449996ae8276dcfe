/*
 * Serializable goal with a name and a reference to its parent Quest; its string form is the name
 * alone.
 */
using System;
using System.Xml.Serialization;

namespace PlatformGameFramework.PlatformFramework.Core
{
    [Serializable]
    public class Goal
    {
        public Goal(string name, Quest parent)
        {
            Name = name;
            Parent = parent;
        }

        public Quest Parent { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
