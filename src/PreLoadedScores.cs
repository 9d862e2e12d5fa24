/*
 * Serializable list of gamertag and score pairs, held under one PreLoaded container object.
 */
using System;
using System.Collections.Generic;

namespace AvatarOnslaught
{
    [Serializable]
    public class PreLoaded
    {
        public List<TopPreLoaded> PreLoadedList { get; set; }
    }
    [Serializable]
    public class TopPreLoaded
    {
        public string GamerTag;
        public int Score;
    }
}
