/*
 * Keeps entities in a dictionary keyed by UID, ticks each one every frame, and calls onDestroy
 * when one is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant;

public class EntityManager : GameManager
{

	Dictionary<string, Entity> entityMap;

	public EntityManager() : base()
	{
		entityMap = new Dictionary<string, Entity>();
	}

	public override void Startup ()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown ()
	{
		_status = TManagerStatus.Shutdown;

		entityMap.Clear ();
	}
	
	public void Update ()
	{
		// Values are copied to an array first, so a loop call that adds or removes entities
		// doesn't change the dictionary mid-enumeration, which would throw.
		Entity[] entities = new Entity[entityMap.Count];
		entityMap.Values.CopyTo (entities, 0);

		foreach (Entity e in entities) {
			e.loop (Time.deltaTime);
		}
	}

	public void addEntity (Entity entity)
	{
		if (entityMap.ContainsKey (entity.UID)) {
			Debug.LogWarning ("Entity " + entity.UID + " already exists.");
		}
		// A duplicate UID only logs a warning; the new entity replaces the old one without
		// onDestroy being called on the old one.
		entityMap [entity.UID] = entity;
	}

	public void removeEntity (Entity entity)
	{
		if (entityMap.ContainsKey (entity.UID)) {
			entity.onDestroy ();
			entityMap.Remove (entity.UID);
		}
	}

	public Entity getEntity (string uid)
	{
		if (hasEntity (uid)) {
			return entityMap [uid];
		}

		return null;
	}

	public bool hasEntity (string uid)
	{
		return entityMap.ContainsKey (uid);
	}

	public List<T> getEntities<T>() where T : Entity
	{
		var entities = new List<T> ();
		foreach (var entity in entityMap.Values)
			if (entity is T)
				entities.Add (entity as T);
		
		return entities;
	}
}
