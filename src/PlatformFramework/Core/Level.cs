/*
 * Models a level as a Width by Height grid of Cell objects plus metadata: a confirmation code,
 * quest variant, id and timestamp. Every constructor allocates the grid through InitLevel and then
 * fills it through InitCells, which clones the source cells so a level never shares Cell objects
 * with its source. On top of the grid it offers lookups, an overlap test, pasting of sub-levels,
 * rectangular and trimmed copies, mirroring, and GenerateCode, which derives a 20-letter code from
 * the level's XML. Cells named "Normal Cells" count as empty filler when pasting and trimming.
 */
using System;
using System.IO;
using System.Linq;
using PlatformFramework.Xml;

namespace PlatformFramework.Core
{
    public class Level : ICloneable
    {
        public int Width;
        public int Height;
        public string ConfirmationCode = String.Empty;

        /// <summary>
        /// Copies only the size and the cells; ConfirmationCode, QuestVariant, LevelId and
        /// TimeStamp keep their defaults in the copy.
        /// </summary>
        public Level(Level copy)
        {
            InitLevel(copy.Width, copy.Height);
            InitCells(Width, Height, copy.Cells);
        }
        public Level(int width, int height, Cell[,] cells)
        {
            InitLevel(width, height);
            InitCells(Width, Height, cells);
        }
        /// <summary>
        /// Names are taken with x as the outer loop and y as the inner loop, so name i belongs to x
        /// = i / height, y = i % height, and at least width*height names are needed.
        /// </summary>
        public Level(int width, int height, string[] cellNames)
        {
            InitLevel(width, height);
            InitCells(width, height, cellNames);
        }
        public Level(int width, int height)
        {
            InitLevel(width, height);
            // Without source cells, every cell gets an empty name and empty parameters.
            InitCells(Width, Height, (Cell[,])null);
        }

        public string QuestVariant { get; set; }
        public string LevelId { get; set; }
        public string TimeStamp { get; set; }
        public Cell[,] Cells { get; set; }

        /// <summary>
        /// Saves the level to "temp.plat" in the working directory and reads it back. It keeps the
        /// text from the first "Cell" up to the closing root tag, so when cell elements exist the
        /// root attributes, including the current Code, are not hashed. A level with no cells has
        /// no "Cell" text, and the Substring call throws.
        /// </summary>
        public string GenerateCode()
        {
            XMLLevel.SaveToXML(this,"temp.plat");
            StreamReader file = new StreamReader("temp.plat");
            string xml = file.ReadToEnd();
            file.Close();
            int index = xml.IndexOf("Cell");
            int lastIndex = xml.IndexOf("</PlatformLevel>");
            xml = xml.Substring(index, lastIndex - index);
            int codeSize = 20;
            int[] buffer = new int[codeSize];
            for (int i = 0; i < codeSize; ++i)
                buffer[i] = i;
            // Each character is added to bucket i % 20, and the buckets start at 0 to 19; for
            // example, character 65 at positions 0 and 21 adds 65 to bucket 0 and to bucket 1.
            for (int i = 0; i < xml.Count(); ++i)
            {
                buffer[i % codeSize] += xml[i];
            }
            int mod = 26;
            // Each bucket becomes a remainder from 0 to 25 and then a letter; for example, a
            // bucket sum of 53 gives 1, which becomes 'B'.
            for (int i = 0; i < codeSize; ++i)
                buffer[i] = buffer[i] % mod;
            string code = String.Empty;
            for (int i = 0; i < codeSize; ++i)
            {
                code += (char)('A' + buffer[i]);
            }
            return code;
        }

        /// <summary>
        /// True when either dimension is zero or negative.
        /// </summary>
        public bool Dummy
        {
            get { return Width <= 0 || Height <= 0; }
        }

        /// <summary>
        /// Visits every cell and matches any exact name, not only an empty one.
        /// </summary>
        public bool ContainsCellName(string emptyName)
        {
            foreach (Cell cell in Cells)
            {
                if (cell.Name == emptyName)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Scans x in the outer loop and y in the inner loop, so the first match has the lowest x
        /// and then the lowest y; if nothing matches, both outputs stay -1.
        /// </summary>
        public void FindCellName(string cellName, out int x, out int y)
        {
            x = -1;
            y = -1;
            for (int i = 0; i < Width; ++i)
            {
                for (int j = 0; j < Height; ++j)
                {
                    if (Cells[i, j].Name == cellName)
                    {
                        x = i;
                        y = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Pastes the chunk with its top-left corner at (x, y). Its filler cells are skipped so
        /// existing cells show through, and parts past the right or bottom edge are dropped.
        /// </summary>
        public void AddSubLevel(Level chunk, int x, int y)
        {
            for (int i = 0; i < chunk.Width; ++i)
                for (int j = 0; j < chunk.Height; ++j)
                {
                    if (chunk.Cells[i, j].Name == "Normal Cells") // We are not polluting the level with empty cells
                        continue;
                    if (x + i < Width && y + j < Height)
                        Cells[x + i, y + j] = chunk.Cells[i, j].CloneCell();
                }
        } 

        /// <summary>
        /// Every chunk cell must fall inside the level, because any out-of-bounds cell returns
        /// false. Each chunk name must also start with the level cell's name at that spot: chunk
        /// "Wall2" over level "Wall" passes, "Wall" over "Wall2" fails, and a level cell with an
        /// empty name accepts anything.
        /// </summary>
        public bool CanOverlap(Level chunk,int x,int y)
        {
            for (int i = 0; i < chunk.Width; ++i)
                for (int j = 0; j < chunk.Height; ++j)
                {
                    if (x + i < Width && y + j < Height && x + i >= 0 && y + j >= 0)
                    {
                        if (chunk.Cells[i, j].Name.StartsWith(Cells[x + i, y + j].Name)) // We use this instead of == to get proper results with specialized cells
                            continue;
                        return false;
                    }
                    return false;
                }
            return true;
        }

        /// <summary>
        /// Renames the cells only; their Params stay unchanged.
        /// </summary>
        public void ClearLevel(string cellName)
        {
            for (int x = 0; x < Width; ++x)
                for (int y = 0; y < Height; ++y)
                    Cells[x, y].Name = cellName;
        }

        private void InitLevel(int width, int height)
        {
            Width = width;
            Height = height;
            Cells = new Cell[width, height];
        }

        private void InitCells(int width, int height, string[] cellNames)
        {
            int i = 0;
            Cell[,] cells = new Cell[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    cells[x, y] = new Cell(cellNames[i++]);
            InitCells(width, height, cells);
        }

        /// <summary>
        /// Clones through Cell.Clone, so the new cells keep their names and parameters but lose any
        /// group link.
        /// </summary>
        private void InitCells(int width, int height, Cell[,] cells)
        {
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    if (cells == null)
                        Cells[x, y] = new Cell(String.Empty);
                    else
                        Cells[x, y] = (Cell) cells[x, y].Clone();
                }
        }

        /// <summary>
        /// For each cell whose Params contains "req=", it takes the text after that tag and adds
        /// "Cx_y " when resourceName contains it. For example, Params "req=key" at (3, 4) with
        /// resourceName "keyRed" adds "C3_4 ". Because an empty text is contained in every string,
        /// a "req=" at the very end matches any name.
        /// </summary>
        public string GetForbidenCells(string resourceName)
        {
            string ret = String.Empty;
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                {
                    int i = Cells[x, y].Params.IndexOf("req=");
                    if (i >= 0)
                    {
                        string resource = Cells[x, y].Params.Substring(i + 4);
                        if (resourceName.Contains(resource))
                        {
                            ret += "C" + x + "_" + y;
                            ret += " ";
                        }
                    }
                }
            return ret;
        }
        #region ICloneable Members

        public object Clone()
        {
            return CloneLevel();
        }

        public Level CloneLevel()
        {
            return new Level(this);
        }
        
        /// <summary>
        /// No bounds check is made, so the rectangle must lie inside the level; metadata is not
        /// copied.
        /// </summary>
        public Level CloneSubLevel(int startX, int startY, int width, int height)
        {
            Level clone = new Level(width, height);
            for (int i = startX; i < startX + width; i++)
                for (int j = startY; j < startY + height; j++)
                    clone.Cells[i - startX, j - startY] = Cells[i, j].CloneCell();
            return clone;
        }
        
		public Level CloneTrimmedLevel()
    	{
    		int x, y;
    		return CloneTrimmedLevel(out x, out y);
    	}

    	/// <summary>
    	/// Finds the bounding box of the non-filler cells and outputs its top-left corner. For
    	/// example, non-filler cells at (2, 1) and (4, 3) give x1 2, y1 1 and a 3x3 clone. If every
    	/// cell is filler, the sentinels give a negative width and creating the array throws.
    	/// </summary>
    	public Level CloneTrimmedLevel(out int x1, out int y1)
        {
            int x2 = -9999, y2 = -9999;
            int minX = 99999, minY = 99999;
        	for (int i = 0; i < Width; i++)
                for (int j = 0; j < Height; j++)
                    if (Cells[i, j].Name != "Normal Cells")
                    {
                        if (j < minY) minY = j;
                        if (i < minX) minX = i;
                        if (i > x2) x2 = i;
                        if (j > y2) y2 = j;
                    }

        	x1 = minX; y1 = minY;
            return CloneSubLevel(minX, minY,  x2 - minX + 1, y2 - minY + 1);
        }

        public void MirrorX()
        {
            // A full copy is read from, because writing in place would overwrite cells that have
            // not yet been read.
            Level temp = CloneLevel();
            for (int i = 0; i < Width; ++i)
                for (int j = 0; j < Height; ++j)
                    Cells[i, j] = temp.Cells[Width - i - 1, j].CloneCell();
        }
        public void MirrorY()
        {
            Level temp = CloneLevel();
            for (int i = 0; i < Width; ++i)
                for (int j = 0; j < Height; ++j)
                    Cells[i, j] = temp.Cells[i,Height - j - 1].CloneCell();
        }
        /// <summary>
        /// Mirroring on both axes turns the grid by 180 degrees.
        /// </summary>
        public void Mirror()
        {
            MirrorX();
            MirrorY();
        }
        
        #endregion

        /// <summary>
        /// Compares the size, the code and each cell's name and parameters; QuestVariant, LevelId
        /// and TimeStamp are ignored, and a null argument throws.
        /// </summary>
        public bool Equals(Level other)
        {
            if (Width != other.Width)
                return false;
            if (Height != other.Height)
                return false;
            if (ConfirmationCode != other.ConfirmationCode)
                return false;
            for (int x = 0; x < Width; ++x)
                for (int y = 0; y < Height; ++y)
                    if (!Cells[x, y].Equals(other.Cells[x, y]))
                        return false;
            return true;
        }

        public override string ToString()
        {
            return "Level";
        }
    }
}
