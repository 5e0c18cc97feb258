/*
 * Spins a loading image while the Text on the same object is still empty, and hides the image once
 * text appears. A coroutine checks the text twice a second and stops after the first non-empty
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLoading : MonoBehaviour
{
    #region Variables

    [SerializeField] private Image loading_IMG;
    private Text textComponent;
    private bool textSet = false;

    #endregion

    #region MonoBehaviour Callbacks

    void Start()
    {
        textComponent = GetComponent<Text>();
        StartCoroutine(CheckTextIsNull());
    }

    void Update ()
    {
        // Turns -300 degrees per second around the z axis, which is one full turn every 1.2
        // seconds.
        loading_IMG.transform.Rotate(0, 0, -300 * Time.deltaTime);
    }

    #endregion

    #region Private Methods

    private IEnumerator CheckTextIsNull()
    {
        while (textSet == false)
        {
            // The wait comes before the check, so the image stays visible for at least half a
            // second.
            yield return new WaitForSeconds(0.5f);

            if (string.IsNullOrEmpty(textComponent.text) == false)
            {
                textSet = true;
                loading_IMG.gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
