/// <summary>
/// The game's server client. TyrantMobileService is its one implementation, and every caller uses
/// that class directly, so the interface names no member.
/// </summary>
public interface IGameService
{
}
