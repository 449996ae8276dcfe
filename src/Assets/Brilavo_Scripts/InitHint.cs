/*
 * Sets this object's HelpText text to the cell's parameter string.
 */
using PlatformFramework.Core;

namespace Assets.Brilavo_Scripts
{
    public class InitHint : BlockInit
    {
        public override void Init(Cell cell, int x, int y)
        {
            base.GetComponent<HelpText>().Text = cell.Params;
        }
    }
}
