/*
 * Mutable integer 2D point. SetCoordinate, Add and Substract change this instance in place, while
 * the +, - and * operators return new objects and leave their operands unchanged.
 */
namespace PlatformFramework.Core
{
    public class Coordinate
    {
        /// <summary>
        /// A null argument throws.
        /// </summary>
        public Coordinate(Coordinate c)
        {
            SetCoordinate(c.X, c.Y);
        }
        public Coordinate()
        {
            X = 0;
            Y = 0;
        }
        public Coordinate(int x, int y)
        {
            SetCoordinate(x, y);
        }

        public int X { get; set; }
        public int Y { get; set; }

    	public void SetCoordinate(int x, int y)
    	{
    		X = x; Y = y;
    	}
        public void Add(int dx, int dy)
        {
            SetCoordinate(X + dx, Y + dy);
        }
        public void Add(Coordinate c2)
        {
            Add(c2.X, c2.Y);
        }
        public void Substract(Coordinate c2)
        {
            // Negates the argument through the * operator; for example, subtracting (2, 3) from
            // (5, 5) adds (-2, -3) and gives (3, 2).
            Add(c2 * -1);
        }

        public override string ToString()
        {
            return "(" + X + " ," + Y + ")";
        }

        public static Coordinate operator +(Coordinate c1, Coordinate c2)
        {
            return new Coordinate(c1.X + c2.X, c1.Y + c2.Y);
        }
        public static Coordinate operator -(Coordinate c1, Coordinate c2)
        {
            return c1 + (c2 * (-1));
        }
        public static Coordinate operator *(Coordinate c1, int number)
        {
            return new Coordinate(c1.X * number, c1.Y * number);
        }
    }
}
