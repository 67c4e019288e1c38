/*
 * Implements a single-line text entry control drawn with a TextMesh. It gains focus through
 * GUIInputManager.Focus, which is triggered by an EasyTouch touch-up on this object or by
 * ReceiveInput when EasyTouch is off. The focus hooks then show the border and clear button, shift
 * the optional parent and append a caret. While focused, Update feeds each typed character into
 * HandleKey, which deletes, confirms or appends. Every edit goes through the Text setter so the
 * mesh and caret stay in step, and the instance registers with GUIInputManager in Awake and
 * unregisters on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUITextBox : GUIControl
{
    /// <summary>
    /// AddChars enforces this limit by truncating longer input, not by rejecting it.
    /// </summary>
    public int maxLength = 20;
    public string defaultText = string.Empty;
    public TextMesh waterMarkTextMesh;
    public TextMesh textMesh;
    public SpriteRenderer backgroundBorder;

    /// <summary>
    /// Message names that RaiseCommands sends with this control as the argument: to ancestors when
    /// bubbleCommand is true, otherwise only to this GameObject.
    /// </summary>
    public List<string> OnClickedCommands = new List<string>();
    public bool bubbleCommand = true;
    public bool showAnimation = false;
    public string ClickSound;
    public GUIButton clearButton;

    public Transform nudgeableParent;
    public bool nudgeParentWhenFocused = false;
    public Vector3 nudgeParentBy = Vector3.zero;

    /// <summary>
    /// Backing text without the caret; while focused, textMesh shows this text with the caret
    /// appended.
    /// </summary>
    private string _text = string.Empty;
    private bool hasFocus;
    /// <summary>
    /// Set around the Focus calls so that input or a touch arriving during focusing is ignored
    /// rather than focusing again.
    /// </summary>
    private bool processingInput = false;

    public bool useEasyTouch = true;
    /// <summary>
    /// True when no touch-start on this box is pending; HandleOn_TouchStart clears it and
    /// HandleOn_TouchUp on the box sets it again.
    /// </summary>
    public bool touchUpSeen = true;

    void Start()
    {
    }

    void Update()
    {
        if (hasFocus)
        {
            bool handled = false;
            // Input.inputString holds this frame's typed characters: backspace deletes one, Enter
            // or Return confirms via "ok", and anything else is appended.
            foreach (char c in Input.inputString)
            {
                if (c == "\b"[0])
                {
                    DeleteLastChar();
                    handled = true;
                }
                else
                {
                    if (c == "\n"[0] || c == "\r"[0])
                    {
                        HandleKey("ok");
                        handled = true;
                        // Characters after Enter in the same frame are dropped, because confirming
                        // has released focus.
                        break;
                    }
                    else
                    {
                        HandleKey(c.ToString());
                        handled = true;
                    }
                }
            }
            if (handled)
            {

            }
        }
    }

    void OnGUI()
    {
        if (hasFocus)
        {
        }
    }

    void Awake()
    {
        GUIInputManager.CheckIn(this);

        // Goes through the setter so textMesh shows the default; if defaultText is empty the
        // setter sees no change and leaves textMesh as it was.
        Text = defaultText;
    }

    public string Text
    {
        get { return _text; }
        set
        {
            // Assigning an unchanged value skips the mesh update and the caret refresh.
            if (_text != value)
            {
                _text = value;
                // Written without the caret first; OnTextChanged adds it back when focused.
                textMesh.text = _text;
                OnTextChanged();
            }
        }
    }

    void OnTextChanged()
    {
        if (hasFocus)
        {
            UpdateCursor();
        }
    }

    void UpdateCursor()
    {
        // A rich-text colour tag draws a black "I" after the text as the caret.
        textMesh.text = _text + "<color=black>I</color>";
    }

    protected override void OnLostFocus(GUIControl newFocus)
    {
        hasFocus = false;
        if (backgroundBorder != null)
            backgroundBorder.gameObject.SetActive(false);
        if (clearButton != null)
            clearButton.gameObject.SetActive(false);
        if (nudgeParentWhenFocused && nudgeableParent != null)
        {
            // Undoes the offset added in OnGotFocus, so each focus and blur pair leaves the parent
            // where it started.
            nudgeableParent.position -= nudgeParentBy;
        }
        // Shows the text without the caret again.
        textMesh.text = _text;
    }

    protected override void OnGotFocus(GUIControl previousFocus)
    {
        hasFocus = true;
        if (backgroundBorder != null)
            backgroundBorder.gameObject.SetActive(true);
        if (clearButton != null)
            clearButton.gameObject.SetActive(true);
        if (nudgeParentWhenFocused && nudgeableParent != null)
        {
            nudgeableParent.position += nudgeParentBy;
        }
        UpdateCursor();
    }

    protected override bool OnReceiveInput(Transform tx)
    {
        // With EasyTouch on, the touch handlers do the focusing, so this path ignores raycast
        // input; every path returns false.
        if (useEasyTouch)
            return false;

        // Input for another transform, or a re-entrant call, does not refocus; a tap while already
        // focused only reopens the keyboard.
        if (tx != transform || processingInput || hasFocus)
        {
            if (hasFocus)
                GUIInputManager.ShowKeyboard();

            return false;
        }

        processingInput = true;

        GUIInputManager.Focus(this);
        processingInput = false;

        return false;
    }

    void OnEnable()
    {
        // Subscribe event
        EasyTouch.On_TouchStart += HandleOn_TouchStart;
        // Removed again in OnDisable and on destroy, so each enable adds exactly one subscription
        // per event.
        EasyTouch.On_TouchUp += HandleOn_TouchUp;
    }
    void OnDisable()
    {
        UnsubscribeEvents();
    }
    protected override void OnDestroyOverride()
    {
        UnsubscribeEvents();

        // Pairs with CheckIn in Awake.
        GUIInputManager.CheckOut(this);
    }

    void UnsubscribeEvents()
    {
        EasyTouch.On_TouchStart -= HandleOn_TouchStart;
        EasyTouch.On_TouchUp -= HandleOn_TouchUp;
    }

    void HandleOn_TouchStart(Gesture gesture)
    {
        if (useEasyTouch == false)
            return;

        if (touchUpSeen &&
            gesture.pickObject != null &&
            gesture.pickObject.transform == gameObject.transform &&
            !processingInput)
        {
            touchUpSeen = false;
        }
    }

    void HandleOn_TouchUp(Gesture gesture)
    {
        if (useEasyTouch == false)
            return;

        // Focus happens on release; touchUpSeen is not checked here, so a release over the box
        // focuses it even without a recorded start.
        if (gesture.pickObject != null &&
            gesture.pickObject.transform == gameObject.transform &&
            !processingInput)
        {
            touchUpSeen = true;
            processingInput = true;

            GUIInputManager.Focus(this);
            GUIInputManager.ShowKeyboard();

            processingInput = false;
        }
    }
    void OnClearTextBoxButtonClicked(object button)
    {
        // Only clicks from the assigned clear button empty the text.
        if (button != null && button == clearButton)
        {
            ClearText();
        }
    }

    public void HandleKey(string key)
    {
        // Lower-casing lets "DEL" and "OK" act as commands too; a single typed character never
        // equals these names, so it is appended.
        switch (key.ToLower())
        {
            case "del":
                DeleteLastChar();
                break;
            case "ok":
                GUIInputManager.Focus(null);
                // Confirming releases focus and hides the on-screen keyboard.
                GUIInputManager.HideKeyboard();
                break;
            default:
                AddChars(key);
                break;
        }
    }

    private void RaiseCommands()
    {
        // Resets the input guard before the commands run.
        processingInput = false;
        foreach (var c in OnClickedCommands)
        {
            if (bubbleCommand)
                SendMessageUpwards(c, this, SendMessageOptions.DontRequireReceiver);
            else
                SendMessage(c, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator AnimateThenRaiseCommands()
    {
        // The pulse lasts 0.2 s, and the 0.3 s wait makes the commands fire just after it ends.
        StartCoroutine(Animate(transform, 0.1f, 0.2f));
        yield return new WaitForSeconds(0.3f);
        RaiseCommands();
        yield return null;
    }

    IEnumerator Animate(Transform button, float scaleFactor, float time)
    {
        Vector3 originalScale = button.localScale;
        float rate = 1.0f / time;
        float t = 0.0f;
        float angle = 0;
        while (t < 1.0f)
        {
            t += Time.deltaTime * rate;

            // Scale follows a sine from 0 to 180 degrees and peaks at mid-way, for example
            // scaleFactor 0.1 takes a unit scale to 1.1 and back; angle is updated after use, so
            // it lags t by one frame.
            button.localScale = originalScale + originalScale * (scaleFactor * Mathf.Sin(angle * Mathf.Deg2Rad));

            angle = 180.0f * t;

            yield return new WaitForEndOfFrame();
        }
        // Snaps back exactly, since the last sampled sine need not be zero.
        button.localScale = originalScale;
    }

    /// <summary>
    /// Clears the text.
    /// </summary>
    public void ClearText()
    {
        Text = string.Empty;
    }

    /// <summary>
    /// Deletes the last char.
    /// </summary>
    public void DeleteLastChar()
    {
        // Empty text is left unchanged.
        if (Text.Length > 0)
            Text = Text.Substring(0, Text.Length - 1);
    }

    /// <summary>
    /// Adds the chars.
    /// </summary>
    /// <param name="chars">Chars.</param>
    public void AddChars(string chars)
    {
        string newText = Text + chars;
        // For example, with maxLength 20, a 19-character text plus "ab" makes 21 characters, cut
        // to the first 20, so "b" is dropped.
        if (newText.Length > maxLength)
            Text = newText.Substring(0, maxLength);
        else
            Text = newText;
    }
}
