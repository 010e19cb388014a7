using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;

/// <summary>
/// Grid of fusion recipes; each unit recipe can appear once per applicable trait, while item
/// recipes appear once with an empty card.
/// </summary>
public class FusionGrid : SwipeGrid, IInventoryFilter
{
	private InventoryFilter filter = new InventoryFilter();

	public InventoryFilter Filter
	{
		get { return filter; }
	}

	public void LoadFusions(List<ServiceFusionData> fusions)
	{
		EmptyData();
		List<DataObject> input = new List<DataObject>();
		foreach (ServiceFusionData fusion in fusions)
		{
			if (!filter.Matches(fusion))
			{
				continue;
			}

			// Item fusions carry no trait, so they get a single entry and skip trait handling.
			if (fusion.ItemID > 0)
			{
				input.Add(new FusionCardPair(new ServiceCardData(), fusion));
				continue;
			}

			// Check for traits to add for researched fusions
			HashSet<int> traits = new HashSet<int>();
			if (fusion.isResearched)
			{
				for (int i = 0; i < fusion.CardRequirements.Count; i++)
				{
					Managers.Deck.GetTraits(fusion.CardRequirements[i], ref traits);
				}
			}
			else
			{
				// Unresearched fusions show only the no-trait entry.
				traits.Add(0);
			}

			// Save whether there are traits that can't be applied to the target card
			bool hasNegativeTraits = false;
			foreach (int trait in traits)
			{
				if (!Managers.Card.IsTraitApplicable(fusion.UnitID, trait))
				{
					hasNegativeTraits = true;
					break;
				}
			}

			// Add a no trait fusion if there were any negative traits
			if (hasNegativeTraits)
			{
				// Trait 0 is added so the fusion still appears when some component traits cannot
				// apply to the target.
				traits.Add(0);
			}

			// Add each trait-fusion pairing
			foreach (int trait in traits)
			{
				// Don't show negative traits
				if (!Managers.Card.IsTraitApplicable(fusion.UnitID, trait))
				{
					continue;
				}

				JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
				jsonData.AddField("unit_id", fusion.UnitID);
				jsonData.AddField("trait_id", trait);
				input.Add(new FusionCardPair(new ServiceCardData(jsonData), fusion));
			}
		}

		// Sort fusions by researched, components, order, and trait
		input.Sort(delegate (DataObject i1, DataObject i2)
		{
			ServiceFusionData data1 = (i1 as FusionCardPair).Fusion;
			ServiceFusionData data2 = (i2 as FusionCardPair).Fusion;

			// Comparing data2 to data1 sorts descending: researched first, then fusions with
			// components, then higher order; ties fall back to ascending trait id.
			int compare = data2.isResearched.CompareTo(data1.isResearched);
			if (compare != 0)
				return compare;

			compare = data2.HasComponent().CompareTo(data1.HasComponent());
			if (compare != 0)
				return compare;

			compare = data2.getOrder().CompareTo(data1.getOrder());
			if (compare != 0)
				return compare;

			return (i1 as FusionCardPair).Card.TraitID.CompareTo((i2 as FusionCardPair).Card.TraitID);
		});

		RefreshData(input);
	}
}
