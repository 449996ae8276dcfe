/*
 * Represents one level cell as a name plus a parameter string, with optional group fields; cloning
 * copies only the name and parameters, and equality compares only those two.
 */
using System;

namespace PlatformFramework.Core
{
    public class Cell : ICloneable
    {
        public Group LinkedGroup = null;
        public int GroupX = 0;
        public int GroupY = 0;
        public string Params = String.Empty;

        public Cell(string name)
        {
            Name = name;
        }

        #region ICloneable Members
        public object Clone()
        {
            return this.CloneCell();
        }

        public Cell CloneCell()
        {
            // The clone keeps LinkedGroup null and GroupX and GroupY at 0.
            return new Cell(Name) { Params = (string)Params.Clone() };
        }
        #endregion

        #region  Properties
        public string Name { get; set; }
        #endregion

        #region String Handling Methods
        public override string ToString()
        {
            return Name;
        }
        #endregion

        /// <summary>
        /// A null argument throws; the group fields are not compared.
        /// </summary>
        public bool Equals(Cell other)
        {
            if (other.Name != Name)
                return false;
            if (other.Params != Params)
                return false;
            return true;
        }
    }
}
