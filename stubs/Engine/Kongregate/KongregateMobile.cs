// Stand-in for the Kongregate SDK's mobile part (KongregateAPI.Mobile): holds the button rendering choice;
// there is no Kongregate window to open.
public class KongregateMobile
{
    private bool nativeRendering;

    public void ButtonSetNativeRendering(bool nativeRendering)
    {
        this.nativeRendering = nativeRendering;
    }

    public void OpenKongregateWindow()
    {
    }
}
