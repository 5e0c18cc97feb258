/*
 * Localization record pairing a lookup key with English and Arabic text.
 */
using UnityEngine;

[System.Serializable]
public class En_Ar
{
    public string Key;
    public string English;
    public string Arabic;
}
