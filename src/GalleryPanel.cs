/*
 * Runs the character gallery screen. Each time it is enabled, it removes the old portraits,
 * creates one portrait for each runner, shows the selected runner's skin and the coin count, and
 * subscribes to coin and gallery changes. Gallery changes refresh the existing portraits and the
 * skin without rebuilding them. Subscriptions are removed on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class GalleryPanel : MonoBehaviour
{
    public GameObject content;
    public GameObject portraitGalleryPrefab;
    public Text currentGold;
    public SkeletonGraphic selectedSkin;
    public List<CharacterPortrait> portraitList = new List<CharacterPortrait>();



    void OnEnable()
    {
        // The list is emptied and the old children are destroyed before the rebuild, so the
        // portraits do not build up over repeated enables.
        ClearGallery();
        SetGallery();
        SetGoldText();
        ResourcesManager.OnCoinsChange += SetGoldText;
        GuiManager.OnGalleryChange += UpdateGallery;
        GuiManager.instance.ChangeSkin(selectedSkin, LibraryRunners.instance.GetSelectedRunner().nameId);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void OnDisable()
    {
        ResourcesManager.OnCoinsChange -= SetGoldText;
        GuiManager.OnGalleryChange -= UpdateGallery;
    }

    void SetGoldText()
    {
        GuiManager.instance.SetResourcesGUIText(currentGold, ResourcesType.Coins);
    }

    void ClearGallery()
    {
        portraitList.Clear();
        // GetComponentInChildren returns the content's own Transform, and enumerating it visits
        // only its direct children.
        foreach (Transform i in content.transform.GetComponentInChildren<Transform>())
        {
            Destroy(i.gameObject);
        }
    }

    void SetGallery()
    {
        foreach (LibraryRunners.Runner i in LibraryRunners.instance.runnerList)
        {
            CharacterPortrait charPt = Instantiate(portraitGalleryPrefab, content.transform).GetComponent<CharacterPortrait>();
            charPt.runnerId = i.nameId;
            charPt.SetPortrait();
            portraitList.Add(charPt);
        }
    }

    void UpdateGallery()
    {
        GuiManager.instance.ChangeSkin(selectedSkin, LibraryRunners.instance.GetSelectedRunner().nameId);
        foreach (CharacterPortrait charPt in portraitList)
        {
            charPt.UpdatePortrait();
        }
    }
}
