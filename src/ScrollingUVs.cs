using System;
using UnityEngine;

public class ScrollingUVs : MonoBehaviour {
	
	public int materialIndex = 0;
	/// <summary>
	/// Offset units per second on each axis.
	/// </summary>
	public Vector2 uvAnimationRate = new Vector2( 0.4f, 0.4f );
	public string textureName = "_Illum";

	Vector2 uvOffset = Vector2.zero;
	
	void Awake()
	{
		// Set initial random offset so that all units don't move in sync.
		float randomOffset = UnityEngine.Random.value;
		uvOffset = new Vector2( randomOffset, randomOffset );
	}
	
	void LateUpdate( ) 
	{
		// The offset grows while the renderer is hidden, so it resumes in step rather than where
		// it paused.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		if( renderer.enabled )
		{
			// Reading renderer.materials gives this renderer its own material copies.
			renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}
