/*
 * A plain holder for one stat line to display: a name, a current value, an optional next value and
 * an icon, plus colors and skill details that callers set directly on the public fields.
 */
using DorvaDex.Data;
using UnityEngine;

public class ServiceStatData : ServiceData
{
    public string name;
    public string val;
    public string nextVal;
    public string icon;
    public Color color;
    public Color valueColor;
    public string skill_id;
    public bool isLocked;
    public string desc;

    /// <summary>
    /// Leaves nextVal null and icon unset; both constructors start valueColor as white, while
    /// color, skill_id, isLocked and desc keep their defaults.
    /// </summary>
    public ServiceStatData(string name, string val)
    {
        this.name = name;
        this.val = val;
        this.nextVal = null;
        this.valueColor = Color.white;
    }

    public ServiceStatData(string name, string val, string nextVal, string icon = null)
    {
        this.name = name;
        this.val = val;
        this.nextVal = nextVal;
        this.icon = icon;
        this.valueColor = Color.white;
    }
}
