namespace Tyrant.Data
{
    /// <summary>
    /// A skill's display data, looked up by its string ID; Order sorts a card's skills.
    /// </summary>
    public class SkillType : XmlObject
    {
        public string SkillTypeID { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string Icon { get; set; }
        public string IconLarge { get; set; }
        public int Order { get; set; }
        public bool IsHidden { get; set; }
    }
}
