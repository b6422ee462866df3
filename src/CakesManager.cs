/*
 * Keeps the cakes and maps a flat, 1-based level number onto their layers. Sorting by number or
 * name reorders Cakes and rebuilds a flat sprite list from every cake's layers in turn, so level
 * lookups follow that order. Awake publishes the shared instance and sorts by number. The level
 * lookups walk this same flattening. A separate LevelCakes list is indexed by level and layer
 * directly, and Cakes is saved and loaded as binary through CoreSaver.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class CakesManager : MonoBehaviour {

    private static CakesManager _instance;
    public List<Cell> CakesCells;
    public List<Cake> Cakes;
    private List<Sprite> CakesSprites;
    /// <summary>
    /// Filled once, on the first GetLayerType call, from the cake order at that moment; keys run
    /// from 1 to the total layer count.
    /// </summary>
    private Dictionary<int, CakeLayerType> CakesLayerType;
    private Dictionary<int, float> CakesCompletePercent;
    public List<Cake> LevelCakes;
    public string CakeSaveName = "Cakes.dat";
    public GalleryView galleryView;

    public static CakesManager Instance { get { return _instance; } }

    public void Awake()
    {
        _instance = GetComponent<CakesManager>();
        SortCakesByNumber();
    }

	public void AddNewCake()
	{
		this.Cakes.Add(new Cake());
		galleryView.UpdateAllCakes(this);
	}

	public void RemoveCake(Cake _cake)
	{
        this.Cakes.Remove(_cake);
		galleryView.UpdateAllCakes(this);
    }

	public void AddNewLevelCake()
	{
		this.LevelCakes.Add(new Cake());
	}

	public void RemoveLevelCake(Cake _cake)
	{
		this.LevelCakes.Remove(_cake);
	}

    /// <summary>
    /// Both indices are clamped before the 1-based lookup: with 3 level cakes, level 5 reads the
    /// third cake, and layer 0 reads its first layer.
    /// </summary>
    public Sprite GetLevelCakeSprite(int level, int layer)
	{	
		if (level < 1) {
			level = 1;
		}
		if(level > LevelCakes.Count){
			level = LevelCakes.Count;
		}
        
		if (layer < 1) {
			layer = 1;
		}
        if (layer > LevelCakes[level-1].Layers.Count) {
            layer = LevelCakes[level - 1].Layers.Count;
        }
        return LevelCakes[level - 1].Layers[layer - 1];
    }

    public void SaveCakes()
    {
        CoreSaver.setSaveFileName(CakeSaveName);
        CoreSaver.SaveBinaryData(Cakes);
    }

    public void LoadCakes()
    {
        // The file name is set first so that CoreSaver.savePath names the cake file.
        CoreSaver.setSaveFileName(CakeSaveName);
        // A missing file or a null result from deserialization both leave Cakes as an empty list.
        if (File.Exists(CoreSaver.savePath))
        { 
            List<Cake> _cakes = CoreSaver.LoadBinaryData<List<Cake>>();
            if (_cakes != null)
            {
                Debug.LogError("LOAD CAKE SAVE IS SUCCESSFULL!");
                Cakes = _cakes;
                return;
            }
        }
        Debug.LogError("CANT LOAD CAKE SAVE!..");
        Cakes = new List<Cake>();
    }

    public bool SaveCakeExists()
    {
        return File.Exists(CoreSaver.savePath);
    }

    /// <summary>
    /// Levels are 1-based into the flat sprite list; levels past the end wrap around. With 8
    /// sprites, level 10 gives index (10-1)%8 = 1, and level 16 the last sprite, index 7.
    /// </summary>
    public Sprite GetSpriteByLevel(int _level)
    {
        if (CakesSprites.Count < 1)
        {
            return null;
        }
        if (_level <= 0)
        {
            return CakesSprites[0];
        }
        if (_level <= CakesSprites.Count)
        {
            return CakesSprites[_level-1];
        }
        else {
            return CakesSprites[(_level - 1) % CakesSprites.Count];
        }
    }

    public void SortCakesByNumber()
    {
        Debug.Log("Sorting cakes...");
        // The sprite list is rebuilt after sorting so that level N is the Nth layer in the new
        // order; each cake also has showDetail cleared.
        this.Cakes.Sort((Cake x, Cake y) => { return x.Number.CompareTo(y.Number); });
        CakesSprites = new List<Sprite>();
        for (int _i = 0; _i < Cakes.Count; _i++)
        {
            for (int _j = 0; _j < Cakes[_i].Layers.Count; _j++)
            {
                CakesSprites.Add(Cakes[_i].Layers[_j]);
            }
            Cakes[_i].showDetail = false;
        }
    }

    public void SortCakesByName()
    {
        Debug.Log("Sorting cakes...");
        this.Cakes.Sort((Cake x, Cake y) => { return x.Name.CompareTo(y.Name); });
        CakesSprites = new List<Sprite>();
        for (int _i = 0; _i < Cakes.Count; _i++)
        {
            for (int _j = 0; _j < Cakes[_i].Layers.Count; _j++)
            {
                CakesSprites.Add(Cakes[_i].Layers[_j]);
            }
            Cakes[_i].showDetail = false;
        }
    }

    public int GetLayersNumber()
    {
        return CakesSprites.Count;
    }

	public CakeLayerType GetLayerType(int _level)
	{
		if (CakesLayerType == null)
		{
			CakesLayerType = new Dictionary<int, CakeLayerType>();
			int _count = 0;
			for (int _i = 0; _i < Cakes.Count; _i++) {
				for (int _j = 0; _j < Cakes[_i].Layers.Count; _j++) {
					_count++;
					// The first-layer test runs first, so a one-layer cake is tagged first: cakes
					// of 3 and 1 layers give keys 1 first, 2 middle, 3 last, 4 first.
					if (_j == 0) {
						CakesLayerType[_count] = CakeLayerType.first;
					} else if (_j == Cakes [_i].Layers.Count - 1) {
						CakesLayerType [_count] = CakeLayerType.last;
					} else {
						CakesLayerType [_count] = CakeLayerType.middle;
					}
				}
			}
		}
		if (_level <= 0)
		{
			return CakesLayerType[1];
		}
		if (_level <= CakesSprites.Count)
		{
			return CakesLayerType[_level];
		}
		else {
			// Wraps as GetSpriteByLevel does: an exact multiple of the count gives the last key.
			return CakesLayerType[(_level - 1) % CakesSprites.Count + 1];
		}
	}

	/// <summary>
	/// Counts layers across cakes until the total equals _level: with cakes of 3 and 2 layers,
	/// level 4 gives the second cake. Out-of-range levels give a new empty Cake, with no wrap.
	/// </summary>
	public Cake GetCakeByLevel(int _level)
	{
		int _count = 0;
		for (int _i = 0; _i < Cakes.Count; _i++) {
			for (int _j = 0; _j < Cakes [_i].Layers.Count; _j++) {
				_count++;
				if (_count == _level) {
					return Cakes [_i];
				}
			}
		}
		return new Cake ();
	}

	/// <summary>
	/// The number is a 1-based index; numbers above the count give a new empty Cake.
	/// </summary>
	public Cake GetCakeByNum(int _num)
	{
		if (_num <= Cakes.Count) {
			return Cakes [_num - 1];
		}
		return new Cake();
	}

	/// <summary>
	/// Same walk as GetCakeByLevel, returning the layer's 1-based position within its cake: with
	/// cakes of 3 and 2 layers, level 5 gives 2. An unreached level gives 0.
	/// </summary>
	public int GetLayerNumInCake(int _level)
	{
		int _count = 0;
		int _countInCake = 0;
		for (int _i = 0; _i < Cakes.Count; _i++) {
			_countInCake = 0;
			for (int _j = 0; _j < Cakes [_i].Layers.Count; _j++) {
				_count++;
				_countInCake++;
				if (_count == _level) {
					return _countInCake;
				}
			}
		}
		return 0;
	}
}
