/*
 * Builds and serves the object pools for rocket and sprite visuals. StartGame must run before any
 * spawn. It maps each RocketSprite by purchase id and fills its per-team sprite pools, then
 * creates one pool per rocket prefab and one per sprite prefab, registering managed sprites with
 * the GUI sprite manager. SpawnSprite finds the pool by purchase id, team and sprite index and
 * hands out the next free sprite, shown, coloured and placed. Unit names sit in a fixed array
 * indexed by the purchase id's numeric value.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitManager : MonoBehaviour
{
    public ObjectDictionary AvailableUnits;

    public List<RocketSprite> RocketSprites;

    [System.Serializable]
    public class SpriteArray
    {
        public PackedSprite[] Sprites = new PackedSprite[3];
        [HideInInspector]
        public ObjectRecycler<PackedSprite>[] SpritePools;

        /// <summary>
        /// Creates one pool of count sprites for each prefab slot, keeping pool i paired with
        /// Sprites[i] so that a sprite index picks the matching pool.
        /// </summary>
        public void InitPools(int count)
        {
            SpritePools = new ObjectRecycler<PackedSprite>[Sprites.Length];
            int i = 0;
            foreach (PackedSprite s in Sprites)
            {
                SpritePools[i] = new ObjectRecycler<PackedSprite>(s, count);
                foreach (PackedSprite packed in SpritePools[i].Objects)
                {
                    // Only sprites flagged managed are handed to the GUI sprite manager.
                    if (packed.managed)
                    {
                        GameManager.instance.gui.SM.AddSprite(packed.gameObject);
                    }
                }
                i++;
            }
        }
    }

    [System.Serializable]
    public class RocketSprite
    {
        public EPurchaseID Id;
        [SerializeField]
        public List<SpriteArray> TeamSpriteArray = new List<SpriteArray>(2);
        public int PoolSize = 10;

        public void Init()
        {
            foreach(SpriteArray sa in TeamSpriteArray)
            {
                sa.InitPools(PoolSize);
            }
        }
    }

    [System.Serializable]
    public class SpritePoolPair
    {
        public PackedSprite SpritePrefab;
        public int PoolSize;
    }
    public SpritePoolPair[] SpritePrefabs;
    [HideInInspector]
    public Dictionary<PackedSprite, ObjectRecycler<PackedSprite>> SpritePools = new Dictionary<PackedSprite, ObjectRecycler<PackedSprite>>();

    [System.Serializable]
    public class RocketPoolPair
    {
        public Rocket RocketPrefab;
        public int PoolSize;
    }
    public RocketPoolPair[] RocketPrefabs;
    [HideInInspector]
    public Dictionary<Rocket, ObjectRecycler<Rocket>> RocketPools;

    private string[] unitNames;

    private Dictionary<EPurchaseID, RocketSprite> spriteDictionary = new Dictionary<EPurchaseID, RocketSprite>();

    // Use this for initialization
    void Start ()
    {
        unitNames = new string[14];
        unitNames[0] = "Booster Missile";
        unitNames[1] = "Splitter Missile";
        unitNames[2] = "Telporter Missile";
        unitNames[4] = "BigBoy Missile";
    }

    public void StartGame()
    {
        // make or sprite array
        spriteDictionary.Clear();
        foreach(RocketSprite sprite in RocketSprites)
        {
            // Dictionary.Add throws on a repeated Id, so each RocketSprite needs a distinct
            // purchase id.
            spriteDictionary.Add(sprite.Id, sprite);

            sprite.Init();
        }

        RocketPools = new Dictionary<Rocket, ObjectRecycler<Rocket>>(RocketPrefabs.Length);
        foreach (RocketPoolPair pair in RocketPrefabs)
        {
            // Pools are keyed by prefab; a prefab listed twice is logged, and the pool size of its
            // second entry is ignored.
            if (RocketPools.ContainsKey(pair.RocketPrefab))
            {
                Debug.LogError("ALREADY HAVE POOL FOR ROCKET: " + pair.RocketPrefab);
                continue;
            }
            RocketPools.Add(pair.RocketPrefab, new ObjectRecycler<Rocket>(pair.RocketPrefab, pair.PoolSize));
        }

        // init sprite list
        SpritePools = new Dictionary<PackedSprite, ObjectRecycler<PackedSprite>>(SpritePrefabs.Length);
        foreach (SpritePoolPair pair in SpritePrefabs)
        {
            if (SpritePools.ContainsKey(pair.SpritePrefab))
            {
                Debug.LogError("ALREADY HAVE POOL FOR SPRITE: " + pair.SpritePrefab);
                continue;
            }
            ObjectRecycler<PackedSprite> pool =  new ObjectRecycler<PackedSprite>(pair.SpritePrefab, pair.PoolSize);
            SpritePools.Add(pair.SpritePrefab, pool);
            // The prefab's flag is checked first, which skips the per-object loop for unmanaged
            // prefabs.
            if (pair.SpritePrefab.managed)
            {
                foreach (PackedSprite s in pool.Objects)
                {
                    if (s.managed)
                    {
                        GameManager.instance.gui.SM.AddSprite(s.gameObject);
                    }
                }
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public Transform GetUnit(int index)
    {
        // An out-of-range index gives null rather than throwing.
        if (index < 0 || index >= AvailableUnits.Count)
        {
            return null;
        }
        return AvailableUnits.GetValue(index);
    }

    public string UnitName(EPurchaseID id)
    {
        // The purchase id's numeric value is the array index, so ids 0, 1, 2 and 4 map to the
        // names set in Start.
        return unitNames[(int)id];
    }

    public PackedSprite SpawnSprite(EPurchaseID id, int teamID, Vector3 pos, Quaternion rot, out int spriteIndex)
    {
        // Throws KeyNotFoundException if StartGame has not registered this id; teamID indexes the
        // team list directly, so it must lie within TeamSpriteArray.
        SpriteArray teamSprites = spriteDictionary[id].TeamSpriteArray[teamID];

        spriteIndex = Random.Range(0, teamSprites.Sprites.Length);

        // An empty sprite array returns null here, before any pool is touched.
        if (spriteIndex < 0 || teamSprites.Sprites.Length == 0)
        {
            return null;
        }

        return SpawnSprite(id, teamID, pos, rot, spriteIndex);
    }
    public PackedSprite SpawnSprite(EPurchaseID id, int teamID, Vector3 pos, Quaternion rot, int spriteIndex)
    {
        SpriteArray teamSprites = spriteDictionary[id].TeamSpriteArray[teamID];

        // NextFree hands out a pooled sprite, which is unhidden and given the colour of the pool's
        // MyObject before it is moved into place.
        PackedSprite sprite = teamSprites.SpritePools[spriteIndex].NextFree;
        sprite.Hide(false);
        sprite.SetColor(teamSprites.SpritePools[spriteIndex].MyObject.color);
        sprite.transform.position = pos;
        sprite.transform.rotation = rot;
        return sprite;
    }
}
