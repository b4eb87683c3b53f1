/*
 * Marks an object as holdable and tracks whether it is equipped. Use acts by item type only while
 * equipped: a Remote changes channel, while Spray only fetches its component, which GetSpray
 * returns, looking it up lazily.
 */
using UnityEngine;

public class PickupItem : MonoBehaviour
{
    public enum ItemType
    {
        Remote,
        Spray
    }

    private Remote remote_SC;
    private Spray spray_SC;
    public ItemType itemType;
    public bool isEquipped = false;

    public void Use()
    {
        if (!isEquipped)
        {
            return;
        }

        switch (itemType)
        {
            case ItemType.Remote:
                remote_SC = GetComponent<Remote>();
                remote_SC.changeChannel();
                break;

            case ItemType.Spray:
                spray_SC = GetComponent<Spray>();
                break;

            default:
                break;
        }
    }

    public Spray GetSpray()
    {
        if (spray_SC == null)
        {
            spray_SC = GetComponent<Spray>();
        }
        return spray_SC;
    }
}
