/*
 * String constants used as event names, each value spelled exactly as its constant, so a listener
 * and a broadcaster meet only when both pass the same string.
 */
namespace DorvaDex
{
    /// <summary>
    /// Messenger event names; each value is its own name.
    /// </summary>
    public static class MessengerEvents
    {
        /// <summary>
        /// Changing a value here changes the key for every user of the constant, and any code that
        /// spells the old string out would stop matching.
        /// </summary>
        public const string INIT_PROGRESS = "INIT_PROGRESS";
        public const string MANAGERS_BECAME_READY = "MANAGERS_BECAME_READY";
        public const string MANAGERS_SHUTDOWN = "MANAGERS_SHUTDOWN";
        public const string INITIAL_DATA_UPDATED = "INITIAL_DATA_UPDATED";
        public const string NEW_UNITS_RECEIVED = "NEW_UNITS_RECEIVED";
        public const string CARD_INVENTORY_UPDATED = "CARD_INVENTORY_UPDATED";
        public const string DECK_UPDATED = "DECK_UPDATED";
        public const string COMBAT_STARTED = "COMBAT_STARTED";
        public const string COMBAT_UPDATED = "COMBAT_UPDATED";
        public const string COMBAT_SERVER_UPDATED = "COMBAT_SERVER_UPDATED";
        public const string COMBAT_ERROR = "COMBAT_ERROR";
    }
}
