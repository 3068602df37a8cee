using UnityEngine;

/**
 * Class that plays a sound
 */
public class SoundPlayer : MonoBehaviour
{
    public void PlaySfxTrack (AudioClip clip)
    {
        GuiManager.instance.PlaySfxTrack(clip);
    }
}
