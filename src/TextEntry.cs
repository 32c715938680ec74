using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Captures typed text into a TextMesh for either a player name or a message. Go chooses the mode
/// and resets the buffer; Update then reads Input.inputString each frame, handles backspace repeat
/// via coroutines, and on submit hands the result to OnlineHandler, saving a name to PlayerPrefs or
/// posting a message and starting Fade.
/// </summary>
public class TextEntry : MonoBehaviour {
	

	private const int MaxNameLength = 8;
	private const int MaxMsgLength = 25;

	private TextMesh Text;
	private TextMesh EnterText;

	public static TextEntry textentry;
	
	/// <summary>
	/// 0 means idle with text hidden, 1 means name entry, any other positive value means message
	/// entry.
	/// </summary>
	private int Entering;
	
	private StringBuilder Temp;

    private bool backspacepossible;
    /// <summary>
    /// False until the first keystroke, marking the buffer as still holding placeholder or
    /// prefilled text.
    /// </summary>
    private bool initialpress;
	
	private string PlayerMessage;
	
	void Awake() {
		textentry = this;
	}
	
	// Use this for initialization
	void Start () {
		foreach (Transform trans in Camera.main.transform) {
			if (trans.name == "Enter") {
				EnterText = trans.GetComponent<TextMesh>();
			}
			else if (trans.name == "Message") {
				Text = trans.GetComponent<TextMesh>();
			}
		}
		// Runs after Start finds the TextMesh children, because Go writes to Text.
		Go(0);
	}
	
	public void Go(int type) {
		Entering = type;
		// Name mode prefills the last saved name, defaulting to "_"; other modes start from "_".
		Temp = new StringBuilder(type == 1 ? PlayerPrefs.GetString("lastname", "_") : "_");
		Text.text = Temp.ToString();
		RenderText(type > 0);
		initialpress=false;
        backspacepossible = true;
	}

    IEnumerator BackspaceConstantHold()
    {
		// Backspace held past the first delete repeats every 0.05 seconds, after an initial
		// 0.15-second wait.
		yield return new WaitForSeconds(.05f);
        backspacepossible = true;
    }

    IEnumerator BackspaceInitialHold()
    {
		yield return new WaitForSeconds(.15f);
        backspacepossible = true;
    }
	
	private void RenderText(bool render) {
		Text.renderer.enabled = render;
		EnterText.renderer.enabled = render;
	}
	
	// Update is called once per frame
	void Update () {
		if (Entering > 0) {
			if (Entering == 1) {
				
				// The cap checks the text shown last frame, and "Insomnia" is exempt from it.
				if (Text.text.Length < MaxNameLength || Text.text == "Insomnia") {
					char[] abc = Input.inputString.ToCharArray();
					foreach (char Char in abc) {
						if (char.IsLetterOrDigit(Char) || Char=='_' || Char==' ') {
							// The first accepted key clears the whole prefilled name, so typing
							// replaces rather than appends; text equal to "Insomnia" is also
							// cleared.
							if (!initialpress || Temp.ToString() == "Insomnia") {
								print("blah");
								initialpress = true;
								Temp.Remove(0, Temp.Length);
							}
							print(Char);
								Temp.Append(Char);
						}
					}
				}
                if (backspacepossible && Temp.Length > 0)
                {
                    if (Input.GetKeyDown(KeyCode.Backspace))
                    {
                        if (!initialpress)
                        {
                            initialpress = true;
                        }
                        backspacepossible = false;
                        StartCoroutine(BackspaceInitialHold());
                        Temp.Remove(Temp.Length - 1, 1);
                    }
                    else if (Input.GetKey(KeyCode.Backspace))
                    {
                        backspacepossible = false;
                        StartCoroutine(BackspaceConstantHold());
                        Temp.Remove(Temp.Length - 1, 1);
                    }
                }
				if (Temp.Length > 0) {
					// Blocks submitting the untouched "_" placeholder; a prefilled name can be
					// submitted as is.
					if (initialpress || Temp.ToString() != "_") {
						if (Input.GetKeyDown(KeyCode.Return) || Input.GetAxis("A") > .5f) {
							if (Input.GetAxis("A") > .5) {
								// Records that the A axis submitted, so the bear sees the button
								// as already down.
								RudeBear.Bear.adown = true;
							}
							Entering = 0;
							RenderText(false);
							GetComponent<OnlineHandler>().playerName = Temp.ToString();
							PlayerPrefs.SetString("lastname", GetComponent<OnlineHandler>().playerName);
							PlayerPrefs.Save();
							RudeBear.Bear.inputallowed = true;
						}
					}
				}
				Text.text = Temp.ToString();
			}
			else {
				
				if (Text.text.Length < MaxMsgLength) {
					char[] abc = Input.inputString.ToCharArray();
					foreach (char Char in abc) {
						if (char.IsLetterOrDigit(Char) || Char=='_' || Char==' ') {
							if (!initialpress) {
								initialpress = true;
								// Message mode removes only the first character, the "_"
								// placeholder.
								Temp.Remove(0, 1);
							}
							Temp.Append(Char);
						}
					}
				}
                if (backspacepossible && Temp.Length > 0)
                {
                    if (Input.GetKeyDown(KeyCode.Backspace))
                    {
                        if (!initialpress)
                        {
                            initialpress = true;
                        }
                        backspacepossible = false;
                        StartCoroutine(BackspaceInitialHold());
                        Temp.Remove(Temp.Length - 1, 1);
                    }
                    else if (Input.GetKey(KeyCode.Backspace))
                    {
                        backspacepossible = false;
                        StartCoroutine(BackspaceConstantHold());
                        Temp.Remove(Temp.Length - 1, 1);
                    }
                }
				// Message mode needs at least one keystroke or backspace before Return submits.
				if (Temp.Length > 0 && initialpress) {
					if (Input.GetKeyDown(KeyCode.Return)) {
						Entering = 0;
						RenderText(false);
						PlayerMessage = Temp.ToString();
						StartCoroutine(GetComponent<OnlineHandler>().AddCorpse(PlayerMessage));
						Fade.fade.Go();
					}
				}
				Text.text = Temp.ToString();
			}
		}	
	}
}
