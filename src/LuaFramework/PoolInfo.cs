/*
 * Serializable settings for one object pool: name, prefab, size and whether the size is fixed.
 */
using UnityEngine;
using System;

namespace LuaFramework
{
    /// <summary>
    /// 存储池类
    /// </summary>
    [Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }
}
