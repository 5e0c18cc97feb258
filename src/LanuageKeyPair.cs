/// <summary>
/// Serializable pairing of a localization key with a UI Text component.
/// </summary>
[System.Serializable]
public class LanuageKeyPair
{
    public string Key;
    public UnityEngine.UI.Text TextComponent;
}
