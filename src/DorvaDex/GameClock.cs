using System;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// The server's clock in unix seconds: the time of the last reply (its "time"), plus the real time
    /// that has passed since it arrived. Before the first reply it runs from the local clock.
    /// </summary>
    public class GameClock
    {
        private long _syncedSeconds;
        private float _syncedAt;

        public GameClock()
        {
            Sync(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        public long seconds
        {
            get { return _syncedSeconds + (long)(Time.realtimeSinceStartup - _syncedAt); }
        }

        internal void Sync(long serverSeconds)
        {
            _syncedSeconds = serverSeconds;
            _syncedAt = Time.realtimeSinceStartup;
        }
    }
}
