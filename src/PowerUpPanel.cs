/*
 * Shows how many of four power-ups are stored, lets the player spend one, and closes itself after
 * five seconds or on the first use. Awake reads the counts from ResourcesManager once; each time
 * the panel is shown, the buttons are unlocked and each one whose stock is zero or less is greyed.
 * Each use method checks stock, locks all buttons and starts closing, then decrements the count,
 * refreshes its label and saves through PlayerDataLogic. Closing fires a Close trigger on every
 * child Animator and deactivates the panel once one reaches its Close state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpPanel : MonoBehaviour
{
    [SerializeField]
    private Text shieldText, sprintText, magnetText, whistleText;

    [SerializeField]
    private Button shieldButton, sprintButton, magnetButton, whistleButton;

    private ResourcesManager resourcesManager;
    private PlayerDataLogic playerDataLogic;

    private void Awake()
    {
        resourcesManager = ResourcesManager.instance;
        playerDataLogic = PlayerDataLogic.instance;

        shieldText.text = "x" + resourcesManager.Shield.ToString();
        sprintText.text = "x" + resourcesManager.Sprint.ToString();
        magnetText.text = "x" + resourcesManager.Magnet.ToString();
        whistleText.text = "x" + resourcesManager.Whistle.ToString();
    }
    /// <summary>
    /// Unlocks the buttons that UsePowerUp locked, greys out those whose stock is spent, and starts
    /// the auto-close timer each time the panel becomes active.
    /// </summary>
    private void OnEnable()
    {
        shieldButton.interactable = sprintButton.interactable = magnetButton.interactable = whistleButton.interactable = true;
        InitButtons();
        StartCoroutine("Hide");
    }

    private void InitButtons()
    {
        if (resourcesManager.Shield <= 0)
        {
            shieldButton.interactable = false;
        }

        if (resourcesManager.Sprint <= 0)
        {
            sprintButton.interactable = false;
        }

        if (resourcesManager.Magnet <= 0)
        {
            magnetButton.interactable = false;
        }

        if (resourcesManager.Whistle <= 0)
        {
            whistleButton.interactable = false;
        }
    }

    /// <summary>
    /// The label update and save still run after UsePowerUp because deactivation waits at least one
    /// frame in WaitToClosePanel.
    /// </summary>
    public void UseShieldPowerUp()
    {
        if (resourcesManager.Shield > 0)
        {
            UsePowerUp();
            resourcesManager.Shield--;
            shieldText.text = "x" + resourcesManager.Shield.ToString();
            playerDataLogic.SaveData();
        }
    }

    public void UseSprintPowerUp()
    {
        if(resourcesManager.Sprint > 0)
        {
            UsePowerUp();
            resourcesManager.Sprint--;
            sprintText.text = "x" + resourcesManager.Sprint.ToString();
            playerDataLogic.SaveData();
        }
    }

    public void UseMagnetPowerUp()
    {
        if(resourcesManager.Magnet > 0)
        {
            UsePowerUp();
            resourcesManager.Magnet--;
            magnetText.text = "x" + resourcesManager.Magnet.ToString();
            playerDataLogic.SaveData();
        }
    }

    public void UseWhistlePowerUp()
    {
        if(resourcesManager.Whistle > 0)
        {
            UsePowerUp();
            resourcesManager.Whistle--;
            whistleText.text = "x" + resourcesManager.Whistle.ToString();
            playerDataLogic.SaveData();
        }
    }

    /// <summary>
    /// Disabling every button means only one power-up can be spent each time the panel is shown.
    /// </summary>
    private void UsePowerUp()
    {
        shieldButton.interactable = false;
        sprintButton.interactable = false;
        magnetButton.interactable = false;
        whistleButton.interactable = false;

        HidePanel();
    }

    /// <summary>
    /// Counts five seconds of Time.time, which is scaled, so the wait does not advance while the
    /// time scale is zero.
    /// </summary>
    private IEnumerator Hide()
    {
        float start = Time.time;
        float elapsed = 0f;
        while (elapsed < 5f)
        {
            elapsed = Time.time - start;
            yield return null;
        }
        HidePanel();
    }

    private void HidePanel()
    {
        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        foreach (var animator in animators)
        {
            animator.SetTrigger("Close");
        }
        StartCoroutine(WaitToClosePanel());        
    }

    /// <summary>
    /// The do-while yields before its first check, giving the Close trigger a frame to take effect;
    /// only the first child Animator found is polled.
    /// </summary>
    private IEnumerator WaitToClosePanel()
    {
        do
        {
            yield return null;
        } while (!gameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Close"));
        gameObject.SetActive(false);
    }
}
