using UnityEngine;

/// <summary>
/// The on-screen keyboard (the Resources prefab "Keyboard"): its keys are GUIButtons whose command
/// OnKeyboardKeyClicked sends the key's name to GUIInputManager.KeyPressed.
/// </summary>
public class Keyboard : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnKeyboardKeyClicked(GUIButton key)
    {
        GUIInputManager.KeyPressed(key.name);
    }
}
