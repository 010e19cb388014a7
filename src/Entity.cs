/*
 * Base for UID-keyed objects that EntityManager ticks through loop and notifies through onDestroy.
 */
using UnityEngine;
using Tyrant;


public class Entity : ScriptableObject {

	public string UID{get;set;}
	
    public virtual void loop(float timeElapsed) {
    }

	public virtual void onDestroy() {
	}
	
	public override string ToString ()
	{
		return UID;
	}
}
