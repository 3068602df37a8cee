/*
 * Applies localized text when the object starts and again on every
 * LocalizationText.OnChangeLanguage until the object is destroyed; subclasses supply SetAllText.
 */
using UnityEngine;

public abstract class LocalizationUpdateComponentTextCustom : MonoBehaviour
{
    void Start()
    {
        SetAllText();
        LocalizationText.OnChangeLanguage += SetAllText;
    }

    public abstract void SetAllText();

    void OnDestroy()
    {
        LocalizationText.OnChangeLanguage -= SetAllText;
    }

}
