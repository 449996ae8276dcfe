/*
 * Serializable quest defined only by a name, which is also its string form.
 */
using System;
using System.Xml.Serialization;

namespace PlatformGameFramework.PlatformFramework.Core
{
    [Serializable]
    public class Quest
    {
        public Quest(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
