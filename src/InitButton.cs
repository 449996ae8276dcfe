using System;
using PlatformFramework.Core;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills the child ButtonTrigger's action list from the cell parameters.
/// </summary>
public class InitButton : BlockInit
{
    public InitButton()
    {
    }

    public override void Init(Cell cell, int x, int y)
    {
        string text1 = cell.Params;
        // Replaces any previous actions, so calling Init again does not stack them.
        base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions = new List<ButtonAction>();
		
        // Event form: text split on '@', the first piece skipped, and every later piece read as
        // "(x,y...)" up to its first ')'.
        if (text1.StartsWith("Event"))
        {
            Debug.Log(text1);
            string[] textArray1 = text1.Split(new char[] { '@' });
            List<string> list1 = new List<string>(textArray1);
            list1.RemoveAt(0);
			
            foreach (string text2 in list1)
            {
                // Throws when a piece has no ')' or is empty; this branch has no try.
                string text3 = text2.Substring(1, text2.IndexOf(")") - 1);
                string[] textArray2 = text3.Split(new char[] { ',' });
                ButtonAction action1 = new ButtonAction();
                // The cell name sets the action: "Raise" gives "O" and "Drop" gives "C"; any other
                // name leaves the type unset.
                if (cell.Name.EndsWith("Raise"))
                {
                    action1.ActionType = "O";
                }
                else if (cell.Name.EndsWith("Drop"))
                {
                    action1.ActionType = "C";
                }
                action1.ActionX = textArray2[0];
                action1.ActionY = textArray2[1];
                base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions.Add(action1);
            }
        }
        else
        {
            // Plain form: "Type X Y" separated by single spaces. The action is added before it is
            // parsed, so with too few words it stays in the list half filled.
            try
            {
                ButtonAction action2 = new ButtonAction();
                base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions.Add(action2);
                string[] textArray3 = text1.Split(new char[] { ' ' });
                action2.ActionType = textArray3[0];
                action2.ActionX = textArray3[1];
                action2.ActionY = textArray3[2];
            }
            catch
            {
                Debug.LogWarning("Error processing Button. Does it really has an event?");
            }
        }
    }
}
