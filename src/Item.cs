/*
 * Base class for shop items. Ownership is stored in PlayerPrefs under the item name, and paintable
 * vertex colours are stored through Saver. Initialize must run before painting: it reads the mesh
 * colour arrays and loads or builds an ItemColors grouping, then applies the saved colours. Paint
 * changes the mesh right away and records the colour in dynamicColors, and ApplyPaint saves it.
 * Subclasses decide how the item goes on a Buyer.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    /// <summary>
    /// Reads as owned when the stored flag is 1 or the item is free from the start. Setting it only
    /// writes 0 or 1 under Name.
    /// </summary>
    public bool Bought { get { return PlayerPrefs.GetInt(Name, 0) == 1 || availableFromScratch; } set { if (value) PlayerPrefs.SetInt(Name, 1); else PlayerPrefs.SetInt(Name, 0); } }
    #region Serialized Data
    [SerializeField] private string itemName;
    [SerializeField] private int price;
    [SerializeField] private Vector3 shopPosition;
    [SerializeField] private bool availableFromScratch;
    #endregion

    #region Hidden Data
    /// <summary>
    /// One entry per MeshFilter found under the item: the shared mesh and the colour array that
    /// Paint edits and writes back.
    /// </summary>
    protected KeyValuePair<Mesh, Color[]>[] meshColors;
    private Mesh mesh;
    private List<MyRGB> dynamicColors;
    #endregion

    #region Color Serializator
    internal ItemColors itemColors;
    #endregion

    #region Properties
    public string Name { get { return itemName; } }
    public int Price { get { return price; } }
    /// <summary>
    /// Set on first read: the first collected mesh after Initialize, otherwise this object's own
    /// MeshFilter.
    /// </summary>
    public Mesh Mesh
    {
        get
        {
            if (mesh == null)
            {
                if (meshColors != null)
                {
                    mesh = meshColors[0].Key;
                }
                else
                {
                    mesh = GetComponent<MeshFilter>().sharedMesh;
                }
            }
            return mesh;
        }
    }
    #endregion

    #region Methods
    public virtual void Initialize()
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        Mesh[] meshes = new Mesh[filters.Length];

        for (int i = 0; i < filters.Length; i++)
        {
            meshes[i] = filters[i].sharedMesh;
        }

        meshColors = new KeyValuePair<Mesh, Color[]>[meshes.Length];

        int num = 0;
        foreach (Mesh m in meshes)
        {
            meshColors[num] = new KeyValuePair<Mesh, Color[]>(m, m.colors);
            num++;
        }

        // A saved grouping is reused. If none exists, one is built from the current vertex colours
        // and saved right away.
        itemColors = Saver.Load<ItemColors>(itemName);
        if (itemColors == null)
        {
            itemColors = new ItemColors(meshes);
            Saver.Save<ItemColors>(itemName, itemColors);
        }

        dynamicColors = new List<MyRGB>();

        ResetColorsToOnStartGame();
    }

    /// <summary>
    /// colorIndex selects a colour group. The group's Key is the index into meshColors, and its
    /// indexes are the vertices to recolour. The whole array is written back because the mesh's
    /// colors property is assigned as one array. dynamicColors grows by one when colorIndex is one
    /// past its end.
    /// </summary>
    public void Paint(int colorIndex, Color color)
    {
        Mesh mesh = meshColors[itemColors[colorIndex].Key].Key;
        Color[] colors = meshColors[itemColors[colorIndex].Key].Value;

        for (int i = 0; i < itemColors[colorIndex].Value.indexes.Count; i++)
        {
            colors[itemColors[colorIndex].Value.indexes[i]] = color;
        }

        mesh.colors = colors;

        if (dynamicColors.Count > colorIndex)
        {
            dynamicColors[colorIndex] = new MyRGB(color);
        }
        else
        {
            dynamicColors.Add(new MyRGB(color));
        }
    }

    public void ApplyPaint()
    {
        // Paint only touches the meshes and dynamicColors. The colours are copied into itemColors
        // and saved only here.
        MyFunctions.InsertTo(dynamicColors, itemColors.currentMeshColors);
        Saver.Save<ItemColors>(itemName, itemColors);
    }

    public void ResetColorsToOnStartGame()
    {
        for (int i = 0; i < itemColors.currentMeshColors.Count; i++)
        {
            Paint(i, itemColors.currentMeshColors[i].RGBcolor);
            // Paint has just added or replaced entry i, so this index is in range.
            dynamicColors[i] = itemColors.currentMeshColors[i];
        }
    }

    /// <summary>
    /// Both the working list and the saved list are set back to each group's default colour. The
    /// arrays are written to the meshes once, after all groups are done, and the result is saved.
    /// </summary>
    public void ResetColorsToDefault()
    {
        for (int i = 0; i < itemColors.defaultColorIndexes.Count; i++)
        {
            Mesh mesh = meshColors[itemColors[i].Key].Key;
            Color[] colors = meshColors[itemColors[i].Key].Value;
            Color color = itemColors[i].Value.color.RGBcolor;
            dynamicColors[i] = itemColors.currentMeshColors[i] = itemColors[i].Value.color;
            for (int j = 0; j < itemColors[i].Value.indexes.Count; j++)
            {
                colors[itemColors[i].Value.indexes[j]] = color;
            }
        }

        for (int i = 0; i < meshColors.Length; i++)
        {
            meshColors[i].Key.colors = meshColors[i].Value;
        }

        Saver.Save<ItemColors>(itemName, itemColors);
    }

    public void OnShop()
    {
        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
        transform.position = shopPosition;
        transform.eulerAngles = Vector3.zero;
    }

    public void RemoveFromShop()
    {
        gameObject.SetActive(false);
    }

    public abstract void Attach(Buyer buyer);

    public abstract void SetEmptyItem(Buyer buyer);
    #endregion
}

/// <summary>
/// Splits each mesh's vertices into groups of the same colour. Each group holds a mesh index and
/// its vertex indexes. currentMeshColors holds one colour per group at the same index.
/// </summary>
[System.Serializable]
public class ItemColors
{
    public List<KeyValuePair<int, ColorIndexes>> defaultColorIndexes;
    public List<MyRGB> currentMeshColors;
    public KeyValuePair<int, ColorIndexes> this[int index] { get { return defaultColorIndexes[index]; } set { defaultColorIndexes[index] = value; } }

    public ItemColors(Mesh[] meshes)
    {
        defaultColorIndexes = new List<KeyValuePair<int, ColorIndexes>>();
        currentMeshColors = new List<MyRGB>();

        for (int i = 0; i < meshes.Length; i++)
        {
            Color[] colors = meshes[i].colors;

            for (int j = 0; j < colors.Length; j++)
            {
                bool continueFor = false;

                for (int k = 0; k < defaultColorIndexes.Count; k++)
                {
                    if (defaultColorIndexes[k].Key == i)
                    {
                        if (defaultColorIndexes[k].Value.Same(colors[j]))
                        {
                            defaultColorIndexes[k].Value.indexes.Add(j);
                            continueFor = true;
                            break;
                        }
                    }
                }

                if (continueFor)
                {
                    continue;
                }

                // Each new group also gets a matching entry in currentMeshColors, which keeps the
                // two lists the same length.
                defaultColorIndexes.Add(new KeyValuePair<int, ColorIndexes>(i, new ColorIndexes(colors[j], j)));
                currentMeshColors.Add(new MyRGB(colors[j]));
            }
        }

        // Example: 90 red and 10 white vertices on one mesh. The white group has fewer than 16
        // vertices, so it joins the red group, leaving one group of 100.
        for (int i = 0; i < defaultColorIndexes.Count; i++)
        {
            // Groups with fewer than 16 vertices merge into the first other group of the same mesh,
            // and their current colour entry goes with them.
            if (defaultColorIndexes[i].Value.indexes.Count < 16)
            {
                PastIndexes(defaultColorIndexes[i].Value.indexes, defaultColorIndexes[i].Key);
                defaultColorIndexes.RemoveAt(i);
                currentMeshColors.RemoveAt(i);
                i--;
            }
        }
    }

    private void PastIndexes(List<int> indexes, int mesh)
    {
        for (int i = 0; i < defaultColorIndexes.Count; i++)
        {
            // The small group itself is skipped, so its indexes go to another group of that mesh.
            if (defaultColorIndexes[i].Key == mesh && defaultColorIndexes[i].Value.indexes != indexes)
            {
                defaultColorIndexes[i].Value.indexes.AddRange(indexes);
                return;
            }
        }
    }
}
