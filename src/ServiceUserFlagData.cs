/*
 * Holds a player's settings read from the nested "flags" object of the user data. The
 * parameterless constructor turns music and sound on, and Map passes true, true, 0, false and 0 as
 * fallbacks.
 */
using DorvaDex.Data;

public class ServiceUserFlagData : ServiceData
{
    // ctors
    public ServiceUserFlagData()
    {
        MusicOn = SoundOn = true;
    }
    public ServiceUserFlagData( JSONObject json )
    {
        // The JSON constructor skips the presets; Map's fallbacks supply the music and sound
        // values instead.
        Map(json);
    }

    public bool MusicOn { get; set; }
    public bool SoundOn { get; set; }
    public int Tutorial { get; set; }
    public bool AutoPilotOn { get; set; }
    public int Speed { get; set; }
    public bool ShowFilters { get; set; }
    public bool ShowMissions { get; set; }
     
    // Hydration
    public override void Map(JSONObject json)
    {
        base.Map(json);

        MusicOn = json.ToJSONBool("music", true);
        SoundOn = json.ToJSONBool("sound", true);
        Tutorial = json.ToJSONInt("tutorial", 0);
        AutoPilotOn = json.ToJSONBool("autopilot", false);
        Speed = json.ToJSONInt("speed", 0);
    }
}
