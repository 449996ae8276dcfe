using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates the skill.
/// </summary>
public abstract class UpdateSkill : MonoBehaviour
{
    /// <summary>
    /// Subclasses set current (unlocked levels) and count (available levels) before each repaint.
    /// </summary>
    protected abstract void UpdateVariables ();
    protected int current;

    protected int count;
    // Update is called once per frame
    void Update ()
    {
        this.UpdateVariables ();
        Image[] imgs = this.GetComponentsInChildren<Image> ();
        // Images past count are hidden, those from current up to count are half transparent, the
        // rest opaque: current 2 and count 4 give two opaque and two half.
        for (int i = 0; i < imgs.Length; i++) {
            if (i >= count) {
                //for not available skills
                Color currentColor = imgs [i].color;
                currentColor.a = 0;
                imgs [i].color = currentColor;
            } else if (i >= current) {
                //for locked ones
                Color halfOpacity = imgs [i].color;
                halfOpacity.a = 0.5f;
                imgs [i].color = halfOpacity;
            } else {
                //unlocked ones
                Color unlocked = imgs [i].color;
                unlocked.a = 1f;
                imgs [i].color = unlocked;
            }
        }
    }
}
