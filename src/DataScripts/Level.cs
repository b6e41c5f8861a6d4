/*
 * One level record: id, type and obstacle ids; LevelType has only NormalLevel.
 */
using System;
using System.Collections.Generic;

namespace DataScripts
{
    [Serializable]
    public class Level
    {
        public int levelId;
        public LevelType levelType;
        public List<int> obstacleIds = new List<int>();
    }

    public enum LevelType
    {
        NormalLevel
    }
}
