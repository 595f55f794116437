/*
 * Pools item instances by item name, with one queue per prefab in allItemsPrefabs. Get hands out a
 * queued instance and activates it, or makes and initializes a new one. Put hides and unparents an
 * instance and queues it again. GetItemMesh reads a mesh without taking an instance out of the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemHolder : Singleton<ItemHolder>
{
    [SerializeField] private Item[] allItemsPrefabs;

    /// <summary>
    /// Same order as allItemsPrefabs: queue i holds copies of prefab i.
    /// </summary>
    private ItemQueue[] instances;

    protected override void Awake()
    {
        base.Awake();

        instances = new ItemQueue[allItemsPrefabs.Length];

        for(int i = 0; i < allItemsPrefabs.Length; i++)
        {
            instances[i] = new ItemQueue(allItemsPrefabs[i].Name);
        }
    }

    public T Get<T>(T item) where T : Item
    {
        return Get<T>(item.Name);
    }

    public T Get<T>(string name) where T : Item
    {
        T instantiatedItem = null;

        // The loop does not stop at a match. If no prefab has the name, the result is null.
        for(int i = 0; i < instances.Length; i++)
        {
            if(name == instances[i].itemName)
            {
                if (instances[i].queue.Count > 0)
                {
                    // The cast expects the caller's type to match the pooled item's real type.
                    instantiatedItem = (T)instances[i].queue.Dequeue();
                    instantiatedItem.gameObject.SetActive(true);
                }
                else
                {
                    instantiatedItem = (T)Instantiate(allItemsPrefabs[i]);
                    instantiatedItem.Initialize();
                }
            }
        }

        return instantiatedItem;
    }

    public Mesh GetItemMesh(string name)
    {
        for(int i = 0; i < instances.Length; i++)
        {
            if (name == instances[i].itemName)
            {
                Item instance = null;
                if (instances[i].queue.Count > 0)
                {
                    // Taking the instance out and putting it straight back moves it to the end of
                    // the queue, so the pool keeps the same count.
                    instance = instances[i].queue.Dequeue();
                    instances[i].queue.Enqueue(instance);
                    return instance.Mesh;
                }
                else
                    return allItemsPrefabs[i].Mesh;
            } 
        }

        return null;
    }

    public void Put(Item instance)
    {
        // An instance whose name matches no queue is still hidden and unparented, but it is not
        // kept.
        if(instance.gameObject.activeInHierarchy) instance.gameObject.SetActive(false);
        instance.transform.SetParent(null);

        for (int i = 0; i < instances.Length; i++)
        {
            if (instance.Name == instances[i].itemName)
            {
                instances[i].queue.Enqueue(instance);
                return;
            }
        }
    }
}

/// <summary>
/// A struct, but the Queue it holds is a reference, so changes made through instances[i].queue
/// reach the shared queue.
/// </summary>
public struct ItemQueue
{
    public string itemName;
    public Queue<Item> queue;

    public ItemQueue(string name)
    {
        itemName = name;
        queue = new Queue<Item>();
    }
}
