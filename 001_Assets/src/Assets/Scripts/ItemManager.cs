/*
 * Gives shared lookup for item and target definitions. Awake reads two JSON files from
 * StreamingAssets and indexes each by key. One lists items with a key, name and tooltip key; the
 * other lists targets that also name the item keys they accept. InventoryItem and ItemTarget query
 * this data in Start, so this Awake must run first. A missing file just leaves its dictionary
 * empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    [SerializeField]
    private string ItemsfileName = "items.json";
    [SerializeField]
    private string TargetfileName = "targets.json";

    [System.Serializable]
    public class ItemsData
    {
        public ItemData[] items;
    }

    [System.Serializable]
    public class ItemData
    {
        public string key;
        public string name;
        public string tooltipkey;
    }

    private Dictionary<string, ItemData> ItemLibrary;

    [System.Serializable]
    public class TargetsData
    {
        public TargetData[] targets;
    }

    [System.Serializable]
    public class TargetData
    {
        public string key;
        public string name;
        public string tooltipkey;
        public string[] interactableItems;
    }

    private Dictionary<string, TargetData> TargetLibrary;

    public static ItemManager Instance { get; private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(this);
        }

        ItemLibrary = new Dictionary<string, ItemData>();

        var path = Path.Combine(Application.streamingAssetsPath, ItemsfileName);
        if (File.Exists(path))
        {
            byte[] data = File.ReadAllBytes(path);
            string dataSTR = Encoding.UTF8.GetString(data);

            ItemsData itemsdata = JsonUtility.FromJson<ItemsData>(dataSTR);

            for(int i = 0; i < itemsdata.items.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, which stops loading at that entry.
                ItemLibrary.Add(itemsdata.items[i].key, itemsdata.items[i]);
            }
        }

        TargetLibrary = new Dictionary<string, TargetData>();

        path = Path.Combine(Application.streamingAssetsPath, TargetfileName);
        if (File.Exists(path))
        {
            byte[] data = File.ReadAllBytes(path);
            string dataSTR = Encoding.UTF8.GetString(data);

            TargetsData targetsdata = JsonUtility.FromJson<TargetsData>(dataSTR);

            for (int i = 0; i < targetsdata.targets.Length; i++)
            {
                TargetLibrary.Add(targetsdata.targets[i].key, targetsdata.targets[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unknown keys return null instead of throwing. Callers then keep their Inspector values:
    /// InventoryItem keeps itemName and ItemTarget keeps its list.
    /// </summary>
    public ItemData GetItemFromKey(string key) 
    {
        ItemData result = null;
        ItemLibrary.TryGetValue(key, out result);

        return result;
    }

    public TargetData GetTargetFromKey(string key)
    {
        TargetData result = null;
        TargetLibrary.TryGetValue(key, out result);

        return result;
    }
}
