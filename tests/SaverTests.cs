/*
 * Tests that Saver.Save and Saver.Load round-trip slot data and item colours, and that loading a
 * file as the wrong type throws SerializationException. Each test saves under a name, loads into
 * fresh objects, then compares the results.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

/// <summary>J20: slots and item colours written with Saver and read back; foreign types refused.</summary>
public class SaverTests : GameTest
{
    /// <summary>
    /// A minimal ISaveable whose LoadItemFromMemory only stores the name, so tests can read what
    /// GetData passed in.
    /// </summary>
    private class Named : ISaveable
    {
        public string ItemName { get; set; }
        public void LoadItemFromMemory(string itemName) { ItemName = itemName; }
        public void SetDefaultItem() { }
    }

    [Fact]
    public void SlotsAreWrittenAndReadBack()
    {
        var data = new SlotsSaveData();
        data.SetData(new ISaveable[] { new Named { ItemName = "Jeans" }, new Named { ItemName = null } });
        Saver.Save("slots", data);

        var slots = new ISaveable[] { new Named(), new Named { ItemName = "Cap" } };
        Saver.Load<SlotsSaveData>("slots").GetData(slots);

        Assert.Equal("Jeans", slots[0].ItemName);
        // The slot saved with a null name keeps its existing "Cap" after loading, as this assert
        // expects.
        Assert.Equal("Cap", slots[1].ItemName);
        // Loading a name that was never saved is expected to return null, not throw.
        Assert.Null(Saver.Load<SlotsSaveData>("missing"));
    }

    [Fact]
    public void ItemColoursAreReadBackEqual()
    {
        // Sixteen vertices of one colour plus twenty white ones give two distinct colours, hence
        // the count of 2 checked below.
        var mesh = new Mesh { colors = Enumerable.Repeat(new Color(0.2f, 0.4f, 0.6f), 16).Concat(Enumerable.Repeat(Color.white, 20)).ToArray() };
        var colors = new ItemColors(new[] { mesh });
        Saver.Save("Cap", colors);

        ItemColors loaded = Saver.Load<ItemColors>("Cap");

        Assert.Equal(2, loaded.defaultColorIndexes.Count);
        // Each group becomes a tuple with its indexes joined into one string, so the index lists
        // are compared by content.
        Assert.Equal(colors.defaultColorIndexes.Select(g => (g.Key, g.Value.color, string.Join(",", g.Value.indexes))),
            loaded.defaultColorIndexes.Select(g => (g.Key, g.Value.color, string.Join(",", g.Value.indexes))));
        Assert.Equal(colors.currentMeshColors, loaded.currentMeshColors);
    }

    [Fact]
    public void AFileHoldingAForeignTypeIsRefused()
    {
        var data = new SlotsSaveData();
        data.SetData(new ISaveable[] { new Named { ItemName = "Jeans" } });
        Saver.Save("Cap", data);
        Saver.Save("slots", new ItemColors(new[] { new Mesh { colors = Enumerable.Repeat(Color.white, 16).ToArray() } }));

        // Each name now holds the other type, so loading it as the expected type must fail.
        Assert.Throws<SerializationException>(() => Saver.Load<ItemColors>("Cap"));
        Assert.Throws<SerializationException>(() => Saver.Load<SlotsSaveData>("slots"));
    }
}
