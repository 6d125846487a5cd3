/*
 * Loads tooltip texts from a JSON file in StreamingAssets into a key-to-text dictionary at Awake
 * and serves lookups by key. A missing file leaves the dictionary empty, so every lookup misses.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class TooltipManager : MonoBehaviour
{
    /// <summary>
    /// Resolved relative to Application.streamingAssetsPath.
    /// </summary>
    [SerializeField]
    private string fileName = "tooltips.json";

    Dictionary<string, string> tooltipContent;

    #region Singleton
    public static TooltipManager Instance { get; private set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(this);
        }

        tooltipContent = new Dictionary<string, string>();

        string path = Path.Combine(Application.streamingAssetsPath, fileName);

        if (File.Exists(path))
        {
            byte[] jsonBytes = File.ReadAllBytes(path);
            // JsonUtility expects an object with an items array of key and value pairs; a repeated
            // key makes Dictionary.Add throw.
            TooltipsData tooltipsData = JsonUtility.FromJson<TooltipsData>(Encoding.UTF8.GetString(jsonBytes));

            for (int i = 0; i < tooltipsData.items.Length; i++)
            {
                tooltipContent.Add(tooltipsData.items[i].key, tooltipsData.items[i].value);
            }
        }
    }
    #endregion

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string GetTooltipData(string key)
    {
        // TryGetValue overwrites value with null on a miss, so an unknown key returns null; HasKey
        // lets callers test first.
        string value = "Key invalid";

        tooltipContent.TryGetValue(key, out value);

        return value;
    }

    public bool HasKey(string key)
    {
        return tooltipContent.ContainsKey(key);
    }

    [System.Serializable]
    public class TooltipsData
    {
        public TooltipDataItem[] items;
    }

    [System.Serializable]
    public class TooltipDataItem
    {
        public string key;
        public string value;
    }
}
