/*
 * Builds and caches pricing rule sets for the three keys 66, 67 and 68 from grouped CSV rows.
 * GetInstance creates the single Params and runs LoadParams, which calls Load for each key. Load
 * fetches that key's rows through TransformGroups and uses BuildTables to split them into favorite
 * and underdog price/diff lists. It also reads scalar settings from columns 4 and 5 of the first
 * rows. Get then returns the stored FavoriteUnderdog for a key and rejects any other key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using CALDAFEN.PRIVETIX.Engine.Helpers;

namespace CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;

/// <summary>
/// Pairs the favorite and underdog rule sets that Load builds for one key.
/// </summary>
public class FavoriteUnderdog
{
    public Favorite Favorite { get; set; }
    public Underdog Underdog { get; set; }
}

public class FavDog
{
    /// <summary>
    /// Price/diff steps kept in CSV row order; LastPrice is taken from the final entry of this
    /// list.
    /// </summary>
    public List<GroupRule> Table { get; set; }
    public float LastPrice { get; set; }
    public float LegsBase { get; set; }
    public float LegsSize { get; set; }
}

/// <summary>
/// Adds three scalars that Load reads from column 4 of rows 2 to 4; Underdog gets no such extras.
/// </summary>
public class Favorite : FavDog
{
    public float LegsBaseFactor { get; set; }
    public float LegsFactor { get; set; }
    public float FactorCorrection { get; set; }
}

public class Underdog : FavDog
{
}

public class GroupRule
{
    /// <summary>
    /// price and diff come from a pair of adjacent CSV columns: 0 and 1 for favorite, 2 and 3 for
    /// underdog.
    /// </summary>
    public int price;
    public int diff;

    public GroupRule(int price, int diff)
    {
        this.price = price;
        this.diff = diff;
    }
}

public class Params
{
    private static readonly object Lock = new ();
    /// <summary>
    /// volatile, so the unlocked check in GetInstance sees a fully loaded instance once the
    /// reference is set.
    /// </summary>
    private static volatile Params _instance;
    /// <summary>
    /// Keyed by 66, 67 and 68, and filled only through Load.
    /// </summary>
    private readonly Dictionary<int, FavoriteUnderdog> _ruleMap = [];
    
    private Params() { }

    /// <summary>
    /// The instance is built and loaded once inside the lock and published only when loaded, so a
    /// caller never sees an empty rule map.
    /// </summary>
    public static Params GetInstance()
    {
        // Fast path: after the instance is published, no lock is taken.
        if (_instance != null) return _instance;

        lock (Lock)
        {
            if (_instance == null)
            {
                var instance = new Params();
                instance.LoadParams();
                _instance = instance;
            }
        }

        return _instance;
    }

    /// <summary>
    /// Load params
    /// </summary>
    public void LoadParams()
    {
        Load(66);
        Load(67);
        Load(68);
    }

    /// <summary>
    /// Load params by key
    /// </summary>
    /// <param name="key"></param>
    private void Load(int key)
    {
        var data = TransformGroups(key);
        var table = BuildTables(data);
        
        // Columns 4 (favorite) and 5 (underdog) of the first rows hold scalar settings. They are
        // parsed with the invariant culture, so a dot decimal reads the same on any locale. The
        // data therefore needs at least five rows, and a blank or non-numeric cell throws.
        // LastPrice uses Last(), which throws if that side's table came out empty.
        var favorite = new Favorite
        {
            Table = table["favorite"],
            LastPrice = table["favorite"].Last().price,
            LegsBase = float.Parse(data[0][4], CultureInfo.InvariantCulture),
            LegsSize = float.Parse(data[1][4], CultureInfo.InvariantCulture),
            LegsBaseFactor = float.Parse(data[2][4], CultureInfo.InvariantCulture),
            LegsFactor = float.Parse(data[3][4], CultureInfo.InvariantCulture),
            FactorCorrection = float.Parse(data[4][4], CultureInfo.InvariantCulture),
        };

        var underdog = new Underdog
        {
            Table = table["underdog"],
            LastPrice = table["underdog"].Last().price,
            LegsBase = float.Parse(data[0][5], CultureInfo.InvariantCulture),
            LegsSize = float.Parse(data[1][5], CultureInfo.InvariantCulture)
        };

        var result = new FavoriteUnderdog
        {
            Favorite = favorite,
            Underdog = underdog
        };

        // TryAdd keeps the first entry for a key, so calling LoadParams again leaves the stored
        // rules unchanged.
        _ruleMap.TryAdd(key, result);
    }

    /// <summary>
    /// Get the parameters response from the params key array.
    /// </summary>
    /// <param name="key"></param>
    /// <exception cref="Exception"></exception>
    /// <exception cref="ArgumentException"></exception>
    public FavoriteUnderdog Get(int key)
    {
        // Fails first if nothing is loaded, then rejects any key outside the three that LoadParams
        // loads.
        if (_ruleMap.Count == 0)
        {
            throw new Exception("Params are not loaded. Please load them first.");
        }

        if (!(new []{66, 67, 68}).Contains(key))
        {
            throw new ArgumentException($"Key should be only 66,67,68. given {key}");
        }

        return _ruleMap[key];
    }
    
    /// Transform the grouped csv file content to get favorite and underdog rules
    private List<string[]> TransformGroups(int group)
    {
        // Each key maps to one named group of the CSV data; any other value throws.
        return group switch
        {
            66 => GroupCSV.GetData()["groupb"],
            67 => GroupCSV.GetData()["groupc"],
            68 => GroupCSV.GetData()["groupd"],
            _ => throw new Exception("No group found.")
        };
    }
    
    /// <summary>
    /// Build tables for favorite and underdog rules
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private Dictionary<string, List<GroupRule>> BuildTables(List<string[]> data)
    {
        var table = new Dictionary<string, List<GroupRule>>
        {
            {"favorite", []},
            {"underdog", []}
        };

        // Each side is filled independently, and a pair is added only when both of its cells are
        // non-empty. For example, a row "120","3","","" adds GroupRule(120, 3) to favorite and
        // nothing to underdog. Every row needs at least four cells, and non-empty cells go through
        // int.Parse, so decimals or text throw.
        foreach (var row in data)
        {
            if (row[0] != "" && row[1] != "")
            {
                table["favorite"].Add(new GroupRule(int.Parse(row[0]), int.Parse(row[1])));
            }

            if (row[2] != "" && row[3] != "")
            {
                table["underdog"].Add(new GroupRule(int.Parse(row[2]), int.Parse(row[3])));
            }
        }

        return table;
    }
}
