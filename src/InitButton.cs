/*
 * Fills the ButtonTrigger in this block's children with actions parsed from the cell's parameter
 * string, replacing any earlier list. An "Event" string holds '@'-separated "(x,y)" entries, and
 * the cell name decides the type of each: "O" for Raise and "C" for Drop. Any other string is read
 * as a space-separated "type x y" triple.
 */
using System;
using PlatformFramework.Core;
using System.Collections.Generic;
using UnityEngine;

public class InitButton : BlockInit
{
    public override void Init(Cell cell, int x, int y)
    {
        string parameters = cell.Params;
        base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions = new List<ButtonAction>();
		
        if (parameters.StartsWith("Event"))
        {
            Debug.Log(parameters);
            // For "Event@(3,4)@(5,6)", removing the first piece drops "Event", and the Substring
            // below turns each entry into "3,4" and "5,6". An entry without ')' makes Substring
            // throw, and this branch has no catch.
            List<string> events = new List<string>(parameters.Split(new char[] { '@' }));
            events.RemoveAt(0);
			
            foreach (string eventText in events)
            {
                string coordinates = eventText.Substring(1, eventText.IndexOf(")") - 1);
                string[] coordinateParts = coordinates.Split(new char[] { ',' });
                ButtonAction eventAction = new ButtonAction();
                if (cell.Name.EndsWith("Raise"))
                {
                    eventAction.ActionType = "O";
                }
                else if (cell.Name.EndsWith("Drop"))
                {
                    eventAction.ActionType = "C";
                }
                eventAction.ActionX = coordinateParts[0];
                eventAction.ActionY = coordinateParts[1];
                base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions.Add(eventAction);
            }
        }
        else
        {
            try
            {
                ButtonAction action = new ButtonAction();
                // The action is added before its fields are set. A string with fewer than three
                // words therefore leaves a partly filled action in the list when the catch runs.
                base.gameObject.GetComponentInChildren<ButtonTrigger>().Actions.Add(action);
                string[] words = parameters.Split(new char[] { ' ' });
                action.ActionType = words[0];
                action.ActionX = words[1];
                action.ActionY = words[2];
            }
            catch
            {
                Debug.LogWarning("Error processing Button. Does it really has an event?");
            }
        }
    }
}
