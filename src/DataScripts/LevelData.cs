/*
 * Asset holding the generated levels, serialized through the property's backing field.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DataScripts
{
    public class LevelData : ScriptableObject
    {
        [field: SerializeField] public List<Level> GeneratedLevels { get; private set; } = new List<Level>();
    }
}
