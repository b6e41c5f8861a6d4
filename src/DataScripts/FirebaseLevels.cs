/*
 * Serializable wrapper around a list of levels, empty by default.
 */
using System;
using System.Collections.Generic;

namespace DataScripts
{
    [Serializable]
    public class FirebaseLevels
    {
        public List<Level> levels = new List<Level>();
    }
}
