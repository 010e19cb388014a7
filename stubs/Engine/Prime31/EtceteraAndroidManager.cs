// Stand-in for Prime31's Etcetera Android event hub: nobody taps an alert, so alertButtonClickedEvent never
// fires.
using System;

public class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
}
