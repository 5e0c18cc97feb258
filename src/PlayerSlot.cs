/*
 * Sets the add button's label to the localized value of the "Add" record when the slot starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSlot : MonoBehaviour
{
    public Text playerName_TXT;
    public Text playerEmail_TXT;
    public Button add_BTN;

    void Start()
    {
        add_BTN.GetComponentInChildren<Text>().text = LanguageDeserializer.FindRecordValue("Add");
    }
}
