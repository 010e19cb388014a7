using DorvaDex.Data;

namespace Tyrant.Data
{
    /// <summary>
    /// One skill of a card level, an equipment, a trait or a battleground effect. Read from the
    /// attributes of a skill element in the static data, or from JSON with the same names
    /// (id, x, c, c0, s). S stays null when the skill names no second skill.
    /// </summary>
    public class CardSkill : ServiceData
    {
        public string SkillID { get; set; }
        public int X { get; set; }
        public int C { get; set; }
        public int C0 { get; set; }
        public string S { get; set; }

        public CardSkill()
        {
        }

        public override void Map(JSONObject json)
        {
            base.Map(json);
            SkillID = JSONUtils.ToJSONString(json, "id", string.Empty);
            X = JSONUtils.ToJSONInt(json, "x", 0);
            C = JSONUtils.ToJSONInt(json, "c", 0);
            C0 = JSONUtils.ToJSONInt(json, "c0", 0);
            S = JSONUtils.ToJSONString(json, "s", null);
        }
    }
}
