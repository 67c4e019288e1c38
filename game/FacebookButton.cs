/// <summary>
/// The share panel's Facebook button: a button that carries the link it shares. Its command
/// (OnFacebookButtonClicked) reaches the share panel.
/// </summary>
public class FacebookButton : GUIButton
{
    public string linkName;
    public string link;
    public string linkDescription;
}
