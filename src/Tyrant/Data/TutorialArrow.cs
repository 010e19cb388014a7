namespace Tyrant.Data
{
    /// <summary>
    /// An arrow of a tutorial step, pointing at the tutorial element whose ElementID is TargetID.
    /// </summary>
    public class TutorialArrow
    {
        public string ID { get; set; }
        public string TargetID { get; set; }
    }
}
