/*
 * Loads a card's unit mesh under this object's transform. Once the mesh has loaded, it passes
 * TraitEffect whether the given card data has a trait. Clear unloads the mesh.
 */
using UnityEngine;
using Tyrant.Data;

public class UnitPortrait : MonoBehaviour 
{
	protected MeshAsset unitMesh;

	public void LoadCard()
	{
	
	}

	public void LoadCard(int cardID, ServiceCardData cardData = null)
	{
		// Grab card from pool
		Card cardDetail = Managers.Card.GetCardByID(cardID);

		if (unitMesh == null)
		{
			unitMesh = new MeshAsset();
		}


        // The MeshAsset is created on the first load and reused; centering is set on it before
        // every load.
        unitMesh.setCenterHull(true);
		unitMesh.loadMesh(cardDetail.MeshName, cardDetail.BundleID, transform, delegate(bool instantiatedNew)
		{
            TraitEffect.Enable(unitMesh.getGameObject(), cardData!=null && cardData.HasTrait);
		});

	}

	public void Clear()
	{
		if (unitMesh != null)
		{
			unitMesh.clearMesh();
		}
	}
}
