using UnityEngine;

/// <summary>
/// Sign text that shows in a GUI window while the player stands in the trigger, automatically or
/// toggled with Left Shift.
/// </summary>
public class HelpText : MonoBehaviour {
	
	// Indicates if the text will hide automatically or wave for hide methods is necessary.
	public bool Automatic = false;
	bool Visible = false;
	
	Vector3 Position;
	
	public string Text;
	public Rect TextPos;
	public bool UpdatePosition;
	public GUISkin Skin;
	public GameObject ShowWhileVisible;
	public GameObject ShowWhileHidden;
	// Left Shift is read in Update, which sees every frame, and kept for the trigger callback of the
	// next physics step: 2 until that step's FixedUpdate, then 1, then 0.
	int ShiftPressSteps = 0;

	// Use this for initialization
	void Start () {
		// Called at start so the two linked objects begin in their hidden state; both must be
		// assigned.
		Hide();
	}
	
	void Show()
	{
		Visible = true;
		ShowWhileVisible.SetActive(true);
		ShowWhileHidden.SetActive(false);
	}
	
	void Hide()
	{
		Visible = false;
		ShowWhileVisible.SetActive(false);
		ShowWhileHidden.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.LeftShift))
			ShiftPressSteps = 2;
	}
	
	void FixedUpdate () {
		if (ShiftPressSteps > 0)
			ShiftPressSteps--;
	}
	
	void LateUpdate () {
		if (Visible)
		{
			// Window Size, edit this to change.
			int width = 400;
			int height = 255;
			
			// Centres the 400-pixel window on the tracked screen x, e.g. x 600 gives a left edge
			// of 400; the window stays at the top edge.
			int x = (int)Position.x - (width/2);
			int y = 0;
			
			TextPos = new Rect(x, y, width, height);
		}
	}
	
	void OnTriggerStay (Collider other) {
		// Make the help text automatically appear and disappear
		if (Automatic)
		{
			Show();
		}
		else
		// Request user to press the interact button to show or hide the text.
		{
			if (ShiftPressSteps > 0)
			{
				ShiftPressSteps = 0;
				if(Visible)
					Hide();
				else
					Show();
			}
		}
		
		// Edit height here if platform dimensions change
		Vector3 playerPos = other.transform.position + new Vector3(0, 0.5f, 0);
		// Overwritten by the branch below in every case.
		Position = Camera.main.WorldToScreenPoint(playerPos);
		
		if (UpdatePosition)
			Position = Camera.main.WorldToScreenPoint(playerPos);
		else
			Position = Camera.main.WorldToScreenPoint(this.transform.position);
	}
	
	void OnTriggerExit (Collider other) {
		Hide();
	}
	
	/// <summary>
	/// The skin is set on every GUI pass, even while the window is hidden.
	/// </summary>
	void OnGUI () {
		GUI.skin = Skin;
		
		if (Visible)
			GUI.Window(1, TextPos, DoWindow,"");
	}
	
	private void DoWindow(int id)
	{		
		Rect textPos = new Rect(40f, 90f, TextPos.width - 80f, 100f);
		// Changes the shared "PlainText" style in the skin, so every other user of that style is
		// affected too.
		Skin.GetStyle("PlainText").alignment = TextAnchor.UpperCenter;
		GUI.Box(textPos, Text, Skin.GetStyle("PlainText"));
	}
}
