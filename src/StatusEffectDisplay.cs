/// <summary>
/// Holds a skill ID and a status flag together with an integer value.
/// </summary>
public class StatusEffectDisplay
{
	public string SkillID { get; set; }
	public string StatusFlag{ get; set; }
	public int Value{ get; set; }
}
