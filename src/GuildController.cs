using UnityEngine;

/// <summary>
/// The guild screen's controller, referenced by its bonus rows.
/// </summary>
public class GuildController : MonoBehaviour
{
}
