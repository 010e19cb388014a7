/*
 * Plain holder that pairs a sprite's type, ID and name with its tk2d collection data and
 * collection name.
 */
using UnityEngine;

public class SpriteInfo {

	public TSprite SpriteType {get; set;}
	public string ID {get; set;}
	public string Name {get; set;}
	public tk2dSpriteCollectionData CollectionData {get; set;}
	public string CollectionName {get;set;}
}
