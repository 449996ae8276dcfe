using System;

/// <summary>
/// One target for a button: an action type plus grid coordinates kept as strings, joined as "X_Y"
/// to find the object.
/// </summary>
public class ButtonAction
{
    
    /**
     * Type of Action: O (Open), C (Close)
     */
    public string   ActionType  = string.Empty;

    /**
     * X coordinate of the object you want the action to be applied to.
     */
    public string   ActionX     = string.Empty;

    /**
     * Y coordinate of the object you want the action to be applied to.
     */
    public string   ActionY     = string.Empty;


    public override string ToString()
    {
        return ActionType + " " + ActionX + " " + ActionY;
    }
}
