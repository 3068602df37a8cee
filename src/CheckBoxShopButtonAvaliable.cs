/*
 * Shows this shop button only while LibraryRunners reports enough locked characters in its
 * category, and rechecks when shop boxes change or a box is opened. The subscriptions last until
 * destroy, so a hidden button can show itself again.
 */
using UnityEngine;

public class CheckBoxShopButtonAvaliable : MonoBehaviour
{
    public Category category;
    public int charactersLockedToBeEnabled;

    void Start()
    {
        CheckIfItIsAvaliable();
        ResourcesManager.OnShopBoxesChange += CheckIfItIsAvaliable;
        ShopPanel.OnBoxOpen += CheckIfItIsAvaliable;
    }

    void OnDestroy()
    {
        ResourcesManager.OnShopBoxesChange -= CheckIfItIsAvaliable;
        ShopPanel.OnBoxOpen -= CheckIfItIsAvaliable;
    }

    void OnDisable()
    {
        // Each time the button is hidden, the shop panel rebuilds its contents.
        ShopPanel.instance.SetContents();
    }

    public void CheckIfItIsAvaliable()
    {
        this.gameObject.SetActive(LibraryRunners.instance.CheckIfThereAreLockedCharacters(category, charactersLockedToBeEnabled));
    }




}
