namespace Tyrant.Data
{
    /// <summary>
    /// A tutorial flag requirement: the event Key (with the Popup sub-key of three-part events)
    /// must last have been sent with Value.
    /// </summary>
    public class TutorialFlaqReq
    {
        public string ID { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string Popup { get; set; }
    }
}
