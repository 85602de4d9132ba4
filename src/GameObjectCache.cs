/*
 * Pools pre-made GameObjects so callers can take a free one and hand it back. Each slot pairs an
 * object with a free flag. In DISABLE mode, taking and returning an object also switch it on and
 * off; MOVED leaves the object's state to the caller.
 */
using UnityEngine;

public class GameObjectCache
{
    public enum InactiveMode
    {
        DISABLE,    // should probably be main default
        MOVED,
    }

    /// <summary>
    /// Slots are structs held in an array, so their flags are changed through _cache[i] directly;
    /// changing a copied local would leave the array untouched.
    /// </summary>
    private struct CachePair
    {
        public GameObject go;
        public bool free;
    }

    public const int CACHE_SIZE = 100;

    private InactiveMode _mode;

    private CachePair[] _cache = new CachePair[CACHE_SIZE];

    public GameObjectCache(GameObject[] objs, InactiveMode mode)
    {
        _mode = mode;

        // Reads objs[0] to objs[CACHE_SIZE - 1], so the array needs at least 100 entries; any
        // beyond that are ignored here.
        for ( int i = 0; i < _cache.Length; ++i )
        {
            _cache[i].free = true;
            _cache[i].go = objs[i];
            if ( _mode == InactiveMode.DISABLE )
            {
                _cache[i].go.SetActiveRecursively( false );
            }
        }
    }

    /// <summary>
    /// Returns the first free slot in array order, or null once every slot is taken.
    /// </summary>
    public GameObject GetFreeGameObject()
    {
        for ( int i = 0; i < _cache.Length; ++i )
        {
            if ( _cache[i].free )
            {
                _cache[i].free = false;
                if ( _mode == InactiveMode.DISABLE )
                {
                    _cache[i].go.SetActiveRecursively( true );
                }

                return _cache[i].go;
            }
        }

        return null;
    }

    public void SetFreeGameObject( GameObject go )
    {
        for ( int i = 0; i < _cache.Length; ++i )
        {
            // Every slot holding this object is freed, not just the first; an object that is not
            // in the cache is ignored.
            if ( _cache[i].go == go )
            {
                _cache[i].free = true;
                if ( _mode == InactiveMode.DISABLE )
                {
                    _cache[i].go.SetActiveRecursively( false );
                }
            }
        }
    }

    public void AddNewGameObjects( GameObject[] objs )
    {
        CachePair[] pairs = new CachePair[_cache.Length + objs.Length];
        for ( int i = 0; i < _cache.Length; ++i )
        {
            pairs[i] = _cache[i];
        }
        
        for ( int i = 0; i < objs.Length; ++i )
        {
            pairs[i + _cache.Length].free = true;
            pairs[i + _cache.Length].go = objs[i];
            if ( _mode == InactiveMode.DISABLE )
            {
                objs[i].SetActiveRecursively( false );
            }
        }

        _cache = pairs;
    }

    public void SortGameObjects()
    {
        // Moves free slots to the front; Array.Sort is unstable, so the order within each group
        // can change.
        System.Array.Sort( _cache, CompareCacheObjects );
    }

    private static int CompareCacheObjects( CachePair o1, CachePair o2 )
    {
        if ( o1.free == o2.free )
        {
            return 0;
        }
        else if ( o1.free && !o2.free )
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
}
