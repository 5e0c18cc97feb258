// Stand-in: a small working replacement for the AiryUI animation asset. Showing activates at once;
// hiding takes a short time, then deactivates and raises OnHideComplete. The back key presses a
// menu's back button.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AiryUIAnimatedElement : MonoBehaviour
{
    public const float HideTime = 0.3f;
    public UnityEvent OnHideComplete = new UnityEvent();

    public void ShowElement()
    {
        gameObject.SetActive(true);
    }

    public void HideElement()
    {
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(HideTime);
        gameObject.SetActive(false);
        OnHideComplete.Invoke();
    }
}

/// <summary>Plays a one-off effect each time it is shown; it counts them.</summary>
public class AiryUICustomAnimationElement : MonoBehaviour
{
    [System.NonSerialized] public int timesShown;

    public void ShowElement()
    {
        gameObject.SetActive(true);
        timesShown++;
    }
}

public class AiryUIAnimationManager : MonoBehaviour
{
    public void ShowMenu()
    {
        gameObject.SetActive(true);
        foreach (var element in GetComponentsInChildren<AiryUIAnimatedElement>(true))
        {
            element.ShowElement();
        }
    }

    public void HideMenu()
    {
        foreach (var element in GetComponentsInChildren<AiryUIAnimatedElement>())
        {
            element.HideElement();
        }
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(AiryUIAnimatedElement.HideTime);
        gameObject.SetActive(false);
    }
}

/// <summary>The back key presses the button under the menu that carries AiryUIBackButton.</summary>
public class AiryUIBackButtonManager : MonoBehaviour
{
    void Update()
    {
        var backButton = GetComponentInChildren<AiryUIBackButton>();
        if (Input.GetKeyDown(KeyCode.Escape) && backButton)
        {
            backButton.GetComponent<Button>().onClick.Invoke();
        }
    }
}

public class AiryUIBackButton : MonoBehaviour
{
}
