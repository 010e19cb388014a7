/*
 * Shows a one-time text message that waits for a delay, fades its alpha from 1 to 0, and then
 * destroys its own GameObject. Notify sets the text, and an iTween value tween runs the fade
 * through its callbacks.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/UI/Notification Display")]
public class NotificationDisplay : MonoBehaviour
{
    public tk2dSlicedSprite BackgroundFrame;
    public tk2dTextMesh 	MessageSlot;
    public bool 			AutoSize = true;
    public float			Padding = 10;
    
    void Start()
    {

    }
    
    public void Notify(string message, float delay, float fadeTime)
    {
        MessageSlot.text = message;
		MessageSlot.Commit ();
		
		if(AutoSize)
		{
			Vector3 boundingBox =  MessageSlot.GetComponent<MeshFilter>().sharedMesh.bounds.size;
		}
			
		DoFade(delay, fadeTime);
    }

	private void DoFade( float delay, float fadeTime )
	{
		Hashtable fadeHash = new Hashtable();
			fadeHash.Add( "from",		1 );
			fadeHash.Add( "to",			0 );
			fadeHash.Add( "time",		fadeTime );
			fadeHash.Add( "delay",		delay );
			// iTween calls these callbacks by name on this GameObject, so the two private method
			// names must match these strings.
			fadeHash.Add( "onupdate",	"FadeToBlackCallBack" );
			fadeHash.Add( "oncomplete",	"FadeToBlackComplete" );
		
		iTween.ValueTo(this.gameObject, fadeHash);
	}
	
	private void FadeToBlackCallBack( float newValue )
	{
		MessageSlot.color = new Color(MessageSlot.color.r, MessageSlot.color.g, MessageSlot.color.b, newValue );
	}

	private void FadeToBlackComplete()
	{
		// This removes the whole GameObject, so each instance shows only one message.
		Destroy( this.gameObject );
	}
}
