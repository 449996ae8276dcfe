using UnityEngine;
using UnityEngine.UI;

public class ShowPercentageLoad : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Operation is null until LoadNextLevel runs. The factor 111.5 maps Unity's 0.9 ready
        // point to about 100.
        GetComponent<Text>().text = ((int)(LoadManager.Operation.progress * 111.5f)).ToString();
	}
}
