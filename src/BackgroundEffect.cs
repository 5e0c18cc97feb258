/*
 * Keeps a background lively by showing random entries from animatedEffects in repeated bursts,
 * pausing a random 0.35 to 0.8 seconds between bursts, while this object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundEffect : MonoBehaviour
{
    public List<AiryUICustomAnimationElement> animatedEffects;

     void Start()
    {
        StartCoroutine(EffectsCoroutine());
    }

    IEnumerator EffectsCoroutine()
    {
        while (gameObject.activeSelf)
        {
            yield return new WaitForSeconds(Random.Range(.35f, .8f));
            // The integer Range excludes its upper bound, so a burst shows 2 to 6 effects, and the
            // same index can be drawn more than once.
            int totalEffects = Random.Range(2, 7);
            for (int i = 0; i < totalEffects; i++)
            {
                int value = Random.Range(0, animatedEffects.Count);
                animatedEffects[value].ShowElement();
            }
        }
    }
}
