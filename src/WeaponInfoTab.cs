/*
 * The weapon stats panel in the shop. On each item change from ViewTab it shows itself and fills
 * in the stats if the item is a WeaponItem, and hides itself for any other item or for none. It
 * subscribes in Awake, through a plain C# event, so it keeps receiving changes while hidden and
 * can show itself again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponInfoTab : MonoBehaviour
{
    #region Variables

    [SerializeField]
    private Text recoil;
    [SerializeField]
    private Text fireRate;
    [SerializeField]
    private Text magazineCapacity;
    [SerializeField]
    private Text maxBullets;
    [SerializeField]
    private Text killReward;
    [SerializeField]
    private Text damage;

    #endregion

    #region Methods

    private void Awake()
    {
        ViewTab.Instance.EventOnChangeItem += OnChangeItem;
    }

    private void OnChangeItem(Item item)
    {
        if(item is WeaponItem)
        {
            WeaponItem i = (WeaponItem)item;
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            // Fractional stats are scaled by 100 and truncated to an integer, so a recoil of 0.456
            // shows as 45.
            recoil.text = MyFunctions.IntToString((int)(i.recoil * 100));
            fireRate.text = MyFunctions.IntToString((int)(i.fireRate * 100));
            magazineCapacity.text = MyFunctions.IntToString(i.magazineCapacity);
            maxBullets.text = MyFunctions.IntToString(i.maxBullets);
            killReward.text = MyFunctions.IntToString(i.killReward);

            damage.text = MyFunctions.IntToString(i.damage);
        }
        else
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
