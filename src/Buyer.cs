/*
 * Holds a character's equipment slots and cash, restoring slot items from saved names when started
 * and writing them back when disabled. Start builds a fixed-order array of the eight slots, and
 * saved names are applied by index into it, so that order defines the save layout. Cash is kept in
 * PlayerPrefs and raises EventOnCashChanged on every set. Weapon changes are forwarded so the new
 * weapon overrides the IK animator's controller.
 */
using UnityEngine;

public class Buyer : MonoBehaviour
{
    [SerializeField]
    internal AnimableSlot pants;
    [SerializeField]
    internal AnimableSlot shirt;
    [SerializeField]
    internal AnimableSlot shoes;
    [SerializeField]
    internal AnimableSlot belt;

    [SerializeField]
    internal AttachableSlot head;
    [SerializeField]
    internal AttachableSlot beard;
    [SerializeField]
    internal AttachableSlot glasses;
    [SerializeField]
    internal WeaponSlot weaponSlot;

    [SerializeField]
    internal IKController IK_Controller;

    private ISaveable[] slots;
    private SlotsSaveData slotsSave;
    private bool initialized = false;

    public const string slotsSavePath = "slotsSave";
    public int Cash 
    {
        get => PlayerPrefs.GetInt("Cash", 0);
        set
        {
            PlayerPrefs.SetInt("Cash", value);
            if(EventOnCashChanged != null)
                EventOnCashChanged(value);
        }
    }

    public event System.Action<int> EventOnCashChanged;
    public void Start()
    {
        // Start is public and Player calls it before Unity may, so the flag makes any second call
        // return at once.
        if (!initialized)
            initialized = true;
        else
            return;

        // Subscribed before the slots load, so a weapon set during loading already overrides the
        // animation.
        weaponSlot.EventOnCahngeWeapon += OnChangeWeapon;

        slots = new ISaveable[] { pants, shirt, shoes, belt, head, beard, glasses, weaponSlot };
        slotsSave = Saver.Load<SlotsSaveData>(slotsSavePath);
        if (slotsSave == null)
        {
            for (int a = 0; a < slots.Length; a++)
                slots[a].SetDefaultItem();
        }
        else
        {
            // Each saved name goes to the slot at the same index; slots skip null names, keeping
            // their current item.
            for (int a = 0; a < slotsSave.itemNames.Length; a++)
                slots[a].LoadItemFromMemory(slotsSave.itemNames[a]);
        }
    }
    private void OnDisable()
    {
        // When nothing was loaded, a new container is made before the current slot names are
        // stored.
        if(slotsSave == null)
            slotsSave = new SlotsSaveData();

        slotsSave.SetData(slots);
        Saver.Save(slotsSavePath, slotsSave);
    }

    private void OnChangeWeapon(WeaponItem item)
    {
        item.OverrideAnimation(IK_Controller.IK_Animator);
    }
}
