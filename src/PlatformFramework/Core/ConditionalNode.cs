/*
 * Holds the data for a link from From to To: a Nodes array that starts unset, an empty failure
 * list, an empty Stock string and a caller-supplied Forbiden string.
 */
using System.Collections.Generic;
using System;

namespace PlatformFramework.Core
{
    public class ConditionalNode
    {
        public string From, To;
        public string[] Nodes;
        public List<string> Failures;
        public string Stock;
        public string Forbiden;

        public ConditionalNode(string from, string to, string forbiden)
        {
            From = from;
            To = to;
            Nodes = null;
            Failures = new List<string>();
            Stock = String.Empty;
            Forbiden = forbiden;
        }
    }
}
