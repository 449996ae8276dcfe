/*
 * Serializable mission with a name and an optional Goal; its string form is the name followed by
 * the goal name in parentheses, or "No Goal" when none is set.
 */
using System;
using System.Xml.Serialization;

namespace PlatformGameFramework.PlatformFramework.Core
{
    [Serializable]
    public class Mission
    {
        public Mission(string name)
        {
            Name = name;
        }

        public Goal Goal { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name + "(" + (Goal == null ? "No Goal" : Goal.Name) + ")";
        }
    }
}
